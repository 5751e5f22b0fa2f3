using System.Collections.Generic;
using WindowsControlLibrary.Interfaces;

namespace PPS.Ressourcen.Mitarbeiter
{
    /// <summary>
    /// Gruppe von Arbeitskräften, die gemeinsam eingesetzt wird.
    /// </summary>
    public class ArbeitskraftGruppe : Ressource
    {
        protected override string Tabelle => "arbeitskraftgruppe";

        public override FapTyp FapTyp => FapTyp.Arbeitskraftgruppe;
        public List<Ressource> ArbeitskraftListe => Mitglieder();
    }
}

/*
 * Resource kind bound to table arbeitskraft that reports FapTyp.Arbeitskraft as its type.
 */
using WindowsControlLibrary.Interfaces;

namespace PPS.Ressourcen.Mitarbeiter
{
    public class Arbeitskraft : Ressource
    {
        protected override string Tabelle => "arbeitskraft";

        public override FapTyp FapTyp => FapTyp.Arbeitskraft;
    }
}

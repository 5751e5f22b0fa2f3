using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Lagerbereich, in dem eine Variante geführt wird.
    /// </summary>
    public class LagerVariante : Datensatz
    {
        protected override string Tabelle => "lagervariante";

        public int VariantenID { get; set; }
        public int LagerBereichID { get; set; }

        public LagerBereich LagerBereich => new LagerBereich(LagerBereichID);

        internal static List<LagerVariante> ZuVariante(int VariantenID) => LadeListe<LagerVariante>($"VariantenID = {VariantenID}");

        protected override void Lesen(DataRow Zeile)
        {
            VariantenID = Wert<int>(Zeile, "VariantenID");
            LagerBereichID = Wert<int>(Zeile, "LagerBereichID");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["VariantenID"] = VariantenID;
            Spalten["LagerBereichID"] = LagerBereichID;
        }
    }
}

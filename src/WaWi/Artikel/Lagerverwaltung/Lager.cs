/*
 * Warehouse read from table lager. Number and name come from the detail base; this class adds the
 * ID of its default area. DefaultBereich builds a new LagerBereich on each access, and 0 means
 * none.
 */
using System.Data;
using PPS.Betriebsmittel;

namespace WaWi.Artikel.Lagerverwaltung
{
    /// <summary>
    /// Lager, gegliedert in Lagerbereiche mit Lagerplätzen.
    /// </summary>
    public class Lager : AbstractDetaildatensatz
    {
        protected override string Tabelle => "lager";

        public Lager(int ID) : base(ID) { }

        public int DefaultBereichID { get; set; }

        public LagerBereich DefaultBereich => DefaultBereichID == 0 ? null : new LagerBereich(DefaultBereichID);

        protected override void Lesen(DataRow Zeile)
        {
            base.Lesen(Zeile);
            DefaultBereichID = Wert<int>(Zeile, "DefaultBereichID");
        }
    }
}

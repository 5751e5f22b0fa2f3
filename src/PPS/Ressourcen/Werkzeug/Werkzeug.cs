/*
 * Reads a tool resource from table werkzeug: the shared resource columns come from the base, then
 * the serial number and storage place ID.
 */
using System.Data;
using WaWi.Artikel.Lagerverwaltung;
using WindowsControlLibrary.Interfaces;

namespace PPS.Ressourcen.Werkzeug
{
    public class Werkzeug : Ressource
    {
        protected override string Tabelle => "werkzeug";

        public Werkzeug() { }
        public Werkzeug(int ID) : base(ID) { }

        public override FapTyp FapTyp => FapTyp.Werkzeug;
        public string SerienNummer { get; set; }
        public int LagerPlatzID { get; set; }

        /// <summary>
        /// 0 means not stored; otherwise a new LagerPlatz is built on each access.
        /// </summary>
        public LagerPlatz Lagerplatz => LagerPlatzID == 0 ? null : new LagerPlatz(LagerPlatzID);

        protected override void Lesen(DataRow Zeile)
        {
            base.Lesen(Zeile);
            SerienNummer = Wert<string>(Zeile, "SerienNummer");
            LagerPlatzID = Wert<int>(Zeile, "LagerPlatzID");
        }
    }
}

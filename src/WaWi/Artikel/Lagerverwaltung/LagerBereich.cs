/*
 * Storage area from table lagerbereich that points up to its warehouse and down to its default
 * storage place. Both navigation properties build new objects on each access and return null for
 * ID 0.
 */
using System.Data;
using PPS.Betriebsmittel;

namespace WaWi.Artikel.Lagerverwaltung
{
    public class LagerBereich : AbstractDetaildatensatz
    {
        protected override string Tabelle => "lagerbereich";

        public LagerBereich(int ID) : base(ID) { }

        public int LagerID { get; set; }
        public int DefaultLagerPlatzID { get; set; }

        public Lager Lager => LagerID == 0 ? null : new Lager(LagerID);
        public LagerPlatz DefaultLagerPlatz => DefaultLagerPlatzID == 0 ? null : new LagerPlatz(DefaultLagerPlatzID);

        protected override void Lesen(DataRow Zeile)
        {
            base.Lesen(Zeile);
            LagerID = Wert<int>(Zeile, "LagerID");
            DefaultLagerPlatzID = Wert<int>(Zeile, "DefaultLagerPlatzID");
        }
    }
}

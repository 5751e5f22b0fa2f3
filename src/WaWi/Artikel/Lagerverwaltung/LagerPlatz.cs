/*
 * Storage place from table lagerplatz. It walks up through its area to the warehouse to build a
 * full number and a full name.
 */
using System.Data;
using PPS.Betriebsmittel;

namespace WaWi.Artikel.Lagerverwaltung
{
    public class LagerPlatz : AbstractDetaildatensatz
    {
        protected override string Tabelle => "lagerplatz";

        public LagerPlatz(int ID) : base(ID) { }

        public int LagerBereichID { get; set; }

        public LagerBereich LagerBereich => LagerBereichID == 0 ? null : new LagerBereich(LagerBereichID);
        /// <summary>
        /// Null when the place has no area, or the area has no warehouse.
        /// </summary>
        public Lager Lager => LagerBereich?.Lager;

        /// <summary>Lager-, Bereichs- und Platznummer, z. B. "L1-B2-P3".</summary>
        public string FullNumber => $"{Lager?.Nummer}-{LagerBereich?.Nummer}-{Nummer}";
        /// <summary>
        /// Missing levels leave empty text: with no area both upper parts are empty, giving " /  /
        /// " followed by the name. Each call builds fresh area and warehouse objects.
        /// </summary>
        public string FullName => $"{Lager?.Bezeichnung} / {LagerBereich?.Bezeichnung} / {Bezeichnung}";

        protected override void Lesen(DataRow Zeile)
        {
            base.Lesen(Zeile);
            LagerBereichID = Wert<int>(Zeile, "LagerBereichID");
        }
    }
}

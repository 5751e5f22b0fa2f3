/*
 * Maps a row of table maschine, keyed by MaschinenID, onto a machine resource. The shared resource
 * columns come from the base class; only the serial number is read here.
 */
using System.Data;
using System.Linq;
using WindowsControlLibrary.Interfaces;

namespace PPS.Ressourcen.Maschinen
{
    public class Maschine : Ressource
    {
        protected override string Tabelle => "maschine";
        protected override string Schlüsselspalte => "MaschinenID";

        public override FapTyp FapTyp => FapTyp.Maschine;
        public string SerienNummer { get; set; }

        /// <summary>Die Maschine, null wenn es sie nicht gibt.</summary>
        public static Maschine GetMaschine(int ID) => LadeListe<Maschine>($"MaschinenID = {ID}").FirstOrDefault();

        protected override void Lesen(DataRow Zeile)
        {
            // The base reads first, so header ID, work area and costs are set before the machine's
            // own column.
            base.Lesen(Zeile);
            SerienNummer = Wert<string>(Zeile, "SerienNummer");
        }
    }
}

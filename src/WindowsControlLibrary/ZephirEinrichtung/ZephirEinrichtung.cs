/*
 * General settings held in row 1 of table zephireinrichtung, read through Datensatz. Lesen maps
 * the two decimal-place counts for quantities. GetEinrichtung builds the instance on the first
 * call and returns the same one afterwards.
 */
using System.Data;
using DatabaseLibrary.Base;

namespace WindowsControlLibrary.ZephirEinrichtung
{
    /// <summary>Allgemeine Einstellungen (eine Zeile der Tabelle zephireinrichtung).</summary>
    public class ZephirEinrichtung : Datensatz
    {
        protected override string Tabelle => "zephireinrichtung";

        private static ZephirEinrichtung einrichtung;

        /// <summary>Nachkommastellen von Mengen.</summary>
        public int MengenangabenNKS { get; private set; }

        /// <summary>Nachkommastellen von Mengen in der Produktion.</summary>
        public int MengenAngabenNKS_PPS { get; private set; }

        /// <summary>
        /// Private, so GetEinrichtung is the only way to obtain an instance.
        /// </summary>
        private ZephirEinrichtung(int ID) : base(ID) { }

        public static ZephirEinrichtung GetEinrichtung() => einrichtung ??= new ZephirEinrichtung(1);

        protected override void Lesen(DataRow Zeile)
        {
            MengenangabenNKS = Wert<int>(Zeile, "MengenangabenNKS");
            MengenAngabenNKS_PPS = Wert<int>(Zeile, "MengenAngabenNKS_PPS");
        }
    }
}

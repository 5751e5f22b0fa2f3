/*
 * Read-only record mapped to fremdleistungtechpos. TechnologiePosition.FLTechPos loads the rows
 * for its ID and uses the first one, and Lesen copies the article number and both descriptions as
 * text.
 */
using System.Data;
using DatabaseLibrary.Base;

namespace PPS.Planung.Technologien.PositionenUndCollections
{
    /// <summary>
    /// Der Artikel, unter dem eine Technologieposition als Fremdleistung bestellt wird.
    /// </summary>
    public class FremdleistungTechPos : Datensatz
    {
        protected override string Tabelle => "fremdleistungtechpos";

        public int TechPosID { get; set; }
        public string ArtikelNummer { get; set; }
        public string ArtikelBezeichnung { get; set; }
        public string ArtikelBezeichnung2 { get; set; }

        protected override void Lesen(DataRow Zeile)
        {
            // TechPosID is the key that FLTechPos filters on.
            TechPosID = Wert<int>(Zeile, "TechPosID");
            ArtikelNummer = Wert<string>(Zeile, "ArtikelNummer");
            ArtikelBezeichnung = Wert<string>(Zeile, "ArtikelBezeichnung");
            ArtikelBezeichnung2 = Wert<string>(Zeile, "ArtikelBezeichnung2");
        }
    }
}

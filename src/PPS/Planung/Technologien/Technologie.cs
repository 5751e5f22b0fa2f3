/*
 * Loads a routing record from the "technologie" table and exposes its header fields, its base
 * article, a costing built from its KalkAGGrundlagen rows, and its positions. The positions are
 * fetched on first access and then kept, while the article and the costing are built anew on every
 * read.
 */
using System.Data;
using DatabaseLibrary.Base;
using PPS.Planung.Beschreibungstexte;
using PPS.Planung.Technologien.Kalkulation.Datenklassen;
using PPS.Planung.Technologien.PositionenUndCollections;
using WaWi.Artikel.Artikelstamm;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Technologien
{
    /// <summary>
    /// Technologie: der Arbeitsplan eines Erzeugnisses, eine Folge von Technologiepositionen.
    /// </summary>
    public class Technologie : Datensatz
    {
        protected override string Tabelle => "technologie";

        private TechnologiepositionCollection positioncollection;

        public Technologie(int ID) : base(ID) { }

        public string TechnologieNummer { get; set; }
        public string Bezeichnung { get; set; }

        /// <summary>Menge, für die die Vorgaben der Technologie gelten.</summary>
        public WertEinheit Losgröße { get; set; }
        public int BasisArtikelID { get; set; }
        public Beschreibungstext LangBeschreibung { get; set; }
        public Beschreibungstext KurzBeschreibung { get; set; }

        /// <summary>
        /// An ID of 0 means there is no article. Every access constructs a new Basisartikel, so
        /// callers that need one instance should keep it.
        /// </summary>
        public Basisartikel BasisArtikel => BasisArtikelID == 0 ? null : new Basisartikel(BasisArtikelID);
        /// <summary>
        /// Loads all KalkAGGrundlagen rows with this TechnologieID on every read, because nothing
        /// is cached.
        /// </summary>
        public Kalkulation.Datenklassen.Kalkulation AktKalkulation => new Kalkulation.Datenklassen.Kalkulation(LadeListe<KalkAGGrundlagen>($"TechnologieID = {ID}"));

        public TechnologiepositionCollection Positioncollection
        {
            // The first get builds the collection from TechnologiePosition.ZuTechnologie(this).
            // Setting the property replaces it, and setting null makes the next get rebuild it.
            get => positioncollection ??= new TechnologiepositionCollection(this);
            set => positioncollection = value;
        }

        protected override void Lesen(DataRow Zeile)
        {
            TechnologieNummer = Wert<string>(Zeile, "TechnologieNummer");
            Bezeichnung = Wert<string>(Zeile, "Bezeichnung");
            Losgröße = Einheitenspalte.Lesen(Zeile, "fpLosgroesse");
            BasisArtikelID = Wert<int>(Zeile, "BasisArtikelID");
            LangBeschreibung = new Beschreibungstext(Wert<string>(Zeile, "LangBeschreibung"));
            KurzBeschreibung = new Beschreibungstext(Wert<string>(Zeile, "KurzBeschreibung"));
        }
    }
}

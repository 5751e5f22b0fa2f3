using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DatabaseLibrary.Base;
using PPS.Ressourcen;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.BaseControls.PlantafelControl;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Eine Plantafel: der Produktivleitstand, eine Planungsvariante oder die Historie, mit ihren Aufträgen und Ressourcen.
    /// Die Version ist dtBearbeitung; sie ändert sich mit jedem Speichern.
    /// </summary>
    public class FlsPlantafel : Datensatz
    {
        private DateTime? version;

        /// <summary>Eine neue Plantafel (Planungsvariante); ihre ID entsteht beim Speichern.</summary>
        public FlsPlantafel(FlsHistorie Parent)
        {
            this.Parent = Parent;
            FlsFaDimension = new FlsFaDimension(this);
            FlsRessourceDimension = new FlsRessourceDimension(this);
            FlsAgDimension = new FlsAgDimension(this);
            FlsTechnologieDimension = new FlsTechnologieDimension(this);
        }

        /// <summary>Die gespeicherte Plantafel; Load liest sie.</summary>
        public FlsPlantafel(FlsHistorie Parent, int ID) : this(Parent)
        {
            this.ID = ID;
        }

        protected override string Tabelle => "flsplantafel";

        public FlsHistorie Parent { get; }
        public string Nummer { get; set; }
        public PlantafelTyp PlantafelTyp { get; set; } = PlantafelTyp.PlanungVariante;
        public DateTime? ZeitEinchecken { get; set; }

        /// <summary>Gesetzt vom Einplanen, zurückgesetzt von jeder Änderung.</summary>
        public bool IsTerminiert { get; set; }

        public FlsFaDimension FlsFaDimension { get; }
        public FlsRessourceDimension FlsRessourceDimension { get; }
        public FlsAgDimension FlsAgDimension { get; }
        public FlsTechnologieDimension FlsTechnologieDimension { get; }
        public List<Meldung> Meldungen { get; } = new List<Meldung>();

        /// <summary>Die gelöschten und gespeicherten Aufträge.</summary>
        public List<FlsAuftrag> Bin { get; } = new List<FlsAuftrag>();

        /// <summary>Die Historie zu dieser Plantafel, null für die Historie selbst.</summary>
        internal FlsPlantafel HistoriePlantafel => Parent.FlsPlantafelHistorie == this ? null : Parent.FlsPlantafelHistorie;

        /// <summary>Ob die geladene Plantafel seitdem anderswo gespeichert wurde.</summary>
        public bool VersionChanged => version != null && !Equals(Db.getScalar($"SELECT dtBearbeitung FROM flsplantafel WHERE FlsPlantafelID = {ID}"), version);

        public static int GetPlantafelID(PlantafelTyp PlantafelTyp) => Convert.ToInt32(Db.getScalar($"SELECT FlsPlantafelID FROM flsplantafel WHERE ePlantafelTyp = {PlantafelTyp.ID}"));

        public static string GetNummer(int FlsPlantafelID) => (string)Db.getScalar($"SELECT Nummer FROM flsplantafel WHERE FlsPlantafelID = {FlsPlantafelID}");

        /// <returns>true, wenn die Plantafel veraltet ist und neu geladen werden muss; der Editiermodus ist dann nicht gesetzt.</returns>
        public override bool QueryEditmode() => VersionChanged || base.QueryEditmode();

        public void SetModifiedThis() => SetModified();

        public FlsRessource GetFlsRessource(Ressource Ressource) => FlsRessourceDimension.GetDimensionElement(Ressource.RessourcenHeaderID, Ressource);

        /// <summary>Liest die Plantafel, mit Kindern auch ihre Aufträge, Belegungen und Zuordnungen.</summary>
        public void Load(bool MitKinder)
        {
            Laden(ID);
            if (!MitKinder)
                return;
            var belegungen = Db.getDataTable($"SELECT b.* FROM flsbelegung b JOIN flsauftrag a ON a.FlsAuftragID = b.FlsAuftragID WHERE a.FlsPlantafelID = {ID} ORDER BY b.FapAgID, b.FlsBelegungID")
                .Rows.Cast<DataRow>().ToLookup(z => Convert.ToInt32(z["FlsAuftragID"]));
            var zuordnungen = Db.getDataTable($"SELECT z.* FROM flszuordnung z JOIN flsbelegung b ON b.FlsBelegungID = z.FlsBelegungID JOIN flsauftrag a ON a.FlsAuftragID = b.FlsAuftragID WHERE a.FlsPlantafelID = {ID} ORDER BY z.FlsZuordnungID")
                .Rows.Cast<DataRow>().ToLookup(z => Convert.ToInt32(z["FlsBelegungID"]));
            foreach (DataRow zeile in Db.getDataTable($"SELECT * FROM flsauftrag WHERE FlsPlantafelID = {ID} ORDER BY FlsAuftragID").Rows)
            {
                var auftrag = new FlsAuftrag(this, Convert.ToInt32(zeile["FaID"]));
                auftrag.Übernehmen(zeile);
                foreach (var b in belegungen[auftrag.ID])
                {
                    var belegung = new FlsBelegung(auftrag, Convert.ToInt32(b["FapAgID"]), Convert.ToInt32(b["TechPosID"]), null);
                    belegung.Übernehmen(b);
                    foreach (var z in zuordnungen[belegung.ID])
                        new FlsZuordnung(belegung).Übernehmen(z);
                }
            }
        }

        /// <summary>Speichert die Plantafel, mit Kindern auch alles Neue, Geänderte und Gelöschte; gelöschte Aufträge kommen in den Bin.</summary>
        /// <param name="loadEditMode">Der Editiermodus bleibt, wie er ist; die Aufrufer verlassen ihn selbst.</param>
        public void Save(bool mitKinder = true, bool loadEditMode = false)
        {
            base.Save();
            if (!mitKinder)
                return;
            foreach (var fa in FlsFaDimension.Elemente.Where(w => w.FlsAuftrag != null).ToList())
            {
                var auftrag = fa.FlsAuftrag;
                auftrag.Save();
                if (auftrag.Deleted)
                {
                    fa.RemoveFlsAuftrag(auftrag);
                    Bin.Add(auftrag);
                }
            }
        }

        /// <summary>Übernimmt alle Aufträge der Vorlage mit Belegungen, Zuordnungen und Fixierungen.</summary>
        /// <param name="vollständigGeladen">Die Vorlage ist mit allen Kindern geladen (die Aufrufer stellen das sicher).</param>
        public void SetVonVorlage(FlsPlantafel Vorlage, bool vollständigGeladen)
        {
            foreach (var fa in Vorlage.FlsFaDimension.Elemente.Where(w => w.FlsAuftrag?.Deleted == false))
                new FlsAuftrag(this, fa.FaID).SetVonVorlage(fa.FlsAuftrag, true);
        }

        protected override void Lesen(DataRow Zeile)
        {
            PlantafelTyp = EnumWrapper.GetByID<PlantafelTyp>(Wert<int>(Zeile, "ePlantafelTyp"));
            Nummer = Wert<string>(Zeile, "Nummer");
            ZeitEinchecken = Wert<DateTime?>(Zeile, "dtEinchecken");
            version = Wert<DateTime?>(Zeile, "dtBearbeitung");
        }

        protected override void Schreiben(IDictionary<string, object> Spalten)
        {
            Spalten["ePlantafelTyp"] = PlantafelTyp.ID;
            Spalten["Nummer"] = Nummer;
            Spalten["dtEinchecken"] = ZeitEinchecken;
            Spalten["dtBearbeitung"] = version = Db.GetDateTime();
        }
    }
}

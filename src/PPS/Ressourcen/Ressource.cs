/*
 * Shared base for production resources. It reads the common columns (header ID, work area, four
 * cost rates) and turns a global resource header ID into the right subclass.
 * GetByRessourcenHeaderID first reads the type from ressourcenheader, then loads the row from that
 * type's table. Mitglieder calls it once for each row of ressourcenmitglied, so pool and group
 * members come back typed; a member group loads its own members only when asked. Nothing is
 * cached, and every member access queries the database again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PPS.Betriebsmittel;
using PPS.Organisationseinheiten;
using PPS.Ressourcen.Maschinen;
using PPS.Ressourcen.Mitarbeiter;
using PPS.Ressourcen.Pool;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Interfaces;

namespace PPS.Ressourcen
{
    /// <summary>
    /// Ressource der Fertigung. Neben der ID ihrer Art (KomponentenID der Fertigungsauftragspositionen)
    /// hat jede Ressource eine über alle Arten eindeutige RessourcenHeaderID (Tabelle ressourcenheader).
    /// </summary>
    public abstract class Ressource : AbstractDetaildatensatz
    {
        protected Ressource() { }
        protected Ressource(int ID) : base(ID) { }

        public abstract FapTyp FapTyp { get; }
        /// <summary>
        /// Set only in Lesen; Mitglieder filters ressourcenmitglied by this value.
        /// </summary>
        public int RessourcenHeaderID { get; private set; }
        /// <summary>
        /// 0 means no work area; Werkbereich then returns null and LoadWerkbereichIDs leaves it
        /// out.
        /// </summary>
        public int WerkbereichID { get; set; }
        /// <summary>
        /// Created once per instance and filled in place by Lesen, so the reference stays the same.
        /// </summary>
        public Kostenobjekt Kostenobjekt { get; } = new Kostenobjekt();

        public Werkbereich Werkbereich => WerkbereichID == 0 ? null : Werkbereich.GetWerkbereich(WerkbereichID);
        /// <summary>
        /// No null check: this throws when FapTyp is null.
        /// </summary>
        public bool IsHumanRessource => FapTyp.IsHumanRessource;

        /// <summary>
        /// Trim removes the gap when one part is empty, e.g. Nummer "M7" with empty Bezeichnung
        /// gives "M7".
        /// </summary>
        public string GetBezeichnung() => $"{Nummer} {Bezeichnung}".Trim();
        public override string ToString() => GetBezeichnung();

        public static Ressource GetByRessourcenHeaderID(int RessourcenHeaderID)
        {
            // The type is looked up first because the header ID alone does not say which table
            // holds the resource.
            var typ = EnumWrapper.GetByID<FapTyp>(Convert.ToInt32(Db.getScalar($"SELECT eFapTyp FROM ressourcenheader WHERE RessourcenHeaderID = {RessourcenHeaderID}")));
            var bedingung = $"RessourcenHeaderID = {RessourcenHeaderID}";
            // Machine, worker, worker group and tool each load from their own table; any other
            // type, and a null type, falls through to PoolBase. Each branch takes element [0], so
            // an empty result throws.
            return typ == FapTyp.Maschine ? LadeListe<Maschine>(bedingung)[0]
                : typ == FapTyp.Arbeitskraft ? LadeListe<Arbeitskraft>(bedingung)[0]
                : typ == FapTyp.Arbeitskraftgruppe ? LadeListe<ArbeitskraftGruppe>(bedingung)[0]
                : typ == FapTyp.Werkzeug ? LadeListe<Werkzeug.Werkzeug>(bedingung)[0]
                : LadeListe<PoolBase>(bedingung)[0];
        }

        /// <summary>Die Mitglieder eines Pools bzw. einer Gruppe (Tabelle ressourcenmitglied).</summary>
        protected List<Ressource> Mitglieder() =>
            Db.getDataTable($"SELECT MitgliedHeaderID FROM ressourcenmitglied WHERE RessourcenHeaderID = {RessourcenHeaderID}")
                .Rows.Cast<DataRow>().Select(z => GetByRessourcenHeaderID(Convert.ToInt32(z[0]))).ToList();

        /// <summary>Die Werkbereiche der Mitglieder eines Pools bzw. einer Gruppe.</summary>
        public IEnumerable<int> LoadWerkbereichIDs() => Mitglieder().Select(s => s.WerkbereichID).Where(w => w != 0).Distinct();

        protected override void Lesen(DataRow Zeile)
        {
            // Base columns first; every subclass calls this before reading its own columns.
            base.Lesen(Zeile);
            RessourcenHeaderID = Wert<int>(Zeile, "RessourcenHeaderID");
            WerkbereichID = Wert<int>(Zeile, "WerkbereichID");
            // Copies the four cost columns into the existing Kostenobjekt.
            Kostenobjekt.KostenFix = Wert<decimal>(Zeile, "fpKostenFix");
            Kostenobjekt.KostenTS = Wert<decimal>(Zeile, "fpKostenTS");
            Kostenobjekt.KostenTWP = Wert<decimal>(Zeile, "fpKostenTWP");
            Kostenobjekt.KostenTMP = Wert<decimal>(Zeile, "fpKostenTMP");
        }
    }
}

/*
 * A material withdrawal slip record that stores only its order's ID. The order and the slip's
 * withdrawal lines are loaded on first access and then kept.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;

namespace PPS.Fertigungsaufträge.Lagerverwaltung
{
    /// <summary>
    /// Ein Schein über die Materialentnahmen für einen Fertigungsauftrag.
    /// </summary>
    public class Materialentnahmeschein : Datensatz
    {
        protected override string Tabelle => "materialentnahmeschein";

        private Fertigungsauftrag fertigungsauftrag;
        private List<EntnahmeEinlagerungZuo> positionen;

        public Materialentnahmeschein(int ID) : base(ID) { }

        public int AuftragID { get; set; }
        /// <summary>
        /// Built from AuftragID on first access; a later change of AuftragID does not replace it.
        /// </summary>
        public Fertigungsauftrag Fertigungsauftrag => fertigungsauftrag ??= new Fertigungsauftrag(AuftragID);
        /// <summary>
        /// Lines whose MaterialentnahmescheinID is this slip's ID; their Auftragsposition stays
        /// unset here.
        /// </summary>
        public List<EntnahmeEinlagerungZuo> Positionen => positionen ??= LadeListe<EntnahmeEinlagerungZuo>($"MaterialentnahmescheinID = {ID}");

        protected override void Lesen(DataRow Zeile) => AuftragID = Wert<int>(Zeile, "AuftragID");
    }
}

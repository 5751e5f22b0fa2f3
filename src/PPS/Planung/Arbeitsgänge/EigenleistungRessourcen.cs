/*
 * Row of eigenleistungressourcen linking an operation to a resource header, with its roles and
 * pool count. Eigenleistung loads these rows per operation through ZuArbeitsgang, and the
 * Ressource object is resolved from RessourcenHeaderID on first access.
 */
using System.Collections.Generic;
using System.Data;
using DatabaseLibrary.Base;
using PPS.Ressourcen;

namespace PPS.Planung.Arbeitsgänge
{
    /// <summary>
    /// Ressource, die ein Arbeitsgang in Eigenleistung einsetzt, mit ihrer Rolle (rüsten, bearbeiten).
    /// </summary>
    public class EigenleistungRessourcen : Datensatz
    {
        protected override string Tabelle => "eigenleistungressourcen";

        private Ressource ressource;

        public int RessourcenHeaderID { get; set; }
        public bool Bearbeiter { get; set; }
        public bool Einrichter { get; set; }
        public bool BeimTerminierenBerücksichtigen { get; set; }

        /// <summary>Wie viele Mitglieder eines Pools eingesetzt werden.</summary>
        public int AnzahlRessourcen { get; set; }
        public string KurzText { get; set; }

        public Ressource Ressource
        {
            // The setter replaces the cached Ressource without changing RessourcenHeaderID, so the
            // two can diverge.
            get => ressource ??= Ressource.GetByRessourcenHeaderID(RessourcenHeaderID);
            set => ressource = value;
        }

        internal static List<EigenleistungRessourcen> ZuArbeitsgang(int ArbeitsgangID) => LadeListe<EigenleistungRessourcen>($"ArbeitsgangID = {ArbeitsgangID}");

        protected override void Lesen(DataRow Zeile)
        {
            RessourcenHeaderID = Wert<int>(Zeile, "RessourcenHeaderID");
            Bearbeiter = Wert<bool>(Zeile, "Bearbeiter");
            Einrichter = Wert<bool>(Zeile, "Einrichter");
            // The column name is spelled without the umlaut, unlike the property.
            BeimTerminierenBerücksichtigen = Wert<bool>(Zeile, "BeimTerminierenBeruecksichtigen");
            // Read as stored; nothing here limits it to the size of the pool.
            AnzahlRessourcen = Wert<int>(Zeile, "AnzahlRessourcen");
            KurzText = Wert<string>(Zeile, "KurzText");
        }
    }
}

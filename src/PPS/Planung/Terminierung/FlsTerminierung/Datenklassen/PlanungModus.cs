using WindowsControlLibrary.Base;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Richtung, in der ein Auftrag eingeplant wird; Aufträge mit kleinerer Priorität werden zuerst eingeplant.
    /// </summary>
    public class PlanungModus : EnumWrapper
    {
        public static readonly PlanungModus None = new PlanungModus(0, "Keine", 3);
        public static readonly PlanungModus Vorwärts = new PlanungModus(1, "Vorwärts", 2);
        public static readonly PlanungModus Rückwärts = new PlanungModus(2, "Rückwärts", 1);

        private PlanungModus(int ID, string Bezeichnung, int Priorität) : base(ID, Bezeichnung)
        {
            this.Priorität = Priorität;
        }

        public int Priorität { get; }
        public bool IsVorwärts => this == Vorwärts;
        public bool IsRückwärts => this == Rückwärts;
    }
}

using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung.Arbeitsgänge
{
    /// <summary>
    /// Vorgabezeiten eines Arbeitsgangs; null, wenn nicht gepflegt.
    /// </summary>
    public class Zeitobjekt
    {
        /// <summary>Rüstzeit.</summary>
        public WertEinheit TS { get; set; }

        /// <summary>Personalzeit je Durchlauf.</summary>
        public WertEinheit TWP { get; set; }

        /// <summary>Maschinenzeit je Durchlauf.</summary>
        public WertEinheit TMP { get; set; }

        /// <summary>Übergangszeit nach dem Arbeitsgang.</summary>
        public WertEinheit TT { get; set; }

        /// <summary>Wartezeit.</summary>
        public WertEinheit TQ { get; set; }

        /// <summary>Die längere von Personal- und Maschinenzeit.</summary>
        public WertEinheit TPMax => WertEinheit.Max(TWP, TMP);
    }
}

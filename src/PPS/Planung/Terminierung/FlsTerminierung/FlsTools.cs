using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;

namespace PPS.Planung.Terminierung.FlsTerminierung
{
    /// <summary>
    /// Protokoll der FLS-Vorgänge: Überschriften und Meldungen; eine Meldung beginnt mit '>'.
    /// </summary>
    public static class FlsTools
    {
        public static void ProtokollAddÜberschrift(ref string Protokoll, string Überschrift) => Protokoll += Überschrift + "\r\n";

        public static void ProtokollAddMeldung(ref string Protokoll, string Meldung) => Protokoll += "> " + Meldung + "\r\n";

        public static void ProtokollAddMeldung(ref string Protokoll, FlsFertigungsauftrag FlsFa, string Meldung) => ProtokollAddMeldung(ref Protokoll, FlsFa.FaVolleNummer + ": " + Meldung);

        public static void ProtokollAddMeldung(ref string Protokoll, FlsFertigungsauftrag FlsFa, object PositionsNummer, string Meldung) => ProtokollAddMeldung(ref Protokoll, FlsFa.FaVolleNummer + "/" + PositionsNummer + ": " + Meldung);

        public static bool ProtokollContainsMeldungen(string Protokoll) => Protokoll?.Contains(">") == true;
    }
}

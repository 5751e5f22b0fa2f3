/*
 * Builds a text log by appending to a string passed by ref. Headings are plain lines, and messages
 * are prefixed with "> ". Message lines can carry the order number and position number in front.
 * ProtokollContainsMeldungen tells whether any message was written. A static table lists, for each
 * planning-board dimension, which description modes the view offers.
 */
using System.Collections.Generic;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.BaseControls.PlantafelControl;

namespace PPS.Planung.Terminierung.FlsTerminierung
{
    /// <summary>
    /// Protokoll der FLS-Vorgänge (Überschriften und Meldungen; eine Meldung beginnt mit '>') und die Ansichten der Plantafel.
    /// </summary>
    public static class FlsTools
    {
        /// <summary>
        /// Every entry ends with CRLF, so the log can be shown line by line as it stands.
        /// </summary>
        public static void ProtokollAddÜberschrift(ref string Protokoll, string Überschrift) => Protokoll += Überschrift + "\r\n";

        public static void ProtokollAddMeldung(ref string Protokoll, string Meldung) => Protokoll += "> " + Meldung + "\r\n";

        /// <summary>
        /// This prefixes the order's full number, for example "4711: text", and goes through the
        /// plain overload, so the "&gt; " marker stays.
        /// </summary>
        public static void ProtokollAddMeldung(ref string Protokoll, FlsFertigungsauftrag FlsFa, string Meldung) => ProtokollAddMeldung(ref Protokoll, FlsFa.FaVolleNummer + ": " + Meldung);

        /// <summary>
        /// The position number is joined with a slash, as in "4711/20: text", and any object is
        /// turned into text by concatenation.
        /// </summary>
        public static void ProtokollAddMeldung(ref string Protokoll, FlsFertigungsauftrag FlsFa, object PositionsNummer, string Meldung) => ProtokollAddMeldung(ref Protokoll, FlsFa.FaVolleNummer + "/" + PositionsNummer + ": " + Meldung);

        /// <summary>
        /// The check only looks for '&gt;' anywhere in the text, and a null log yields false.
        /// </summary>
        public static bool ProtokollContainsMeldungen(string Protokoll) => Protokoll?.Contains(">") == true;

        /// <summary>Was die Ansicht einer Dimension zur Wahl stellt: die Beschreibungen ihrer Zeilen.</summary>
        public static readonly Dictionary<PlantafelDimension, EnumWrapper[]> AnsichtmodusEinstellungen = new Dictionary<PlantafelDimension, EnumWrapper[]>
        {
            [PlantafelDimension.FlsFertigungsauftrag] = new EnumWrapper[] { DimensionBeschreibung.Nr, DimensionBeschreibung.BezNr, DimensionBeschreibung.ArtikelNr, DimensionBeschreibung.BelegzuordnungKundeNrBez, DimensionBeschreibung.BelegzuordnungVerkaufsbeleg, DimensionBeschreibung.FaStatus },
            [PlantafelDimension.FlsTechnologie] = new EnumWrapper[] { DimensionBeschreibung.Nr, DimensionBeschreibung.BezNr },
            [PlantafelDimension.FlsArbeitsgang] = new EnumWrapper[] { DimensionBeschreibung.Nr, DimensionBeschreibung.BezNr, DimensionBeschreibung.ArtikelNr },
            [PlantafelDimension.FlsRessourceBeauftragt] = new EnumWrapper[] { DimensionBeschreibung.Nr, DimensionBeschreibung.BezNr, DimensionBeschreibung.ArtikelNr, DimensionBeschreibung.RessourceTypGruppe },
            [PlantafelDimension.FlsRessourceReserviert] = new EnumWrapper[] { DimensionBeschreibung.Nr, DimensionBeschreibung.BezNr, DimensionBeschreibung.ArtikelNr, DimensionBeschreibung.RessourceTypGruppe },
        };
    }
}

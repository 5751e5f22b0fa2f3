/*
 * Adds scheduling hooks for production orders to the console message broker: abstract lookups that
 * a derived class supplies, and three confirmation dialogs. Each dialog computes or formats a
 * schedule, renders it as translated text lines and asks a yes/no question through the inherited
 * SendMessage. The coarse and calendar-week dialogs return their helper only on Yes, so callers
 * treat null as rejection.
 */
using System.Globalization;
using System.Linq;
using PPS.Fertigungsaufträge;
using PPS.Planung.Terminierung;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using PPS.Planung.Terminierung.Grobterminierung;
using PPS.Planung.Terminierung.KwTerminierung;
using WindowsControlLibrary.Globalization;

namespace Daten.Pps
{
    /// <summary>
    /// Verweise der PPS-Daten auf die Logik und die Dialoge der Terminierung; die Logik registriert ihre Ableitung als Instanz.
    /// </summary>
    public abstract class VerweisManager : Daten.VerweisManager
    {
        /// <summary>
        /// Casts the shared base instance: it yields null when none is set and throws
        /// InvalidCastException if the registered instance is of another type.
        /// </summary>
        public new static VerweisManager Instanz => (VerweisManager)Daten.VerweisManager.Instanz;

        public abstract FlsFertigungsauftrag GetFlsFaWennTerminiert(int FaID);

        public abstract FaTerminierung GetTerminierung(Fertigungsauftrag Fertigungsauftrag);

        public abstract FaTerminierung GetTerminierung(Fertigungsauftrag Fertigungsauftrag, Terminierungsart Terminierungsart);

        /// <summary>Zeigt die berechnete Grobterminierung; null, wenn der Benutzer sie nicht übernimmt.</summary>
        public GrobterminierungHelper ShowGrobterminierungDialog(Fertigungsauftrag Fertigungsauftrag)
        {
            var helper = new GrobterminierungHelper(Fertigungsauftrag);
            helper.Terminieren(Fertigungsauftrag.WunschEnde.Datum);
            // One line per scheduled position; the format {3:0.##} prints the duration with at
            // most two decimals and drops trailing zeros.
            var text = string.Join("\n", helper.TerminiertePositionen.Select(p => Sprachtools.Translate("TechPos {0}: {1:dd.MM.yy HH:mm} bis {2:dd.MM.yy HH:mm} ({3:0.##} Tage)", p.TechPosID, p.DateStart, p.DateEnde, p.Dauer)));
            return Übernehmen(text, Sprachtools.Translate("Grobterminierung")) ? helper : null;
        }

        /// <summary>Zeigt die berechnete KW-Terminierung; null, wenn der Benutzer sie nicht übernimmt.</summary>
        public KwTerminierungHelper ShowKwTerminierungDialog(Fertigungsauftrag Fertigungsauftrag)
        {
            var helper = new KwTerminierungHelper(Fertigungsauftrag);
            helper.LadePositionen(Fertigungsauftrag.WunschEnde.Datum);
            // Positions are loaded first, then a copied list of them is passed back for scheduling
            // against the same desired end date.
            helper.Terminieren(helper.TerminiertePositionen.ToList(), Fertigungsauftrag.WunschEnde.Datum);
            var kw = CultureInfo.CurrentCulture.Calendar;
            // A week starts on Monday and belongs to the year that holds at least four of its
            // days; around the turn of the year GetWeekOfYear can still differ from ISO 8601
            // numbering.
            var text = string.Join("\n", helper.TerminiertePositionen.Select(p => Sprachtools.Translate("TechPos {0}: KW {1} bis KW {2} ({3:dd.MM.yy} bis {4:dd.MM.yy})", p.TechPosID,
                kw.GetWeekOfYear(p.DateStart, CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday), kw.GetWeekOfYear(p.DateEnde, CalendarWeekRule.FirstFourDayWeek, System.DayOfWeek.Monday), p.DateStart, p.DateEnde)));
            return Übernehmen(text, Sprachtools.Translate("KW-Terminierung")) ? helper : null;
        }

        /// <summary>Zeigt die Einstellungen der FLS-Terminierung; false, wenn der Benutzer nicht einplanen will.</summary>
        public bool ShowEinplanungDialog(TerminierungEinstellungen Einstellungen, bool Erweitert)
        {
            // Placeholders 0 to 7 map in order to the arguments; both flags are shown as
            // translated yes/no words through JaNein.
            var text = Sprachtools.Translate("Fertigungsauftrag {0}\nPlanungsmodus: {1}\nWunsch-Start: {2:dd.MM.yy HH:mm}\nWunsch-Ende: {3:dd.MM.yy HH:mm}\nLiefertermin: {4:dd.MM.yy}\nMaterialplanung: {5}\nUnteraufträge: {6}\nDisposition aktualisieren: {7}",
                Einstellungen.FlsFa.FaVolleNummer, Einstellungen.PlanungModus, Einstellungen.WunschStart, Einstellungen.WunschEnde, Einstellungen.Liefertermin, Einstellungen.Materialplanungstyp, JaNein(Einstellungen.MitUas), JaNein(Einstellungen.DispositionAktualisieren));
            return Übernehmen(text, Sprachtools.Translate("Einplanung"));
        }

        private static string JaNein(bool Wert) => Wert ? Sprachtools.S_Ja : Sprachtools.S_Nein;

        /// <summary>
        /// Appends a translated apply question and counts only an explicit Yes as acceptance;
        /// because YesNo offers no Cancel, end of console input gives No.
        /// </summary>
        private static bool Übernehmen(string Text, string Titel) =>
            SendMessage(Text + "\n" + Sprachtools.Translate("Übernehmen?"), Titel, MessageType.Question, MessageOptions.YesNo) == MessageOption.Yes;
    }
}

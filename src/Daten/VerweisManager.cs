using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;

namespace Daten
{
    /// <summary>
    /// Verbindet die Logik mit der Oberfläche: Meldungen und Fragen auf der Konsole, Fehler auf der Fehlerausgabe.
    /// <see cref="Instanz"/> hält die Ausprägung des laufenden Programms (der Start setzt einen Logik.Pps.VerweisManager).
    /// </summary>
    public class VerweisManager
    {
        public static VerweisManager Instanz { get; set; }

        private static readonly Dictionary<MessageOption, string> antworten = new Dictionary<MessageOption, string>
        {
            [MessageOption.Yes] = "Ja",
            [MessageOption.No] = "Nein",
            [MessageOption.Cancel] = "Abbrechen",
            [MessageOption.OK] = "OK",
        };

        /// <summary>
        /// Schreibt die Meldung auf die Standardausgabe. Mit Optionen ist sie eine Frage: die Antwort (Anfangsbuchstabe) kommt von der Standardeingabe;
        /// am Ende der Eingabe gilt Abbrechen, wo es angeboten ist, sonst Nein.
        /// </summary>
        public static MessageOption SendMessage(string Text, string Caption = null, MessageType? Typ = null, MessageOptions? Optionen = null, string Details = null, MessageOutput output = MessageOutput.Default)
        {
            Console.WriteLine(Caption == null ? Text : Caption + ": " + Text);
            if (Optionen == null)
                return MessageOption.OK;
            var angeboten = Regex.Matches(Optionen.ToString(), "[A-Z][a-z]*").Cast<Match>()
                .Select(m => (MessageOption)Enum.Parse(typeof(MessageOption), m.Value, true)).ToList();
            while (true)
            {
                Console.WriteLine(string.Join(", ", angeboten.Select(o => char.ToLower(antworten[o][0]) + " " + antworten[o])) + "?");
                var eingabe = Console.ReadLine();
                if (eingabe == null)
                    return angeboten.Contains(MessageOption.Cancel) ? MessageOption.Cancel : MessageOption.No;
                foreach (var o in angeboten)
                    if (eingabe.Trim().ToLower() == char.ToLower(antworten[o][0]).ToString())
                        return o;
            }
        }

        /// <summary>Schreibt den Fehler mit den Hinweisen auf die Fehlerausgabe.</summary>
        public static void SendException(Exception Ex, string Caption = null, string hinweis = null, string Modul = null, string Methode = null,
                                         string additionalInformation = null, bool Anzeigen = true, MessageOutput output = MessageOutput.Default)
        {
            var teile = new[] { Caption, hinweis, Modul, Methode, additionalInformation, Ex.Message };
            Console.Error.WriteLine("Fehler: " + string.Join(": ", teile.Where(t => !string.IsNullOrEmpty(t))));
        }

        public static void SendException(Exception Ex, string Caption, bool Anzeigen) => SendException(Ex, Caption);

        public void RunWithSemaphore(SemaphoreSlim Semaphore, Action Aktion, string Text = null)
        {
            Semaphore.Wait();
            try
            {
                Aktion();
            }
            finally
            {
                Semaphore.Release();
            }
        }

        public void DisposeProgressbar_OBSOLETE() { }

        public void RunProgressManager(Action<IProgressDialog> Aktion, ProgressDialogTyp Typ) => Aktion(ProgressDialogNone.Instanz);
    }
}

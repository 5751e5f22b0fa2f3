/*
 * Tests framework services through the shared database connection and the console. Konsole swaps
 * standard input, output and error for the run of one action and restores them afterwards. The
 * transaction tests write users and count them, partly through a second connection that sees only
 * committed rows. Further tests cover WertEinheit conversion, question prompts answered from
 * standard input, Util.Min and Util.Max with null, and Program.Main's exit codes and help text.
 */
using System;
using System.Configuration;
using System.IO;
using Daten;
using DatabaseLibrary;
using PPS.Hauptprogramm;
using WindowsControlLibrary.SpecialControls.Einheiten;
using Xunit;

namespace Pps.Tests
{
    public class FrameworkTests : TestBasis
    {
        private static DbConnection Db => DbConnection.Current;
        /// <summary>
        /// A separate connection from the same connection string, outside any transaction of Db.
        /// </summary>
        private static readonly DbConnection andere = new DbConnection(ConfigurationManager.ConnectionStrings["Pps"].ConnectionString);

        /// <summary>
        /// NeueNummer makes each user name unique, so counts by name see only this test's rows.
        /// </summary>
        private static string NeuerBenutzer()
        {
            var name = "T" + NeueNummer();
            Db.nonquery($"INSERT INTO benutzer (Name, VollName) VALUES ('{name}', 'Test')");
            return name;
        }

        /// <summary>
        /// The names are joined with "','" into a quoted IN list.
        /// </summary>
        private static long Anzahl(DbConnection Verbindung, params string[] Namen) =>
            Convert.ToInt64(Verbindung.getScalar($"SELECT COUNT(*) FROM benutzer WHERE Name IN ('{string.Join("','", Namen)}')"));

        /// <summary>Führt Aktion mit Eingabe als Standardeingabe aus; gibt Standard- und Fehlerausgabe zurück.</summary>
        private static (string Aus, string Fehler) Konsole(string Eingabe, Action Aktion)
        {
            // The three current streams are kept so they can be restored.
            var (ein, aus, fehler) = (Console.In, Console.Out, Console.Error);
            var (neuAus, neuFehler) = (new StringWriter(), new StringWriter());
            Console.SetIn(new StringReader(Eingabe));
            Console.SetOut(neuAus);
            Console.SetError(neuFehler);
            // Restoring happens in finally, so a throwing action still leaves the console as it
            // was. The captured text is read after that.
            try { Aktion(); }
            finally
            {
                Console.SetIn(ein);
                Console.SetOut(aus);
                Console.SetError(fehler);
            }
            return (neuAus.ToString(), neuFehler.ToString());
        }

        [Fact]
        public void Transaktion_Dispose_schreibt_fest_Rollback_verwirft()
        {
            string fest, verworfen;
            // Disposing without Rollback commits the insert.
            using (Transaction.Wrap(Db))
                fest = NeuerBenutzer();
            using (var t = Transaction.Wrap(Db))
            {
                verworfen = NeuerBenutzer();
                t.Rollback();
            }
            // The committed user is counted on the other connection, where only committed rows are
            // visible.
            Assert.Equal(1, Anzahl(andere, fest));
            Assert.Equal(0, Anzahl(Db, verworfen));
        }

        [Fact]
        public void Innere_Transaktion_schließt_sich_der_äußeren_an()
        {
            string außen, innen;
            using (Transaction.Wrap(Db))
            {
                außen = NeuerBenutzer();
                // The inner Wrap joins the outer transaction, so its Rollback also discards the
                // outer insert. Both counts are 0 after the outer block ends.
                using (var t = Transaction.Wrap(Db))
                {
                    innen = NeuerBenutzer();
                    t.Rollback();
                }
            }
            Assert.Equal(0, Anzahl(Db, außen, innen));
        }

        [Fact]
        public void WertEinheit_rechnet_Zeiten_um()
        {
            // The later assertions fix h at 60 minutes, because 90 minutes become 1.5 of h.
            Einheit min = EinheitenTabelle.GetEinheitByID(EinheitenTabelle.cZeitEinheitMinuten), h = EinheitenTabelle.GetEinheitByID(13);
            var zeit = new WertEinheit(90, min);

            // Convert returns a new value and leaves zeit at 90 minutes.
            var stunden = zeit.Convert(h);
            Assert.Equal((1.5m, h, 90m, min), (stunden.Wert, stunden.AktEinheit, zeit.Wert, zeit.AktEinheit));

            // Two h minus 90 minutes is 0.5 h. The result keeps the left operand's unit.
            var rest = new WertEinheit(2, h) - zeit;
            Assert.Equal((0.5m, h), (rest.Wert, rest.AktEinheit));

            // ConvertTo changes stunden in place, back to 90 minutes.
            stunden.ConvertTo(min);
            Assert.Equal((90m, min), (stunden.Wert, stunden.AktEinheit));
        }

        [Fact]
        public void Frage_liest_die_Antwort_von_der_Eingabe()
        {
            var antworten = new MessageOption[3];
            // "j" answers YesNo with Yes. For YesNoCancel, "x" is not accepted and "a" gives
            // Cancel. "o" then answers OkCancel with OK.
            var (aus, _) = Konsole("j\nx\na\no\n", () =>
            {
                antworten[0] = VerweisManager.SendMessage("Frage", null, MessageType.Question, MessageOptions.YesNo);
                antworten[1] = VerweisManager.SendMessage("Frage", null, MessageType.Question, MessageOptions.YesNoCancel);
                antworten[2] = VerweisManager.SendMessage("Frage", null, MessageType.Question, MessageOptions.OkCancel);
            });
            Assert.Equal(new[] { MessageOption.Yes, MessageOption.Cancel, MessageOption.OK }, antworten);
            Assert.Contains("j Ja, n Nein, a Abbrechen?", aus);
        }

        [Fact]
        public void Frage_am_Ende_der_Eingabe_bricht_ab_wo_angeboten_sonst_Nein()
        {
            MessageOption mitAbbrechen = MessageOption.OK, ohne = MessageOption.OK;
            // At the end of empty input, a question offering Cancel returns Cancel, and a YesNo
            // question returns No.
            Konsole("", () =>
            {
                mitAbbrechen = VerweisManager.SendMessage("Frage", null, MessageType.Question, MessageOptions.YesNoCancel);
                ohne = VerweisManager.SendMessage("Frage", null, MessageType.Question, MessageOptions.YesNo);
            });
            Assert.Equal((MessageOption.Cancel, MessageOption.No), (mitAbbrechen, ohne));
        }

        [Fact]
        public void Min_und_Max_übergehen_null()
        {
            DateTime früh = new DateTime(2024, 1, 1), spät = früh.AddDays(1);
            // A null argument is passed over, and only two nulls give null.
            Assert.Equal(früh, Util.Max(null, früh));
            Assert.Equal(früh, Util.Min(früh, null));
            Assert.Equal((DateTime?)spät, Util.Max(früh, (DateTime?)spät));
            Assert.Null(Util.Min(null, null));
        }

        [Fact]
        public void Start_meldet_unbekannten_Befehl_und_Benutzer_mit_Exitcode_1()
        {
            int befehl = 0, benutzer = 0;
            var (_, fehler) = Konsole("", () =>
            {
                befehl = Program.Main(new[] { "gibtsnicht" });
                // Both an unknown command and an unknown --benutzer name end with exit code 1.
                benutzer = Program.Main(new[] { "hilfe", "--benutzer", "niemand" });
            });
            // Logs the configured test user in again after Main ran with --benutzer.
            Program.Anmelden(ConfigurationManager.AppSettings["Benutzer"]);
            Assert.Equal((1, 1), (befehl, benutzer));
            Assert.Contains("Unbekannter Befehl", fehler);
            Assert.Contains("Unbekannter Benutzer 'niemand'", fehler);
        }

        [Fact]
        public void Start_hilfe_listet_die_Befehle()
        {
            int ergebnis = 1;
            // "hilfe" exits with 0 and lists the commands, among them "terminieren FA" and
            // "plantafel".
            var (aus, _) = Konsole("", () => ergebnis = Program.Main(new[] { "hilfe" }));
            Assert.Equal(0, ergebnis);
            Assert.Contains("terminieren FA", aus);
            Assert.Contains("plantafel", aus);
        }
    }
}

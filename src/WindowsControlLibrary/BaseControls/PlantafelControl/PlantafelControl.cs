/*
 * Shows a Plantafel in a window, backed by an FlsKontext. The constructor loads the context's
 * data, then Anzeigen sets the period and the filter flags. It then fills read-only grid tabs: one
 * per dimension, one for the bookings that overlap the shown period, and one for the messages.
 * Every grid writes the Tag of its selected row into the shared PlantafelFokus. The "Auftrag
 * fixieren" button reads that focus to fix the chosen order's bookings and save the board. Closing
 * the window unloads the context's data.
 */
using System.Linq;
using System.Windows.Forms;
using Daten;
using PPS.Planung.Terminierung.FlsTerminierung;
using PPS.Planung.Terminierung.FlsTerminierung.Datenklassen;
using WindowsControlLibrary.Benutzerverwaltung;

namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>
    /// Die Plantafel als Fenster: je Dimension ihre Zeilen, dazu die Belegungen im gezeigten Zeitraum und die Meldungen.
    /// Ausgefilterte Zeilen und ihre Belegungen fehlen, wenn die Dimension ausgeblendete Zeilen nicht zeigt.
    /// </summary>
    public class PlantafelControl : Form
    {
        /// <summary>
        /// Used for booking start and end and for the data timestamp; the footer shows the period
        /// and holidays as dates only.
        /// </summary>
        private const string Format = "dd.MM.yyyy HH:mm";
        private readonly FlsKontext kontext;
        private readonly TabControl reiter = new TabControl { Dock = DockStyle.Fill };
        private readonly Label zeitraum = new Label { Dock = DockStyle.Bottom, AutoSize = true };

        /// <param name="FlsPlantafelID">Die Planungsvariante; null: der Produktivleitstand.</param>
        public PlantafelControl(User User, int? FlsPlantafelID, bool Editmode)
        {
            kontext = new FlsKontext(User, new PlantafelFokus(), Fenstermodus.Normal);
            // Loading runs as Preload, Load and Postload in this order before anything reads the
            // context.
            kontext.PreloadData(ProgressDialogNone.Instanz, FlsPlantafelID, Editmode);
            kontext.LoadData(ProgressDialogNone.Instanz);
            kontext.PostloadData();
            Text = kontext.GetDialogCaption(out _);
            Width = 1000;
            Height = 600;
            var fixieren = new Button { Text = "Auftrag fixieren", Dock = DockStyle.Top };
            fixieren.Click += (s, e) => Fixieren();
            // The Fill tab control is first in the collection, so WinForms docks it last, into the
            // space left by the Top button and the Bottom label.
            Controls.AddRange(new Control[] { reiter, zeitraum, fixieren });
            FormClosed += (s, e) => kontext.UnloadData();
            Anzeigen();
        }

        /// <summary>
        /// InitZeitDimension and FilterDimensionElemente must run first, because the overlap test
        /// and Sichtbar below read the period and the filter flags. Clearing the tabs makes a
        /// repeated call rebuild the tabs rather than append to them.
        /// </summary>
        private void Anzeigen()
        {
            kontext.InitZeitDimension();
            kontext.FilterDimensionElemente();
            reiter.TabPages.Clear();
            foreach (var dimension in kontext.PlantafelDimensionen)
            {
                var tabelle = Tabelle(dimension.Bezeichnung, "Bezeichnung");
                // The element is both the row's Tag and its only cell value.
                foreach (var element in kontext.GetDimensionElemente(dimension).Where(w => Sichtbar(dimension, w)))
                    Zeile(tabelle, element, element);
            }
            var belegungen = Tabelle("Belegungen", "Belegung", "Start", "Ende");
            // A booking is kept only if it is visible in every dimension (a null dimension element
            // counts as visible) and it overlaps [StartDatum, EndeZeitpunkt). A missing Start
            // counts as StartDatum and a missing Ende as EndeZeitpunkt, so an open-ended booking
            // still shows. With 01.03 to 07.03 shown, EndeZeitpunkt is 08.03 00:00, so a booking
            // starting exactly then is left out.
            foreach (var element in kontext.GetDatenElemente().Where(w => kontext.PlantafelDimensionen.All(d => Sichtbar(d, w.GetDimensionElement(d, kontext)))
                && (w.Start ?? kontext.StartDatum) < kontext.EndeZeitpunkt && (w.Ende ?? kontext.EndeZeitpunkt) > kontext.StartDatum))
                Zeile(belegungen, element, element.GetBezeichnung(kontext, true), element.Start?.ToString(Format), element.Ende?.ToString(Format));
            var meldungen = Tabelle("Meldungen", "Priorität", "Element", "Beschreibung");
            foreach (var meldung in kontext.GetMeldungen())
                Zeile(meldungen, meldung.BetroffenesFokusElement, meldung.Priorität, (object)meldung.BetroffenesFokusElement ?? meldung.DimensionElement, meldung.Beschreibung);
            // A null data timestamp prints as empty text, and each holiday is appended as ",
            // Feiertag" plus its date.
            zeitraum.Text = $"Datenstand {kontext.ZeitDatenstand?.ToString(Format)}, gezeigt {kontext.StartDatum:dd.MM.yyyy} bis {kontext.EndeDatum:dd.MM.yyyy}"
                + string.Concat(kontext.Feiertage.Select(s => $", Feiertag {s:dd.MM.yyyy}"));
        }

        /// <summary>
        /// A null or unfiltered element is always visible; a filtered one shows only if its
        /// dimension's settings allow hidden rows. The dictionary needs an entry for every
        /// dimension it is asked about.
        /// </summary>
        private bool Sichtbar(PlantafelDimension Dimension, IDimensionElement Element) =>
            Element == null || !Element.DimensionElementIsAusgefiltert || kontext.PlantafelDimensionEinstellungenDictionary[Dimension].ShowAusgeblendeteZeilen;

        /// <summary>
        /// Each call appends its tab, so the tabs appear in call order. Every column gets the given
        /// string as both name and header.
        /// </summary>
        private DataGridView Tabelle(string Titel, params string[] Spalten)
        {
            var tabelle = new DataGridView
            {
                Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill
            };
            foreach (var spalte in Spalten)
                tabelle.Columns.Add(spalte, spalte);
            // If there is no current row, or the row's Tag is not an IFokusElement, the focus
            // becomes null.
            tabelle.SelectionChanged += (s, e) => kontext.PlantafelFokus.FokusElement = tabelle.CurrentRow?.Tag as IFokusElement;
            var seite = new TabPage(Titel);
            seite.Controls.Add(tabelle);
            reiter.TabPages.Add(seite);
            return tabelle;
        }

        /// <summary>
        /// Rows.Add returns the new row's index, which is used to attach the element as Tag.
        /// </summary>
        private static void Zeile(DataGridView Tabelle, object Element, params object[] Werte) => Tabelle.Rows[Tabelle.Rows.Add(Werte)].Tag = Element;

        /// <summary>Fixiert die Belegungen des gewählten Auftrags, wo sie eingeplant sind, und speichert die Plantafel.</summary>
        private void Fixieren()
        {
            // If planning is refused for the focused element, the reason is shown and nothing is
            // changed.
            if (!kontext.AllowPlanung(kontext.PlantafelFokus.FokusElement, out var fehler, out var fa))
            {
                MessageBox.Show(this, fehler, Text);
                return;
            }
            // Goes through the bookings of every work step of the order and fixes only those that
            // are neither deleted nor open.
            foreach (var belegung in fa.FlsAuftrag.FlsFapAgList.Values.SelectMany(s => s.FlsBelegungList).Where(w => !w.Deleted && w.IsOffen == false))
                belegung.SetPlanungTyp(PlanungTyp.Fix, RessourcenSyncModus.Alles);
            // The board is saved once, after all bookings are changed.
            kontext.FlsPlantafel.Save();
            MessageBox.Show(this, $"Auftrag {fa.FaVolleNummer} fixiert.", Text);
        }
    }
}

/*
 * Shows a form's data for on-screen checking instead of rendering it. The parameter list becomes a
 * read-only text, and subreport tables are merged into the given DataSet. Every table then gets
 * its own tab with a read-only grid, and the parameter tab comes first.
 */
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using WindowsControlLibrary.Benutzerverwaltung;

namespace FormularModul
{
    /// <summary>
    /// Druckvorschau eines Formulars: die Formularparameter und je Tabelle ein Raster mit ihren Zeilen.
    /// </summary>
    public class PreviewForm : Form
    {
        /// <summary>Die Daten des Formulars, mit den Tabellen der Unterberichte.</summary>
        public DataSet DataSet { get; }

        /// <remarks>Die Bedeutung der mit „Unbenutzt“ benannten Argumente ist nicht überliefert.</remarks>
        public PreviewForm(User Benutzer, ModulNummer Modul, Formularmasken.Maske Maske, Formularmasken.SubMaske SubMaske, int Variante,
            ArrayList Parameter, DataSet DS, object Unbenutzt1, bool Unbenutzt2, object Unbenutzt3, int Unbenutzt4, int Unbenutzt5,
            bool Unbenutzt6, bool Unbenutzt7, SubreportDataSource[] Unterberichte)
        {
            // This is the caller's own DataSet, not a copy, so the subreport tables added below
            // also appear in it for the caller.
            DataSet = DS;
            Text = $"{DS.DataSetName} ({Modul} / {Maske} / {SubMaske} / {Variante})";
            Size = new Size(1000, 700);
            var parameter = "";
            // A null list counts as empty; the foreach casts each element, so any element that is
            // not a FormParam throws InvalidCastException.
            foreach (FormParam p in Parameter ?? new ArrayList())
                parameter += $"{p.Name} = {p.Wert}\r\n";
            // A DataTable can belong to only one DataSet and adding it again would throw, so
            // tables already in a DataSet (this or another) are skipped and get no tab.
            foreach (SubreportDataSource s in Unterberichte ?? new SubreportDataSource[0])
                if (s.Tabelle.DataSet == null)
                    DS.Tables.Add(s.Tabelle);
            var reiter = new TabControl { Dock = DockStyle.Fill };
            reiter.TabPages.Add(Seite("Parameter", new TextBox { Multiline = true, ReadOnly = true, Text = parameter }));
            // Tabs follow DS.Tables order, so merged subreport tables come after the form's own
            // tables.
            foreach (DataTable t in DS.Tables)
                reiter.TabPages.Add(Seite(t.TableName, t));
            Controls.Add(reiter);
        }

        /// <summary>
        /// AllowUserToAddRows = false hides the grid's empty new-row line, so only the table's real
        /// rows are shown.
        /// </summary>
        private static TabPage Seite(string Titel, DataTable Tabelle) =>
            Seite(Titel, new DataGridView { DataSource = Tabelle, ReadOnly = true, AllowUserToAddRows = false });

        private static TabPage Seite(string Titel, Control Inhalt)
        {
            Inhalt.Dock = DockStyle.Fill;
            var seite = new TabPage(Titel);
            seite.Controls.Add(Inhalt);
            return seite;
        }
    }
}

// STAND-IN: steht für den Druckkern FormularModul.CRXI_R2 (Berichtsgenerator und Drucker).
// QuickPrint druckt nicht, sondern schreibt die Tabellen des DataSets als Text in den Druckordner
// (Einstellung „Druckordner“) und nennt den Namen der Datei.
using System;
using System.Collections;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace FormularModul.CRXI_R2
{
    public class KernelBase
    {
        public static KernelBase CreateKernel() => new KernelBase();

        public void QuickPrint(Daten.IProgressDialog ProgressDialog, int FormularID, object Unbenutzt1, ArrayList Parameter, bool Unbenutzt2,
            bool Unbenutzt3, object Unbenutzt4, DataSet DS, object Unbenutzt5, string Unbenutzt6, int Unbenutzt7)
        {
            var text = new StringBuilder();
            text.AppendLine($"Stand-in des Druckkerns (kein echter Druck): {DS.DataSetName}, Formular {FormularID}");
            foreach (FormParam p in Parameter)
                text.AppendLine($"{p.Name} = {p.Wert}");
            foreach (DataTable t in DS.Tables)
            {
                text.AppendLine().AppendLine($"[{t.TableName}]");
                text.AppendLine(string.Join("\t", t.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow r in t.Rows)
                    text.AppendLine(string.Join("\t", r.ItemArray));
            }
            string ordner = ConfigurationManager.AppSettings["Druckordner"];
            Directory.CreateDirectory(ordner);
            string datei = Path.Combine(ordner, $"{DS.DataSetName}_{DateTime.Now:yyyyMMdd_HHmmss_fff}.txt");
            File.WriteAllText(datei, text.ToString());
            Console.WriteLine("Gedruckt in " + datei);
        }
    }
}

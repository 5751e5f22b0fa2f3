using System.Data;

namespace FormularModul
{
    /// <summary>
    /// Die Tabelle, aus der ein Unterbericht des Formulars seine Zeilen liest.
    /// </summary>
    public class SubreportDataSource
    {
        public DataTable Tabelle { get; }

        public SubreportDataSource(string Name, DataTable Tabelle) => this.Tabelle = Tabelle;
    }
}

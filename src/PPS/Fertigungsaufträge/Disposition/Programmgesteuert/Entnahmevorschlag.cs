using System.Data;
using DatabaseLibrary.Base;

namespace PPS.Fertigungsaufträge.Disposition.Programmgesteuert
{
    /// <summary>
    /// Ein Vorschlag, welche Variante für eine Entnahme vom Lager genommen wird.
    /// </summary>
    public class Entnahmevorschlag : Datensatz
    {
        protected override string Tabelle => "entnahmevorschlag";

        public Entnahmevorschlag(int ID) : base(ID) { }

        public int VarID { get; set; }

        protected override void Lesen(DataRow Zeile) => VarID = Wert<int>(Zeile, "VarID");
    }
}

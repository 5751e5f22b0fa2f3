using System.Collections.Generic;
using PPS.Betriebsmittel;

namespace WaWi.Pakete
{
    /// <summary>
    /// Packplan: wie ein Artikel in Stufen verpackt wird.
    /// </summary>
    public class Packplan : AbstractDetaildatensatz
    {
        protected override string Tabelle => "packplan";

        public Packplan(int ID) : base(ID) { }

        public List<PackplanPosition> Positionen => LadeListe<PackplanPosition>($"PackplanID = {ID}");
    }
}

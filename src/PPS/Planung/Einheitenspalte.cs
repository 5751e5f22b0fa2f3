using System;
using System.Collections.Generic;
using System.Data;
using WindowsControlLibrary.SpecialControls.Einheiten;

namespace PPS.Planung
{
    /// <summary>
    /// Liest und schreibt einen Wert mit Einheit als Spaltenpaar: Spalte (Wert) und Spalte + "WE" (Einheiten-ID).
    /// </summary>
    internal static class Einheitenspalte
    {
        public static WertEinheit Lesen(DataRow Zeile, string Spalte) =>
            Zeile[Spalte] is DBNull ? null : new WertEinheit(Convert.ToDecimal(Zeile[Spalte]), EinheitenTabelle.GetEinheitByID(Convert.ToInt32(Zeile[Spalte + "WE"])));

        public static void Schreiben(IDictionary<string, object> Spalten, string Spalte, WertEinheit Wert)
        {
            Spalten[Spalte] = Wert?.Wert;
            Spalten[Spalte + "WE"] = Wert?.AktEinheit.ID;
        }
    }
}

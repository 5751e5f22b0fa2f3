using System;
using System.Collections.Generic;
using WaWi.Artikel.Artikelstamm;

namespace WaWi.Pakete
{
    /// <summary>
    /// Packanweisung: die Stufen eines Packplans, berechnet für eine Menge eines Artikels.
    /// </summary>
    public class Packanweisung
    {
        public Packanweisung(string Nummer, string Bezeichnung)
        {
            this.Nummer = Nummer;
            this.Bezeichnung = Bezeichnung;
        }

        public string Nummer { get; }
        public string Bezeichnung { get; }
        public List<PackplanPosition> Positionen { get; private set; } = new List<PackplanPosition>();

        /// <summary>Berechnet je Stufe des Packplans, wie viele Verpackungen die Menge (in der PPS-Einheit des Artikels) braucht.</summary>
        public void Create(Variante Artikel, decimal Menge, PackplanZuordnung PPZO)
        {
            // Without a Packplan the list is empty and nothing is computed.
            Positionen = PPZO.Packplan?.Positionen ?? new List<PackplanPosition>();
            foreach (var pos in Positionen)
            {
                // Each stage is rounded up from the full Menge, so 10 with Inhaltmenge 4 gives 3.
                // Inhaltmenge 0 or less gives 0 instead of dividing by zero.
                pos.Verpackungmenge = pos.Inhaltmenge > 0 ? Math.Ceiling(Menge / pos.Inhaltmenge) : 0;
                pos.Inhalteinheit = Artikel?.BasisArtikel?.PPSEinheit?.ToString();
            }
        }
    }
}

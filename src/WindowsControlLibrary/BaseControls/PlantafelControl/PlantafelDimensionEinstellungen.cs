using System;
using WindowsControlLibrary.Base;
using WindowsControlLibrary.Benutzerverwaltung;

namespace WindowsControlLibrary.BaseControls.PlantafelControl
{
    /// <summary>
    /// Anzeige einer Dimension: welche Beschreibungen die Zeilen tragen, wonach sie sortiert und gruppiert werden, ob ausgefilterte Zeilen erscheinen.
    /// Die Vorgaben setzt der Kontext; gespeicherte Einstellungen je Benutzer gibt es in diesem Programm nicht.
    /// </summary>
    public class PlantafelDimensionEinstellungen
    {
        /// <param name="ZeilenDimension">Die Dimension der Zeilen.</param>
        /// <param name="LevelDimension">Die Dimension der Unterzeilen.</param>
        /// <param name="GetBeschreibung">Die Beschreibung zu einer gespeicherten ID.</param>
        public PlantafelDimensionEinstellungen(User User, PlantafelDimension PlantafelDimension, PlantafelDimension ZeilenDimension, PlantafelDimension LevelDimension, Func<int, EnumWrapper> GetBeschreibung)
        {
        }

        public EnumWrapper ZeilenSortierung { get; set; }
        public EnumWrapper LevelSortierung { get; set; }
        public EnumWrapper ZeilenGruppierungA { get; set; }
        public EnumWrapper ZeilenBezeichnungA { get; set; }
        public EnumWrapper ZeilenBezeichnungB { get; set; }
        public EnumWrapper ZeilenBezeichnungC { get; set; }
        public EnumWrapper ZeilenBeschreibung1A { get; set; }
        public EnumWrapper ColorBezeichnungA { get; set; }
        public EnumWrapper ColorBezeichnungB { get; set; }
        public bool ShowAusgeblendeteZeilen { get; set; }

        /// <summary>Lädt die gespeicherten Einstellungen des Benutzers; da es keine gibt, bleiben die Vorgaben.</summary>
        public void Load() { }
    }
}

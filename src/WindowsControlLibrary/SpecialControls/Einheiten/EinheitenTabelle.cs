using System.Collections.Generic;
using System.Linq;

namespace WindowsControlLibrary.SpecialControls.Einheiten
{
    /// <summary>Alle Einheiten, einmal aus der Datenbank geladen.</summary>
    public static class EinheitenTabelle
    {
        public const int cZeitEinheitMinuten = 12;

        private static List<Einheit> einheiten;

        internal static List<Einheit> Einheiten => einheiten ??= Einheit.LadeAlle();

        public static Einheit GetEinheitByID(int ID) => Einheiten.First(e => e.ID == ID);

        /// <summary>Die Einheit für einen Wert der Klasse T (z. B. <see cref="EinheitenZeit"/>).</summary>
        public static Einheit GetEinheitByID<T>(int ID) where T : WertEinheit => GetEinheitByID(ID);

        /// <summary>Die Zeit in Sekunden als Text, siehe <see cref="WertEinheit.Time2String(decimal, int)"/>.</summary>
        public static string Time2String(this decimal Sekunden, int MaxZeitEinheit) => WertEinheit.Time2String(Sekunden, MaxZeitEinheit);
    }
}

namespace WindowsControlLibrary.Belege
{
    public static class BelegeToolkit
    {
        /// <summary>Kürzel eines Belegtyps vor der Belegnummer, z. B. "BE " für eine Bestellung; leer ohne Typ.</summary>
        public static string BelegTypKurzzeichen(object BelegTyp) => BelegTyp == null ? "" : BelegTyp.ToString().Substring(0, 2).ToUpper() + " ";
    }
}

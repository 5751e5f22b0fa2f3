namespace WindowsControlLibrary.Globalization
{
    public class Sprache
    {
        /// <summary>Schlüssel der Texte in dieser Sprache.</summary>
        public int BasisSprachID { get; set; }
    }
}

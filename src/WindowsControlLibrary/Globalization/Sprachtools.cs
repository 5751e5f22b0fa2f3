namespace WindowsControlLibrary.Globalization
{
    /// <summary>Texte der Oberfläche. Das Programm spricht Deutsch; Translate setzt nur die Argumente ein.</summary>
    public static class Sprachtools
    {
        public const string S_Achtung = "Achtung";
        public const string S_Hinweis = "Hinweis";
        public const string S_Ja = "Ja";
        public const string S_Nein = "Nein";

        public static string Translate(this string Text, params object[] args) => args == null || args.Length == 0 ? Text : string.Format(Text, args);
    }
}

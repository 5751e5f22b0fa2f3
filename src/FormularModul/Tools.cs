namespace FormularModul
{
    public static class Tools
    {
        /// <summary>Die Formularnummer aus Modul, Maske, Untermaske und Variante.</summary>
        public static int EncodeID(ModulNummer Modul, Formularmasken.Maske Maske, Formularmasken.SubMaske SubMaske, int Variante) =>
            (((int)Modul * 100 + (int)Maske) * 100 + (int)SubMaske) * 100 + Variante;
    }
}

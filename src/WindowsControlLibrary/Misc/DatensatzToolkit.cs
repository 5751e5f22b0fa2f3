namespace WindowsControlLibrary.Misc
{
    public static class DatensatzToolkit
    {
        /// <summary>Ob ID einen gespeicherten Datensatz bezeichnen kann.</summary>
        public static bool IsValidID(int ID) => ID > 0;
    }
}

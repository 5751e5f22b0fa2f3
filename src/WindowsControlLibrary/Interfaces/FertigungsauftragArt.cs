/*
 * Two production-order kinds, each with an ID, a caption and a two-letter abbreviation.
 */
using WindowsControlLibrary.Base;

namespace WindowsControlLibrary.Interfaces
{
    public class FertigungsauftragArt : EnumWrapper
    {
        public static readonly FertigungsauftragArt Kundenauftrag = new FertigungsauftragArt(1, "Kundenauftrag", "KA");
        public static readonly FertigungsauftragArt Unterauftrag = new FertigungsauftragArt(2, "Unterauftrag", "UA");

        public string Kürzel { get; }

        /// <summary>
        /// Kürzel is set only here and is read-only afterwards.
        /// </summary>
        private FertigungsauftragArt(int ID, string Bezeichnung, string Kürzel) : base(ID, Bezeichnung)
        {
            this.Kürzel = Kürzel;
        }
    }
}

/*
 * Six production-order states with IDs 1 to 6 in declaration order, as a closed EnumWrapper set
 * with a private constructor.
 */
using WindowsControlLibrary.Base;

namespace WindowsControlLibrary.Interfaces
{
    public class FertigungsauftragStatus : EnumWrapper
    {
        public static readonly FertigungsauftragStatus Erstellt = new FertigungsauftragStatus(1, "Erstellt");
        public static readonly FertigungsauftragStatus Terminiert = new FertigungsauftragStatus(2, "Terminiert");
        public static readonly FertigungsauftragStatus Disponiert = new FertigungsauftragStatus(3, "Disponiert");
        public static readonly FertigungsauftragStatus Eingesteuert = new FertigungsauftragStatus(4, "Eingesteuert");
        public static readonly FertigungsauftragStatus Ausgesteuert = new FertigungsauftragStatus(5, "Ausgesteuert");
        public static readonly FertigungsauftragStatus Abgeschlossen = new FertigungsauftragStatus(6, "Abgeschlossen");

        private FertigungsauftragStatus(int ID, string Bezeichnung) : base(ID, Bezeichnung) { }

        /// <summary>
        /// Forwards to the generic EnumWrapper.GetByID with this type, so callers get a
        /// FertigungsauftragStatus without a type argument.
        /// </summary>
        public static FertigungsauftragStatus GetByID(int ID) => GetByID<FertigungsauftragStatus>(ID);
    }
}

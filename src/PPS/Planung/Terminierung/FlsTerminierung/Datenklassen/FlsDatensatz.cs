using DatabaseLibrary.Base;

namespace PPS.Planung.Terminierung.FlsTerminierung.Datenklassen
{
    /// <summary>
    /// Gespeicherter Teil einer Plantafel: jede Änderung verlangt ein neues Einplanen; gespeichert wird nur, was neu, geändert oder gelöscht ist.
    /// </summary>
    public abstract class FlsDatensatz : Datensatz
    {
        public abstract FlsPlantafel FlsPlantafel { get; }
        public object Tag { get; set; }

        public override void SetModified()
        {
            base.SetModified();
            FlsPlantafel.IsTerminiert = false;
        }

        public override void SetDeleted()
        {
            base.SetDeleted();
            FlsPlantafel.IsTerminiert = false;
        }

        public override void Save()
        {
            if (IsNew || Modified || Deleted)
                base.Save();
        }
    }
}

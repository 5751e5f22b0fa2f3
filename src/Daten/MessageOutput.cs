using System;

namespace Daten
{
    /// <summary>Wohin eine Meldung geht; auf der Konsole gehen alle auf denselben Weg.</summary>
    [Flags]
    public enum MessageOutput
    {
        Default = 0,
        Message = 1,
        Messagebox = 2,
        Log = 4,
        Logbuch = 8,
        WithLog = 16,
        Exception = 32,
        DiffConfirmOnly = 64
    }
}

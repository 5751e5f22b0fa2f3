/*
 * Null-object progress display: one shared instance implements all three progress interfaces,
 * returns itself from both factory methods and ignores every call.
 */
namespace Daten
{
    /// <summary>Fortschrittsanzeige, die nichts anzeigt.</summary>
    public class ProgressDialogNone : IProgressDialog, IProgressIndefinite, IProgressIncrement
    {
        public static readonly ProgressDialogNone Instanz = new ProgressDialogNone();

        /// <summary>
        /// Returning this keeps callers' using blocks valid without creating a second object.
        /// </summary>
        public IProgressIndefinite UseIndefinit(string Text) => this;
        public IProgressIncrement UseIncrement(int Anzahl, string Objekte, string Tätigkeit) => this;
        public void SetText(string Text, bool Protokollieren = false) { }
        public void BeginIncrement(string Text) { }
        public void Dispose() { }
    }
}

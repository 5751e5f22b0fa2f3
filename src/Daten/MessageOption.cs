namespace Daten
{
    /// <summary>Die Antwort auf eine Frage.</summary>
    public enum MessageOption
    {
        OK,
        Yes,
        No,
        Cancel
    }
}

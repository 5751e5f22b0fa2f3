namespace Daten
{
    /// <summary>Die angebotenen Antworten einer Frage, in der Reihenfolge ihres Namens.</summary>
    public enum MessageOptions
    {
        YesNo,
        YesNoCancel,
        NoYesCancel,
        OkCancel
    }
}

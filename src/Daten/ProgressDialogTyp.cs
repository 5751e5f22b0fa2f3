/*
 * Style of progress display passed to RunProgressManager, which ignores it on the console.
 */
namespace Daten
{
    public enum ProgressDialogTyp
    {
        Marquee
    }
}

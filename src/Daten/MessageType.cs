/*
 * Kind of message passed to SendMessage; the console version ignores it.
 */
namespace Daten
{
    public enum MessageType
    {
        Question,
        Error
    }
}

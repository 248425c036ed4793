/*
 * Categories a log entry is written under: Socket or Error.
 */
namespace Update.Utils
{
    public enum LogType
    {
        Socket,
        Error
    }
}

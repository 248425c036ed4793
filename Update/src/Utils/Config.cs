/*
 * Names three settings, User, Pwd and ServerIP, as enum values.
 */
namespace Update.Utils
{
    public enum Config
    {
        User,
        Pwd,
        ServerIP
    }
}

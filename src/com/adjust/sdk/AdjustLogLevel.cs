/*
 * Log levels run from Verbose = 1 to Assert = 6, so zero names none.
 */
namespace com.adjust.sdk
{
    public enum AdjustLogLevel
    {
        Verbose = 1,
        Debug = 2,
        Info = 3,
        Warn = 4,
        Error = 5,
        Assert = 6
    }
}

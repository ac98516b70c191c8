/*
 * Holds result codes, lane numbers, the log timestamp format and one shared logger.
 */
#region Using Directives

using Common.JNLog;

#endregion Using Directives

namespace Common
{
    public enum ExceptionEnum
    {
        Success = 0,
        Error = 1
    }

    public class EnumClass
    {
        public enum Lane
        {
            Top = 1,
            Bottom = 2
        }
    }

    public static class Public
    {
        public const string RS_Format_DateTime = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>
        /// A single static instance, so its lock covers every write made through it.
        /// </summary>
        public static readonly Logger RCDLL_log = new Logger();
    }
}

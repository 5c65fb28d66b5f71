/*
 * Holds the action values that tag where a logged request starts and ends.
 */
namespace WopiLogger
{
    public sealed class Action
    {
        public static readonly string BEGIN = "Begin";
        public static readonly string END = "End";
    }
}

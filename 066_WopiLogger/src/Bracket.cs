/*
 * Supplies the fixed text labels Start and End as shared read-only strings.
 */
using System;

namespace WopiLogger
{
    public sealed class Bracket
    {
        public static readonly String START = "Start";
        public static readonly String END = "End";
    }
}

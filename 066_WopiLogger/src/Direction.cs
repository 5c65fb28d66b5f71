/*
 * Supplies the fixed text labels Inbound and Outbound as shared read-only strings.
 */
using System;

namespace WopiLogger
{
    public sealed class Direction
    {
        public static readonly String INBOUND = "Inbound";
        public static readonly String OUTBOUND = "Outbound";
    }
}

/*
 * Bit flags for criteria: zero means none, and InsertColumn is bit one.
 */
using System;

namespace Obnevio.Project.Data
{
    [Flags]
    public enum CriterionFlags
    {
        None = 0,
        InsertColumn = 1
    }
}

/*
 * Plain serializable record describing one column by its id, data type, name, property formatting
 * settings and multi-value flag.
 */
using System;

namespace Obnevio.RepositoryAccess
{
    [Serializable]
    class ColumnDef
    {
        public ColumnID id;
        public ColumnDataType type;
        public string name;
        public FieldFormat propformat;
        public FieldType proptype;
        public string proppattern;
        public string propcurrency;
        public bool MultiValued;
    }
}

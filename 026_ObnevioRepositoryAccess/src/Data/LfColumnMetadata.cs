/*
 * Describes one result column from a name and a numeric type code. Create casts the code to
 * QueryColDataType and fills each property through a private static helper. The helpers are
 * independent switches with no shared state, and each one records a MethodTracer call. For
 * example, a Clob code yields CLRType char[], IsLong true and Size -1.
 */
using System;

namespace Obnevio.RepositoryAccess.Data
{
    /// <summary>
    /// Provides metadata information about a column in a data table.
    /// </summary>
    [Serializable]
    internal class LfColumnMetadata
    {
        /// <summary>
        /// Gets or sets whether the column is allowed to contain a long data value.
        /// </summary>
        public bool IsLong { get; set; }

        /// <summary>
        /// Gets or sets the runtime type of the values in the column.
        /// </summary>
        public Type CLRType { get; set; }

        /// <summary>
        /// Gets or sets the data type of the values in the column.
        /// </summary>
        public QueryColDataType LFType { get; set; }

        /// <summary>
        /// Gets or sets the name of the column.
        /// </summary>
        public string ColumnName { get; set; }

        /// <summary>
        /// Gets or sets the number of characters that are allowed in the column.
        /// </summary>
        public int Size { get; set; }

        /// <summary>
        /// An int that matches no QueryColDataType member is still cast without error. It then
        /// falls to the defaults: CLRType string and IsLong false.
        /// </summary>
        internal static LfColumnMetadata Create(string columnName, int columnType)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // The same cast code is passed to every helper, so LFType, IsLong and CLRType always
            // describe the same enum value.
            LfColumnMetadata columnMetadata = new LfColumnMetadata
            {
                ColumnName = columnName,
                LFType = (QueryColDataType)columnType,
                IsLong = GetColumnIsLong((QueryColDataType)columnType),
                CLRType = GetColumnType((QueryColDataType)columnType),
                Size = GetColumnSize(columnName, (QueryColDataType)columnType)
            };
            return columnMetadata;
        }

        /// <summary>
        /// Returns -1 for any name and type, so every Size set by Create is -1. The Size property
        /// comment speaks of a character count, but this code produces no such count.
        /// </summary>
        private static int GetColumnSize(string columnName, QueryColDataType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            return -1;
        }

        /// <summary>
        /// Maps the enum to the .NET type that values in this column take, grouping literal
        /// variants with their base types.
        /// </summary>
        private static Type GetColumnType(QueryColDataType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            switch (type)
            {
                case QueryColDataType.Boolean:
                    return typeof(bool);
                case QueryColDataType.Blob:
                case QueryColDataType.Edoc:
                case QueryColDataType.Image:
                case QueryColDataType.Location:
                case QueryColDataType.Thumbnail:
                case QueryColDataType.PropBlob:
                    return typeof(byte[]);
                case QueryColDataType.Clob:
                    return typeof(char[]);
                case QueryColDataType.Date:
                case QueryColDataType.DateTime:
                case QueryColDataType.LiteralDate:
                case QueryColDataType.LiteralDateTime:
                case QueryColDataType.LiteralTime:
                case QueryColDataType.Time:
                    return typeof(DateTime);
                // Decimal columns surface as double rather than decimal.
                case QueryColDataType.Decimal:
                    return typeof(double);
                case QueryColDataType.Int:
                case QueryColDataType.LiteralInt:
                    return typeof(int);
                case QueryColDataType.Int64:
                case QueryColDataType.LiteralLong:
                    return typeof(long);
                case QueryColDataType.Path:
                    return typeof(EntryPath);
                // Sid, Trustee and the text kinds all map to string through separate cases that
                // return the same type.
                case QueryColDataType.Sid:
                    return typeof(string);
                case QueryColDataType.String:
                case QueryColDataType.LiteralString:
                case QueryColDataType.Text:
                    return typeof(string);
                case QueryColDataType.Trustee:
                    return typeof(string);
                case QueryColDataType.ContextHit:
                case QueryColDataType.ContextHitEx:
                    return typeof(ContextHitListing);
                // Any unlisted kind, including undefined codes, is treated as string.
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Marks the large-object kinds: the six byte[] kinds from GetColumnType plus Clob, which
        /// maps to char[]. Keep the two switches aligned when adding a kind.
        /// </summary>
        private static bool GetColumnIsLong(QueryColDataType type)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            switch (type)
            {
                case QueryColDataType.Blob:
                case QueryColDataType.Clob:
                case QueryColDataType.Edoc:
                case QueryColDataType.Image:
                case QueryColDataType.Location:
                case QueryColDataType.Thumbnail:
                case QueryColDataType.PropBlob:
                    return true;
                default:
                    return false;
            }
        }
    }
}

/*
 * Describes one named input value for a command and keeps two type notions: the declared LfDbType,
 * which also sets the standard DbType, and the ValueType inferred from whatever object is assigned
 * to Value. The Value setter checks the runtime type of the object against the declared type
 * through SupportLfDbType. As a result the declared type limits which values are accepted, unless
 * it is Unknown. ValueToString turns the stored value into invariant-culture text for code
 * elsewhere in this assembly. Direction, IsNullable and SourceVersion are each fixed to one value,
 * and their setters reject any other.
 */
using System;
using System.Data;
using System.Data.Common;
using Obnevio.RepositoryAccess.Common;

namespace Obnevio.RepositoryAccess.Data
{
    public sealed class LfDbParameter : DbParameter
    {
        /// <summary>
        /// Holds the raw object exactly as assigned, and null means no value. The attribute keeps
        /// it out of runtime serialization.
        /// </summary>
        [NonSerializedAttribute]
        private object paramValue;
        /// <summary>
        /// Declared type, set through the LfDbType property; SupportLfDbType reads it as a set of
        /// flags.
        /// </summary>
        private LfDbType type;
        /// <summary>
        /// Type inferred by the most recent Value assignment, exposed read-only through ValueType.
        /// </summary>
        private LfDbType valType;
        private String parameterName = "";

        /* constructors */
        public LfDbParameter()
            : base()
        {
        }

        /// <summary>
        /// Rejects a null name but accepts an empty one; the parameterless constructor leaves the
        /// name empty.
        /// </summary>
        public LfDbParameter(string parameterName)
        {
            if (parameterName == null)
            {
                throw new ArgumentNullException("parameterName");
            }

            this.parameterName = parameterName;
        }

        /* methods and properties */

        public override DbType DbType { get; set; }

        /// <summary>
        /// The setter tests each flag in turn, and each match overwrites DbType, so with combined
        /// flags the last matching test wins: String together with Int64 ends as DbType.Int64. A
        /// value that contains none of these flags leaves DbType as it was.
        /// </summary>
        public LfDbType LfDbType
        {
            get
            {
                return this.type;
            }
            set
            {
                type = value;

                if ((type & LfDbType.String) == LfDbType.String)
                    this.DbType = DbType.String;

                if ((type & LfDbType.TimeStamp) == LfDbType.TimeStamp)
                    this.DbType = DbType.DateTime;

                if ((type & LfDbType.Int32) == LfDbType.Int32)
                    this.DbType = DbType.Int32;

                if ((type & LfDbType.Decimal) == LfDbType.Decimal)
                    this.DbType = DbType.Decimal;

                if ((type & LfDbType.UInt32) == LfDbType.UInt32)
                    this.DbType = DbType.UInt32;

                if ((type & LfDbType.Int64) == LfDbType.Int64)
                    this.DbType = DbType.Int64;
                
            }
        }

        /// <summary>
        /// Only input parameters exist: the getter is fixed and the setter accepts nothing else.
        /// </summary>
        public override ParameterDirection Direction
        {
            get
            {
                return ParameterDirection.Input;
            }

            set
            {
                if (value != ParameterDirection.Input)
                {
                    throw new NotSupportedException("Only input parameters are supported.");
                }
            }
        }

        /// <summary>
        /// Always reports not nullable; assigning true throws.
        /// </summary>
        public override bool IsNullable
        {
            get
            {
                return false;
            }

            set
            {
                if (value)
                {
                    throw new NotSupportedException("The IsNullable property must be false.");
                }
            }
        }

        public override string ParameterName
        {
            get
            {
                return this.parameterName;
            }

            set
            {
                if (value == null)
                {
                    throw new ArgumentNullException("value");
                }

                this.parameterName = value;
            }
        }

        public override int Size { get; set; }

        public override string SourceColumn { get; set; }

        public override bool SourceColumnNullMapping { get; set; }

        /// <summary>
        /// Always Original; any other row version throws NotSupportedException.
        /// </summary>
        public override DataRowVersion SourceVersion
        {
            get
            {
                return DataRowVersion.Original;
            }

            set
            {
                if (value != DataRowVersion.Original)
                {
                    throw new NotSupportedException();
                }
            }
        }

        /// <summary>
        /// Each assignment recomputes valType. With LfDbType Int32, assigning 5 gives ValueType
        /// Int32, while assigning "5" throws NotSupportedException because String is not among the
        /// declared flags. With LfDbType Unknown, both values are accepted. paramValue is stored
        /// before the check, so a rejected value still remains in Value after the exception.
        /// </summary>
        public override object Value
        {
            get
            {
                return paramValue;
            }

            set
            {
                paramValue = value;

                if (value == null)
                {
                    // Null is recorded as Null only when the declared type allows it, otherwise as
                    // Unknown; it never throws.
                    this.valType = SupportLfDbType(LfDbType.Null) ? LfDbType.Null : LfDbType.Unknown;
                }
                else if (value != null)
                {
                    Type valueType = value.GetType();

                    if (valueType == typeof(string) && SupportLfDbType(LfDbType.String))
                    {
                        this.valType = LfDbType.String;
                    }
                    else if ((valueType == typeof(DateTime)) && SupportLfDbType(LfDbType.TimeStamp))
                    {
                        this.valType = LfDbType.TimeStamp;
                    }
                    else if (valueType == typeof(int) && SupportLfDbType(LfDbType.Int32))
                    {
                        this.valType = LfDbType.Int32;
                    }
                    else if ((valueType == typeof(decimal)) && SupportLfDbType(LfDbType.Decimal))
                    {
                        this.valType = LfDbType.Decimal;
                    }
                    else if (valueType == typeof(uint) && SupportLfDbType(LfDbType.UInt32))
                    {
                        this.valType = LfDbType.UInt32;
                    }
                    else if ((valueType == typeof(long) || valueType == typeof(ulong)) && SupportLfDbType(LfDbType.Int64))
                    {
                        this.valType = LfDbType.Int64;
                    }
                    else
                        throw new NotSupportedException("Value type is not supported");
                }
            }
        }

        /// <summary>
        /// Goes through the LfDbType setter, so afterwards SupportLfDbType again accepts every
        /// value type.
        /// </summary>
        public override void ResetDbType()
        {
            LfDbType = LfDbType.Unknown;
        }

        public LfDbType ValueType
        {
            get
            {
                return this.valType;
            }
        }

        /// <summary>
        /// True when every bit of t is set in the declared type, or when nothing has been declared
        /// (Unknown).
        /// </summary>
        private bool SupportLfDbType(LfDbType t)
        {
            return ((this.type & t) == t) || (this.type == LfDbType.Unknown);
        }

        /// <summary>
        /// A null value becomes an empty string, so null and "" give the same text. Numbers and
        /// dates are formatted with the invariant culture, so the output does not depend on the
        /// current thread's culture.
        /// </summary>
        internal string ValueToString()
        {
            if (paramValue == null)
                return "";

            Type valueType = paramValue.GetType();
            
            if (valueType == typeof(string))
            {
                return (string)paramValue;
            }
            else if (valueType == typeof(DateTime))
            {
                // The "r" pattern gives RFC 1123 text with fixed English day and month names.
                return ((DateTime)paramValue).ToString("r", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueType == typeof(TimeOfDay))
            {
                return ((TimeOfDay)paramValue).ToString();
            }
            else if (valueType == typeof(double))
            {
                // Format "g18" keeps up to 18 significant digits.
                return ((double)paramValue).ToString("g18", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueType == typeof(decimal))
            {
                return ((decimal)paramValue).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueType == typeof(long))
            {
                return ((long)paramValue).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueType == typeof(uint))
            {
                return ((uint)paramValue).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueType == typeof(int))
            {
                return ((int)paramValue).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueType == typeof(ushort))
            {
                return ((ushort)paramValue).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueType == typeof(short))
            {
                return ((short)paramValue).ToString("g", System.Globalization.CultureInfo.InvariantCulture);
            }
            else if (valueType == typeof(byte[]))
            {
                // Base64 text on a single line, with no line breaks inserted.
                return Convert.ToBase64String((byte[])paramValue, Base64FormattingOptions.None);
            }
            else
            {
                // Any other type falls back to its own ToString, without the invariant culture.
                return paramValue.ToString();
            }
        }
    }
}

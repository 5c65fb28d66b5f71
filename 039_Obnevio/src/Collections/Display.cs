// The value-with-display-text, which the Quick Fields Agent console also takes from this assembly, under the
// namespace its collection callers use; Obnevio.Display<T> (Display.Obnevio.cs) derives from it.
using System;

namespace Obnevio.Collections
{
    /// <summary>
    /// Pairs a value with the text shown in lists and combo boxes. Ordering follows the value when
    /// it is IComparable, otherwise the display text.
    /// </summary>
    public class Display<T> : IComparable
    {
        private string display;
        private T value;

        /// <summary>
        /// Represents an empty value.
        /// </summary>
        private static Display<T> emptyValue = new Display<T>(default(T), (string)null);

        /// <summary>
        /// Gets an empty <see cref="Display{T}"/>.
        /// </summary>
        public static Display<T> Empty
        {
            get
            {
                return emptyValue;
            }
        }

        /// <summary>
        /// Initilizes a new instance of the Display class.
        /// </summary>
        public Display( T value )
        {
            if( value != null )
                display = value.ToString();
            else
                display = string.Empty;

            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the Display class
        /// </summary>
        public Display( T value, string display )
        {
            this.display = display;
            this.value = value;
        }

        /// <summary>
        /// Needed by CreateDisplayObject, which passes untyped arguments. It is private, so
        /// Activator.CreateInstance with the default binding flags may not find it and may pick the
        /// public (T, string) constructor instead.
        /// </summary>
        private Display( object value, string display )
        {
            this.display = display;
            this.value = (T)value;
        }

        /// <summary>
        /// Gets or sets the DisplayName to show for <see cref="Value"/>
        /// </summary>
        public string DisplayValue
        {
            get
            {
                return display;
            }
            set
            {
                display = value;
            }
        }

        /// <summary>
        /// Gets or sets the underlying value for this intance.
        /// </summary>
        public T Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        public object DirectValue
        {
            get
            {
                return Value;
            }
            set
            {
                Value = (T)value;
            }
        }

        /// <summary>
        /// Gets the type expepected in Value
        /// </summary>
        public Type ExpectedValueType
        {
            get
            {
                return typeof( T );
            }
        }

        /// <summary>
        /// Holds the open generic Display&lt;&gt; so a closed type can be built for an element type
        /// known only at run time.
        /// </summary>
        private static Type typeDefinition = typeof( Display<object> ).GetGenericTypeDefinition();

        public static object CreateDisplayObject( Type type, object value, string display )
        {
            Type concreteDisplayType = typeDefinition.MakeGenericType( new Type[] { type } );
            // The argument values must match a constructor signature; a value not convertible to
            // the requested type fails here.
            return Activator.CreateInstance( concreteDisplayType, new object[] { value, display } );
        }

        /// <summary>
        /// Returns a String that represents the current Object
        /// </summary>
        /// <returns>A String that represents the current Object</returns>
        public override string ToString()
        {
            // An empty display string falls back to the value, so setting DisplayValue to "" shows
            // the value's own text.
            if( !string.IsNullOrEmpty( DisplayValue ) )
                return DisplayValue;

            if( Value != null )
                return Value.ToString();

            return string.Empty;
        }

        /// <summary>
        /// Determines whether two Object instances are equal.
        /// </summary>
        /// <param name="obj">obj</param>
        /// <returns>true if the specified Object is equal to the current Object; otherwise, false</returns>
        public override bool Equals( object obj )
        {
            if( this == obj )
                return true;

            if( obj is Display<T> )
            {
                Display<T> other = (Display<T>)obj;
                // Equality needs both the display text and the value to match. Two instances with
                // equal values but different labels are not equal.
                if( this.DisplayValue == other.DisplayValue )
                {
                    if( this.Value != null && other.Value != null )
                        return this.Value.Equals( other.Value );
                    else if( this.Value == null && other.Value == null )
                        return true;

                    return false;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns the hashcode for this instance.
        /// </summary>
        /// <returns>A hash code for the current Object</returns>
        public override int GetHashCode()
        {
            // Combines the display text and the value, matching Equals.
            int hash = DisplayValue != null ? DisplayValue.GetHashCode() : 0;
            if( Value != null )
                hash = hash * 31 + Value.GetHashCode();
            return hash;
        }

        public virtual int CompareTo( object obj )
        {
            Display<T> other = obj as Display<T>;
            if( other != null )
            {
                // This uses the value's comparer even when the other value is of a different
                // comparable type, which can throw.
                IComparable valueComparer = value as IComparable;
                if( valueComparer != null )
                {
                    return valueComparer.CompareTo( other.Value );
                }
                else
                {
                    // This branch sorts by display text in ascending order, as value comparison
                    // does.
                    return string.Compare( DisplayValue, other.DisplayValue );
                }
            }
            else
            {
                // Anything that is not a Display<T>, including null, sorts after this instance.
                return -1;
            }
        }
    }
}

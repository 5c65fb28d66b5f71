using System;

namespace Obnevio.Serialization
{
    /// <summary>
    /// This attribute is used on properties that are of type System to determine if their
    /// serialization is necessary.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple=false)]
    public class PrimitiveSerializationVisbilityAttribute : Attribute
    {
        #region Fields

        private bool visible;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new attribute with the given visibility.
        /// </summary>
        /// <param name="visible">Whether the property should be serialized.</param>
        public PrimitiveSerializationVisbilityAttribute(bool visible)
        {
            // No default constructor exists, so every use must state visibility explicitly.
            this.visible = visible;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Indicates if this System.Type should be serialized.
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }
        #endregion
    }
}

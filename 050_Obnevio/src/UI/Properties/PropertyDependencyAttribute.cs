/*
 * Marks a property as depending on another property, which is named by TriggeringProperty, with a
 * PropertyDependencyRequirement describing the dependency. Two attributes are equal when both
 * fields match, and Default holds a null trigger and None.
 */
using System;
using Obnevio.UI.Properties;

namespace Obnevio.UI.Properties
{
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyDependencyAttribute : System.Attribute
    {
        private string triggeringProperty;
        public string TriggeringProperty
        {
            get { return triggeringProperty; }
            set { triggeringProperty = value; }
        }

        private PropertyDependencyRequirement requirement;
        public PropertyDependencyRequirement Requirement
        {
            get { return requirement; }
            set { requirement = value; }
        }

        public PropertyDependencyAttribute()
            : this(null, PropertyDependencyRequirement.None)
        {
        }

        public PropertyDependencyAttribute(string triggeringProperty, PropertyDependencyRequirement requirement)
        {
            this.TriggeringProperty = triggeringProperty;
            this.Requirement = requirement;
        }

        /// <summary>
        /// The parameterless constructor gives this shared instance a null trigger and
        /// PropertyDependencyRequirement.None.
        /// </summary>
        public static readonly PropertyDependencyAttribute Default = new PropertyDependencyAttribute();

        public override bool Equals(object obj)
        {
            if (obj == this)
                return true;

            PropertyDependencyAttribute other = obj as PropertyDependencyAttribute;

            // String == compares by value, so two attributes with a null trigger and the same
            // requirement are equal.
            return (other != null) && (other.TriggeringProperty == this.TriggeringProperty) && (other.Requirement == this.Requirement);
        }

        public override int GetHashCode()
        {
            // A null trigger concatenates as empty, so null and "" triggers with None both hash
            // "None". That causes a collision, but equal attributes still always hash alike.
            return (this.TriggeringProperty + this.Requirement.ToString()).GetHashCode();
        }
    }
}

using System;

namespace Obnevio.UI
{
	/// <summary>
	/// Attribute used to reference the priority of a group for a type specific Option (Tab).
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class OptionGroupPriorityAttribute : Attribute
	{
        #region Private Fields

        /// <summary>
        /// Uses the same scale as OptionPriorityAttribute, where a smaller value means a higher
        /// priority.
        /// </summary>
        private OptionPriorityAttribute.OptionPriority priority;

        #endregion Private Fields

        #region Public Constructors

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupPriorityAttribute.#ctor(Obnevio.UI.OptionPriorityAttribute+OptionPriority)"]/*'/>
		public OptionGroupPriorityAttribute(OptionPriorityAttribute.OptionPriority priority)
        {
			// The value is fixed at construction because the property has no setter.
			this.priority = priority;
        }

		#endregion Public Constructors

		#region Public Properties

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionGroupPriorityAttribute.Priority"]/*'/>
		public OptionPriorityAttribute.OptionPriority Priority 
		{
			get
			{
				return priority;
			}
		}

		#endregion Public Properties
	}
}

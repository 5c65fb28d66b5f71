/*
 * Stores an OptionPriority as the inherited integer Rank and casts it back for Priority.
 * OptionDefaultAttribute fixes the value at Medium.
 */
using Obnevio.Properties;
using System;
using System.Diagnostics;

namespace Obnevio.UI
{
	/// <summary>
	/// Attribute used to reference the priority of an Option.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class OptionPriorityAttribute : OptionRankAttribute
	{
        #region Public Constructors

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionPriorityAttribute.#ctor(Obnevio.UI.OptionPriorityAttribute+OptionPriority)"]/*'/>
        public OptionPriorityAttribute(OptionPriority priority)
            : base((int)priority)
        { }

		#endregion Public Constructors

		#region Public Properties

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionPriorityAttribute.Priority"]/*'/>
		public OptionPriority Priority
        {
            [DebuggerStepThrough]
            get { return (OptionPriority)Rank; }
        }

		#endregion Public Properties

		#region Enums

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionPriorityAttribute.OptionPriority"]/*'/>
		public enum OptionPriority
        {
            /// <summary>
            /// The numbers run opposite to the names: High is 10, Medium 100, Low 1000 and None
            /// int.MaxValue, which OptionRankAttribute also uses as its default rank. Ordering by
            /// ascending Rank therefore puts High first and unranked items last.
            /// </summary>
            None = 0x7FFFFFFF,
            Low = 1000,
            Medium = 100,
            High = 10,
            Default = Medium,
            // Second names that other callers use.
            Priority10 = High,
            Middle = Medium,
            Second = Medium,
            DefaultImportant = Default,
            OptionPriority_Low = Low,
            Internal = Low,
            Session = Low,
            External = Low
        }

		#endregion Enums
	}

    #region OptionDefaultAttribute

	/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionDefaultAttribute"]/*'/>
	[AttributeUsage(AttributeTargets.Class)]
    public sealed class OptionDefaultAttribute : OptionPriorityAttribute
    {
		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionDefaultAttribute.#ctor"]/*'/>
		public OptionDefaultAttribute() : base(OptionPriority.Medium)
        {
        }
    }
	#endregion OptionDefaultAttribute
}

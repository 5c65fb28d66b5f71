using System;

namespace Obnevio.UI
{
	/// <summary>
	/// Attribute used to reference the rank of an enum in an Option control or Option ComboBox
	/// </summary>
	public class OptionRankAttribute : Attribute
	{
        #region Private Fields

		/// <summary>
		/// Defaults to None, the largest int, which falls after every named OptionPriority level.
		/// </summary>
		private int rank = (int)OptionPriorityAttribute.OptionPriority.None;

		#endregion Private Fields

        #region Public Constructors

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionRankAttribute.#ctor"]/*'/>
		public OptionRankAttribute()
		{
		}

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionRankAttribute.#ctor(System.Int32)"]/*'/>
		public OptionRankAttribute(int rank)
        {
            // Any int is accepted, including values outside the OptionPriority levels.
            this.rank = rank;
        }

		#endregion Public Constructors

        #region Public Properties

		/// <include file='EntDocs.xml' path='doc/members/member[@name="OptionRankAttribute.Rank"]/*'/>
		public int Rank
        {
            get { return rank; }
        }

		#endregion Public Properties
	}
}

using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;

namespace Obnevio.I18n
{
	public sealed partial class FieldPosition : IDisposable
	{
		/// <summary>
		/// Construct a FieldPosition object for the given field.
		/// </summary>
		/// <param name="field">The field to identify.</param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		public FieldPosition(NumberAlignmentField field)
		{
			// The enum is passed as its int field id; the same constructor is used for number and
			// date fields.
			this.Init((int) field);
		}

		/// <summary>
		/// Construct a FieldPosition object for the given field.
		/// </summary>
		/// <param name="field">The field to identify.</param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		public FieldPosition(DateFormatField field)
		{
			this.Init((int) field);
		}

		/// <summary>
		/// Construct a FieldPosition object for the given field.
		/// </summary>
		/// <param name="field">The field to identify.</param>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		public FieldPosition(int field)
		{
			this.Init(field);
		}

		private void OnDispose()
		{
			this.ReleaseNative();
		}

		#region Object members

		[return: MarshalAs(UnmanagedType.U1)]
		public sealed override unsafe bool Equals(object obj)
		{
			FieldPosition that = obj as FieldPosition;

			if (that == null)
				return false;

			// Compares field, begin and end through ICU's equality operator.
			bool ret = *m_fp == *that.m_fp;
			GC.KeepAlive(this);
			return ret;
		}

		public sealed override unsafe int GetHashCode()
		{
			// The three values are shifted by 12 bits and combined with XOR. For field 3, begin 5
			// and end 9: field shifts to 12288, XOR 5 gives 12293, shifted again gives 50,352,128,
			// and XOR 9 gives 50,352,137. High bits of the field are lost in the shifts.
			int field = m_fp->getField() << 12;
			int beginIndex = (m_fp->getBeginIndex() ^ field) << 12;
			int hash = m_fp->getEndIndex() ^ beginIndex;
			GC.KeepAlive(this);
			return hash;
		}
		#endregion // Comparison

		#region Attributes

		public unsafe int Field
		{
			get 
			{
				int ret = m_fp->getField();
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
                // No check is made on the value; DONT_CARE (-1) marks no particular field.
                m_fp->setField(value);
                GC.KeepAlive(this);
			}
		}

		public unsafe int BeginIndex
		{
			get
			{
				int ret = m_fp->getBeginIndex();
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
                m_fp->setBeginIndex(value);
                GC.KeepAlive(this);
			}
		}

		public unsafe int EndIndex
		{
			get
			{
				int ret = m_fp->getEndIndex();
				GC.KeepAlive(this);
				return ret;
			}
			set
			{
                m_fp->setEndIndex(value);
                GC.KeepAlive(this);
			}
		}

		#endregion // Attributes
		
		/// <summary>
		/// Gets the pointer to the ICU object.
		/// </summary>
		/// <returns>The <c>const</c> FieldPosition*.</returns>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		internal unsafe icu_62.FieldPosition* Ptr()
		{
			return m_fp;
		}

		/// <summary>
		/// Gets the pointer to the ICU object.
		/// </summary>
		/// <returns>The FieldPosition* that is not <c>const</c>.</returns>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="Locale.IsDataLoaded"/> returned <c>false</c>.</exception>
		internal unsafe icu_62.FieldPosition* Ref()
		{
			return m_fp;
		}
		#region IDisposable Members

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing"></param>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both branches release the native object.
			if (disposing)
			{
				this.ReleaseNative();
			}
			else
			{
				this.ReleaseNative();
			} // end else
		}

		/// <summary>
		/// Releases all resources used by the I18n object.
		/// </summary>
		public void Dispose() 
		{
			this.Dispose(true);
			GC.SuppressFinalize( this );
		}

		#endregion

		/// <summary>
		/// A value that is assigned to a <c>FieldPosition.Field</c> value to indicate that 
		/// the field position doesn't specify a particular field.
		/// </summary>
		public static int DONT_CARE = -1;

		/// <summary>
		/// The ICU FieldPosition instance.
		/// </summary>
		private unsafe icu_62.FieldPosition* m_fp;
	}
}

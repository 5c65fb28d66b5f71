using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Threading;

namespace Obnevio.I18n
{
	/// <summary>
	/// Represents a locale such as "en-US".
	/// </summary>
	public sealed partial class Locale : ICloneable, IDisposable 
	{
		/// <summary>
		/// One lock guards both cached arrays below so that each one is filled only once.
		/// </summary>
		static object @lock = new object();

		/// <summary>
		/// Gets the list of country codes defined in ISO 3166. Use this
		/// function to obtain a list of TERRITORY tags to pass to Locale.
		/// </summary>
		/// <returns>A list of all available country codes.</returns>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <remarks>
		/// This is a convenience override for the C++ method <c>uloc_getISOCountries(void)</c>.
		/// </remarks>
		public static unsafe string[] GetIsoCountries()  
		{
			// The data check runs before the lock so that a failed load throws without taking it.
			if (!isDataLoaded)
				throw new InternationalizationException("ICU data failed to load.");

			Monitor.Enter(@lock);
			try
			{
				// Later calls return the same cached array, so a caller that changes it changes
				// what every later caller sees.
				if (countries != null)
					return countries;

				// ICU returns a null-terminated array of C strings; the loop counts entries up to
				// that null.
				sbyte** pCountries = icu_62.Locale.getISOCountries();
				int n = 0;
				while (pCountries[n] != null) n++;
				countries = new string[n];

				for (int i = 0; i < n; i++)
				{
					// Each entry is copied into a managed string, so the cache does not depend on
					// ICU's memory.
					countries[i] = new string((sbyte*) pCountries[i]);
				}

				return countries;
			}
			finally
			{
				Monitor.Exit(@lock);
			}
		}

		/// <summary>
		/// Gets the list of language codes defined in ISO 639. Use this function
		/// to obtain a list of LANGUAGE tags to pass to Locale.
		/// </summary>
		/// <returns>A list of all available language codes.</returns>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <remarks>
		/// This is a convenience override for the C++ method <c>uloc_getISOLanguages(void)</c>.
		/// </remarks>
		public static unsafe string[] GetIsoLanguages()     
		{
			if (!isDataLoaded)
				throw new InternationalizationException("ICU data failed to load.");

			Monitor.Enter(@lock);
			try
			{
				// Same caching as the country list: the first call fills the array and later calls
				// share it.
				if (languages != null)
					return languages;

				// The array ends with a null entry, as with the country list.
				sbyte** pLanguages = icu_62.Locale.getISOLanguages();
				int n = 0;
				while (pLanguages[n] != null) n++;
				languages = new string[n];

				for (int i = 0; i < n; i++)
				{
					languages[i] = new string((sbyte*) pLanguages[i]);
				}

				return languages;
			}
			finally
			{
				Monitor.Exit(@lock);
			}
		}

		// Wraps a pointer that this object does not own.
		private unsafe Locale(icu_62.Locale* pLocale, bool borrowed)
		{
			// destroy is false, so disposing this wrapper leaves the native locale for its owner
			// to free.
			this.m_pLocale = pLocale;
			this.destroy = false;
		}

		// Private constructor for pointers already instantiated.
		private unsafe Locale(icu_62.Locale* pLocale)
		{
			// destroy is true, so this wrapper owns pLocale and frees it when disposed.
			this.m_pLocale = pLocale;
			this.destroy = true;
		}

		/// <summary>
		/// Construct a <see cref="Locale"/> from the supplied language code, script code,
		/// territory code, variant code, and keyword portions of the ID.
		/// </summary>
		/// <param name="language">Lowercase two-letter or three-letter ISO-639 code. This parameter can be empty.</param>
		/// <param name="territory">Uppercase two-letter ISO-3166 code. This parameter can be empty.</param>
		/// <param name="variant">An additional variant. This parameter can be empty.</param>
		/// <param name="keywordsAndValues">A semi-colon separated list of keyword-values. This parameter can be empty.</param>
		/// <exception cref="ArgumentNullException"><paramref name="language"/>, <paramref name="territory"/>, or <paramref name="variant"/> is <c>null</c>.</exception>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="FormattingParseException"><paramref name="keywordsAndValues"/> is invalid.</exception>
		public Locale(string language, string territory, string variant, string keywordsAndValues)
		{
			this.Init(language, territory, variant, keywordsAndValues);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Locale"/> class.
		/// </summary>
		/// <param name="language">Lowercase two-letter or three-letter ISO-639 code. This parameter can be empty.</param>
		/// <param name="territory">Uppercase two-letter ISO-3166 code. This parameter can be empty.</param>
		/// <param name="variant">An additional variant. This parameter can be empty.</param>
		/// <exception cref="ArgumentNullException"><paramref name="territory"/>, or <paramref name="variant"/> is <c>null</c>.</exception>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="FormattingParseException">Some invalid parameter.</exception>
		public Locale(string language, string territory, string variant) 
		{
			this.Init(language, territory, variant, null);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Locale"/> class.
		/// </summary>
		/// <param name="language">Lowercase two-letter or three-letter ISO-639 code. This parameter can be empty.</param>
		/// <param name="territory">Uppercase two-letter ISO-3166 code. This parameter can be empty.</param>
		/// <exception cref="ArgumentNullException"><paramref name="territory"/> is <c>null</c>.</exception>
		/// <exception cref="InternationalizationException">ICU data failed to load.</exception>
		/// <exception cref="FormattingParseException">Some invalid parameter.</exception>
		public Locale(string language, string territory) 
		{
			this.Init(language, territory, null, null);
		}

		private void OnDispose()
		{
			this.ReleaseNative();
		}

		#region ICloneable Members

		/// <summary>
		/// Gets a copy of this object.
		/// </summary>
		/// <returns>A copy of the object.</returns>
		/// <exception cref="InternationalizationException">Some error occurred, probably data loading failure.</exception>
		/// <exception cref="InsufficientMemoryException">There is insufficient memory available.</exception>
		public unsafe object Clone()
		{
			// The clone is wrapped with the owning constructor, so the new Locale frees its own
			// copy.
			Locale ret = new Locale(m_pLocale->clone());
			GC.KeepAlive(this);
			return ret;
		}

		#endregion

		#region Object members

		/// <summary>
		/// Serves as a hash function for a particular type.
		/// </summary>
		/// <returns>A hash code for the current <see cref="Locale"/>.</returns>
		/// <exception cref="InternationalizationException">Data failed to load.</exception>
		/// <exception cref="UnauthorizedAccessException"><see cref="IsDataLoaded"/> returned <c>false</c>.</exception>
		public sealed override unsafe int GetHashCode()
		{
			// Uses ICU's hash, so locales that compare equal in Equals hash alike.
			int ret = m_pLocale->hashCode();
			GC.KeepAlive(this);
			return ret;
		}

		/// <summary>
		/// Determines whether the specified <see cref="object"/> is equal to the current <see cref="object"/>.
		/// </summary>
		/// <param name="obj">The <see cref="object"/> to compare with the current <see cref="object"/>.</param>
		/// <returns></returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public sealed override unsafe bool Equals(object obj)
		{
			if (obj == null)
				return false;

			Locale l = obj as Locale;
			if (l == null)
				return false;

			// Compares the native locales by value through ICU's equality operator, not by
			// reference.
			bool ret = *m_pLocale == *l.m_pLocale;
			GC.KeepAlive(this);
			return ret;
		}

		#endregion

		#region Attributes

		/// <summary>
		/// Gets the language tag for this locale, which contains no script, country
		/// or variant information. The language is returned as a
		/// lowercase, 2-3 character code (e.g., "en" for English, "zh" for Chinese). 
		/// </summary>
		/// <remarks>
		/// For more information, see
		/// "http://www.ics.uci.edu/pub/ietf/http/related/iso639.txt".
		/// </remarks>
		public unsafe string Language
		{
			get
			{
				// A null from ICU becomes an empty string, never null; the other name getters
				// below do the same.
				sbyte*s = m_pLocale->getLanguage();
				if (s != null)
				{
					GC.KeepAlive(this);
					return new string(s);
				}
				else
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets an uppercase 4 character code representing the script representing
		/// the locale, or an empty string if unknown or unspecified.
		/// </summary>
		public unsafe string Script
		{
			get
			{
				sbyte* s = m_pLocale->getScript();
				if (s != null)
				{
					GC.KeepAlive(this);
					return new string(s);
				}
				else
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets the territory tag for this locale, or an empty
		/// string if no country information is available in this locale. The
		/// territory is returned as a language tag or a 1-3 digit code.
		/// </summary>
		public unsafe string Territory
		{
			get
			{
				sbyte* s = m_pLocale->getCountry();
				if (s != null)
				{
					GC.KeepAlive(this);
					return new string(s);
				}
				else
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
			}
		}


		/// <summary>
		/// Gets the variant tag for this locale, or an empty string if no
		/// variant information is available in this locale.
		/// </summary>
		public unsafe string Variant
		{
			get
			{
				sbyte* s = m_pLocale->getVariant();
				if (s != null)
				{
					GC.KeepAlive(this);
					return new string(s);
				}
				else
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets the full name for this locale (e.g., "en-US" for English in the
		/// United States). Returns an empty string if the localeID is not well-formed.
		/// </summary>
		public unsafe string Name
		{
			get 
			{
				sbyte* s = m_pLocale->getName();
				if (s != null)
				{
					GC.KeepAlive(this);
					return new string(s);
				}
				else
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets the full name of this locale with script and other keywords
		/// stripped. Returns an empty string if the localeID is not well formed.
		/// </summary>
		public unsafe string BaseName
		{
			get 
			{
				sbyte* s = m_pLocale->getBaseName();
				if (s != null)
				{
					GC.KeepAlive(this);
					return new string(s);
				}
				else
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets the three-letter ISO-639 code that represents this locale's language.
		/// </summary>
		public unsafe string Iso3Language
		{
			get
			{
				sbyte* s = m_pLocale->getISO3Language();
				if (s != null)
				{
					GC.KeepAlive(this);
					return new string(s);
				}
				else
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets the ISO-3166 3-letter code that represents this locale's country.
		/// For example, gets "USA" for Locale("en-US").
		/// </summary>
		public unsafe string Iso3Country
		{
			get
			{
				sbyte* s = m_pLocale->getISO3Country();
				if (s != null)
				{
					GC.KeepAlive(this);
					return new string(s);
				}
				else
				{
					GC.KeepAlive(this);
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// Gets the Win32 LCID value for this locale.
		/// </summary>
		public unsafe int Lcid
		{
			get
			{
				// The unsigned LCID is cast to int; a value above int.MaxValue would come out
				// negative.
				uint ret = this.m_pLocale->getLCID();
				GC.KeepAlive(this);
				return (int) ret;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the object is a bogus locale.
		/// </summary>
		public unsafe bool IsBogus
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool ret = this.m_pLocale->isBogus() != 0;
				GC.KeepAlive(this);
				return ret;
			}
		}
		#endregion // Attributes

		/// <summary>
		/// Returns the pointer to the ICU locale.
		/// Use in P/Invokes.
		/// </summary>
		/// <returns>The ICU Locale*.</returns>
		internal unsafe icu_62.Locale* Ptr()
		{
			return m_pLocale;
		}

		/// <summary>
		/// Returns the pointer to the ICU locale.
		/// Use in P/Invokes.
		/// </summary>
		/// <returns>The ICU Locale* that is not <c>const</c>.</returns>
		internal unsafe icu_62.Locale* Ref()
		{
			return m_pLocale;
		}

		/// <summary>
		/// Static constructor for Locale.
		/// Loads ICU data.
		/// </summary>
		static Locale()
		{
			// ICU data is loaded once per AppDomain; if the load fails, isDataLoaded stays false
			// and the static methods throw.
			LoadIcuData();
		}


		/// <summary>
		/// Returns <c>false</c> if loading the ICU data failed during startup.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		internal static bool IsDataLoaded()
		{
			return isDataLoaded;
		}

		/// <summary>
		/// The ICU Locale instance.
		/// </summary>
		private unsafe icu_62.Locale* m_pLocale; // Don't change the name or type.
		/// <summary>
		/// True only when this wrapper owns m_pLocale and must free it.
		/// </summary>
		private bool destroy;

		private static string[] countries;
		private static string[] languages;

		/// <summary>
		/// Cache of the available locales, filled on first use.
		/// </summary>
		private static Locale[] availableLocales;

		private static bool isDataLoaded;

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or
		/// resetting managed and unmanaged resources.
		/// </summary>
		/// <param name="disposing"></param>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
			// OnDispose and ReleaseNative end in the same release, so the finalizer path frees
			// native memory too.
			if (disposing)
				this.OnDispose();
			else
			{
				this.ReleaseNative();
			}
		}

		/// <summary>
		/// Releases all resources used by the I18n object.
		/// </summary>
		public void Dispose() 
		{
			this.Dispose(true);
			GC.SuppressFinalize( this );
		}
	}
}

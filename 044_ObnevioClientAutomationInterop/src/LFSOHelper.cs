/*
 * Wraps four versions (8.0 to 8.3) of the search COM interfaces behind version-neutral classes.
 * LFSearch holds the one search object it was given, LFSearchListingParams creates a
 * listing-params object for a requested version number, and LFSearchResultListing wraps the
 * listing a search returns. Every member tests the fields newest-first (83, 82, 81, 80) and
 * forwards to the first non-null one. A caller builds params for the same version as the search,
 * adds columns, calls GetSearchResultListing, reads rows, then disposes the listing and the search
 * to release their COM objects.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;

namespace Obnevio.ClientAutomation.Interop
{
    /// <summary>
    /// Handles LFSO search for LFSO 8.0, 8.1, 8.2 or 8.3.  Code assumes that one of the LFSO versions is installed.  
    /// Code will have to be modified if LFSO version 8.0 is no longer supported.
    /// </summary>
    internal sealed class LFSearch : IDisposable
    {
        /// <summary>
        /// After construction exactly one of these four fields is set, and the other three stay
        /// null.
        /// </summary>
        private Interop.LFSO80.ILFSearch lfsearch80;
        private Interop.LFSO81.ILFSearch lfsearch81;
        private Interop.LFSO82.ILFSearch lfsearch82;
        private Interop.LFSO83.ILFSearch lfsearch83;

        /// <summary>
        /// Constructor. There are four versions of LFSO interfaces (8.0, 8.1, 8.2, 8.3). We can pass any one of them.
        /// </summary>
        /// <param name="source">LFSO Search interface (LFSO8.0, LFSO8.1, LFSO8.2 or LFSO8.3)</param>
        public LFSearch(object source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }

            // On a COM object, the is test performs a QueryInterface, so an object that supports
            // several versions is stored under the newest one it answers to.
            if (source is LFSO83.ILFSearch)
            {
                this.lfsearch83 = source as LFSO83.ILFSearch;
                return;
            }

            if (source is LFSO82.ILFSearch)
            {
                this.lfsearch82 = source as LFSO82.ILFSearch;
                return;
            }

            if (source is LFSO81.ILFSearch)
            {
                this.lfsearch81 = source as LFSO81.ILFSearch;
                return;
            }

            if (source is LFSO80.ILFSearch)
            {
                this.lfsearch80 = source as LFSO80.ILFSearch;
                return;
            }

            // Any non-null object that supports none of the four interfaces is rejected here.
            throw new ArgumentException("Unsupported version of LFSO.", "source");
        }


        public int NumObjectsFound
        {
            get
            {
                // This returns 0 only when every field is null, which after a successful
                // constructor happens only once Dispose has run.
                return this.lfsearch83 != null
                ? this.lfsearch83.NumObjectsFound
                : this.lfsearch82 != null
                    ? this.lfsearch82.NumObjectsFound
                    : this.lfsearch81 != null
                        ? this.lfsearch81.NumObjectsFound
                        : this.lfsearch80 != null
                            ? this.lfsearch80.NumObjectsFound
                            : 0;
            }
        }

        /// <summary>
        /// Only the params field matching this search's version is passed, so parameters must have
        /// been built with that same version number; otherwise a null params object reaches the COM
        /// call. The 8.0 result is passed as dynamic, so the constructor overload is chosen at run
        /// time. The 8.0 branch has no null check, so calling this after Dispose dereferences a
        /// null lfsearch80 and throws.
        /// </summary>
        public LFSearchResultListing GetSearchResultListing(LFSearchListingParams parameters, int rowsToPreload)
        {
            return this.lfsearch83 != null
                ? new LFSearchResultListing((Interop.LFSO83.ILFSearchResultListing)this.lfsearch83.GetSearchResultListing(parameters.params83, rowsToPreload))
                : this.lfsearch82 != null
                    ? new LFSearchResultListing((Interop.LFSO82.ILFSearchResultListing)this.lfsearch82.GetSearchResultListing(parameters.params82, rowsToPreload))
                    : this.lfsearch81 != null
                        ? new LFSearchResultListing((Interop.LFSO81.ILFSearchResultListing)this.lfsearch81.GetSearchResultListing(parameters.params81, rowsToPreload))
                        : new LFSearchResultListing((dynamic)this.lfsearch80.GetSearchResultListing(parameters.params80, rowsToPreload));
        }

        /// <summary>
        /// FinalReleaseComObject drops the runtime callable wrapper's count to zero, which detaches
        /// it for every reference in the process, not only this one. Nulling the field makes a
        /// second Dispose do nothing and makes NumObjectsFound return 0.
        /// </summary>
        public void Dispose()
        {
            if (this.lfsearch83 != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.lfsearch83);
                this.lfsearch83 = null;
            }
            else
                if (this.lfsearch82 != null)
                {
                    System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.lfsearch82);
                    this.lfsearch82 = null;
                }
                else
                    if (this.lfsearch81 != null)
                    {
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.lfsearch81);
                        this.lfsearch81 = null;
                    }
                    else
                        if (this.lfsearch80 != null)
                        {
                            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.lfsearch80);
                            this.lfsearch80 = null;
                        }
        }
    }

    /// <summary>
    /// The public fields are read directly by LFSearch.GetSearchResultListing, and exactly one of
    /// them is set by the constructor.
    /// </summary>
    internal sealed class LFSearchListingParams
    {
        public LFSO80.LFSearchListingParams params80;
        public LFSO81.LFSearchListingParams params81;
        public LFSO82.LFSearchListingParams params82;
        public LFSO83.LFSearchListingParams params83;

        /// <summary>
        /// The version is a two-digit number; for example, 82 creates only params82. Version 80 is
        /// tested last, so any other value, such as 84, throws before anything is created.
        /// </summary>
        public LFSearchListingParams(int lfsoVersion)
        {
            if (lfsoVersion == 83)
            {
                // The COM class is created from its CLSID; if that class is not registered,
                // creation fails at CreateInstance.
                this.params83 = (Interop.LFSO83.LFSearchListingParams)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("92AD2CBD-2752-4C12-80A3-4BE56D8A2E2E")));
            }
            else if (lfsoVersion == 82)
            {
                this.params82 = (Interop.LFSO82.LFSearchListingParams)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("B954DC1C-A1C3-463F-9580-FC51A46DEAFF")));
            }
            else if (lfsoVersion == 81)
            {
                this.params81 = (Interop.LFSO81.LFSearchListingParams)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("A4C8D967-C211-4CFA-A16C-1003CA6010F9")));
            }
            else
            {
                if (lfsoVersion != 80)
                {
                    throw new ArgumentException("Unsupported version of LFSO.", "lfsoVersion");
                }
                this.params80 = (Interop.LFSO80.LFSearchListingParams)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("FE92F29E-8918-4D70-A107-6350657E413E")));
            }
        }

        /// <summary>
        /// The int is cast straight into the version's enum without a range check; for example, 36
        /// becomes COLUMN_TYPE_PATH in the 8.0 enum. The final branch assumes params80 is set,
        /// which holds only when the constructor was given 80.
        /// </summary>
        public void AddStandardColumn(int columnType)
        {
            if (this.params83 != null)
            {
                this.params83.AddStandardColumn((LFSO83.Column_Type)columnType);
            }
            else
                if (this.params82 != null)
                {
                    this.params82.AddStandardColumn((LFSO82.Column_Type)columnType);
                }
                else
                    if (this.params81 != null)
                    {
                        this.params81.AddStandardColumn((LFSO81.Column_Type)columnType);
                    }
                    else
                    {
                        this.params80.AddStandardColumn((LFSO80.Column_Type)columnType);

                    }
        }
    }

    /// <summary>
    /// Handles LFSO search result listings for LFSO 8.0, 8.1, 8.2 or 8.3.  Code assumes that one of the LFSO versions is installed.  
    /// Code will have to be modified if LFSO versions 8.0 and 8.1 is no longer supported.
    /// </summary>
    internal sealed class LFSearchResultListing : IDisposable
    {
        /// <summary>
        /// Each constructor sets just its own field; a null source leaves all four fields null, so
        /// RowCount returns 0.
        /// </summary>
        private Interop.LFSO80.ILFSearchResultListing lfslisting80;
        private Interop.LFSO81.ILFSearchResultListing lfslisting81;
        private Interop.LFSO82.ILFSearchResultListing lfslisting82;
        private Interop.LFSO83.ILFSearchResultListing lfslisting83;

        public LFSearchResultListing(Interop.LFSO83.ILFSearchResultListing source)
        {
            this.lfslisting83 = (Interop.LFSO83.ILFSearchResultListing)source;
        }

        public LFSearchResultListing(Interop.LFSO82.ILFSearchResultListing source)
        {
            this.lfslisting82 = (Interop.LFSO82.ILFSearchResultListing)source;
        }

        public LFSearchResultListing(Interop.LFSO81.ILFSearchResultListing source)
        {
            this.lfslisting81 = (Interop.LFSO81.ILFSearchResultListing)source;
        }

        public LFSearchResultListing(Interop.LFSO80.ILFSearchResultListing source)
        {
            this.lfslisting80 = (Interop.LFSO80.ILFSearchResultListing)source;
        }

        public int RowCount
        {
            get
            {
                // This uses the same newest-first order as LFSearch, and returns 0 after Dispose
                // has cleared the field.
                return this.lfslisting83 != null
                ? this.lfslisting83.RowCount
                : this.lfslisting82 != null
                    ? this.lfslisting82.RowCount
                    : this.lfslisting81 != null
                        ? this.lfslisting81.RowCount
                        : this.lfslisting80 != null
                            ? this.lfslisting80.RowCount
                            : 0;
            }
        }

        /// <summary>
        /// The index is the row passed to the listing's DatumByColType indexer, and the value comes
        /// back as a VARIANT marshalled to object. For example, (0, 1) asks for the COLUMN_TYPE_ID
        /// column of row 0. The last branch reads lfslisting80 without a null check, so it throws
        /// once the wrapper is disposed.
        /// </summary>
        public object GetDatumByColType(int index, int columnType)
        {
            return this.lfslisting83 != null
                ? this.lfslisting83[index, (Interop.LFSO83.Column_Type)columnType]
                : this.lfslisting82 != null
                    ? this.lfslisting82[index, (Interop.LFSO82.Column_Type)columnType]
                    : this.lfslisting81 != null
                        ? this.lfslisting81[index, (Interop.LFSO81.Column_Type)columnType]
                        : this.lfslisting80[index, (Interop.LFSO80.Column_Type)columnType];
        }

        /// <summary>
        /// Only the single set field is released and nulled, so calling Dispose again does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.lfslisting83 != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.lfslisting83);
                this.lfslisting83 = null;
            }
            else if (this.lfslisting82 != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.lfslisting82);
                this.lfslisting82 = null;
            }
            else if (this.lfslisting81 != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.lfslisting81);
                this.lfslisting81 = null;
            }
            else if (this.lfslisting80 != null)
            {
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(this.lfslisting80);
                this.lfslisting80 = null;
            }
        }
    }
}

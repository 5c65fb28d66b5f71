/*
 * Forwards event callbacks to optional delegate fields. Each public method checks its own delegate
 * and invokes it with the same arguments, or does nothing when none is set. The constructor starts
 * with a zero cookie and every delegate null, so calls made before any handler is attached are
 * ignored.
 */
namespace SelsaTo
{
    using System.Runtime.InteropServices;

    [TypeLibType(TypeLibTypeFlags.FHidden), ClassInterface(ClassInterfaceType.None)]
    public sealed partial class _IBPOutputProcessExEvents_SinkHelper
    {
        /// <summary>
        /// Internal, so only code in the same assembly can create instances. ClassInterface None
        /// means COM generates no class interface for this type.
        /// </summary>
        internal _IBPOutputProcessExEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDocumentStartedDelegate = null;
            this.m_OnDocumentStoredDelegate = null;
            this.m_OnPageStoredDelegate = null;
            this.m_ErrorDelegate = null;
            this.m_WarningDelegate = null;
            this.m_InfoDelegate = null;
        }

        public void OnDocumentStarted(string a, int b)
        {
            // The null check turns an unhandled event into a no-op rather than a
            // NullReferenceException; each method below repeats this pattern.
            if (this.m_OnDocumentStartedDelegate != null)
            {
                this.m_OnDocumentStartedDelegate(a, b);
            }
        }

        public void OnDocumentStored(string a)
        {
            if (this.m_OnDocumentStoredDelegate != null)
            {
                this.m_OnDocumentStoredDelegate(a);
            }
        }

        public void OnPageStored(string a, int b)
        {
            if (this.m_OnPageStoredDelegate != null)
            {
                this.m_OnPageStoredDelegate(a, b);
            }
        }

        public void Error(string a, string b, int c)
        {
            if (this.m_ErrorDelegate != null)
            {
                this.m_ErrorDelegate(a, b, c);
            }
        }

        public void Warning(string a, string b)
        {
            if (this.m_WarningDelegate != null)
            {
                this.m_WarningDelegate(a, b);
            }
        }

        public void Info(string a, string b)
        {
            if (this.m_InfoDelegate != null)
            {
                this.m_InfoDelegate(a, b);
            }
        }
    }
}

using System;
using Obnevio.HttpClient;
using Properties = Obnevio.RepositoryAccess.Properties;
using System.Xml;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Reader object that returns form logic rules when iterated over.
    /// </summary>
    public class FormLogicRuleInfoReader : ObnevioObjectReader<IFormLogicRuleInfo>, IFormLogicRuleInfoReader
    {
        #region Fields

        /// <summary>
        /// The session.
        /// </summary>
        private ISession session;

        /// <summary>
        /// The request.
        /// </summary>
        private HttpRequest request;

        /// <summary>
        /// The response.
        /// </summary>
        private HttpResponse response;

        /// <summary>
        /// The reader.
        /// </summary>
        private XmlReader reader;

        #endregion

        #region Properties

        /// <summary>
        /// Gets whether the reader has been closed.
        /// </summary>
        public override bool IsClosed
        {
            // The session field doubles as the open flag: Close clears it last, so every other
            // field is non-null whenever this returns false.
            get { return this.session == null; }
        }

        #endregion

        #region Constructors
        internal FormLogicRuleInfoReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
            // If Reset throws (bad status, malformed body), the caller never gets the object, so
            // anything opened so far must be released here.
            bool success = false;
            try
            {
                this.request = SessionHelper.CreateRequest(session, uri);
                // Reset sends the request and positions the reader on the col element, so a newly
                // built reader is ready for Read.
                this.Reset();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    if (this.reader != null)
                        this.reader.Close();
                    if (this.response != null)
                        this.response.Close();
                    if (this.request != null)
                        this.request.Close();
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Closes the reader and frees any resources held. Calling <see cref="Close()"/>
        /// on an already closed object is not an error; the method has no effect in this case.
        /// </summary>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!this.IsClosed)
            {
                // Clearing current first keeps a stale rule from being returned after Close.
                this.current = null;
                if (this.reader != null)
                    this.reader.Close();
                this.reader = null;
                if (this.response != null)
                    this.response.Close();
                this.response = null;
                this.request.Close();
                this.request = null;
                // Session is cleared last because IsClosed depends on it; once it is null, Read
                // and Reset throw.
                this.session = null;
            }
        }
        
        /// <summary>
        /// Reads the next form logic rule from the list.
        /// </summary>
        /// <returns>
        /// Returns bool indicating whether another item is available.
        /// </returns>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the Reader has already been Closed.
        /// </exception>
        public override bool Read() 
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            else
            {
                // Each call advances past the previous rule, so rules are returned in document
                // order; false leaves current holding the last rule read.
                if (!this.reader.ReadToFollowing("formlogicrule", "http://obnevio.com/namespaces/cr/"))
                    return false;

                this.current = new FormLogicRuleInfo(this.session);
                ((FormLogicRuleInfo)this.current).FromXml(this.reader);
                return true;
            }
        }
        
        /// <summary>
        /// Resets the internal state of the reader. 
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// Thrown if the Reader has already been Closed.
        /// </exception>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (this.IsClosed)
            {
                throw new InvalidOperationException(Properties.Resources.EIC_OPERATION_NOT_RUNNING);
            }
            else
            {
                if (this.reader != null)
                {
                    this.reader.Close();
                    this.reader = null;
                }
                if (this.response != null)
                {
                    this.response.Close();
                    this.response = null;
                }

                // The same request object is resent on each Reset, so restarting reissues the
                // query and streams the reply from the start.
                this.response = SessionHelper.SendRequest(this.session, this.request);
                if (this.response.StatusCode != System.Net.HttpStatusCode.OK)
                {
                    // The response is closed before the error is decoded from it, and the field
                    // stays set, so a later Close closes it a second time.
                    this.response.Close();
                    throw ProtocolUtil.DecodeError(this.response);
                }

                this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());

                // The col element marks the start of the rule list; a reply without it is rejected
                // before any Read.
                if (!this.reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/"))
                    throw new MalformedDataException(Properties.Resources.EIC_BAD_RESPONSE);

                // After a restart no rule is current until Read succeeds.
                this.current = null;
            }
        }

        #endregion
    }
}

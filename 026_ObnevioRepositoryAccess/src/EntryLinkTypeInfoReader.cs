/*
 * Streams entry link types from the server one at a time. The constructor builds a single request
 * for the link type collection and calls Reset. Reset sends that request, checks for an OK status
 * and positions an XML reader at the "col" element. Each Read then advances to the next "linktype"
 * element and parses it into a new EntryLinkTypeInfo bound to the session, exposed through
 * current. Close releases the reader, response and request and clears the session, which is what
 * IsClosed tests, so Read and Reset throw afterwards.
 */
using System;
using System.Net;
using System.Resources;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary>
    /// Lazy reader that retrieves entry link types from the server.
    /// </summary>
    public sealed class EntryLinkTypeInfoReader : ObnevioObjectReader<IEntryLinkTypeInfo>, IEntryLinkTypeInfoReader
    {
        /// <summary>
        /// Stays non-null until Close, so it serves as the open/closed flag; it is also handed to
        /// every parsed entry link type.
        /// </summary>
        private ISession session;
        /// <summary>
        /// Built once in the constructor and re-sent by every Reset.
        /// </summary>
        private HttpRequest request;
        private HttpResponse response;
        private XmlReader reader;

        /// <summary>
        /// Gets a value indicating whether the reader is closed.
        /// </summary>
        public override bool IsClosed
        {
            get
            {
                // Close sets the session to null, so a closed reader is recognised by that alone.
                return (this.session == null);
            }
        }

        internal EntryLinkTypeInfoReader(ISession session)
            : base()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            this.session = session;
            // success stays false if creating the request or the first Reset throws. The finally
            // block then releases whatever was opened before the exception propagates.
            bool success = false;
            try
            {
                this.request = SessionHelper.CreateRequest(session, new HttpUrl("/+LF/linktype/"));
                // Reset sends the request right away, so a bad server status or malformed response
                // surfaces from the constructor rather than from the first Read.
                this.Reset();
                success = true;
            }
            finally
            {
                if (!success)
                {
                    if (this.reader != null)
                    {
                        this.reader.Close();
                    }

                    if (this.response != null)
                    {
                        this.response.Close();
                    }

                    if (this.request != null)
                    {
                        this.request.Close();
                    }
                }
            }
        }

        /// <summary>
        /// Release the underlying connection.
        /// </summary>
        public override void Close()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (!this.IsClosed)
            {
                this.current = null;
                if (this.reader != null)
                {
                    this.reader.Close();
                }

                this.reader = null;
                if (this.response != null)
                {
                    this.response.Close();
                }

                this.response = null;
                this.request.Close();
                this.request = null;
                // Clearing the session last makes later calls see IsClosed and turns a second
                // Close into a no-op.
                this.session = null;
            }
        }

        /// <summary>
        /// Read the next entry link type in sequence.
        /// </summary>
        /// <returns>Whether there is another entry link type from sequence, if false, the enumeration has reached the end.</returns>
        public override bool Read()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }

            // Advance to next entry link type
            if (!this.reader.ReadToFollowing("linktype", "http://obnevio.com/namespaces/cr/"))
            {
                // No further linktype element means the end of the sequence; current is left
                // holding the last item read.
                return false;
            }

            // Create entry link type instance
            this.current = new EntryLinkTypeInfo(this.session);
            ((EntryLinkTypeInfo)this.current).FromXml(this.reader);
            // FromXml consumes input up to the matching linktype end element, so the next
            // ReadToFollowing starts after this item.
            return true;
        }

        /// <summary>
        /// Reset current state.
        /// </summary>
        public override void Reset()
        {
            MethodTracer tracer = MethodTracer.GetMethodTracer();
            tracer.TraceMethod();

            if (this.IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }

            // Release results
            if (this.reader != null)
            {
                // Releasing the previous reader and response before re-sending lets Reset be
                // called repeatedly, restarting the sequence from the first item.
                this.reader.Close();
                this.reader = null;
            }

            // Release response
            if (this.response != null)
            {
                this.response.Close();
                this.response = null;
            }

            // Execute request
            this.response = SessionHelper.SendRequest(this.session, this.request);

            // Check status
            if (this.response.StatusCode != HttpStatusCode.OK)
            {
                // Any status other than 200 OK ends the reset with the exception that
                // ProtocolUtil.DecodeError builds from the response.
                this.response.Close();
                throw ProtocolUtil.DecodeError(this.response);
            }

            // Parse results
            this.reader = XmlUtil.GetStdReader(this.response.GetResponseStream());
            // Results must sit inside a col element; a response without one is rejected as
            // malformed.
            if (!this.reader.ReadToFollowing("col", "http://obnevio.com/namespaces/cr/"))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }

            // With current cleared, no item is exposed until the first successful Read.
            this.current = null;
        }
    }
}

/*
 * Streams long-operation status records from a repository HTTP endpoint. The constructor builds
 * the request and calls Reset, which sends it, requires status 200, and positions an XML reader
 * past the opening col element. Each Read then moves to the next opstatus element and parses it
 * into a new LongOperation held in current. Close releases reader, response and request and clears
 * the session, which is what IsClosed tests, so Read and Reset throw afterwards.
 */
using System;
using System.Xml;
using Obnevio.HttpClient;
using Obnevio.RepositoryAccess.Properties;

namespace Obnevio.RepositoryAccess
{
    /// <summary/>
    public class LongOperationReader : ObnevioObjectReader<ILongOperation>, ILongOperationReader
    {
        /// <summary/>
        protected ISession session;
        /// <summary/>
        protected HttpRequest request;
        /// <summary/>
        protected HttpResponse response;
        /// <summary/>
        protected XmlReader reader;

        /// <summary/>
        public override bool IsClosed
        {
            get { return session == null; }
        }

        /// <summary/>
        internal LongOperationReader(HttpUrl uri, ISession session)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.session = session;
		    // passed becomes true only after Reset succeeds; if creating, sending or checking
		    // fails, the finally block closes whatever was already opened before the exception
		    // leaves.
		    bool passed = false;
            try 
            {
                request = SessionHelper.CreateRequest(session, uri);
                Reset();
			    passed = true;
            }
            finally 
            {
                if (!passed) 
                {
                    if (reader != null) 
                    {
                        reader.Close();
                    }
                    if (response != null) 
                    {
                        response.Close();
                    }
                    if (request != null) 
                    {
                        request.Close();
                    }
                }
            }

        }

        /// <summary/>
        public override void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (!IsClosed)
            {
                current = null;
                if (reader != null)
                {
                    reader.Close();
                }
                reader = null;
                if (response != null)
                {
                    response.Close();
                }
                response = null;
                // No null check is needed: the constructor only returns normally after creating
                // the request.
                request.Close();
                request = null;
                session = null;
            }
        }

        /// <summary/>
        public override bool Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // ReadToFollowing only moves forward, so records come back in document order and false
            // means no further opstatus element remains.
            if (reader.ReadToFollowing("opstatus", "http://repository.example/namespaces/cr/"))
            {
                current = new LongOperation(session);
                (current as LongOperation).FromXml(reader);
                return(true);
            }
            else
            {
                return(false);
            }
        }

        /// <summary/>
        public override void Reset()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (IsClosed)
            {
                throw new InvalidOperationException(Resources.EIC_OPERATION_NOT_RUNNING);
            }
            // Earlier reader and response are closed first; Reset rewinds by resending the same
            // request and reading a fresh response from the start.
            if (reader != null)
            {
                reader.Close();
                reader = null;
            }
            if (response != null)
            {
                response.Close();
                response = null;
            }
            response = SessionHelper.SendRequest(session, request);
            if ((int)response.StatusCode != 200)
            {
                response.Close();
                throw ProtocolUtil.DecodeError(response);
            }
            reader = XmlUtil.GetStdReader(response.GetResponseStream());
            if (!reader.ReadToFollowing("col", "http://repository.example/namespaces/cr/"))
            {
                throw new MalformedDataException(Resources.EIC_BAD_RESPONSE);
            }
            current = null;
        }
    }
}

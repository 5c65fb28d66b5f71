using System;
using System.Security.Cryptography;
using System.Net.Sockets;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;


namespace Obnevio.RepositoryAccess.Activity
{
    internal sealed class LrnpConnection : IDisposable
    {
        /// <summary>
        /// 8 KB per socket read. Frames longer than this are assembled across several reads.
        /// </summary>
        private const int RECEIVE_BUFFER_SIZE = 8 * 1024;
        private TcpClient m_client;
        private NetworkStream m_netStream;
        private LrnpSslStream m_sslconn;
        private byte[] m_recvbuf; //buffering for receive operations. TCP based protocols are stream based, so use a buffer to hold data temporarily, while we extract meaning from the captured stream.
        private int m_recvlen;  //length of data in recvbuf
        private int m_recvpos;  //read position in the recvbuffer buffer
        /// <summary>
        /// Setting this event wakes WaitForData early. Close disposes it and nulls the field, after
        /// which waits and cancels do nothing.
        /// </summary>
        private AutoResetEvent m_cancelEvent; //to help a thread cancel a WaitForData

        //constructor no socket is created until ConnectTo is called 
        public LrnpConnection()
        {
            m_recvbuf = new byte[RECEIVE_BUFFER_SIZE];
            m_recvlen = m_recvpos = 0;
            m_cancelEvent = new AutoResetEvent(false);
        }

        // The following method is invoked by the RemoteCertificateValidationDelegate.
        public static bool ValidateServerCertificate(
              object sender,
              X509Certificate certificate,
              X509Chain chain,
              SslPolicyErrors sslPolicyErrors)
        {
            // Any chain or name error rejects the certificate. Connect then also compares the
            // thumbprint.
            if (sslPolicyErrors == SslPolicyErrors.None)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Connect to a specified endpoint, server + port
        /// </summary>
        /// <param name="ServerName"></param>
        /// <param name="port"></param>
        /// <param name="strCert"></param>
        public void Connect(string ServerName, int port, string strCert)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            m_client = null;
            m_netStream = null;
            m_sslconn = null;
            m_client = new TcpClient(ServerName, port);
            if (!m_client.Connected)
            {
                throw new SocketException();
            }

            m_netStream = m_client.GetStream(); //the stream we use for communication
            // A non-empty thumbprint turns on TLS. An empty string gives a plain TCP stream. A
            // null strCert throws here.
            if (strCert.Length > 0)
            {
                m_sslconn = new LrnpSslStream(m_netStream, false, new RemoteCertificateValidationCallback(ValidateServerCertificate));
                m_sslconn.AuthenticateAsClient(ServerName);

                // The hash is compared without regard to case, so hex thumbprints in upper or
                // lower case both match.
                if (!string.Equals(m_sslconn.RemoteCertificate.GetCertHashString(), strCert, StringComparison.OrdinalIgnoreCase))
                {
                    throw new SslException("Certificate mismatch");
                }
            }
        }

        // Disconnect with server
        public void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Disposal runs from the outermost wrapper inward: the TLS stream, then the network
            // stream, then the client.
            if (m_sslconn != null)
            {
                m_sslconn.Close();
                m_sslconn = null;
            }
            if (m_netStream != null)
            {
                m_netStream.Close();
                m_netStream = null;
            }
            if (m_client != null)
            {
                m_client.Close();
                m_client = null;
            }
            if (m_cancelEvent != null)
            {
                m_cancelEvent.Close();
                m_cancelEvent = null;
            }
        }

        public bool WaitForData(int iMilliSeconds)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            // Bytes already buffered count as data, so no wait happens.
            if (m_recvpos < m_recvlen)
            {
                return true;
            }
            // The timeout is split into 100 ms slices so a cancel or new data is noticed between
            // slices. Example: 250 ms gives 3 slices of 100, 100 and 50 ms; 300 ms gives 3 full
            // slices. A negative argument wraps to a large unsigned value.
            uint numIters = (uint)iMilliSeconds / 100 + (uint)((uint)iMilliSeconds % 100 == 0 ? 0 : 1);
            uint portion = (uint)iMilliSeconds % 100;
            if (portion == 0 && numIters > 0)
            {
                portion = 100;
            }
            // A zero timeout still runs one slice of 0 ms, so the method does a single poll
            // instead of returning at once.
            if (numIters == 0)
            {
                numIters++;
            }
            bool haveData = false;
            // A local copy is used so that a concurrent Close, which nulls the field, cannot cause
            // a null dereference mid-wait.
            AutoResetEvent cancelEvent = m_cancelEvent;
            if (cancelEvent == null)
                return false;
            while (numIters > 0 && !haveData)
            {
                //wait on any one of two situations:
                //wait for iMilliSeconds and then timeout
                //signalled external thread
                bool triggered;
                try
                {
                    if (numIters == 1)
                    {
                        triggered = cancelEvent.WaitOne(TimeSpan.FromMilliseconds(portion));
                    }
                    else
                    {
                        triggered = cancelEvent.WaitOne(TimeSpan.FromMilliseconds(100));
                    }
                }
                catch (ObjectDisposedException)
                {
                    //connection closed while waiting
                    return false;
                }
                // A signalled cancel returns false even if data has arrived in the meantime.
                if (triggered)
                {
                    //signalled to stop waiting
                    return false;
                }
                //check whether data is available
                if (m_sslconn != null)
                {
                    if (m_sslconn.DataAvailable)
                    {
                        haveData = true;
                        break;
                    }
                }
                else
                {
                    if (m_netStream.DataAvailable)
                    {
                        haveData = true;
                        break;
                    }
                }
                numIters--;
            }
            if (haveData)
            {
                // Peeking pulls the pending bytes into the buffer. It returns false if the read
                // yields 0 bytes, which means the peer closed the connection.
                char c = '\0';
                return this.PeekNextChar(ref c);
            }
            return false; //no data available
        }

        /// <summary>
        /// The buffer is refilled only once it is fully consumed. This call blocks until the stream
        /// returns bytes or reaches end of stream.
        /// </summary>
        void InternalReceive()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            //check if local buffer empty?
            if (m_recvpos >= m_recvlen)
            {
                //empty, reset pointers and load up with more data
                m_recvpos = 0;
                m_recvlen = this.Receive(m_recvbuf, 0, m_recvbuf.Length);
            }
        }

        /// <summary>
        /// Get next character from receive buffer
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public bool GetNextChar(ref char c)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.InternalReceive();
            if (m_recvpos < m_recvlen)
            {
                // Each byte maps directly to one char, so this reader expects a single-byte text
                // encoding.
                c = (char)m_recvbuf[m_recvpos];
                m_recvpos++;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Preview next character without extracting it from receive buffer
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public bool PeekNextChar(ref char c)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.InternalReceive();
            if (m_recvpos < m_recvlen)
            {
                c = (char)m_recvbuf[m_recvpos];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extract next unsigned number from receive buffer
        /// </summary>
        /// <param name="n"></param>
        /// <returns></returns>
        public bool GetNextUnsigned(ref int n)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            n = 0;
            char c = '\0';
            if (!(PeekNextChar(ref c) && c >= '0' && c <= '9'))
            {
                return false;
            }
            // There is no limit on the number of digits, so a long digit run overflows int.
            // Example: "12" gives 1*10+2 = 12.
            while (PeekNextChar(ref c) && c >= '0' && c <= '9')
            {
                GetNextChar(ref c);
                n = (n * 10) + c - '0';
            }
            return true;
        }

        //cancel the WaitForData function
        public void CancelWait()
        {
            AutoResetEvent cancelEvent = m_cancelEvent;
            if (cancelEvent != null)
            {
                try
                {
                    // Close can dispose the event between the null check and Set. That race is
                    // absorbed by the catch below.
                    cancelEvent.Set();
                }
                catch (ObjectDisposedException)
                {
                    //disposed, no point sending the signal
                }
            }
        }

        /// <summary>
        /// Low level receive bytes from network connection
        /// </summary>
        /// <param name="buffer"></param>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        /// <returns></returns>
        private int Receive(byte[] buffer, int offset, int size)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (m_sslconn != null)
            {
                return m_sslconn.Read(buffer, offset, size);
            }
            else
            {
                return m_netStream.Read(buffer, offset, size);
            }
        }

        /// <summary>
        /// Low level send bytes to network connection
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public int Send(byte[] buffer)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (m_sslconn != null)
            {
                // Only the TLS path flushes explicitly.
                m_sslconn.Write(buffer);
                m_sslconn.Flush();
            }
            else
            {
                m_netStream.Write(buffer, 0, buffer.Length);
            }
            return buffer.Length;
        }

        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            this.Close();
        }
    }
}

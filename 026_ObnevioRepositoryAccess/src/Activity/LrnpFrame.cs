/*
 * Converts LRNP frames between objects and their text form on the wire. FromConnection reads an
 * incoming frame one character at a time from an LrnpConnection: a three-letter type, then
 * space-separated channel number, message number, a "." or "*" flag, sequence number and payload
 * size, then CRLF, exactly that many payload bytes, and "END" plus CRLF. Any mismatch or early end
 * of data returns false and leaves the out frame null. The public constructor builds an outgoing
 * frame whose string payload ToByteArray writes in the same layout.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;


namespace Obnevio.RepositoryAccess.Activity
{
    [Serializable]
    internal sealed class LrnpFrame
    {
        /// <summary>
        /// Only the outgoing constructor sets this and only ToByteArray reads it; incoming frames
        /// fill payload instead, so Payload is null on outgoing frames.
        /// </summary>
        private string sndPayload;
        private byte[] payload;

        public MessageType Type { get; private set; }
        public byte[] Payload
        {
            get { return payload; }
        }
        /// <summary>
        /// Unlike the other properties, this setter is public, so the sequence number can be
        /// reassigned after the frame is built.
        /// </summary>
        public uint SequenceNumber { get; set; }
        public int ChannelNumber { get; private set; }
        public int MessageNumber { get; private set; }
        public bool IsIntermediate { get; private set; }
        public int PayloadSize { get; private set; }

        /// <summary>
        /// Used only by FromConnection, which fills each property as its field is parsed.
        /// </summary>
        private LrnpFrame() { }

        /// <summary>
        /// Compose a new outgoing lrnp frame
        /// </summary>
        /// <param name="type"></param>
        /// <param name="channelno"></param>
        /// <param name="messageno"></param>
        /// <param name="sequenceno"></param>
        /// <param name="isIntermediate"></param>
        /// <param name="payload"></param>
        public LrnpFrame(MessageType type, int channelno, int messageno, UInt32 sequenceno, bool isIntermediate, string payload)
        {
            this.Type = type;
            this.ChannelNumber = channelno;
            this.MessageNumber = messageno;
            this.SequenceNumber = sequenceno;
            this.IsIntermediate = isIntermediate;
            this.sndPayload = payload;
        }

        /// <summary>
        /// Interpret an incoming lrnp frame
        /// </summary>
        /// <param name="connection"></param>
        /// <param name="f"></param>
        /// <returns>bool</returns>
        public static bool FromConnection(LrnpConnection connection, out LrnpFrame f)
        {
            f = null;
            char c = '\0';
            string hType = "";
            // The header must be exactly three characters; if the stream ends sooner, no frame is
            // returned.
            for (int i = 0; i < 3; i++)
            {
                //extract 3-char header
                if (false == connection.GetNextChar(ref c))
                {
                    return false;
                }
                hType += c;
            }
            LrnpFrame frame = new LrnpFrame();
            frame.Type = LrnpFrame.DecodeMessageType(hType);
            if (frame.Type == MessageType.UNKNOWN)
            {
                return false;
            }

            // Each field is followed by a single space. GetNextUnsigned stops at the first
            // non-digit, so that character must be the separator.
            if (false == connection.GetNextChar(ref c) || c != ' ')
            {
                return false;
            }

            int cno = 0;
            if (false == connection.GetNextUnsigned(ref cno))
            {
                return false;
            }
            frame.ChannelNumber = cno;

            if (false == connection.GetNextChar(ref c) || c != ' ')
            {
                return false;
            }

            int mno = 0;
            if (false == connection.GetNextUnsigned(ref mno))
            {
                return false;
            }
            frame.MessageNumber = mno;

            if (false == connection.GetNextChar(ref c) || c != ' ')
            {
                return false;
            }

            // The flag field is parsed as "." or as "*", which ToByteArray writes for intermediate
            // frames.
            if (false == connection.GetNextChar(ref c) || (c != '.' && c != '*'))
            {
                return false;
            }
            frame.IsIntermediate = (c == '*');

            if (false == connection.GetNextChar(ref c) || c != ' ')
            {
                return false;
            }

            int sno = 0;
            if (false == connection.GetNextUnsigned(ref sno))
            {
                return false;
            }
            frame.SequenceNumber = (uint)sno;

            if (false == connection.GetNextChar(ref c) || c != ' ')
            {
                return false;
            }

            int psize = 0;
            // A digit run too long for int can wrap to a negative value, and that is rejected
            // here.
            if (false == connection.GetNextUnsigned(ref psize) || psize < 0)
            {
                return false;
            }
            frame.PayloadSize = psize;

            // The header line ends with CRLF; a lone LF is rejected.
            if (false == connection.GetNextChar(ref c) || c != '\r')
            {
                return false;
            }
            if (false == connection.GetNextChar(ref c) || c != '\n')
            {
                return false;
            }

            //get payload; the buffer grows with the data actually received
            using (MemoryStream payloadStream = new MemoryStream(Math.Min(frame.PayloadSize, 8 * 1024)))
            {
                // The declared size can be large, so initial capacity is capped at 8 KB and the
                // stream grows as bytes arrive. GetNextChar widens each byte to a char, so casting
                // it back keeps all values 0 to 255.
                for (int i = 0; i < frame.PayloadSize; i++)
                {
                    if (false == connection.GetNextChar(ref c))
                    {
                        return false;
                    }
                    payloadStream.WriteByte((byte)c);
                }
                frame.payload = payloadStream.ToArray();
            }

            // The "END" trailer must follow the last payload byte directly, with no separator in
            // between.
            if (false == connection.GetNextChar(ref c) || c != 'E')
            {
                return false;
            }
            if (false == connection.GetNextChar(ref c) || c != 'N')
            {
                return false;
            }
            if (false == connection.GetNextChar(ref c) || c != 'D')
            {
                return false;
            }
            if (false == connection.GetNextChar(ref c) || c != '\r')
            {
                return false;
            }
            if (false == connection.GetNextChar(ref c) || c != '\n')
            {
                return false;
            }

            f = frame;
            return true;
        }

        /// <summary>
        /// Serialize this frame to byte array
        /// </summary>
        /// <returns></returns>
        public byte[] ToByteArray()
        {
            // The size field is the payload's ASCII byte count. Example: MSG on channel 1, message
            // 5, not intermediate, sequence 0, payload "ab" gives "MSG 1 5 . 0 2\r\nabEND\r\n",
            // which FromConnection parses back field by field.
            return Encoding.ASCII.GetBytes(String.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3} {4} {5}\r\n{6}END\r\n",
                MessageTypeToString(this.Type), this.ChannelNumber, this.MessageNumber,
                (this.IsIntermediate ? "*" : "."), this.SequenceNumber, Encoding.ASCII.GetByteCount(this.sndPayload), this.sndPayload));
        }

        /// <summary>
        /// Matching is exact and case-sensitive; any other header gives UNKNOWN, and FromConnection
        /// then rejects the frame.
        /// </summary>
        private static MessageType DecodeMessageType(string header)
        {
            if (header == "HLO")
            {
                return MessageType.HLO;
            }
            else if (header == "MSG")
            {
                return MessageType.MSG;
            }
            else if (header == "RPY")
            {
                return MessageType.RPY;
            }
            else if (header == "ERR")
            {
                return MessageType.ERR;
            }
            return MessageType.UNKNOWN;
        }

        private static string MessageTypeToString(MessageType type)
        {
            switch(type)
            {
                case MessageType.HLO:
                    return "HLO";
                case MessageType.MSG:
                    return "MSG";
                case MessageType.ERR:
                    return "ERR";
                case MessageType.RPY:
                    return "RPY";
            }
            // UNKNOWN and any unlisted value map to null, which String.Format writes as empty text
            // in the header.
            return null;
        }
    }
}

using System;
using System.Text;
using System.IO;

namespace Obnevio.RepositoryAccess
{
    #region WordsReader

    [Serializable]
    public sealed class WordsReader : MarshalByRefObject, Obnevio.RepositoryAccess.IWordsReader, IDisposable
    {
        bool eof = false;
        public bool EndOfStream { get { return eof; } }

        public int Position { get; private set; }
        TextReader reader;


        public WordsReader(Stream input) : this(new StreamReader(input))
        {

        }

        public WordsReader(Stream input, Encoding encoding) : this(new StreamReader(input, encoding))
        {
        }
        public WordsReader(TextReader input)
        {
            if (input == null)
                throw new ArgumentNullException("input");
            reader = input;
        }
        int reservedChar = -1;
        /// <summary>
        /// Returns false with pageWord null at end of input. Otherwise it returns the next word
        /// with its following separators.
        /// </summary>
        public bool Read(out PageTextWord pageWord)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            int ch = 0;
            bool IsCJK = false;
            char lhs = '\0'; // left hand side char
            string utf32 = null;
            do
            {
                // A character held back by the previous call is used first. It was already counted
                // in Position, so Position is not advanced again.
                if (reservedChar != -1)
                {
                    ch = reservedChar;
                    reservedChar = -1;
                    // A supplementary character held back goes through the surrogate pair path below.
                    if (ch > char.MaxValue)
                    {
                        lhs = Char.ConvertFromUtf32(ch)[0];
                        ch = Char.ConvertFromUtf32(ch)[1];
                    }
                }
                else
                {
                    ch = reader.Read();
                    Position++;
                }
                if (ch == -1)
                {
                    eof = true;
                    pageWord = null;
                    return false;
                }
                // A high surrogate is kept in lhs until the next character shows whether it makes
                // a valid pair with a low surrogate.
                if (lhs == '\0' && Char.IsHighSurrogate((char)ch))
                {
                    lhs = (char)ch;
                }
                else if (lhs != '\0')
                {
                    if (Char.IsLowSurrogate((char)ch))
                    {
                        ch = Char.ConvertToUtf32(lhs, (char)ch);
                        utf32 = Char.ConvertFromUtf32(ch);
                        lhs = '\0';
                        // A CJK extension character outside the basic range is a word on its own
                        // and ends the scan at once.
                        if (ProtocolUtil.IsCJKExtensionChar(ch))
                        {
                            IsCJK = true;
                            break;
                        }
                        if (Char.IsLetterOrDigit(utf32, 0))
                            break;
                        else
                            utf32 = null;
                    }
                    else
                    {
                        // combine 2 chars invalid.
                        lhs = '\0';
                    }
                }

                IsCJK = ProtocolUtil.IsCJKCharacter((char)ch);
            }
            while (!IsCJK && !ProtocolUtil.IsWordElement((char)ch));

            System.Text.StringBuilder builder = new StringBuilder();
            int start;
            if (utf32 != null)
            {
                // The surrogate character cannot converted back to correct UTF32, so here just manually move back the position.
                start = Position - utf32.Length;
                builder.Append(utf32);
            }
            else
            {
                start = Position - 1;
                builder.Append((char)ch);
            }

            int end;
            if (!IsCJK)
            {
                for (; ; )
                {
                    ch = reader.Read();
                    if (ch == -1)
                        break;
                    Position++;
                    if (lhs == '\0' && Char.IsHighSurrogate((char)ch))
                    {
                        lhs = (char)ch;
                        continue;
                    }
                    if (lhs != '\0')
                    {
                        // If a high surrogate is not followed by a low surrogate, the word ends
                        // there. The lone high surrogate is dropped and the next character held back.
                        if (!Char.IsLowSurrogate((char)ch))
                        {
                            // The next string is not UTF32 character.
                            reservedChar = ch;
                            break;
                        }
                        ch = Char.ConvertToUtf32(lhs, (char)ch);
                        // A supplementary character that is CJK, or is not a letter or digit, ends
                        // the word and is held back for the next read; a letter or digit is added.
                        if (ProtocolUtil.IsCJKExtensionChar(ch) || !Char.IsLetterOrDigit(Char.ConvertFromUtf32(ch), 0))
                        {
                            reservedChar = ch;
                            break;
                        }
                        else
                        {
                            lhs = '\0';
                            builder.Append(Char.ConvertFromUtf32(ch));
                        }
                    }
                    else
                    {
                        if (ProtocolUtil.IsCJKCharacter((char)ch) || !ProtocolUtil.IsWordElement((char)ch))
                        {
                            // The last char has been readed, so here we should hold this char
                            //      so that the next read process will read it.
                            reservedChar = ch;
                            break;
                        }
                        builder.Append((char)ch);
                    }
                }
                // Position already counts the character that ended the word, so the last character
                // of the word sits two back, or one back when the input ended the word, and one
                // more back when a high surrogate came first. Example: word "ab" read from offset 0, then a space
                // is read and Position is 3, so end is 1.
                end = Position - (ch == -1 ? 1 : 2) - (lhs == '\0' ? 0 : 1);
            }
            else
            {
                // A CJK character forms a one-character word, so start and end both point at the
                // character just read.
                end = Position - 1;
            }
            string head = builder.ToString();

            builder.Length = 0;
            bool is1stRead = true;
            for (; ; )
            {
                // The loop stops at the next word start without consuming it. Only the first
                // character is taken from ch, which was already read. Later characters are pulled
                // from the reader only after Peek shows they are separators.
                if (ch == -1 || ch > char.MaxValue || ProtocolUtil.IsWordElement((char)ch) || ProtocolUtil.IsCJKCharacter((char)ch) || Char.IsHighSurrogate((char)ch))
                    break;
                if (is1stRead)
                {
                    builder.Append((char)ch);
                    is1stRead = false;
                }
                else
                {
                    builder.Append((char)reader.Read());
                    Position++;
                }
                int next = reader.Peek();
                if (next == -1)
                    break;
                ch = next;
            }
            string tail = builder.ToString();
            pageWord = new PageTextWord(head, tail, start, end);
            return true;
        }

        public PageTextWord Read()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            PageTextWord pw;
            if (!Read(out pw))
                return null;
            else
                return pw;
        }

        public int Read(PageTextWord[] words, int index, int count, out int textStart, out int textEnd)
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            if (words == null)
                throw new ArgumentNullException("buffer");
            // index must lie inside the array even when count is 0, so an empty array is always
            // rejected.
            if (index < 0 || index >= words.Length)
                throw new ArgumentOutOfRangeException("index");
            if (count < 0 || index + count > words.Length)
                throw new ArgumentOutOfRangeException("count");

            textStart = 0;
            textEnd = 0;

            if (count == 0)
                return 0;
            int i = 0;
            // The first word is read on its own. This way textStart and textEnd are set only when
            // at least one word was returned, and stay 0 otherwise.
            if (Read(out words[index]))
            {
                i++;
                for (; i < count && Read(out words[index + i]);)
                    i++;
                textStart = words[index].StartPosition;
                textEnd = words[index + i - 1].EndPosition;
            }

            return i;
        }

        public void Close()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            reader.Close();
            eof = true;
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            MethodTracer.GetMethodTracer().TraceMethod();
            Close();
        }

        #endregion
    }
    #endregion
}

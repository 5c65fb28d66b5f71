using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Obnevio.Collections;

namespace Obnevio.BatchProcessor
{
    public static class LocationHelpers
    {
        /// <summary>
        /// Returns inclusive (start, end) character index pairs, one pair per word. Each CJK
        /// character gets a pair of its own. For example, "ab 漢c" gives (0,1), (3,3), (4,4). An
        /// empty string gives an empty list.
        /// </summary>
        public static List<Pair<int, int>> GetWordTextLocs(string text)
        {
            List<Pair<int, int>> ret = new List<Pair<int, int>>();

            bool inWord = false;
            bool isTextCurrent;
            int wordStart = 0; // suppress warning

            for (int i = 0; i < text.Length; i++)
            {
                char curChar = text[i];
                bool isCJKCurrent = IsCJKCharacter(curChar);
                isTextCurrent = IsTextCharacter(curChar) && !isCJKCurrent;

                if (inWord && !isTextCurrent)
                {
                    inWord = false;
                    // The end index is inclusive: i is the first character that is not part of the
                    // word.
                    ret.Add(new Pair<int, int>(wordStart, i - 1));
                }
                else if (!inWord && isTextCurrent)
                {
                    wordStart = i;
                    inWord = true;
                }

                // A CJK character is never a text character here, so any running word has already
                // been closed above before this single-character span is added.
                if (isCJKCurrent)
                {
                    ret.Add(new Pair<int, int>(i, i));
                }
            }

            if (inWord)
            {  // Add the last word
                // A word that runs to the end of the string has no trailing separator to close it,
                // so it is added here.
                ret.Add(new Pair<int, int>(wordStart, text.Length - 1));
            }
            return ret;
        }

        /// <summary>
        /// Each record is 8 bytes holding four little-endian 16-bit values: left, top, width and
        /// height. For example, the bytes 10,0,20,0,100,0,30,0 give X=10, Y=20, Width=100,
        /// Height=30.
        /// </summary>
        const int locRecSize = 8;

        /// <summary>
        /// Reads the words from a .loc file, and outputs a List of rectangles
        /// </summary>
        /// <param name="locPath">The path to the location file</param>
        public static List<Rectangle> GetWordImageLocs(string locPath)
        {
            List<Rectangle> rects = new List<Rectangle>();

            using (FileStream locStream = new System.IO.FileStream(locPath, FileMode.Open))
            {
                long locBufferSize = locStream.Length;
                byte[] locBuffer = new byte[locRecSize];

                //loop through and get the rectangles 
                for (long i = 0; i < locBufferSize; i += locRecSize)
                {
                    locStream.Read(locBuffer, 0, locRecSize);
                    int left = locBuffer[0] + locBuffer[1] * 256;
                    int top = locBuffer[2] + locBuffer[3] * 256;
                    // The stored value is a width, so right is derived from it. Width = right -
                    // left then gives back that stored value.
                    int right = left + locBuffer[4] + locBuffer[5] * 256;
                    int bottom = top + locBuffer[6] + locBuffer[7] * 256;
                    Rectangle rect = new Rectangle();
                    rect.X = left;
                    rect.Y = top;
                    rect.Height = bottom - top;
                    rect.Width = right - left;

                    rects.Add(rect);
                }
            }

            return rects;
        }

        /// <summary>
        /// Determines whether or not a character is a text one, or an "extra" one that should be broken out separately.
        /// Extra characters include some currency characters, and the "superscript 2" and such
        /// </summary>
        /// <param name="input">Character to determine if it is a text one</param>
        /// <returns>True if it's a text character</returns>
        private static bool IsTextCharacter(char input)
        {
            // Below 178, only letters, digits and '@' count as text, so '@' stays inside a word
            // instead of splitting it.
            if (input < 178)
            {
                return (Char.IsLetterOrDigit(input) || input == '@');
            }

            // These characters pass IsLetterOrDigit but are still split out of words, as described
            // in the summary.
            return (Char.IsLetterOrDigit(input) &&
                     input != 178 && // Superscript 2
                     input != 179 && // Superscript 3
                     input != 185 && // Superscript 1
                     input != 402 && // Latin sm f with hook
                     input != 131 && // Fancy F
                     input != 170 && // Feminine ordinal indicator
                     input != 181 && // Micro sign
                     input != 186);    // Masculine ordinal indicator;
        }

        /// <summary>
        /// Determines whether or not a character is double-byte character.
        /// </summary>
        /// <param name="input">Character to determine if it is a double-byte one</param>
    	private static bool IsCJKCharacter(char input)
    	{
    		//https://en.wikibooks.org/wiki/Unicode/Character_reference/1000-1FFF
    		//http://www.unicode.org/versions/Unicode10.0.0/ch18.pdf
    		if (0x2E80 <= input && input <= 0x2FFF)
    		{
    			// CJK Radicals Supplement, Kangxi Radicals and Ideographic Description Characters
    			return true;
    		}
    		// All ranges are inclusive at both ends and compare UTF-16 code units. Characters
    		// outside the basic plane arrive as surrogates and match none of them.
    		if (0x3040 <= input && input <= 0x309F)
    		{
    			// Hiragana
    			return true;
    		}
			if (0x30A0 <= input && input <= 0x30FF)
			{
				// Katakana
				return true;
			}
			if (0x3100 <= input && input <= 0x31BF)
			{
				// Bopomofo, Hangul Compatibility Jamo, Kanbun, Bopomofo Extended
				return true;
			}
			// One wide range covers several adjacent blocks, from Katakana Phonetic Extensions to
			// Yi Radicals.
			if (0x31F0 <= input && input <= 0xA4CF)
    		{
    			// Katakana Phonetic Extensions, Enclosed CJK Letters and Months, CJK Compatibility, CJK Unified Ideographs Extension A, Yijing Hexagram Symbols, CJK Unified Ideographs, Yi Syllables, Yi Radicals
    			return true;
    		}
    		if (0xAC00 <= input && input <= 0xD7AF)
    		{
    			// Hangul Syllables
    			return true;
    		}
    		if (0xF900 <= input && input <= 0xFAFF)
    		{
    			// CJK Compatibility Ideographs
    			return true;
    		}
    		if (0xFF66 <= input && input <= 0xFF9D)
    		{
    			// Halfwidth Katakana Forms
    			return true;
    		}
			if (0xFFA1 <= input && input <= 0xFFDC)
			{
				// Halfwidth Hangul Forms
				return true;
			}
    		return false;
    	}
	} //Location helpers class
} //Obnevio.BatchProcessor namespace

/*
 * Rewrites a location file so that it holds one rectangle per word of a text editor view. The
 * editor's word map gives each word a first and a last index into the rectangles read from that
 * file. Each word gets either the single indexed rectangle, the first rectangle alone, or the
 * union of its first and last rectangles. The result overwrites the same file. Words whose indices
 * fall outside the file's rectangles get an empty rectangle.
 */
using System;
using System.Collections.Generic;
using Obnevio.BatchProcessor;
using Obnevio.BatchProcessor.Runtime;
using System.Drawing;

namespace Obnevio.QuickFields.Runtime
{
    class TextEditorHelper
    {
        public void UpdateWordLocs(ITextEditor editView, string locFilePath)
        {
            if (string.IsNullOrEmpty(locFilePath))
                return;

            List<Collections.Pair<int, int>> wordMap = editView.WordMap;
            // For Unicode text the first map entry is dropped and every remaining index is shifted
            // down by one before the indices are used against the rectangle list.
            if (editView.IsUnicode)
            {
                wordMap.RemoveAt(0);
                foreach (Collections.Pair<int, int> pair in wordMap)
                {
                    pair.First--;
                    pair.Second--;
                }
            }

            int wordCount = wordMap.Count;
            List<Rectangle> wordLocs = LocationFileSerializer.ReadLocations(locFilePath);
            // Pre-filled with one empty rectangle per word, so the output count equals the word
            // count even for words skipped below.
            List<Rectangle> finalWordLocs = new List<Rectangle>();
            for (int i = 0; i < wordCount; i++)
            {
                finalWordLocs.Add(new Rectangle(0, 0, 0, 0));
            }

            for (int i = 0; i < wordCount; i++)
            {
                if (wordMap[i].First >= 0 && wordMap[i].Second < wordLocs.Count)
                {
                    if (wordMap[i].First == wordMap[i].Second)
                        finalWordLocs[i] = wordLocs[wordMap[i].First];
                    else
                    {
                        Rectangle firstRect = wordLocs[wordMap[i].First];
                        Rectangle lastRect = wordLocs[wordMap[i].Second];

                        // When the last rectangle starts at or below the first one's bottom, only
                        // the first rectangle is kept instead of a union covering both rows.
                        if (lastRect.Top >= firstRect.Bottom)
                            finalWordLocs[i] = firstRect;
                        else
                        {
                            Rectangle combRect = Rectangle.Empty;

                            // Negative sizes are flipped so the smaller edge becomes X or Y: X=40
                            // with Width=-30 has Right 10, so it becomes X=10, Width=30.
                            if (firstRect.Width < 0)
                            {
                                int newWidth = firstRect.Width * -1;
                                firstRect.X = firstRect.Right;
                                firstRect.Width = newWidth;
                            }
                            if (firstRect.Height < 0)
                            {
                                int newHeight = firstRect.Height * -1;
                                firstRect.Y = firstRect.Bottom;
                                firstRect.Height = newHeight;
                            }
                            if (lastRect.Width < 0)
                            {
                                int newWidth = lastRect.Width * -1;
                                lastRect.X = lastRect.Right;
                                lastRect.Width = newWidth;
                            }
                            if (lastRect.Height < 0)
                            {
                                int newHeight = lastRect.Height * -1;
                                lastRect.Y = lastRect.Bottom;
                                lastRect.Height = newHeight;
                            }

                            // Union of both rectangles: first (10,20,30,12) and last (45,22,15,10)
                            // give X 10, Y 20, right 60, bottom 32, which is (10,20,50,12).
                            combRect.X = Math.Min(firstRect.Left, lastRect.Left);
                            combRect.Y = Math.Min(firstRect.Top, lastRect.Top);
                            int bottom = Math.Max(firstRect.Bottom, lastRect.Bottom);
                            int right = Math.Max(firstRect.Right, lastRect.Right);
                            combRect.Height = bottom - combRect.Y;
                            combRect.Width = right - combRect.X;
                            finalWordLocs[i] = combRect;
                        }
                    }
                }
            }

            // Replaces the file's original contents with the per-word list.
            LocationFileSerializer.WriteLocations(finalWordLocs, locFilePath);
        }
    }
}

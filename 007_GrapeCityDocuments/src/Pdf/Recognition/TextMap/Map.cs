/*
 * Holds a page's recognized text as a list of lines plus one string, `Text`, that the lines and
 * their characters point into through `TextIndex`/`TextLength` and per-character `Index` offsets.
 * `Build` runs a `RecognitionMap` over a page and returns the map it produces. `GetSelection` is
 * the core that the `GetFragment` variants and `FindText` share: it turns a (line, char) start and
 * end into per-line fragments and the matching slice of `Text`. `HitTest` maps a page point to a
 * (line, char) position, and `GetMapPosByCharIndex` maps a `Text` offset back to one, relying on
 * lines being in ascending text order.
 */
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.TextMap;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GrapeCity.Documents.Pdf.Recognition.TextMap
{
	internal class Map : List<Line>, ITextMap
	{
		/// <summary>
		/// Full text of the map; `GetSelection`, `FindText` and `GetMapPosByCharIndex` all work in
		/// offsets into this string.
		/// </summary>
		public string Text;

		/// <summary>
		/// Returns true for an empty string, since the loop never runs.
		/// </summary>
		private static bool IsLetterOrDigit(string s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				if (!char.IsLetterOrDigit(s, i))
				{
					return false;
				}
			}
			return true;
		}

		private void AddFragment(int li, int ci, int length, TextMapFragment range)
		{
			TextLineFragment r = new TextLineFragment { LineIndex = li, StartIndex = ci, Length = length };
			range.Add(r);
		}

		/// <summary>
		/// Covers the whole line, from char 0 for `Count` chars.
		/// </summary>
		private void AddFragment(int li, TextMapFragment range)
		{
			TextLineFragment r = new TextLineFragment() { LineIndex = li, StartIndex = 0, Length = this[li].Count };
			range.Add(r);
		}

		/// <summary>
		/// The end char index is exclusive, as in sli=eli=0, sci=2, eci=5, which gives a fragment
		/// of start 2 and length 3, with text from char 2's Index up to char 5's Index. A start
		/// index past the last char, or an end index of 0, adds no fragment on that line. The text
		/// still runs from the previous line's end or up to the next line's `TextIndex`, so
		/// separators between lines stay in it.
		/// </summary>
		private void GetSelection(int sli, int sci, int eli, int eci, out TextMapFragment range, out string text)
		{
			range = new TextMapFragment();
			int startIndex;
			int endIndex;
			if (sli == eli) //Bounds in one line
			{
				startIndex = sci < this[sli].Count ? this[sli][sci].Index : this[sli].TextIndex + this[sli].TextLength;
				if (eci >= this[sli].Count)
				{
					endIndex = this[sli].TextIndex + this[sli].TextLength;
				}
				else
				{
					endIndex = this[sli][eci].Index;
				}
				AddFragment(sli, sci, eci - sci, range);
			}
			else //Bounds in different lines
			{
				if (sci < this[sli].Count)
				{
					startIndex = this[sli][sci].Index;
					AddFragment(sli, sci, this[sli].Count - sci, range);
				}
				else
				{
					// Only reached when `sli < eli`, so line `sli + 1` exists; the text starts at
					// the next line.
					startIndex = this[sli + 1].TextIndex;
				}
				for (int i = sli + 1; i < eli; i++)
				{
					AddFragment(i, range);
				}
				if (eci > 0)
				{
					if (eci < this[eli].Count)
					{
						endIndex = this[eli][eci].Index;
					}
					else
					{
						endIndex = this[eli].TextIndex + this[eli].TextLength;
					}
					AddFragment(eli, 0, eci, range);
				}
				else
				{
					endIndex = this[eli].TextIndex;
				}
			}
			text = Text.Substring(startIndex, endIndex - startIndex);
		}

		public string GetText()
		{
			return Text;
		}

		#region GetCoords
		public Quadrilateral GetCoords(TextLineFragment br)
		{
			return this[br.LineIndex].GetCoords(br.StartIndex, br.Length);
		} 
		#endregion

		#region GetText
		public string GetText(TextLineFragment br)
		{
			return this[br.LineIndex].GetText(br.StartIndex, br.Length);
		}
		#endregion

		#region HitTest
		/// <summary>
		/// Returns the first line whose `HitTest` reports an exact hit. Otherwise it picks the
		/// nearest line from the candidates each `Line.HitTest` call recorded in `findInfo`: left
		/// or right first, then top, then bottom. With no candidate, both indices are -1.
		/// </summary>
		public HitTestInfo HitTest(float x, float y)
		{
			HitTestInfo info = new HitTestInfo();
			FindNearestTextLineInfo findInfo = FindNearestTextLineInfo.Empty;
			PointF p = PointF.Empty;
			Layer currentLayer = null;
			for (int i = 0; i < Count; i++)
			{
				Line line = this[i];

				// Layers are compared by reference, so the point is rotated into a layer's frame
				// once per run of adjacent lines on the same layer.
				if(line.Paragraph.Layer != currentLayer)
                {
					currentLayer = line.Paragraph.Layer;
					float cos = (float)Math.Cos(-currentLayer.RotationAngle);
					float sin = (float)Math.Sin(-currentLayer.RotationAngle);
					p = GrapeCity.Documents.Common.Util.RotatePoint(x, y, cos, sin);
                }
				if(line.HitTest(i, p, ref findInfo))
                {
					info.Pos.LineIndex = i;
					info.IsInside = true;
					line.GetCharAt(p, out info.Pos.CharIndex, out info.Pos.IsTrailing, out info.Bounds);
					return info;
                }
			}
			int li;
			if(findInfo.RightLI >= 0 && findInfo.LeftLI >= 0)
            {
				// For example, `LeftDist` 3 and `RightDist` 5 pick the left line; equal distances
				// pick the right one.
				li = findInfo.LeftDist < findInfo.RightDist ? findInfo.LeftLI : findInfo.RightLI;
            }
			else if(findInfo.RightLI >= 0)
            {
				li = findInfo.RightLI;
            }
			else
            {
				li = findInfo.LeftLI;
            }
			if(li < 0)
            {
				li = findInfo.TopLI;
            }
			if (li < 0)
			{
				li = findInfo.BottomLI;
			}
			if(li >= 0)
            {
				var layer = this[li].Paragraph.Layer;
				var p2 = GrapeCity.Documents.Common.Util.RotatePoint(x, y, layer.Cos, layer.Sin);
				info.Pos.LineIndex = li;
				info.IsInside = false;
				this[li].GetCharAt(p2, out info.Pos.CharIndex, out info.Pos.IsTrailing, out info.Bounds);
			}
            else
            {
				info.Pos.LineIndex = -1;
				info.Pos.CharIndex = -1;
			}
			return info;
		}
		#endregion

		#region GetWord
		/// <summary>
		/// Expands left and right from `pos.CharIndex` while characters share the letter-or-digit
		/// class of the char at `pos`. In "ab, cd", pos 1 gives start 0 and length 2, and pos 2
		/// groups ", " instead. Length is at least 1.
		/// </summary>
		public void GetWord(MapPos pos, out int start, out int length, out Quadrilateral bounds)
		{
			ITextLine line = this[pos.LineIndex];
			bool llod = IsLetterOrDigit(line.GetText(pos.CharIndex, 1));

			start = pos.CharIndex - 1;
			while (start >= 0)
			{
				if (IsLetterOrDigit(line.GetText(start, 1)) != llod) break;
				start--;
			}
			start++;

			int end = pos.CharIndex + 1;
			while (end < line.Count)
			{
				if (IsLetterOrDigit(line.GetText(end, 1)) != llod) break;
				end++;
			}
			bounds = line.GetCoords(start, end - start);
			length = end - start;
		}
		#endregion

		#region GetMapPosByCharIndex
		public bool GetMapPosByCharIndex(int textIndex, out int lineIndex, out int charIndex)
		{
			int count = Count;
			for (lineIndex = 0; lineIndex < count; lineIndex++)
			{
				Line line = this[lineIndex];
				if (textIndex < line.TextIndex + line.TextLength)
				{
					charIndex = Math.Max(0, textIndex - line.TextIndex);
					return (textIndex >= line.TextIndex);
				}
			}
			// The offset lies past every line, so the result is clamped to the end of the last
			// line.
			lineIndex = Count - 1;
			charIndex = this[lineIndex].TextLength;
			return false;
		}
		#endregion

		#region FindText
		public void FindText(FindTextParams tp, FindTextCallback callback)
		{
			// Searches all of `Text` forward with no match limit, honoring the case and whole-word
			// options.
			var instances = GrapeCity.Documents.Common.Util.FindTextInstances(tp.Text, Text, 0, Text.Length, int.MaxValue, forward: true, matchCase: tp.MatchCase, word: tp.WholeWord);
			if (instances != null && instances.Count > 0)
			{
				for (int i = 0; i < instances.Count; i++)
				{
					int start = instances[i];
					int startLN, startCN;
					GetMapPosByCharIndex(start, out startLN, out startCN);
					int endLN, endCN;
					// The end offset is one past the match, so a match ending at a line's end maps
					// to char 0 of the next line. `GetSelection` then adds no fragment there.
					GetMapPosByCharIndex(start + tp.Text.Length, out endLN, out endCN);
					TextMapFragment range;
					string text;
					GetSelection(startLN, startCN, endLN, endCN, out range, out text);
					string nearText;
					int nearStart;
					GrapeCity.Documents.Common.Util.GetNearText(Text, start, tp.Text.Length, out nearText, out nearStart);
				// One quadrilateral per line fragment, so a match spanning lines yields several
				// bounds.
				var bounds = new Quadrilateral[range.Count];
                    for (int j = 0; j < bounds.Length; j++)
                    {
						bounds[j] = GetCoords(range[j]);
                    }
					var p = new FoundPosition(nearText, nearStart, range, bounds);
					// Called once per match, in the order the search returned them.
					callback(p);
				}
			}
		} 
		#endregion

		#region GetFragments
		public bool IsEmpty()
		{
			return this.Count <= 0;
		}

		public void GetFragment(MapPos startPos, MapPos endPos, out TextMapFragment range, out string text)
		{
			// Orders the two positions by line, then by position in line, so `GetSelection` always
			// gets its start first.
			if (startPos.LineIndex > endPos.LineIndex ||
				(startPos.LineIndex == endPos.LineIndex && startPos.PosInLine > endPos.PosInLine))
			{
				GrapeCity.Documents.Common.Util.Swap(ref startPos, ref endPos);
			}
			GetSelection(startPos.LineIndex, startPos.PosInLine, endPos.LineIndex, endPos.PosInLine, out range, out text);
		}

		public void GetFragmentToPos(MapPos pos, out TextMapFragment range, out string text)
		{
			GetSelection(0, 0, pos.LineIndex, pos.PosInLine, out range, out text);
		}

		public void GetFragmentFromPos(MapPos pos, out TextMapFragment range, out string text)
		{
			// Runs to the end of the last line, since an end char index equal to the line's
			// `Count` takes the line's full text.
			GetSelection(pos.LineIndex, pos.PosInLine, Count - 1, this[Count-1].Count, out range, out text);
		}

		/// <summary>
		/// An empty map yields empty text and a null range rather than calling `GetSelection`.
		/// </summary>
		public void GetFragment(out TextMapFragment range, out string text)
		{
			if (Count <= 0)
			{
				text = string.Empty;
				range = null;
                return;
			}
			GetSelection(0, 0, Count - 1, this[Count - 1].Count, out range, out text);
		} 
		#endregion

		public static Map Build(Page page, float dpiX, float dpiY, bool ignoreErrors)
		{
			RecognitionMap map = new RecognitionMap();
			// Every build uses the one shared `s_RecognitionOptions` instance.
			map.Build(page, s_RecognitionOptions, dpiX, dpiY, ignoreErrors);
			return map.BuildTextMap();
		}

		public readonly List<Paragraph> Paragraphs = new List<Paragraph>();
		IReadOnlyList<ITextParagraph> ITextMap.Paragraphs
		{
			get
			{
				return Paragraphs;
			}
		}

		IEnumerator<ITextLine> IEnumerable<ITextLine>.GetEnumerator()
		{
			return (IEnumerator<ITextLine>)GetEnumerator();
		}
		ITextLine IReadOnlyList<ITextLine>.this[int index]
		{
			get
			{
				return this[index];
			}
		}

        /// <summary>
        /// Shared by every `Build` call, so changing it affects all later builds.
        /// </summary>
        public static readonly RecognitionOptions s_RecognitionOptions = new RecognitionOptions();

		/// <summary>
		/// Filled by `Line.HitTest` through a ref parameter during `Map.HitTest`. -1 marks "no
		/// candidate", which is why `Empty` sets every index to -1; the default 0 would be a valid
		/// line.
		/// </summary>
		internal struct FindNearestTextLineInfo
        {
			public int RightLI;
			public double RightDist;
			public int LeftLI;
			public double LeftDist;
			public int TopLI;
			public double TopVDist;
			public double TopHDist;
			public int BottomLI;
			public double BottomVDist;
			public double BottomHDist;
			static public FindNearestTextLineInfo Empty = new FindNearestTextLineInfo()
			{ RightLI = -1, LeftLI = -1, TopLI = -1, BottomLI = -1 };
		}
	}
}

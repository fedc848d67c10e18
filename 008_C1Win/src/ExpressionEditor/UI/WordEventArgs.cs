/*
 * Event data for word-level notifications. WordEventArgs carries a word and its start index in the
 * text, and WordLocationEventArgs adds the mouse point, as ColoredRichTextBox passes with
 * WordMouseEnter.
 */
using System;
using System.Drawing;

namespace C1.Win.ExpressionEditor.UI
{
    internal class WordEventArgs : EventArgs
    {
        public WordEventArgs(string word, int start)
        {
            Word = word;
            Start = start;
        }

        public string Word
        {
            get;
            private set;
        }

        public int Start
        {
            get;
            private set;
        }
    }

    internal class WordLocationEventArgs : WordEventArgs
    {
        public WordLocationEventArgs(Point loc, string word, int start)
            : base(word, start)
        {
            MouseLocation = loc;
        }

        public Point MouseLocation
        {
            get;
            private set;
        }
    }
}

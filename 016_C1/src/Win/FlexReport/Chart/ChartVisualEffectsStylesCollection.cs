/*
 * Holds the chart visual-effects styles that belong to one parent, keeping each style's Parent
 * pointing at this collection while it is a member. Inserting a style sets its Parent, and
 * removing or clearing resets it to null. During loading, an incoming style is copied onto the
 * existing style of the same name instead of being appended. Outside code can look styles up by
 * name, while all changes go through internal methods.
 */
using System;
using System.Linq;

namespace C1.Win.FlexReport.Chart
{
    public class ChartVisualEffectsStylesCollection : ChartObjectCollection<ChartVisualEffectsStyle>
    {
        private readonly ChartVisualEffects _parent;
        internal ChartVisualEffectsStylesCollection(ChartVisualEffects parent)
        {
            _parent = parent;
        }

        internal override void SerializeAdd(object obj)
        {
            var item = (ChartVisualEffectsStyle)obj;

            // An item whose name matches no existing style is ignored, so loading never grows the
            // collection.
            var style = this[item.Name];
            if (style != null)
            {
                // The value was already inited in constructor. We need rewrite value and not add a new value to array.
                style.AssignFrom(item);
            }
        }

        internal override void OnInsertComplete(int index, ChartVisualEffectsStyle style)
        {
            // A style that already has a parent is rejected, so one style cannot sit in two
            // collections. Parent is set only after the base insert succeeds.
            if (style.Parent != null)
            {
                throw new ArgumentException(string.Format(Strings.ChartFieldExceptionItemNotBelong, "ChartVisualEffectsStyle"));
            }
            base.OnInsertComplete(index, style);
            style.Parent = this;
        }

        internal override void OnRemove(int index, ChartVisualEffectsStyle style)
        {
            base.OnRemove(index, style);
            style.Parent = null;
        }

        internal override void OnClear()
        {
            base.OnClear();
            foreach (ChartVisualEffectsStyle style in this)
            {
                style.Parent = null;
            }
        }

        /// <summary>
        /// The collection reports itself read-only, and the internal members below are the way it
        /// is changed.
        /// </summary>
        internal override bool InternalIsReadOnly()
        {
            return true;
        }

        internal void Add(ChartVisualEffectsStyle style)
        {
            InternalAdd(style);

        }

        internal ChartVisualEffectsStyle AddNewStyle()
        {
            ChartVisualEffectsStyle newStyle = new ChartVisualEffectsStyle();
            Add(newStyle);
            return newStyle;
        }


        internal void RemoveAt(int index)
        {
            InternalRemoveAt(index);
        }

        internal void Remove(ChartVisualEffectsStyle style)
        {
            // A style that is not in the collection gives index -1, and the call then does
            // nothing.
            var index = IndexOf(style);
            if (index >= 0)
            {
                RemoveAt(index);
            }
        }

        internal void Clear()
        {
            InternalClear();
        }

        public ChartVisualEffectsStyle this[string name]
        {
            get
            {
                // Names are compared exactly. The first match wins, and null is returned when no
                // style matches.
                return this.FirstOrDefault(style => style.Name == name);
            }
        }
    }
}

using System;
using System.Collections;

namespace C1.Win.FlexGrid
{
    /// <summary>
    /// A filter that shows only the values in a list.
    /// </summary>
    public class ValueFilter : IC1ColumnFilter
    {
        /// <summary>Gets or sets the values shown (null shows all).</summary>
        public object[] ShowValues { get; set; }

        public bool IsActive
        {
            get { return ShowValues != null; }
        }

        public void Reset()
        {
            ShowValues = null;
        }

        public bool Apply(object value)
        {
            if (ShowValues == null)
                return true;
            foreach (object v in ShowValues)
            {
                if (Equals(v, value) || (v != null && value != null && v.ToString() == value.ToString()))
                    return true;
            }
            return false;
        }
    }
}

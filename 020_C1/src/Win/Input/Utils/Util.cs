/*
 * Static helpers for the input controls: a null-or-DBNull test, a change test that compares
 * numbers by value across types, and builders that fill HTML templates with item data.
 * GetHtmlPatternString passes every value it inserts through XmlEscape.
 */
using System;
using System.Data;
using System.ComponentModel;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;

namespace C1.Win.Input.Utils
{
    internal static class Util
    {
        internal static bool IsObjectDbNull(object obj)
        {
            return obj == null || obj is System.DBNull;
        }

        internal static bool IsReallyChanged(object oldValue, object newValue)
        {
            bool oldNotNull = oldValue != null, newNotNull = newValue != null;
            if (oldNotNull && newNotNull)
            {
                // Numbers of different types are compared as decimals when in range: int 1 and
                // double 1.0 count as unchanged, and so do float 0.1f and double 0.1, because the
                // float converts to decimal with 7 significant digits.
                if (newValue.GetType().IsNumericType() && oldValue.GetType().IsNumericType())
                {
                    var oldValueDouble = Convert.ToDouble(oldValue);
                    var newValueDouble = Convert.ToDouble(newValue);
                    var oldValueIsNaN = double.IsNaN(oldValueDouble);
                    var newValueIsNaN = double.IsNaN(newValueDouble);
                    if (newValueIsNaN && oldValueIsNaN) return false;
                    if (newValueIsNaN || oldValueIsNaN) return true;

                    // inroder to keep compartibility compare deltas for the values in db.
                    // NOTE: double.MaxValue and Decimal.MaxValue are different.
                    double minDb = Convert.ToDouble(Decimal.MinValue), maxDb = Convert.ToDouble(Decimal.MaxValue);
                    // Beyond the decimal range of about ±7.9e28 Convert.ToDecimal would throw, so
                    // such values are compared as doubles instead.
                    if (oldValueDouble < minDb || oldValueDouble > maxDb || newValueDouble < minDb || newValueDouble > maxDb)
                        return Math.Abs(oldValueDouble - newValueDouble) > 0;

                    var oldValueDecimal = Convert.ToDecimal(oldValue);
                    var newValueDecimal = Convert.ToDecimal(newValue);
                    return oldValueDecimal != newValueDecimal;
                }
                else
                    return
                        !Object.Equals(newValue, oldValue);
            }
            // Both null gives false and exactly one null gives true; DBNull is not null here, so
            // it takes the Equals path.
            return (oldNotNull != newNotNull);
        }

        internal static string GetHtmlPatternString(object item, string displayText, string pattern)
        {
            List<object> values = new List<object>();
            // The display text takes slot 0 when the pattern holds {0}, so property or column
            // values get the indexes after it.
            if (pattern.Contains("{0}"))
                values.Add(XmlEscape(Convert.ToString(displayText)));

            string finalPattern = pattern;

            if (item is DataRow row)
            {

                foreach (DataColumn dc in row.Table.Columns)
                {
                    var column = dc.ColumnName ?? "";
                    if (pattern.Contains(column))
                    {
                        // Matching is a plain substring test on the original pattern and the name
                        // becomes its index digits: pattern <div>{Text}</div> with a property
                        // named Text becomes <div>{0}</div>, with the escaped Text value at index
                        // 0.
                        finalPattern = finalPattern.Replace(column, string.Format("{0}", values.Count));
                        values.Add(XmlEscape(Convert.ToString(row[dc.ColumnName])));
                    }
                }
            }
            else
            {
                var propertyDescriptors = TypeDescriptor.GetProperties(item);
                foreach (PropertyDescriptor pd in propertyDescriptors)
                {
                    var column = pd.Name ?? "";
                    if (pattern.Contains(column))
                    {
                        finalPattern = finalPattern.Replace(column, string.Format("{0}", values.Count));
                        values.Add(XmlEscape(Convert.ToString(pd.GetValue(item))));
                    }
                }
            }

            return string.Format(finalPattern, values.ToArray());
        }

        internal static string GetHtmlString(string displayText, string pattern)
        {
            // Unlike the pattern variant, this inserts displayText without escaping.
            return string.Format(pattern, displayText);
        }

        internal static string XmlEscape(string unescaped)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement element = doc.CreateElement("root");
            // Setting InnerText and reading InnerXml lets the XML writer escape markup characters,
            // so a<b & c becomes a&lt;b &amp; c.
            element.InnerText = unescaped;
            return element.InnerXml;
        }
    }
}

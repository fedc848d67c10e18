/*
 * Base classes for marked-content tags. Each tag supplies its name through GetTagName, and tags
 * with properties keep them in a dictionary that the Properties getter creates on first use. The
 * typed getters return the default while no dictionary exists or it is empty, without creating
 * one. The setters go through Properties and so create it; a null or empty value removes the key
 * instead of storing it.
 */
using System.Drawing;
using GrapeCity.Documents.Pdf.Spec;

namespace GrapeCity.Documents.Pdf.MarkedContent
{
	internal abstract class TagBase
	{
		public virtual bool HasProperties => false;

		abstract private protected string GetTagName();
	}

	internal abstract class TagPropsBase : TagBase
	{
		private IPdfDictHolder _properties;

		/// <summary>
		/// An empty dictionary counts as having no properties, for example after every key has been
		/// removed.
		/// </summary>
		override public bool HasProperties => _properties != null && _properties.Value.Count > 0;

		public IPdfDictHolder Properties
		{
			get
			{
				if (_properties == null)
					_properties = new PdfDict();
				return _properties;
			}
			internal set
			{
				_properties = value;
			}
		}

		private protected string GetName(string key, string defValue)
		{
			if (!HasProperties)
				return defValue;
			return _properties.GetName(key, defValue);
		}

		private protected void SetName(string key, string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				Properties.Value.Remove(key);
			}
			else
			{
				Properties.Value[key] = value;
			}
		}

		private protected int? GetInt(string key, int? defValue)
		{
			if (!HasProperties)
				return defValue;
			return _properties.GetInt(key, defValue);
		}

		private protected void SetInt(string key, int? value)
		{
			if (value == null)
			{
				Properties.Value.Remove(key);
			}
			else
			{
				Properties.Value[key] = value.Value;
			}
		}

		private protected RectangleF? GetRect(string key, RectangleF? defValue)
		{
			if (!HasProperties)
				return defValue;
			return _properties.GetRect(key, defValue);
		}

		private protected void SetRect(string key, RectangleF? value)
		{
			if (!value.HasValue)
			{
				Properties.Value.Remove(key);
			}
			else
			{
				Properties.Value[key] = new PdfArray(value.Value);
			}
		}
	}
}

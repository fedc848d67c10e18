using System;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Writer;

namespace GrapeCity.Documents.Pdf.Structure
{
	/// <summary>
	/// Associates a content item with a <see cref="StructElement"/>.
	/// </summary>
	/// <remarks>
	/// Content items are usually fragments of a content stream in a page or a form XObject.
	/// </remarks>
	internal abstract class ContentItemLink : IOwnedObject
	{
		#region object model

		/// <summary>
		/// The owning <see cref="ContentItemLinkCollection"/>.
		/// </summary>
		ContentItemLinkCollection _owner;

		/// <summary>
		/// Owning collection.
		/// </summary>
		public ContentItemLinkCollection Owner => _owner;

		/// <summary>
		/// Owning StructElement.
		/// </summary>
		public StructElement StructElement => _owner?.Owner;

		#endregion

		#region internal

		internal abstract IContentItem GetContentItem();

		object IOwnedObject.Owner
		{
			get => _owner;
			set => _owner = (ContentItemLinkCollection)value;
		}

		#endregion
	}

	internal class McidContentItemLink : ContentItemLink
	{
		private int _mcid;

		public McidContentItemLink(int mcid)
		{
			_mcid = mcid;
		}

		public int MCID { get => _mcid; }

		/// <summary>
		/// An MCID-only link has no page of its own, so it depends on the element's DefaultPage and
		/// gives null when the link is not owned.
		/// </summary>
		internal override IContentItem GetContentItem() => StructElement?.DefaultPage;
	}

	internal abstract class RContentItemLink : ContentItemLink
	{
		#region internal

		Page _page;

		internal virtual bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			if (pdh.TryGetRef(PdfName.Pg, out PdfRef pgRef))
			{
				// The page may not be parsed yet, so assignment is deferred through a callback
				// instead of being looked up now.
				doc.Parser.RegisterObjectReference(pgRef.RefID, (o) =>
				{
					var p = o as Page;

					if (p != null)
					{
						_page = p;
					}
					else
					{
						// A non-page target is logged and ignored, leaving Page null so that
						// DefaultPage is used instead.
						PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Localization.Strings.Parser_InvalidValue, o.GetType().FullName, typeof(Page).FullName)));
					}
				});
			}

			return true;
		}

		/// <summary>
		/// Gets or sets a <see cref="Page"/> that contains the object referenced by the current <see cref="ContentItemLink"/>.
		/// </summary>
		/// <remarks>
		/// If it is not specified, the parent's <see cref="StructElement.DefaultPage"/> is used.
		/// </remarks>
		public Page Page { get => _page; set { if (ReferenceEquals(_page, value)) return; _page = value; } }

		#endregion
	}

	/// <summary>
	/// Content item that associates the structure element with a marked content sequence.
	/// </summary>
	internal class McrContentItemLink : RContentItemLink
	{
		FormXObject _formXObject;

		IPdfIndirectSerializableObject _contentStreamOwner;

		int _mcid;

		#region internal

		internal override IContentItem GetContentItem()
		{
			// The lookup order is form XObject, then the explicit page, then the element's default
			// page.
			if (_formXObject != null)
				return _formXObject;

			if (Page != null)
				return Page;

			return StructElement?.DefaultPage;
		}

		internal override bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			if (!base.Read(doc, pdh))
				return false;

			if (pdh.TryGetRef(PdfName.Stm, out PdfRef a))
			{
				// Unlike Pg, Stm and StmOwn are looked up immediately; a target that is not parsed
				// yet is logged as hanging instead of being resolved later.
				var o = doc.Parser.GetParsedObject(a.RefID);

				if (o != null)
				{
					if (o is FormXObject f)
					{
						_formXObject = f;
					}
					else
					{
						PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Localization.Strings.Parser_InvalidValue, o.GetType().FullName, typeof(ContentStream).FullName)));
					}
				}
				else
				{
					PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Localization.Strings.Parser_HangingObjectInContentItem, GetType().Name, a.RefID)));
				}
			}

			if (pdh.TryGetRef(PdfName.StmOwn, out a))
			{
				var o = doc.Parser.GetParsedObject(a.RefID);

				if (o != null)
				{
					if (o is IPdfIndirectSerializableObject r)
					{
						_contentStreamOwner = r;
					}
					else
					{
						PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Localization.Strings.Parser_InvalidValue, o.GetType().FullName, typeof(IPdfIndirectSerializableObject).FullName)));
					}
				}
				else
				{
					PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Localization.Strings.Parser_HangingObjectInContentItem, GetType().Name, a.RefID)));
				}
			}

			// When MCID is missing it becomes -1, which no real marked-content identifier uses, so
			// the missing value stays recognisable.
			_mcid = pdh.GetInt(PdfName.MCID, -1);

			return true;
		}

		#endregion

		#region object model

		/// <summary>
		/// Gets or sets a <see cref="FormXObject"/> where the marked content sequence identified by <see cref="MCID"/> is located.
		/// </summary>
		/// <remarks>
		/// If it is not specified, the content stream of the page containing the object referenced by the current <see cref="ContentItemLink"/>
		/// is used.
		/// </remarks>
		public FormXObject FormXObject { get => _formXObject; set { if (ReferenceEquals(_formXObject, value)) return; _formXObject = value; } }

		/// <summary>
		/// Gets or sets an object that is the owner of the content stream where the marked content sequence identified by <see cref="MCID"/> is located.
		/// </summary>
		/// <remarks>
		/// If it is not specified, the page or the form XObject holding the content stream must be indicated.
		/// </remarks>
		/// <exception cref="ArgumentException">
		/// Can't be set to a value that isn't IPdfIndirectSerializableObject.
		/// </exception>
		public object ContentStreamOwner
		{
			get => _contentStreamOwner;
			set
			{
				if (ReferenceEquals(_contentStreamOwner, value))
					return;

				// Null is allowed, to clear the owner; any other value that is not an
				// IPdfIndirectSerializableObject is rejected.
				if (value != null && !(value is IPdfIndirectSerializableObject))
					throw new ArgumentException();

				_contentStreamOwner = (IPdfIndirectSerializableObject)value;
			}
		}

		/// <summary>
		/// Gets or sets the value of the <c>MCID</c> entry.
		/// </summary>
		/// <value>The value of the <c>MCID</c> entry.</value>
		/// <remarks>
		/// The entry must be indicated.
		/// </remarks>
		public int MCID { get => _mcid; set { if (_mcid == value) return; _mcid = value; } }

		#endregion
	}

	/// <summary>
	/// Content item that associates the structure element with a PDF object.
	/// </summary>
	/// <remarks>
	/// An object may either be a content stream fragment or a non-stream object such as [PDF 32000-1:2008, 12.5.4, Table 321]
	///  - an annotation (for example, a link annotation or a widget annotation),
	///  - a field in an interactive form AcroForm, or
	///  - a PDF on which the page containing the structure element depends.
	///	</remarks>
	internal class ObjrContentItemLink : RContentItemLink
	{
		IContentItem _obj;

		#region ctor

		public ObjrContentItemLink() : base() { }

		public ObjrContentItemLink(IContentItem contentItem) : this()
		{
			_obj = contentItem;
		}

		#endregion

		#region internal

		internal void SetObj(IContentItem value)
		{
			_obj = value;
		}

		internal override bool Read(PdfDocument doc, IPdfDictHolder pdh)
		{
			if (!base.Read(doc, pdh))
				return false;

			if (pdh.TryGetRef(PdfName.Obj, out PdfRef a))
			{
				var o = doc.Parser.GetParsedObject(a.RefID);

				if (o != null)
				{
					// A direct content item is used as it is; a field with widgets maps to its
					// first widget, and a field with no widgets falls through to the warning.
					switch (o)
					{
						case IContentItem ci:
							_obj = ci;
							return true;
						case AcroForms.Field field when field.Widgets.Count > 0:
							_obj = field.Widgets[0];
							return true;
					}

					// Reached only for an object of an unsupported type; Read still returns true,
					// so the link stays with Obj set to null.
					PdfDocument.ParserLog?.AddItem(new Log.LogEntry(Log.LogEntrySeverity.Warning, string.Format(Localization.Strings.Parser_InvalidValue, o.GetType().FullName, typeof(IContentItem).FullName)));
				}
				else
				{
					// there is an object reference but no parsed object was found which is
					// most probably because it is not parsed yet.

					doc.StructTreeRoot.AddObjLink(this, a);
				}
			}

			return true;
		}

		internal override IContentItem GetContentItem() => _obj;

		#endregion

		#region object model

		/// <summary>
		/// Gets or sets an <see cref="IContentItem"/> referenced by this <see cref="ContentItemLink"/>.
		/// </summary>
		/// <remarks>
		/// Usually an annotation or a form field.
		/// </remarks>
		public IContentItem Obj { get => _obj; set { if (ReferenceEquals(_obj, value)) return; _obj = value; } }

		#endregion
	}
}

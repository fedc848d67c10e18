/*
 * Declares the contracts that document objects share. Text fragments answer text-position, search,
 * range and selection queries through a measurement context. Other objects clone themselves,
 * expose an owner, dictionary or style, validate names, and report property and collection changes
 * through paired changing and changed events. Long work takes a cancellation token and reports
 * progress.
 */
using System.ComponentModel;
using System.Threading;

namespace C1.Win.Document
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal interface IC1TextFragment
	{
		RenderFragment Fragment { get; }

		bool HasText(C1.Win.Document.Util.IC1TextMeasurementContext tmc);

		/// <summary>
		/// Takes a page point plus separate x and y offsets, so a caller can position the fragment
		/// on the page without translating the point first.
		/// </summary>
		C1DocumentTextPosition GetNearestTextPosition(C1.Win.Document.Util.IC1TextMeasurementContext tmc, C1.Win.Interop.Point ptPage, double xOffs, double yOffs);

		object FindText(C1.Win.Document.Util.IC1TextMeasurementContext tmc, C1FindTextParams findTextParams, FindTextCallback callback);

		/// <summary>
		/// Takes the measurement context last, unlike the other methods.
		/// </summary>
		C1DocumentRange GetDocumentRange(C1DocumentTextPosition start, C1DocumentTextPosition end, C1.Win.Document.Util.IC1TextMeasurementContext tmc);

		C1DocumentRange GetWordDocumentRange(C1DocumentTextPosition position, C1.Win.Document.Util.IC1TextMeasurementContext tmc);

		void SelectAllText(C1.Win.Document.Util.IC1TextSelectionBuilder selectionBuilder);

		void SelectText(C1.Win.Document.Util.IC1TextSelectionBuilder selectionBuilder);
	}

	/// <summary>
	/// Object that can create an instance of its own type and copy properties from another object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ICloneableObject
	{
		/// <summary>
		/// Calling CreateSame and then AssignFrom on the new object with the original as source
		/// produces a copy of the same runtime type.
		/// </summary>
		object CreateSame();

		void AssignFrom(object source);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IDictionaryItemLinkOwner
	{
		Dictionary Dictionary { get; }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IDocumentObjectOwner
	{
		C1Document Document { get; }
	}

	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	[SmartAssembly.Attributes.DoNotObfuscateType]
	internal interface IExecutionContext
	{
		CancellationToken CancellationToken { get; }

		/// <summary>
		/// The complete value is passed as a double, and canCancel tells the implementation whether
		/// stopping is allowed at this point.
		/// </summary>
		bool OnLongOperation(double complete, bool canCancel);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface ILine
	{
		DashStyle Style { get; set; }

		double Width { get; set; }

		System.Drawing.Color Color { get; set; }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface INamedObjectOwner
	{
		/// <summary>
		/// Receives both the old and the new name, so an owner can compare them against the other
		/// names it holds before a rename takes effect.
		/// </summary>
		void CheckName(INamedObject obj, string oldName, string newName);
	}

	/// <summary>
	/// Represents the method that handles collection change notifications.
	/// </summary>
	public delegate void NotifyCollectionEventHandler(object sender, NotifyCollectionEventArgs e);

	/// <summary>
	/// Represents the method that handles property change notifications.
	/// </summary>
	public delegate void PropertyNotifyEventHandler(object sender, PropertyNotifyEventArgs e);

	/// <summary>
	/// Notifies about collection changes.
	/// </summary>
	public interface INotifyCollection
	{
		/// <summary>
		/// Changing comes before Changed; both share the same handler and argument types.
		/// </summary>
		event NotifyCollectionEventHandler CollectionChanging;

		event NotifyCollectionEventHandler CollectionChanged;
	}

	/// <summary>
	/// Notifies about property changes.
	/// </summary>
	public interface INotifyObject
	{
		event PropertyNotifyEventHandler PropertyChanging;

		event PropertyNotifyEventHandler PropertyChanged;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IOwnedObject
	{
		object Owner { get; set; }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IPageObject : ICloneableObject
	{
		/// <summary>
		/// IPageObject extends ICloneableObject, so every page object can also be copied through
		/// CreateSame and AssignFrom.
		/// </summary>
		IPageObject Parent { get; }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IStyleOwner
	{
		/// <summary>
		/// Ambient parent style is a method, while the object's own style is a property.
		/// </summary>
		Style GetAmbientParentStyle();

		Style Style { get; }

		Dictionary Dictionary { get; }
	}
}

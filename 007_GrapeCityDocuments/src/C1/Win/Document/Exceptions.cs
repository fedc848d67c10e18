using System.Security;
using System.Security.Permissions;
#pragma warning disable CS8600, CS8602
namespace C1.Win.Document
{
	#region SecurityErrorEventHandler
	/// <summary>
	/// Represents the method that will handle the <see cref="C1DocumentSource.SecurityError"/> event.
	/// </summary>
	public delegate void SecurityErrorEventHandler(object sender, SecurityErrorEventArgs e);
	#endregion

	#region PagesLoadedEventHandler
	/// <summary>
	/// Represents the method that will handle the <see cref="C1DocumentSource.PagesLoaded"/> event.
	/// </summary>
	public delegate void PagesLoadedEventHandler(object sender, PagesLoadedEventArgs e);
	#endregion
}

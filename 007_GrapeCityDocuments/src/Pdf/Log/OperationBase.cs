/*
 * Base of tracked operations; Logged is set once the operation's begin entry has been written.
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	internal abstract class OperationBase
	{
		internal bool Logged = false;

		abstract public string Description { get; }
	}
}

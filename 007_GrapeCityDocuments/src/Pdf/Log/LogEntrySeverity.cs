/*
 * Log entry severity levels, ordered from Info (0) up to Critical (3).
 */
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Log
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	internal enum LogEntrySeverity
	{
		Info,
		Warning,
		Error,
		Critical
	}
}

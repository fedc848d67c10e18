/*
 * List of log entries, kept in the order they were added.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Pdf.Log
{
	internal class LogEntryList : List<LogEntryBase>
	{
	}
}

using System;
using System.IO;

namespace C1.Win.FlexReport
{
	/// <summary>
	/// Opens a resource given by its name (a file or URL) as a stream.
	/// </summary>
	public abstract class ResourceNameParser : IDisposable
	{
		public abstract Stream Stream { get; }

		public virtual void Dispose()
		{
		}
	}
}

// Stand-in for C1.WPF.Theming's C1ResourceNotFoundException: a theme's resource is missing.
using System;

namespace C1.WPF.Theming
{
	public class C1ResourceNotFoundException : Exception
	{
		public C1ResourceNotFoundException(string message, Uri uri)
			: base(message)
		{
			Uri = uri;
		}

		public Uri Uri { get; private set; }
	}
}

// Stand-in for C1.WPF.Core's SourcedEventArgs: event data naming the element that raised it.
using System;

namespace C1.WPF.Core
{
	public class SourcedEventArgs : EventArgs
	{
		public SourcedEventArgs(object source)
		{
			Source = source;
		}

		public object Source { get; private set; }
	}
}

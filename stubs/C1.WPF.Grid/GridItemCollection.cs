// Stand-in for C1.WPF.Grid's row and column collections.
using System;
using System.Collections.ObjectModel;

namespace C1.WPF.Grid
{
	public class GridItemCollection<T> : Collection<T>
	{
		/// <summary>Changes made until the result is disposed are not animated (no animations here).</summary>
		public IDisposable DisableAnimations()
		{
			return new Done();
		}

		sealed class Done : IDisposable
		{
			public void Dispose()
			{
			}
		}
	}
}

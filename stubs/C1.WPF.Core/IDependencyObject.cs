// Stand-in for C1.WPF.Core's IDependencyObject: an object that keeps dependency property values.
using System.Windows;

namespace C1.WPF.Core
{
	public interface IDependencyObject
	{
		object GetValue(DependencyProperty dp);
		void SetValue(DependencyProperty dp, object value);
	}
}

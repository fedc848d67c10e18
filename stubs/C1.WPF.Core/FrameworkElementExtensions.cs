// Stand-in for C1.WPF.Core's element extensions: design-time check, ancestors, typed bindings.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace C1.WPF.Core
{
	public static class FrameworkElementExtensions
	{
		public static bool IsDesignTime(this DependencyObject element)
		{
			return DesignerProperties.GetIsInDesignMode(element);
		}

		/// <summary>
		/// The visual ancestors of <paramref name="element"/>, nearest first; with <paramref name="includeSelf"/> the element comes first.
		/// </summary>
		public static IEnumerable<FrameworkElement> GetParents(this FrameworkElement element, bool includeSelf)
		{
			DependencyObject current = includeSelf ? element : VisualTreeHelper.GetParent(element);
			for (; current != null; current = VisualTreeHelper.GetParent(current))
			{
				var fe = current as FrameworkElement;
				if (fe != null)
					yield return fe;
			}
		}

		/// <summary>
		/// Binds <paramref name="property"/> to the member of <paramref name="source"/> that <paramref name="path"/> names,
		/// two-way unless <paramref name="twoWay"/> is false.
		/// </summary>
		public static BindingExpressionBase SetBinding<T>(this FrameworkElement element, DependencyProperty property, T source,
			Expression<Func<T, object>> path, IValueConverter converter, bool twoWay)
		{
			var body = path.Body is UnaryExpression ? ((UnaryExpression)path.Body).Operand : path.Body;
			var binding = new Binding(((MemberExpression)body).Member.Name)
			{
				Source = source,
				Converter = converter,
				Mode = twoWay ? BindingMode.TwoWay : BindingMode.OneWay
			};
			return element.SetBinding(property, binding);
		}
	}
}

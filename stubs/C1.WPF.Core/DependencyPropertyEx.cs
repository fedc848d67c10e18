// Stand-in for C1.WPF.Core's DependencyPropertyEx: registers a dependency property with typed callbacks.
using System;
using System.Windows;

namespace C1.WPF.Core
{
	public static class DependencyPropertyEx
	{
		/// <summary>
		/// Registers <paramref name="name"/> on <typeparamref name="TOwner"/>; <paramref name="coerceValue"/> and
		/// <paramref name="propertyChanged"/> (owner, old value, new value) may be null.
		/// </summary>
		public static DependencyProperty Register<TOwner, TValue>(string name, TValue defaultValue,
			Func<TOwner, TValue, TValue> coerceValue, Action<TOwner, TValue, TValue> propertyChanged)
			where TOwner : class, IDependencyObject
		{
			return DependencyProperty.Register(name, typeof(TValue), typeof(TOwner), new PropertyMetadata(defaultValue,
				propertyChanged == null ? null : new PropertyChangedCallback((d, e) => propertyChanged(d as TOwner, (TValue)e.OldValue, (TValue)e.NewValue)),
				coerceValue == null ? null : new CoerceValueCallback((d, v) => coerceValue(d as TOwner, (TValue)v))));
		}
	}
}

using System;

namespace C1.Win.Input.Utils
{
	// NOTE: Visual Studio 2005 Designer has problem with generic method with delegates.  Avoid using
	// this as a generic method, such as BindingValueChanging<T>(Func<T, T> convention)

	internal delegate object BindingValueChangeDelegate(object value);
}

using System.ComponentModel;
using C1.Framework;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// An owner of input components: the input panel, or a component with items of its own.
	/// </summary>
	internal interface IInputComponent
	{
		/// <summary>Gets the element list the owned components' elements are kept in, index-aligned; null when they show elsewhere.</summary>
		ElementList GetElements();

		/// <summary>Gets a value indicating whether the owner is loading its properties.</summary>
		bool Initializing { get; }

		/// <summary>Gets the container the owned components are sited in.</summary>
		IContainer Container { get; }
	}
}

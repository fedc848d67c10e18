using System;

namespace GrapeCity.Common
{
	/// <summary>
	/// A licensed product: the identity the licence texts and the licence check name.
	/// Each control assembly derives its own product from it (C1Product).
	/// </summary>
	internal abstract class Product
	{
		/// <summary>Gets the identifier of the product.</summary>
		public abstract Guid Guid { get; }

		/// <summary>Gets the name shown in the licence texts.</summary>
		public abstract string Name { get; }

		/// <summary>Gets the version of the product.</summary>
		public abstract Version Version { get; }
	}
}

using System;
using System.Linq;
using System.Reflection;

namespace C1.Util.Licensing
{
	/// <summary>
	/// Names a product an assembly belongs to; the primary one is the assembly's own product, the others are
	/// products whose installation also unlocks it.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	internal class C1ProductInfoAttribute : Attribute
	{
		public C1ProductInfoAttribute(string productCode, string productGUID, bool primary)
		{
			ProductCode = productCode;
			ProductGUID = productGUID;
			Primary = primary;
		}

		public string ProductCode { get; private set; }
		public string ProductGUID { get; private set; }
		public bool Primary { get; private set; }

		/// <summary>
		/// The product attributes of the type's assembly.
		/// </summary>
		public static C1ProductInfoAttribute[] GetProductInfoAttributes(Type type)
		{
			return (C1ProductInfoAttribute[])type.Assembly.GetCustomAttributes(typeof(C1ProductInfoAttribute), false);
		}

		public static C1ProductInfoAttribute GetPrimary(C1ProductInfoAttribute[] attributes)
		{
			return attributes.FirstOrDefault(a => a.Primary);
		}
	}
}

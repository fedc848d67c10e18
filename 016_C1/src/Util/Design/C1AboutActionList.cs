/*
 * Provides a designer action list that offers one "About" command for the product object given to
 * the constructor, shown through ProviderInfo.ShowAboutBox. The constructors chain, so each longer
 * one adds the display text, description and designer-verb flag on top of the shorter ones.
 * GetSortedActionItems builds a fresh item collection on every call. ShowAboutBoxEventHandler lets
 * the same action be wired to an ordinary event.
 */
using System.Reflection;
using System.ComponentModel.Design;
using System;
using C1.Util.Licensing;

namespace C1.Util.Design
{
	using System.ComponentModel;
	using Smart = SmartAssembly.Attributes;

	#region class C1AboutActionList

	/// <summary>
	/// Summary description for C1AboutActionList.
	/// </summary>
	[Smart.DoNotObfuscateType, System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	class C1AboutActionList : DesignerActionList
	{
		object _c1product;
		string _display;
		string _description;
		
		const string c_aboutFmt = "About {0}";

		// designer verbs needs explicit flags (not assume true)
		readonly bool _includeAsDesignerVerb = true;

		public C1AboutActionList(System.ComponentModel.IComponent component, object c1product) : base(component)
		{
			this._c1product = c1product;
		}

		public C1AboutActionList(System.ComponentModel.IComponent component, object c1product, string display, string description)
			: this(component, c1product)
		{
			this._display = display;
			this._description = description;
		}
		public C1AboutActionList(
			System.ComponentModel.IComponent component, object c1product, string display, string description, bool includeAsDesignerVerb)
			: this(component, c1product, display, description)
		{
			this._includeAsDesignerVerb = includeAsDesignerVerb;
		}

		public override DesignerActionItemCollection GetSortedActionItems()
		{
			// With no product there is nothing to show, so null is returned instead of an empty
			// collection.
			if (this._c1product == null) return null;

			DesignerActionItemCollection items = new DesignerActionItemCollection();
			// An empty or null display text falls back to the product's runtime type name, so a
			// product of type Foo gives "About Foo".
			string itemDisplayText =
				(string.IsNullOrEmpty(_display)
					? string.Format(c_aboutFmt, _c1product.GetType().Name)
					: _display);
			// The item is bound to ShowAboutBox by name, so renaming that method breaks the item.
			// The last argument decides whether the item is also offered as a designer verb.
			items.Add(new DesignerActionMethodItem(this, // owner
				"ShowAboutBox", // member
				itemDisplayText, // display name
				"About", _includeAsDesignerVerb));
			return items;
		}

		public void ShowAboutBoxEventHandler(object sender, EventArgs e)
		{
			ShowAboutBox();
		}

		public void ShowAboutBox()
		{
			ProviderInfo.ShowAboutBox(_c1product);
		}

	}
	#endregion
}

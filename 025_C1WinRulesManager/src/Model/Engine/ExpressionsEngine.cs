using System;
using System.Collections.Generic;
using System.ComponentModel;
using C1.ExpressionEditor.Engine;
using C1.Win.CoditionalFormatting;

namespace C1.Win.RulesManager.Model.Engine
{
	/// <summary>
	/// The expression engine of a rules model: expressions over the fields of its view, evaluated for
	/// an item given by its index.
	/// </summary>
	internal class ExpressionsEngine : ExpressionEngine
	{
		private readonly IRulesModel _owner;

		public ExpressionsEngine(IRulesModel owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// Gets the fields of the view, then the constants, operators and functions.
		/// </summary>
		public override IEnumerable<ExpressionItem> Items
		{
			get
			{
				var view = _owner?.View;
				if (view != null)
					foreach (var name in view.GetFieldNames())
						yield return new ExpressionItem(name, name, name, ItemType.Field);
				foreach (var item in base.Items)
					yield return item;
			}
		}

		/// <summary>
		/// Evaluates an expression for the item of the view whose index is itemContext.
		/// </summary>
		public override object Evaluate(string expression, object itemContext)
		{
			if (itemContext is int && _owner?.View != null)
				itemContext = new ViewItem(_owner.View, (int)itemContext);
			return base.Evaluate(expression, itemContext);
		}

		/// <summary>
		/// An item of the view whose fields read as properties.
		/// </summary>
		private class ViewItem : CustomTypeDescriptor
		{
			public readonly IFormattableView View;
			public readonly int Item;

			public ViewItem(IFormattableView view, int item)
			{
				View = view;
				Item = item;
			}

			public override PropertyDescriptorCollection GetProperties()
			{
				var list = new List<PropertyDescriptor>();
				foreach (var name in View.GetFieldNames())
					list.Add(new FieldDescriptor(name));
				return new PropertyDescriptorCollection(list.ToArray());
			}

			public override PropertyDescriptorCollection GetProperties(Attribute[] attributes)
			{
				return GetProperties();
			}
		}

		private class FieldDescriptor : PropertyDescriptor
		{
			public FieldDescriptor(string name) : base(name, null) { }
			public override Type ComponentType { get { return typeof(ViewItem); } }
			public override bool IsReadOnly { get { return true; } }
			public override Type PropertyType { get { return typeof(object); } }
			public override bool CanResetValue(object component) { return false; }
			public override object GetValue(object component) { var i = (ViewItem)component; return i.View.GetValue(i.Item, Name); }
			public override void ResetValue(object component) { }
			public override void SetValue(object component, object value) { throw new NotSupportedException(); }
			public override bool ShouldSerializeValue(object component) { return false; }
		}
	}
}

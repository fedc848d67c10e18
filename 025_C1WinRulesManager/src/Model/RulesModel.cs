using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using C1.ExpressionEditor.Engine;
using C1.Win.CoditionalFormatting;

namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// Applies the rules of a rules manager to a view: each item of a field gets the style of the first
	/// rule whose range holds it and whose condition is true for it.
	/// </summary>
	internal class RulesModel : IRulesModel
	{
		private IFormattableView _view;
		private readonly RuleCollection _rules = new RuleCollection();
		private readonly List<RuleInfo> _infos = new List<RuleInfo>();

		public RulesModel()
		{
			Expressions = new ExpressionsModel(this);
			_rules.ListChanged += (s, e) => { _infos.Clear(); _view?.UpdateView(); };
		}

		public IExpressionsModel Expressions { get; private set; }

		public IRuleCollection Rules
		{
			get { return _rules; }
		}

		public IFormattableView View
		{
			get { return _view; }
			set
			{
				if (_view != null)
				{
					_view.ItemFormatting -= OnItemFormatting;
					_view.DataChanged -= OnDataChanged;
				}
				_view = value;
				_infos.Clear();
				if (_view != null)
				{
					_view.ItemFormatting += OnItemFormatting;
					_view.DataChanged += OnDataChanged;
					_view.UpdateView();
				}
			}
		}

		private void OnDataChanged(object sender, ListChangedEventArgs e)
		{
			_infos.Clear();
		}

		private void OnItemFormatting(object sender, ItemFormattingEventArgs e)
		{
			foreach (var rule in _rules)
			{
				if (rule?.Style == null || rule.AppliesTo == null || !rule.AppliesTo.Any(r => r != null && r.Contains(e.Item, e.Field)) || !IsTrue(rule, e.Item))
					continue;
				if (rule.Style.Gradient == null)
					e.Style = rule.Style;
				else
				{
					float value;
					if (!TryGetNumber(_view.GetValue(e.Item, e.Field), out value))
						continue;
					e.Style = rule.Style.ForValue(value, GetInfo(rule).Boundaries);
				}
				return;
			}
		}

		/// <summary>
		/// An empty condition holds for every item; a condition that does not evaluate holds for none.
		/// </summary>
		private bool IsTrue(IRule rule, int item)
		{
			if (string.IsNullOrEmpty(rule.Expression))
				return true;
			try
			{
				return Expressions.Engine.Evaluate(rule.Expression, item) is bool b && b;
			}
			catch (ExpressionException)
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the kept info of the rule, or finds the bounds of the numbers in its range.
		/// </summary>
		private RuleInfo GetInfo(IRule rule)
		{
			var info = _infos.FirstOrDefault(i => i.Match(rule));
			if (info == null)
			{
				float min = float.MaxValue, max = float.MinValue, value;
				var fields = _view.GetFieldNames().ToList();
				for (int item = 0, n = _view.GetItemCount(); item < n; item++)
					foreach (var field in fields)
						if (rule.AppliesTo.Any(r => r != null && r.Contains(item, field)) && TryGetNumber(_view.GetValue(item, field), out value))
						{
							min = Math.Min(min, value);
							max = Math.Max(max, value);
						}
				info = new RuleInfo(rule, min <= max ? new BoundaryValue(min, max) : BoundaryValue.Empty);
				_infos.Add(info);
			}
			return info;
		}

		private static bool TryGetNumber(object o, out float value)
		{
			value = 0;
			if (o == null || o is string || o is bool || !(o is IConvertible))
				return false;
			try
			{
				value = Convert.ToSingle(o);
				return true;
			}
			catch (InvalidCastException)
			{
				return false;
			}
		}
	}
}

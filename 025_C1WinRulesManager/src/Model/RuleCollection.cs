using System.Collections.Generic;
using System.ComponentModel;

namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// Represents a strongly typed collection of <see cref="IRule"/> objects.
	/// </summary>
	public class RuleCollection : BindingList<IRule>, IRuleCollection
	{
		/// <summary>
		/// Adds the elements of the specified collection to the end of the <see cref="RuleCollection"/>.
		/// </summary>
		/// <param name="rules">The collection whose elements should be added to the end of the <see cref="RuleCollection"/>. The collection itself cannot be null, but it can contain elements that are null.</param>
		public void AddRange(IEnumerable<IRule> rules)
		{
			// A null sequence is ignored instead of throwing.
			if (rules == null) {
				return;
			}

			foreach (var r in rules)
			{
				Add(r);
			}
		}

		private bool _suspendEvents = false;

		/// <summary>
		/// Increases priority of the rule by moving it one step up in a collection.
		/// </summary>
		/// <param name="rule">Rule to move up.</param>
		public void IncreasePriority(IRule rule)
		{
			var i = IndexOf(rule);
			if (i > 0)
			{
				var j = i - 1;
				// Events are suspended around Remove and Insert so that listeners see one
				// ItemMoved instead of a delete followed by an add.
				_suspendEvents = true;
				Remove(rule);
				Insert(j, rule);
				_suspendEvents = false;
				// The event gets the new index j first and the old index i second.
				OnListChanged(new ListChangedEventArgs(ListChangedType.ItemMoved, j, i));
			}
		}

		/// <summary>
		/// Decreases priority of the rule by moving it one step down in a collection.
		/// </summary>
		/// <param name="rule">Rule to move down.</param>
		public void DecreasePriority(IRule rule)
		{
			var i = IndexOf(rule);
			// The last rule, or a rule not in the list, is left where it is.
			if (i >= 0 && i < Count - 1)
			{
				var j = i + 1;
				_suspendEvents = true;
				Remove(rule);
				Insert(j, rule);
				_suspendEvents = false;
				OnListChanged(new ListChangedEventArgs(ListChangedType.ItemMoved, j, i));
			}
		}

		//suppresses the intermediate notifications raised while a rule is being moved,
		//so that only a single ItemMoved notification is reported
		protected override void OnListChanged(ListChangedEventArgs e)
		{
			if (!_suspendEvents)
			{
				base.OnListChanged(e);
			}
		}
	}
}

/*
 * Runs a filter editor for one pivot field. When the control loads, Initialize sets up the
 * condition menu for the field's type and fills a checkbox list from Filter.GetListBoxValues.
 * Checking list items or the select-all box rewrites Filter.ShowValues. Picking a condition from
 * the menu opens a modal dialog on a clone of the filter, and the clone is copied back only when
 * the dialog closes with OK. The _updating flag is shared by the list and select-all handlers, so
 * changes that one of them makes do not trigger the other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using C1.FlexPivot;
using C1.WPF.Menu;

namespace C1.WPF.Pivot
{
    // ApplyTemplate-related methods.
    public partial class PivotFilterEditor
    {
        #region Private fields			
		/// <summary>
		/// Set while code changes check states, so the handlers fired by those changes return at
		/// once instead of recursing or rewriting the filter again.
		/// </summary>
		private bool _updating;
		/// <summary>
		/// Holds one FilterItem per key returned by GetListBoxValues. It is rebuilt on every
		/// UpdateValueList and is also the ListBox's ItemsSource.
		/// </summary>
		private List<FilterItem> _lbValues;
		/// <summary>
		/// Pipe-separated header texts: Initialize uses index 0 for numeric fields, 1 for DateTime
		/// and 2 for string.
		/// </summary>
		private string _txtFilterTypes;
		private string _txtCustomFilter;
		/// <summary>
		/// Captured once when the type is initialized. UpdateFilter formats values with this
		/// culture before comparing them to list keys.
		/// </summary>
		private static CultureInfo _ci = CultureInfo.CurrentUICulture;
        #endregion Private fields

        #region Template precesssing

        private void SetCustomDefaultValues()
        {
			// Initialize runs on Loaded rather than here, because the template elements it uses
			// are not yet available in the constructor.
			Loaded += new RoutedEventHandler(C1FlexPivotFilterEditor_Loaded);
        }

        /// <summary>
        /// Called from OnApplyTemplate only when no template-part errors were collected.
        /// </summary>
        private void OnAfterApplyTemplate()
        {
			_txtFilterTypes = C1.WPF.Pivot.Resources.Resources.FilterTypes;
			_txtCustomFilter = C1.WPF.Pivot.Resources.Resources.CustomFilter;

			_elementChkSelectAll.Click += new RoutedEventHandler(_chkSelectAll_Click);

			// Only direct C1MenuItem children of MnuFilter get the click handler; separators and
			// other items are skipped.
			foreach (var o in _elementMnuFilter.Items)
			{
				C1MenuItem m = o as C1MenuItem;
				if (m != null)
				{
					m.Click += new EventHandler<Core.SourcedEventArgs>(_mnuFilter_Click);
				}
			}
		}

		private void C1FlexPivotFilterEditor_Loaded(object sender, RoutedEventArgs e)
		{
			Initialize();
		}

        #endregion Template precesssing


		/// <summary>
		/// Runs on Loaded and on every Filter change. If the template is not yet applied,
		/// _elementListValues is null and nothing happens, so a Filter set early is picked up at
		/// Loaded.
		/// </summary>
		private void Initialize()
		{
			if (_elementListValues != null)
			{
				if (Filter != null)
				{
					Type t = Filter.Field.Type;
					// The condition toolbar is hidden for bool and enum fields; only the value
					// list is offered for them.
					_elementToolStrip.Visibility = t != typeof(bool) && !t.IsEnum ? Visibility.Visible : Visibility.Collapsed;

					// For a type that is not numeric, DateTime or string, the header keeps
					// whatever value it already had.
					string[] aTypes = _txtFilterTypes.Split('|');
					if (FlexPivot.Internal.Types.IsNumeric(t))
					{
						_elementMnuFilter.Header = aTypes[0].Trim();
					}
					else if (t == typeof(DateTime) || Nullable.GetUnderlyingType(t) == typeof(DateTime))
					{
						_elementMnuFilter.Header = aTypes[1].Trim();
					}
					else if (t == typeof(string))
					{
						_elementMnuFilter.Header = aTypes[2].Trim();
					}

					// String fields get the text operators; all other types get the comparison
					// operators. Equals and DoesNotEqual are left visible for both.
					_elementMnuBeginsWith.Visibility =
					_elementMnuEndsWith.Visibility =
					_elementMnuContains.Visibility =
					_elementMnuDoesNotContain.Visibility =
					_elementMnuSeparator2.Visibility =
						t == typeof(string) ? Visibility.Visible : Visibility.Collapsed;

					_elementMnuGreater.Visibility =
					_elementMnuGreaterOrEqual.Visibility =
					_elementMnuLess.Visibility =
					_elementMnuLessOrEqual.Visibility =
					_elementMnuBetween.Visibility =
					_elementMnuSeparator3.Visibility =
						t != typeof(string) ? Visibility.Visible : Visibility.Collapsed;

					UpdateValueList();
				}

				// Also runs when Filter is null, in which case it hides the indicator.
				UpdateFilterStateIndicator();
			}
		}

		/// <summary>
		/// The MnuFilter icon is shown only while Filter has an active custom condition.
		/// </summary>
		private void UpdateFilterStateIndicator()
		{
			System.Windows.Controls.Image i = _elementMnuFilter.Icon as System.Windows.Controls.Image;
			if (i != null)
			{
				i.Visibility = Filter != null && Filter.IsCustomFilterActive ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		/// <summary>
		/// Select-all becomes tri-state from the count of checked keys: 0 of 5 gives false, 5 of 5
		/// gives true, and 3 of 5 gives null (indeterminate).
		/// </summary>
		private void UpdateValueList()
		{
			_updating = true;
			int checkedItems = 0;

			Dictionary<string, bool> values = Filter.GetListBoxValues();

			_lbValues = new List<FilterItem>();
			foreach (string key in values.Keys)
			{
				if (values[key]) checkedItems++;

				FilterItem item = new FilterItem(key, values[key]);
				item.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(item_PropertyChanged);
				_lbValues.Add(item);
			}
			_elementListValues.ItemsSource = _lbValues;

			if (checkedItems == 0)
			{
				_elementChkSelectAll.IsChecked = false;
			}
			else if (checkedItems == _lbValues.Count)
			{
				_elementChkSelectAll.IsChecked = true;
			}
			else
			{
				_elementChkSelectAll.IsChecked = null;
			}

			_updating = false;
		}

		/// <summary>
		/// If the box has a value, every item is set to it. If it is indeterminate while all items
		/// are checked, it is forced to false and all items are cleared. If it is indeterminate
		/// with only some items checked, nothing changes.
		/// </summary>
		private void _chkSelectAll_Click(object sender, RoutedEventArgs e)
		{
			if (_updating) return;
			_updating = true;

			if (_elementChkSelectAll.IsChecked.HasValue)
			{
				UpdateFilterItemsValue(_elementChkSelectAll.IsChecked.Value);
			}
			else if (_lbValues.Count(x => x.Value) == _lbValues.Count)
			{
				_elementChkSelectAll.IsChecked = false;
				UpdateFilterItemsValue((bool)_elementChkSelectAll.IsChecked);
			}

			_updating = false;
		}

		/// <summary>
		/// Because callers hold _updating, item_PropertyChanged returns early for each item, so the
		/// filter is rebuilt once here rather than once per item.
		/// </summary>
		private void UpdateFilterItemsValue(bool state)
		{
			foreach (FilterItem item in _lbValues)
			{
				item.Value = state;
			}

			UpdateFilter();
		}

		/// <summary>
		/// Handles a single user toggle: recomputes select-all with the same rule as
		/// UpdateValueList, then rewrites the filter.
		/// </summary>
		private void item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
            if (_updating) return;
			_updating = true;

			int checkedItems = _lbValues.Count(x => x.Value);
			if (checkedItems == 0) _elementChkSelectAll.IsChecked = false;
			else if (checkedItems == _lbValues.Count) _elementChkSelectAll.IsChecked = true;
			else _elementChkSelectAll.IsChecked = null;

			UpdateFilter();

			_updating = false;
		}


		/// <summary>
		/// If every item is checked, or the list is empty, ShowValues is set to null. Otherwise
		/// each raw value is formatted as the list keys are (for example 1234 with format N0 gives
		/// "1,234"), and kept if its key is checked.
		/// </summary>
		private void UpdateFilter()
		{
			Filter.Clear();

			if (_lbValues.Count(x => x.Value) == _lbValues.Count)
			{
				Filter.ShowValues = null;
			}
			else
			{
				List<object> items = new List<object>();
				
				System.Collections.IEnumerable values = Filter.Values == null ? (System.Collections.IEnumerable)Filter.Field.Values : Filter.Values;
	            string format = Filter.Field?.Format;
				foreach (object value in values)
				{
	                string svalue = !string.IsNullOrEmpty(format) && value is IFormattable
	                    ? ((IFormattable)value).ToString(format, _ci)
	                    : value.ToString();

					foreach (FilterItem item in _lbValues)
					{
						if (item.Key == svalue)
						{
							// The first matching key decides. A value whose key is unchecked, or
							// that matches no key, is left out.
							if (!item.Value) break;
							items.Add(value);
							break;
						}
					}
				}

				Filter.ShowValues = items.ToArray();
			}

			UpdateFilterStateIndicator();
		}


		/// <summary>
		/// Clear resets the filter with no dialog. Every other item presets operators on a clone;
		/// Between pairs GreaterOrEqual and LessOrEqual with AND.
		/// </summary>
		private void _mnuFilter_Click(object sender, Core.SourcedEventArgs e)
		{
			if (e.Source.Equals(_elementMnuClear))
			{
				Filter.Clear();
				UpdateFilterStateIndicator();

				return;
			}

			C1FlexPivotFilter f = Filter.Clone();
			FilterCondition c1 = f.Condition1;
			FilterCondition c2 = f.Condition2;

			if (e.Source.Equals(_elementMnuBetween))
			{
				c1.Operator = ConditionOperator.GreaterOrEqual;
				f.AndConditions = true;
				c2.Operator = ConditionOperator.LessOrEqual;
			}
			else if (e.Source.Equals(_elementMnuBeginsWith))
			{
				c1.Operator = ConditionOperator.BeginsWith;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuContains))
			{
				c1.Operator = ConditionOperator.Contains;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuDoesNotContain))
			{
				c1.Operator = ConditionOperator.DoesNotContain;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuDoesNotEqual))
			{
				c1.Operator = ConditionOperator.NotEqual;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuEndsWith))
			{
				c1.Operator = ConditionOperator.EndsWith;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuEquals))
			{
				c1.Operator = ConditionOperator.Equal;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuGreater))
			{
				c1.Operator = ConditionOperator.Greater;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuGreaterOrEqual))
			{
				c1.Operator = ConditionOperator.GreaterOrEqual;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuLess))
			{
				c1.Operator = ConditionOperator.Less;
				c2.Operator = ConditionOperator.None;
			}
			else if (e.Source.Equals(_elementMnuLessOrEqual))
			{
				c1.Operator = ConditionOperator.LessOrEqual;
				c2.Operator = ConditionOperator.None;
			}

			CustomFilterEditor editor = new CustomFilterEditor();
			editor.Filter = f;

			// The dialog takes its font from this editor.
			Window w = new Window()
			{
				Title = _txtCustomFilter,
				ResizeMode = ResizeMode.NoResize,

				FontFamily = FontFamily,
				FontSize = FontSize
			};
			w.Content = editor;
			w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
			// Closing with OK (DialogResult true) copies the edited clone back into Filter.
			w.Closing += new System.ComponentModel.CancelEventHandler(w_Closing);

			w.Height = 240;
			w.Width = 500;
			w.ShowDialog();
		}

		/// <summary>
		/// Anything but OK discards the clone. After copying it back, an active custom condition
		/// replaces any value-list selection, and the list is rebuilt to show that.
		/// </summary>
		private void w_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Window w = sender as Window;
			CustomFilterEditor editor = w.Content as CustomFilterEditor;
			if (w.DialogResult != true) return;

			Filter.Copy(editor.Filter);

			if ((Filter.IsCustomFilterActive) && Filter.ShowValues != null)
			{
				Filter.ShowValues = null;
				UpdateValueList();
			}

			UpdateFilterStateIndicator();
		}

		/// <summary>
		/// Any change to Filter reruns the setup; the old value is not used.
		/// </summary>
		private void OnFilterChanged(C1FlexPivotFilter oldValue)
		{
			Initialize();
		}
	}

    // Properties
    public partial class PivotFilterEditor
    {
        /// <summary>
        /// Identifies the <see cref="Filter"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FilterProperty =
            DependencyProperty.Register("Filter",
            typeof(C1FlexPivotFilter), typeof(PivotFilterEditor),
            new PropertyMetadata(OnFilterPropertyChanged));


		/// <summary>
		/// Gets or sets the associated <see cref="C1FlexPivotFilter"/> object.
		/// </summary>
		public C1FlexPivotFilter Filter
		{
			get { return (C1FlexPivotFilter)GetValue(FilterProperty); }
			set { SetValue(FilterProperty, value); }
		}

		private static void OnFilterPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			PivotFilterEditor senderObj = d as PivotFilterEditor;
			C1FlexPivotFilter oldValue = (C1FlexPivotFilter)e.OldValue;
			senderObj.OnFilterChanged(oldValue);
		}
    }
}

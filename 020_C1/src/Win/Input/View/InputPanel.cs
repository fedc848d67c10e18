using System.Collections.Generic;
using System.Linq;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
	/// <summary>
	/// Base class for all input elements and controls.
	/// </summary>
	internal abstract class InputPanel : DockPanel, IInputView
	{
		/// <summary>
		/// Styles for each state, keyed by name. This panel owns them and disposes them in Dispose.
		/// </summary>
		private readonly Dictionary<string, Style> _styles = new Dictionary<string, Style>();
		
		#region Construction
		
		protected InputPanel()
		{
		}
		#endregion
		
		#region Public methods

		/// <summary>
		/// Releases resources
		/// </summary>
		public virtual void Dispose()
		{
			foreach (Style style in _styles.Values)
			{
				style.Dispose();
			}
			_styles.Clear();
			Children.Clear();
			if (Style != null)
				Style.Dispose();
		}

		/// <summary>
		/// Applies the appropriate style to the Input control.
		/// </summary>
		/// <param name="currentStyle">Instance of Style to apply</param>
		public virtual  void ApplyStyle( BaseStyle currentStyle )
		{
			if (Style == null)
				Style = new C1.Framework.Style(this);
		}
        #endregion Public methods

        #region Protected methods
		/// <summary>
		/// Gets the Style for the InputElement for the given state.
		/// </summary>
		/// <param name="name">State name</param>
		/// <returns>Style for the given state</returns>
		protected virtual Style GetActualStyle(string name)
        {
			return null;
        }

		/// <summary>
		/// Gets the Style for the hosted Elements(Button Elements) for the given state.
		/// </summary>
		/// <param name="name">State name</param>
		/// <param name="targetElement">Target Element for which to get Style</param>
		/// <returns>Style for the given state</returns>
		protected virtual Style GetActualStyle(string name, Element targetElement)
        {
			// The default ignores targetElement and resolves by name only.
			return GetActualStyle(name);
        }

		#region IInputView Members

		void IInputView.RescaleConstantsForDpi(int deviceDpi)
		{
			base.RescaleConstantsForDpi(deviceDpi);
		}

		#endregion

		/// <summary>
		/// Gets style by a name.
		/// </summary>
		/// <param name="name">Style name</param>
		/// <returns>Retrieved style from _styles dictionary.</returns>
		protected Style GetStyle(string name)
		{
			// Throws KeyNotFoundException for a name that CreateStyle has not added yet, so
			// ApplyStyle must run before any style lookup.
			return _styles[name];
		}
		
		/// <summary>
		/// Creates style with a name.
		/// </summary>
		/// <param name="name">Style name</param>
		/// <returns>Created style.</returns>
		protected Style CreateStyle(string name)
		{
			// Returning the existing entry keeps repeated ApplyStyle calls from failing on a
			// duplicate key in Dictionary.Add.
			if (_styles.ContainsKey(name))
			{
				return _styles[name];
			}
			
			_styles.Add(name, new C1.Framework.Style(name));
			return _styles[name];
		}

        #endregion Protected Methods
	}
}

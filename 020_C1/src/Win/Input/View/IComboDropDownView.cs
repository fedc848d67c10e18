/*
 * Defines a drop-down list surface that holds item elements, bounds and style, and lays them out.
 * ApplyStyle takes a DPI alongside the theme style.
 */
using System;
using System.Drawing;

using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.View
{
	internal interface IComboDropDownView : IDisposable
	{
		bool RightToLeft { get; set; }
		ElementList Items { get; }
		Rectangle Bounds { get; }
		Style Style { get; }

		void ApplyStyle(BaseStyle style, int dpi);
		Element GetElement();
		void Layout();

		int GetItemHeight();
		void SetItemHeight(int comboBox_ItemHeight);
	}
}

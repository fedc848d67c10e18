/*
 * Extension methods that track an Element's hover and left-button press state, switching the host
 * control's cursor and marking the element dirty after each change. They also measure how much
 * room is left inside an element once its style's margins, padding and border are taken off.
 */
using C1.Framework;
using System.Windows.Forms;

namespace C1.Win.RulesManager.View
{
	internal static class ElementExt
	{
		internal static void Hot(this Element element)
		{
			if (element.HostControl != null)
			{
				element.HostControl.Cursor = Cursors.Hand;
			}
			element.IsHot = true;

			if (!element.IsDirty)
			{
				element.SetDirty(true);
			}
		}

		/// <summary>
		/// Clears the hot state only when the element is not focused, so a focused element keeps
		/// its hover look and hand cursor after the pointer leaves.
		/// </summary>
		internal static void CheckHot(this Element element)
		{
			if (!element.Focused)
			{
				if (element.HostControl != null)
				{
					element.HostControl.Cursor = Cursors.Default;
				}
				element.IsHot = false;

				if (!element.IsDirty)
				{
					element.SetDirty(true);
				}
			}
		}

		internal static void HoldPress(this Element element, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				element.IsPressed = true;
				if (!element.IsDirty)
				{
					element.SetDirty(true);
				}
			}
		}

		internal static void Release(this Element element, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				element.IsPressed = false;
				if (!element.IsDirty)
				{
					element.SetDirty(true);
				}
			}
		}

		internal static int GetFreeWidth(this Element element)
		{
			int spacing = 0;
			int availableWidth = element.Width;
			if (element.Style != null)
			{
				spacing = element.Style.ChildSpacing.Width;
				// Adding the spacing back here offsets one of the per-child spacings below, so n
				// visible children use n-1 gaps. For example, width 100, style total 10, spacing 4
				// and two children of width 20 give 94-24-24 = 46.
				availableWidth -= element.Style.Margins.Width + element.Style.Padding.Width + element.Style.Border.Width - spacing;
			}

			foreach (Element child in element.Children)
			{
				if (child.Visible)
				{
					availableWidth = availableWidth - (child.Width + spacing);
				}
			}
			return availableWidth;
		}

		internal static int GetInnerWidth(this Element element)
		{
			int width = element.Width;
			if (element.Style != null)
			{
				width -= element.Style.Padding.Width + element.Style.Margins.Width + element.Style.Border.Width;
			}
			return width;
		}
		internal static int GetInnerHeight(this Element element)
		{
			int height = element.Height;
			if (element.Style != null)
			{
				height -= element.Style.Padding.Height + element.Style.Margins.Height + element.Style.Border.Height;
			}
			return height;
		}
	}
}

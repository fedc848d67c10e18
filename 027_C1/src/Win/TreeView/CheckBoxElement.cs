using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1.Framework;

namespace C1.Win.TreeView
{
	/// <summary>
	/// A check box of the tree (a node's, the header's or a cell's); its images come from the tree
	/// model, so they follow the check box style and the user's image list.
	/// </summary>
	internal class CheckBoxElement : CheckButtonElement
	{
		public CheckBoxElement(C1TreeNode owner)
			: base(new Style())
		{
			Owner = owner;
			Style.HorizontalAlignment = Alignment.Center;
			Style.VerticalAlignment = Alignment.Center;
			CheckBoxIndex = 0;
		}

		/// <summary>
		/// Gets or sets the node the check box belongs to; null for the header's.
		/// </summary>
		public C1TreeNode Owner { get; set; }

		public override Image GetCheckboxImage(CheckBoxState state)
		{
			TreeModel model = Owner?.TreeModel ?? ((TreePresenter)GetParentOfType(typeof(TreePresenter)))?.Model;
			return model?.GetCurrentImageCheckBox(state);
		}

		/// <summary>
		/// The indeterminate state shows the mixed images.
		/// </summary>
		protected override Image GetCheckboxImage()
		{
			if (CheckState != CheckState.Indeterminate)
				return base.GetCheckboxImage();
			CheckBoxState state = !IsEnabled ? CheckBoxState.MixedDisabled : IsHot ? CheckBoxState.MixedHot : CheckBoxState.MixedNormal;
			return GetCheckboxImage(state);
		}
	}
}

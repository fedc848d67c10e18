using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Common.Resources;

namespace GrapeCity.Common
{
	/// <summary>
	/// The dialog that tells the user about the beta licence of a product: how many days of the beta
	/// are left, or that it has ended, with the details of the assembly. Its texts come from
	/// <see cref="LicenseResource"/>; a beta counts as a trial there.
	/// </summary>
	internal class C1BetaLicenseDialog<T> : Form where T : Product, new()
	{
		/// <summary>
		/// Initializes the dialog for a product.
		/// </summary>
		/// <param name="product">The product.</param>
		/// <param name="licenseData">The licence data of the check; null at design time.</param>
		/// <param name="daysLeft">The days left in the beta; 0 or less when it has ended.</param>
		public C1BetaLicenseDialog(T product, ILicenseData<T> licenseData, int daysLeft)
		{
			bool isRuntime = licenseData == null || licenseData.IsRuntime;
			State = daysLeft > 0 ? ActivationState.TrialActivated : ActivationState.TrialExpired;
			LicenseDialogWebLinkTarget target;
			HeaderText = LicenseResource.GetDialogHeaderText(product, isRuntime, State, Math.Max(daysLeft, 0));
			BodyText = LicenseResource.GetDialogBodyText(product, isRuntime, State, daysLeft, out target);
			DetailText = LicenseResource.GetDialogDetailInfo(product, isRuntime, State, null, Environment.MachineName, licenseData != null ? licenseData.SerialKey : null);

			Text = LicenseResource.ResourceManager.GetString("DialogText", LicenseResource.Culture);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = MaximizeBox = ShowInTaskbar = false;
			ClientSize = new Size(420, 240);

			var header = new Label { Text = HeaderText, Dock = DockStyle.Top, Height = 48, Font = new Font(Font, FontStyle.Bold), Padding = new Padding(8) };
			var body = new Label { Text = BodyText, Dock = DockStyle.Top, Height = 56, Padding = new Padding(8, 0, 8, 0) };
			var details = new TextBox { Text = DetailText, Multiline = true, ReadOnly = true, Dock = DockStyle.Fill };
			var ok = new Button { Text = LicenseResource.ResourceManager.GetString("OKButtonText", LicenseResource.Culture), DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(details);
			Controls.Add(ok);
			Controls.Add(body);
			Controls.Add(header);
			AcceptButton = ok;
		}

		/// <summary>Gets the state the dialog shows (a beta is shown as a trial).</summary>
		public ActivationState State { get; private set; }

		/// <summary>Gets the header of the dialog.</summary>
		public string HeaderText { get; private set; }

		/// <summary>Gets the body of the dialog.</summary>
		public string BodyText { get; private set; }

		/// <summary>Gets the assembly details the dialog lists.</summary>
		public string DetailText { get; private set; }
	}
}

using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace C1.Util.Licensing
{
	/// <summary>
	/// The about box, which is also the trial's nag: the product, its version and the state of its licence.
	/// </summary>
	internal class AboutForm : Form
	{
		/// <summary>
		/// The constructor without the flag passes false for designTime.
		/// </summary>
		public AboutForm(Type type, LicenseInfo licInfo)
			: this(type, licInfo, false)
		{
		}

		public AboutForm(Type type, LicenseInfo licInfo, bool designTime)
		{
			C1AboutNameAttribute aboutName = (C1AboutNameAttribute)Attribute.GetCustomAttribute(type, typeof(C1AboutNameAttribute));
			// Without the attribute, the assembly's simple name stands for the product in the
			// title and the text.
			string product = aboutName != null ? aboutName.AboutName : type.Assembly.GetName().Name;
			Text = "About " + product;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MaximizeBox = MinimizeBox = false;
			ClientSize = new Size(420, 160);

			Label label = new Label { Dock = DockStyle.Fill, Padding = new Padding(12) };
			label.Text = product + Environment.NewLine + "Version " + type.Assembly.GetName().Version + Environment.NewLine + Environment.NewLine + GetStatusText(licInfo);
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(label);
			Controls.Add(ok);
			AcceptButton = ok;
		}

		/// <summary>
		/// What the box says about the licence.
		/// </summary>
		internal static string GetStatusText(LicenseInfo licInfo)
		{
			// No licence information leaves the status line empty.
			if (licInfo == null)
				return string.Empty;
			// A licence counts only when it is valid, present and not stopped; in every other case
			// the trial's days are shown.
			if (licInfo.IsValid && licInfo.License != null && !licInfo.GetStop)
				return "Licensed to " + licInfo.License.UserName + " " + licInfo.License.CompanyName;
			int left = licInfo.EvaluationDaysLeft;
			// Zero or negative days left read as expired.
			return left > 0
				? "This is an evaluation version: " + left + " day(s) of the trial are left."
				: "The evaluation period has expired. Please purchase a licence.";
		}
	}
}

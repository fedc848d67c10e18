using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Design.Client
{
    /// <summary>
    /// The about box the client shows for a control: the product name and version the server sent.
    /// </summary>
    internal class AboutForm : Form
    {
        public AboutForm(string productName, string version)
        {
            Text = "About " + productName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);

            var label = new Label { Dock = DockStyle.Fill, Padding = new Padding(12), Text = productName + Environment.NewLine + "Version " + version };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(label);
            Controls.Add(ok);
            AcceptButton = ok;
        }
    }
}

using System.Windows.Forms;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// Holds the optional <see cref="System.Windows.Forms.ErrorProvider"/> of an <see cref="ErrorInfo"/>.
	/// </summary>
	internal class ErrorProviderWrapper
	{
		public ErrorProvider ErrorProvider { get; set; }

		public bool Assigned
		{
			get { return ErrorProvider != null; }
		}

		public void SetError(Control control, string message)
		{
			ErrorProvider?.SetError(control, message);
		}
	}
}

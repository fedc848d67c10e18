using System;

namespace C1.Win.ExpressionEditor.UI
{
	/// <summary>
	/// A module that watches the events of the editor's text box while it lives.
	/// </summary>
	internal abstract class BaseIntelliModule : IDisposable
	{
		protected BaseIntelliModule(IExpressionTextEditor editor)
		{
			Editor = editor;
		}

		/// <summary>Gets the text box the module watches.</summary>
		public IExpressionTextEditor Editor { get; private set; }

		protected abstract void AttachEvents();

		protected abstract void DetachEvents();

		/// <summary>Stops watching the text box.</summary>
		public virtual void Dispose()
		{
			if (Editor != null)
			{
				DetachEvents();
				Editor = null;
			}
		}
	}
}

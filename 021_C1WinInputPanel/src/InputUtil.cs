using System.ComponentModel;

namespace C1.Win.InputPanel
{
	/// <summary>
	/// Helpers of the input panel.
	/// </summary>
	internal static class InputUtil
	{
		/// <summary>
		/// Gives the first name of the form id1, id2, ... that no component of the container holds.
		/// </summary>
		public static string CreateUniqueName(IContainer container, string id)
		{
			for (int i = 1; ; i++)
			{
				string name = id + i;
				bool used = false;
				foreach (IComponent component in container.Components)
				{
					if (component.Site != null && component.Site.Name == name)
					{
						used = true;
						break;
					}
				}
				if (!used)
					return name;
			}
		}
	}
}

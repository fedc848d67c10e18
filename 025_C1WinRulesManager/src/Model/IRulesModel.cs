using C1.Win.CoditionalFormatting;

namespace C1.Win.RulesManager.Model
{
	/// <summary>
	/// The rules of a rules manager and the view they format.
	/// </summary>
	internal interface IRulesModel
	{
		/// <summary>Gets the view the rules format; null when there is none.</summary>
		IFormattableView View { get; }

		/// <summary>Gets the rules.</summary>
		IRuleCollection Rules { get; }
	}
}

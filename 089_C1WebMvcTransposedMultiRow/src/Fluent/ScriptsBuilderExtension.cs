using C1.Web.Mvc.Fluent;

namespace C1.Web.Mvc.TransposedMultiRow.Fluent
{
	/// <summary>
	/// Extends the <see cref="ScriptsBuilder"/> class with
	/// methods for registering the TransposedMultiRow scripts.
	/// </summary>
	public static class ScriptsBuilderExtension
	{
		/// <summary>
		/// Registers the scripts of the TransposedMultiRow control.
		/// </summary>
		/// <param name="scriptsBuilder">The scripts builder.</param>
		/// <returns>The scripts builder.</returns>
		public static ScriptsBuilder TransposedMultiRow(this ScriptsBuilder scriptsBuilder)
		{
			// Adds every script owner type in this assembly. Calling this twice adds the same
			// types twice.
			scriptsBuilder.OwnerTypes.AddRange(TransposedMultiRowWebResourcesHelper.AllScriptOwnerTypes.Value);
			return scriptsBuilder;
		}
	}
}

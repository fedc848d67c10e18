using System.Reflection;
using C1.Win.Localization;

#pragma warning disable IDE0079
#pragma warning disable 1591
#pragma warning restore IDE0079

namespace C1.Win.FlexGrid.Design.Server
{
    /// <summary>
    /// The texts of the grid designer's smart tag; the getter's name is the resource key.
    /// </summary>
    internal static class DesignStrings
    {
        public static string ChooseDataSource
        {
            // GetCurrentMethod must be called in the getter itself, so the key follows the
            // property's name; moved into a helper it would name the helper, and renaming a
            // property changes its key.
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Choose Data Source"); }
        }
        public static string EnableAddingRows
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Enable Adding Rows"); }
        }
        public static string EnableDeletingRows
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Enable Deleting Rows"); }
        }
        public static string EnableEditing
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Enable Editing"); }
        }
        public static string EnableColumnReordering
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Enable Column Reordering"); }
        }
        public static string EnableColumnFiltering
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Enable Column Filtering"); }
        }
        public static string DisplayHiddenColumns
        {
            get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Display Hidden Columns"); }
        }
    }
}

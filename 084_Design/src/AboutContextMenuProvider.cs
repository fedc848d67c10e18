/*
 * Adds an About entry to the designer's context menu for the primary selected item, and keeps its
 * label in step with the selected type's name. Choosing it loads assemblies by name, resolves the
 * selected control's type, and invokes a static ShowAboutBox method found by reflection on a
 * licensing type.
 */
using Microsoft.VisualStudio.DesignTools.Extensibility;
using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction;
using System;
using System.Windows.Markup;
using System.Reflection;
using System.ComponentModel;

internal class AboutContextMenuProvider : PrimarySelectionContextMenuProvider
{
    public AboutContextMenuProvider()
    {
        var action = new MenuAction("About");
        action.Execute += ShowAboutBox;
        Items.Add(action);
        UpdateItemStatus += delegate (object s, MenuActionEventArgs e)
        {
            // UpdateItemStatus needs to update everytime to make it get current Control name as text dynamically.
            action.DisplayName = string.Format("About {0}...", e.Selection.PrimarySelection.ItemType.Name);
        };
    }

    /// <summary>
    /// Does nothing unless a primary selection exists.
    /// </summary>
    void ShowAboutBox(object sender, MenuActionEventArgs e)
    {
        if (e.Selection != null && e.Selection.PrimarySelection != null)
        {
            var assm = ProvideAttributeTableBase.GetC1ControlAssembly(GetType().Assembly);
            var assm40 = Assembly.Load("C1.WPF.4.5.2");

            var licenseInfo = assm40.GetType("C1.Util.Licensing.ProviderInfo");
            if (licenseInfo != null)
            {
                var licenseInfo40 = assm40.GetType("C1.Util.Licensing.LicenseInfo");

                // The method must take a Type and a LicenseInfo parameter; it stays null if either
                // licensing type is missing.
                var aboutMethod = licenseInfo40 == null ? null : licenseInfo.GetMethod(
                        "ShowAboutBox",
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic,
                        null,
                        new Type[] {
                    typeof(Type),
                    licenseInfo40.GetTypeInfo()
                        }
                        , null);
                var fullControlName = e.Selection.PrimarySelection.ItemType.FullName;

                var controlType = assm.GetType(fullControlName);

                // The type was not found in the first assembly, so its assembly name is worked out
                // from the type name instead.
                if (controlType == null)
                {
                    string asmName;
                    // C1FlexSheet lives in an assembly whose name differs from its namespace.
                    if (fullControlName.Equals("C1.WPF.FlexGrid.C1FlexSheet"))
                        asmName = "C1.WPF.FlexSheet";
                    else
                        asmName = fullControlName.Substring(0, fullControlName.LastIndexOf("."));

                    controlType = Assembly
                            .Load(asmName + ".4.5.2")
                            .GetType(fullControlName);
                }

                if (aboutMethod == null)
                    return;
                // The method is static, so there is no target; null is passed for the license
                // argument.
                aboutMethod.Invoke(null, new object[]
                    {
                controlType,
                null,
                    });
            }
        }
    }

}

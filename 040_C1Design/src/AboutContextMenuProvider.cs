 /*
  * Adds an "About" entry to the designer's context menu for the primary selection and shows an
  * about box through reflection when it is chosen. The constructor registers the action and keeps
  * its label in step with the selection. The handler loads assemblies by name, resolves the
  * selected control's runtime type, and calls a static ShowAboutBox method when one matches.
  */
 using System; 
 using System.ComponentModel; 
 using Microsoft.VisualStudio.DesignTools.Extensibility; 
 using Microsoft.VisualStudio.DesignTools.Extensibility.Interaction; 
 using Microsoft.VisualStudio.DesignTools.Extensibility.Metadata; 
 using System.Reflection; 
 
 
 namespace C1.Design 
 { 
 	class AboutContextMenuProvider : PrimarySelectionContextMenuProvider 
 	{ 
 
     	public AboutContextMenuProvider() 
     	{ 
         	MenuAction action = new MenuAction("About"); 
         	action.Execute += ShowAboutBox; 
         	this.Items.Add(action); 
         	// The label is rebuilt on each status update, so a selected type named Grid shows
         	// "About Grid...".
         	this.UpdateItemStatus += delegate(object sender, MenuActionEventArgs e) 
         	{ 
             	action.DisplayName = string.Format("About {0}...", e.Selection.PrimarySelection.ItemType.Name); 
         	}; 
     	} 
     	private void ShowAboutBox(object sender, MenuActionEventArgs e) 
     	{ 
 
         	if (e.Selection != null && e.Selection.PrimarySelection != null) 
         	{ 
 
                 Assembly assembly_DT = this.GetType().Assembly; 
                 Assembly assembly_C1 = ProvideAttributeTableBase.GetC1ControlAssembly(assembly_DT); 
                 // load C1.WPF dll dynamically 
                 var assembly = Assembly.Load("C1.WPF.4.5.2"); 
                 Type type = assembly.GetType("C1.Util.Licensing.ProviderInfo"); 
                 if (type != null) 
                 { 
                     Type type2 = assembly.GetType("C1.Util.Licensing.LicenseInfo"); 
                     // The lookup runs only when the second type exists, and it needs a (Type,
                     // that type) signature; otherwise method stays null.
                     MethodInfo method = type2 == null ? null : type.GetMethod("ShowAboutBox", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(Type), type2.GetTypeInfo() }, null); 
                     
                     string typeFullname = e.Selection.PrimarySelection.ItemType.FullName; 
                     Type argType = assembly_C1.GetType(typeFullname); 
                     // When the designer's control assembly lacks the type, the assembly name
                     // comes from the type's namespace ("A.B.C" gives "A.B") plus the same suffix,
                     // with one full name mapped to a fixed assembly.
                     if (argType == null) 
                     { 
                         string dllname; 
                         if (typeFullname.Equals("C1.WPF.FlexGrid.C1FlexSheet")) 
                         { 
                             dllname = "C1.WPF.FlexSheet"; 
                         } 
                         else 
                         { 
                             dllname = typeFullname.Substring(0, typeFullname.LastIndexOf(".")); 
                         } 
                         Assembly assembly_2 = Assembly.Load(dllname + ".4.5.2"); 
                         argType = assembly_2.GetType(typeFullname); 
                     } 
                     // The null-conditional call skips invocation when no method matched, and null
                     // is passed as the second argument.
                     method?.Invoke(null, new object[] { argType, null }); 
                 } 
         	} 
     	} 
 
 	} 
 
 }

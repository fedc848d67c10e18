/*
 * Reports whether the Visual Studio debugger for the designer's project is in any mode other than
 * design mode. It reaches EnvDTE entirely through reflection and the designer host's services.
 */
using System;
using System.ComponentModel.Design;
using System.Reflection;

namespace C1.Win.Design
{
    public static class DesignUtil
    {
        public static bool InDebugMode(IDesignerHost dh)
        {
            var tr = dh.GetService(typeof(ITypeResolutionService)) as ITypeResolutionService;
            // Any missing service, assembly or EnvDTE type gives false, so a host without EnvDTE
            // counts as not debugging.
            if (tr == null)
                return false;
            var an = new AssemblyName();
            an.Name = "EnvDTE";
            var asm = tr.GetAssembly(an, false);
            if (asm == null)
                return false;
            var tPI = asm.GetType("EnvDTE.ProjectItem", false, false);
            var tP = asm.GetType("EnvDTE.Project", false, false);
            var tDTE = asm.GetType("EnvDTE._DTE", false, false);
            var tDebugger = asm.GetType("EnvDTE.Debugger", false, false);
            var tMode = asm.GetType("EnvDTE.dbgDebugMode", false, false);
            if (tPI == null || tP == null || tDTE == null || tDebugger == null || tMode == null)
                return false;
            var oPI = dh.GetService(tPI);
            if (oPI == null)
                return false;
            // Walks from ProjectItem to ContainingProject, then DTE, Debugger and CurrentMode,
            // invoking each property getter by name.
            var oP = tPI.GetMethod("get_ContainingProject").Invoke(oPI, null);
            var oDTE = tP.GetMethod("get_DTE").Invoke(oP, null);
            var oDebugger = tDTE.GetMethod("get_Debugger").Invoke(oDTE, null);
            var oDebugMode = tDebugger.GetMethod("get_CurrentMode").Invoke(oDebugger, null);
            // Compares the enum member name because the enum type is known only at run time; run
            // and break modes both yield true.
            if (Enum.GetName(tMode, oDebugMode) == "dbgDesignMode")
                return false;
            return true;
        }
    }
}

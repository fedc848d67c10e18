// Stand-in for UIAutomationProvider (.NET Framework's UI Automation provider interfaces), which Mono
// lacks. It holds the interfaces the grid's UI Automation elements implement; Mono has no UI Automation
// core to hand them to, so ReturnRawElementProvider answers that no provider was handed on.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.Windows.Automation.Provider
{
	[Flags]
	public enum ProviderOptions
	{
		ClientSideProvider = 1,
		ServerSideProvider = 2,
		NonClientAreaProvider = 4,
		OverrideProvider = 8,
		ProviderOwnsSetFocus = 16,
		UseComThreading = 32
	}

	public enum NavigateDirection
	{
		Parent = 0,
		NextSibling = 1,
		PreviousSibling = 2,
		FirstChild = 3,
		LastChild = 4
	}

	public interface IRawElementProviderSimple
	{
		ProviderOptions ProviderOptions { get; }
		object GetPatternProvider(int patternId);
		object GetPropertyValue(int propertyId);
		IRawElementProviderSimple HostRawElementProvider { get; }
	}

	public interface IRawElementProviderFragment : IRawElementProviderSimple
	{
		IRawElementProviderFragment Navigate(NavigateDirection direction);
		int[] GetRuntimeId();
		System.Windows.Rect BoundingRectangle { get; }
		IRawElementProviderSimple[] GetEmbeddedFragmentRoots();
		void SetFocus();
		IRawElementProviderFragmentRoot FragmentRoot { get; }
	}

	public interface IRawElementProviderFragmentRoot : IRawElementProviderFragment
	{
		IRawElementProviderFragment ElementProviderFromPoint(double x, double y);
		IRawElementProviderFragment GetFocus();
	}

	public interface IInvokeProvider
	{
		void Invoke();
	}

	public static class AutomationInteropProvider
	{
		/// <summary>
		/// Hands a provider to the UI Automation core in answer to WM_GETOBJECT; with no core, the
		/// message gets the answer of an unhandled one.
		/// </summary>
		public static IntPtr ReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, IRawElementProviderSimple el)
		{
			return IntPtr.Zero;
		}
	}
}

/*
 * Declares the contract a container uses to drive a hosted component: placement and size, pin and
 * side settings, theme images, fonts and colours, lifecycle calls and message delivery. Parent,
 * Top, Left, Height, Width, Show, Hide, Invalidate and Dispose match members of Control, so a
 * Control-derived class can meet them with its inherited ones. Tag is int here rather than object
 * as on Control, so it needs its own member.
 */
using System.Drawing;
using System.Windows.Forms;
using QuaviLor.Dashboard.Components;

namespace QuaviLor.Dashboard
{
	/// <summary>
	/// What a ComponentContainer calls on a component it hosts. ComponentControl implements it,
	/// and the loader finds a component's class by this interface.
	/// </summary>
	public interface IComponentInterface
	{
		Control Parent { get; set; }
		int Top { get; set; }
		int Left { get; set; }
		int Height { get; set; }
		int Width { get; set; }
		int Tag { get; set; }
		int LastHeight { get; set; }
		bool Closed { get; set; }
		bool HasPrefs { get; set; }
		bool AllowPinning { set; }
		bool IsDesigning { set; }
		string PinLocation { set; }
		string ComponentTitle { get; set; }
		string ScreenSide { get; set; }
		string BrowserLocation { get; set; }
		InstalledFeature MyFeature { get; set; }

		/// <summary>
		/// The theme bitmaps and the separator flag are set-only, so the container can push them in
		/// but cannot read them back through this interface.
		/// </summary>
		Bitmap V2BmpComponentBackground { set; }
		Bitmap V2BmpComponentTitleBar { set; }
		Bitmap V2BmpMaximizeButton { set; }
		Bitmap V2BmpMaximizeButtonDown { set; }
		Bitmap V2BmpMaximizeButtonHighlight { set; }
		Bitmap V2BmpMinimizeButton { set; }
		Bitmap V2BmpMinimizeButtonDown { set; }
		Bitmap V2BmpMinimizeButtonHighlight { set; }
		Font ComponentFont { get; set; }
		Color ComponentTextColor { get; set; }
		Color ComponentTitleColor { get; set; }
		Color ComponentTextHighlight { get; set; }
		bool V2BDrawSeparatorLines { set; }

		void Show();
		void Hide();
		void Invalidate();
		void Dispose();
		void CreateComponentMenu();
		void InitializeControl();
		void ComponentInstalled();
		void CheckThemeElements();
		void ComponentMinimized();
		void ComponentMaximized();
		void ClosingComponent();
		void SwitchingSide();
		void SuspendComponent();
		void ResumeComponent();
		ComponentMessageResult ReceiveMessage(string ComponentClass, ComponentMessage Message);
	}
}

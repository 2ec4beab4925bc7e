using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.Components
{
	/// <summary>
	/// A message one component sends another through the container.
	/// </summary>
	public class ComponentMessage
	{
		public object Payload;
	}

	public enum ComponentMessageResult
	{
		Unsupported,
		NotSent,
		ReceivingComponentInvalid,
		Processed,
		UnknownFormat,
		NoPayload
	}

	/// <summary>
	/// What a component's title carries while it is dragged onto another component.
	/// </summary>
	[Serializable]
	public class ComponentDropItem
	{
		public int Tag;
		public string PinLocation;
		public ComponentDropItem(int Tag, string PinLocation)
		{
			this.Tag = Tag;
			this.PinLocation = PinLocation;
		}
	}

	public enum MovingDirectionEnum
	{
		None,
		Maximize,
		Minimize
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	/// <summary>
	/// The base of a component's preference windows: a small tool window placed where the
	/// component puts it.
	/// </summary>
	public class ComponentForm : Form
	{
		public ComponentForm()
		{
			this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			this.StartPosition = FormStartPosition.Manual;
			this.ShowInTaskbar = false;
		}

		public string Title
		{
			get { return this.Text; }
			set { this.Text = value; }
		}
	}
}

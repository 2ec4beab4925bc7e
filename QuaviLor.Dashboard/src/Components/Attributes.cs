using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;

namespace QuaviLor.Dashboard.Components.Attributes
{
	/// <summary>
	/// The height a component opens at when it is first loaded.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class InitialHeightAttribute : Attribute
	{
		public readonly int Value;
		public InitialHeightAttribute(int Height) { Value = Height; }
	}

	/// <summary>
	/// The title shown in the component's title bar.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ComponentTitleAttribute : Attribute
	{
		public readonly string Value;
		public ComponentTitleAttribute(string Title) { Value = Title; }
	}

	/// <summary>
	/// The component's icon: an .ico file gives an Icon, any other picture a Bitmap, loaded from
	/// the Images folder beside dashboard.exe. Format is ImageFormat.Bmp for a .bmp file, whose
	/// Fuchsia pixels are painted transparent.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class ComponentIconAttribute : Attribute
	{
		public readonly object Value;
		public readonly ImageFormat Format;
		public ComponentIconAttribute(string File)
		{
			string strPath = Path.Combine(Path.Combine(Application.StartupPath, "Images"), File);
			string strExtension = Path.GetExtension(File).ToLower();
			if (strExtension == ".ico")
			{
				Value = new Icon(strPath);
				Format = ImageFormat.Icon;
			}
			else
			{
				Bitmap bmpIcon = new Bitmap(strPath);
				Value = bmpIcon;
				Format = strExtension == ".bmp" ? ImageFormat.Bmp : bmpIcon.RawFormat;
			}
		}
	}

	/// <summary>
	/// The component has preferences: its menu gets "Preferences".
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class HasPrefsAttribute : Attribute
	{
	}

	/// <summary>
	/// The component can be suspended: its menu gets "Suspend this Component".
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class CanSuspendAttribute : Attribute
	{
	}

	/// <summary>
	/// A pinned component that cannot be unpinned.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class FixedLocationAttribute : Attribute
	{
	}

	/// <summary>
	/// The category a component is listed under when it is installed.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class InstallCategoryAttribute : Attribute
	{
		public readonly string Value;
		public InstallCategoryAttribute(string Category) { Value = Category; }
	}
}

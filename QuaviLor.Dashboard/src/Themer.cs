using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace QuaviLor.Dashboard.Themer
{
	/// <summary>
	/// Thrown when a theme's theme.xml, or one of the images it names, cannot be loaded.
	/// </summary>
	public class CannotLoadThemeException : ApplicationException
	{
		public CannotLoadThemeException(string Message, Exception Inner) : base(Message, Inner)
		{
		}
	}

	/// <summary>
	/// A theme read from Themes\&lt;name&gt;\theme.xml beside dashboard.exe, in the format that
	/// ThemeExceptionHandler.WriteXml writes, with the images it names. ComponentButtons holds
	/// six 13x13 images side by side: minimise, its highlight and pressed look, then maximise,
	/// its highlight and pressed look.
	/// </summary>
	public class ThemeClass
	{
		public Bitmap V2MainBackground;
		public Bitmap V2ComponentBackground;
		public Bitmap V2ComponentTitleBar;
		public Bitmap V2ComponentMinimizeButton;
		public Bitmap V2ComponentMinimizeButtonHighlight;
		public Bitmap V2ComponentMinimizeButtonDown;
		public Bitmap V2ComponentMaximizeButton;
		public Bitmap V2ComponentMaximizeButtonHighlight;
		public Bitmap V2ComponentMaximizeButtonDown;
		public string V2FontName = "Verdana";
		public Color V2FontColor = Color.White;
		public Color V2TitleColor = Color.White;
		public Color V2HighlightColor = Color.Black;
		public bool V2DrawSeparatorLines = false;

		public ThemeClass(string ThemeName, bool LoadV2Images)
		{
			string strFolder = Path.Combine(Path.Combine(Application.StartupPath, "Themes"), ThemeName);
			try
			{
				XmlDocument xdTheme = new XmlDocument();
				xdTheme.Load(Path.Combine(strFolder, "theme.xml"));
				XmlElement xeTheme = xdTheme.DocumentElement;

				XmlElement xeFont = xeTheme["ThemeFont"];
				V2FontName = xeFont.InnerText;
				V2FontColor = ReadColor(xeFont);
				V2TitleColor = ReadColor(xeTheme["TitleFont"]);
				V2HighlightColor = ReadColor(xeTheme["Highlight"]);
				V2DrawSeparatorLines = Convert.ToBoolean(xeTheme["DrawSeparatorLines"].InnerText);

				V2MainBackground = ReadImage(strFolder, xeTheme["Background"]);
				V2ComponentBackground = ReadImage(strFolder, xeTheme["ComponentBackground"]);
				V2ComponentTitleBar = ReadImage(strFolder, xeTheme["ComponentTitleBar"]);
				Bitmap bmpButtons = ReadImage(strFolder, xeTheme["ComponentButtons"]);
				V2ComponentMinimizeButton = ButtonImage(bmpButtons, 0);
				V2ComponentMinimizeButtonHighlight = ButtonImage(bmpButtons, 1);
				V2ComponentMinimizeButtonDown = ButtonImage(bmpButtons, 2);
				V2ComponentMaximizeButton = ButtonImage(bmpButtons, 3);
				V2ComponentMaximizeButtonHighlight = ButtonImage(bmpButtons, 4);
				V2ComponentMaximizeButtonDown = ButtonImage(bmpButtons, 5);
			}
			catch (Exception e)
			{
				throw new CannotLoadThemeException("The theme " + ThemeName + " cannot be loaded.", e);
			}
		}

		private static Color ReadColor(XmlElement xeColor)
		{
			return Color.FromArgb(Convert.ToInt32(xeColor.GetAttribute("red")), Convert.ToInt32(xeColor.GetAttribute("green")), Convert.ToInt32(xeColor.GetAttribute("blue")));
		}

		private static Bitmap ReadImage(string strFolder, XmlElement xeImage)
		{
			// Read through memory so the theme's files are not held open.
			return new Bitmap(new MemoryStream(File.ReadAllBytes(Path.Combine(strFolder, xeImage.InnerText))));
		}

		private static Bitmap ButtonImage(Bitmap bmpButtons, int nIndex)
		{
			return bmpButtons.Clone(new Rectangle(nIndex * 13, 0, 13, 13), bmpButtons.PixelFormat);
		}
	}
}

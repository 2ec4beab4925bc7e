using System;
using System.IO;
using System.Windows.Forms;
using QuaviLor.Dashboard.UI;

namespace QuaviLor.Dashboard
{
	public class Program
	{
		/// <summary>
		/// Starts the dashboard. Each argument is a component file (.dll or .dul) to install.
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			// The components write their preferences into these folders without creating them.
			foreach (Environment.SpecialFolder folder in new Environment.SpecialFolder[] { Environment.SpecialFolder.ApplicationData, Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolder.MyDocuments })
				Directory.CreateDirectory(Path.Combine(Path.Combine(Environment.GetFolderPath(folder), "Dashboard"), "ComponentPrefs"));

			// A first run has no Themes folder: the bundled theme is written out.
			try
			{
				new Themer.ThemeClass("V12", true);
			}
			catch (Themer.CannotLoadThemeException)
			{
				ThemeExceptionHandler.HandleThemeException();
			}

			string[] strInstallFiles = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
				strInstallFiles[i] = CopyToComponents(args[i]);

			Application.EnableVisualStyles();
			SplashScreen splash = new SplashScreen();
			splash.Show();
			splash.Refresh();
			Application.Run(new MainForm(splash, strInstallFiles));
		}

		/// <summary>
		/// Copies a component file into Downloaded Components unless it is there already, with the
		/// binary a .dul names, and gives its path there.
		/// </summary>
		public static string CopyToComponents(string strFile)
		{
			string strComponents = Path.Combine(Application.StartupPath, "Downloaded Components");
			Directory.CreateDirectory(strComponents);
			string strTarget = Path.Combine(strComponents, Path.GetFileName(strFile));
			if (Path.GetFullPath(strFile) == Path.GetFullPath(strTarget))
				return strTarget;
			File.Copy(strFile, strTarget, true);
			if (Path.GetExtension(strFile).ToLower() == ".dul")
			{
				string strBinary = new DulComponents().GetComponentBinary(strFile);
				if (strBinary != "")
					File.Copy(strBinary, Path.Combine(strComponents, Path.GetFileName(strBinary)), true);
			}
			return strTarget;
		}
	}
}

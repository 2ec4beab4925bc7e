using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using QuaviLor.Dashboard.PimsxmlCreator;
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

			Application.ThreadException += new ThreadExceptionEventHandler(ReportError);
			Application.EnableVisualStyles();
			SplashScreen splash = new SplashScreen();
			splash.Show();
			Application.DoEvents();
			Application.Run(new MainForm(splash, strInstallFiles));
		}

		/// <summary>
		/// An unhandled error in the window code: one from a component's code opens the component
		/// error window for that DLL; any other is sent to the bug submission service.
		/// </summary>
		public static void ReportError(object sender, ThreadExceptionEventArgs e)
		{
			ErrorHandler handler = new ErrorHandler();
			string strModule = "", strDLL = "";
			foreach (StackFrame frame in new StackTrace(e.Exception).GetFrames() ?? new StackFrame[0])
			{
				MethodBase method = frame.GetMethod();
				if (method == null || method.DeclaringType == null)
					continue;
				string strLocation = method.DeclaringType.Assembly.Location;
				// The innermost frame of the program's own code or a component's decides.
				if (strLocation != "" && handler.IsThisAProgramModule(strLocation, ref strModule))
				{
					if (handler.IsThisFromAComponent(strLocation, ref strDLL))
					{
						ShowComponentError(strDLL, e.Exception.ToString());
						return;
					}
					break;
				}
			}
			SubmissionForm myForm = new SubmissionForm();
			myForm.ExceptionSource = e.Exception.ToString();
			myForm.ShowDialog();
		}

		/// <summary>
		/// The component error window, with the support details from the component's .extra file.
		/// </summary>
		public static void ShowComponentError(string DLL, string ExceptionText)
		{
			string strExtra = Path.Combine(Path.Combine(Application.StartupPath, "Downloaded Components"), DLL + ".extra");
			ExtraPimsXml myComponentInfo = new ExtraPimsXml();
			if (File.Exists(strExtra))
				ExtraSerializer.Deserialize(ref myComponentInfo, strExtra);
			ComponentExceptionForm myForm = new ComponentExceptionForm();
			myForm.DLL = DLL;
			myForm.ExceptionText = ExceptionText;
			myForm.SupportEmail = myComponentInfo.SupportEmail;
			myForm.Website = myComponentInfo.SupportURL;
			myForm.ShowDialog();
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

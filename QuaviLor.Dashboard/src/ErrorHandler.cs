/*
 * Decides where a faulting assembly came from by turning its file-URI location into a Windows path
 * and matching its folder against known install locations. IsThisFromAComponent checks the user's
 * application-data folder, and also the "Downloaded Components" folder beside the executable,
 * where the file must also be listed in a saved pin group. IsThisAProgramModule checks the startup
 * folder. The ref name argument is written only when a match is found. A small exception type for
 * theme failures is declared as well.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace QuaviLor.Dashboard
{
	public class DashboardThemeException : ApplicationException
	{
		public DashboardThemeException()
		{
		}
		public DashboardThemeException(string Message): base(Message)
		{
		}
	}
		

	public class ErrorHandler
	{ 
		public ErrorHandler()
		{
			
		}
		public bool IsThisFromAComponent(string AssemblyLocation, ref string strDllName)
		{
			bool bFromComponent = false;
			string tempstring = AssemblyLocation.Replace("file:///","").Replace("file://","").Replace ("/","\\");

			string strAppDataPath = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData); 
			if (Path.GetDirectoryName(tempstring).IndexOf(strAppDataPath)!= -1)
			{
				bFromComponent = true;
				//get the name of the dll that caused the error
				string tempDir = Path.GetDirectoryName(tempstring);
				//remove obj/debug part
				tempDir = Path.GetDirectoryName(tempDir);
				string tempName = Path.GetFileName(tempDir);
				strDllName = tempName;
			}
			// This check runs even after the first one matched, and may overwrite strDllName with
			// the file name.
			if (Path.GetDirectoryName(tempstring).IndexOf(Path.Combine(Application.StartupPath, "Downloaded Components"))!= -1)
			{
				PrefsClass myPrefs = new PrefsClass();
				// Preferences are reloaded from storage on every call.
				PrefsSerializer.Deserialize(ref myPrefs);
				if ((myPrefs.igTopPin.FindComponent(Path.GetFileName(tempstring))!= -1)||(myPrefs.igBottomPin.FindComponent(Path.GetFileName(tempstring))!= -1)||( myPrefs.igNonePin.FindComponent(Path.GetFileName(tempstring))!= -1))
				{                
					bFromComponent = true;
					strDllName = Path.GetFileName (tempstring);

				}
			}



			return (bFromComponent);
		}
		public bool IsThisAProgramModule(string AssemblyLocation, ref string ModuleName)
		{
			bool bProgramModule = false;
			string tempstring = AssemblyLocation.Replace("file:///","").Replace("file://","").Replace ("/","\\");
			// IndexOf is a substring match, so files in any subfolder of the startup folder count
			// too.
			if(Path.GetDirectoryName(tempstring).IndexOf(Application.StartupPath)!= -1)
			{
				bProgramModule = true;
				ModuleName = Path.GetFileNameWithoutExtension (tempstring);
			}
			return(bProgramModule);
		}
	}
}

/*
 * Rebuilds a usable theme from bitmaps embedded in the assembly after a theme error. The eight
 * images and a generated theme.xml are written into Themes\V12 under the startup folder, and the
 * saved preferences are then switched to "V12". If any step of that sequence throws, the same
 * files are written into Themes\Default and "Default" is selected instead. The fallback has no
 * handler of its own, so its failures reach the caller.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Drawing;

namespace QuaviLor.Dashboard
{
	public class ThemeExceptionHandler
	{
		public static void HandleThemeException()
		{

            string strPath = Path.Combine(Path.Combine(Application.StartupPath, "Themes"), "V12");
            string strDefaultPath = Path.Combine(Path.Combine(Application.StartupPath, "Themes"), "Default");

			// This and the image loads below sit outside the try, so failures here skip the
			// Default fallback.
			if (!Directory.Exists (strPath))
			{
                Directory.CreateDirectory(strPath);
			}

			//== Export embedded resources as images
			Bitmap imgBackground = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.DefaultTheme.Background.bmp"));
			Bitmap imgComponentBackground = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.DefaultTheme.ComponentBackground.bmp"));
			Bitmap imgComponentButtons = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.DefaultTheme.ComponentButtons.bmp"));
			Bitmap imgForm = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.DefaultTheme.form.bmp"));
			Bitmap imgScrollButtons = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.DefaultTheme.scrollbuttons.bmp"));
			Bitmap imgStartButton = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.DefaultTheme.startbutton.bmp"));
			Bitmap imgSysButtons = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.DefaultTheme.SysButtons.bmp"));
			Bitmap imgTitleBackground = new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.DefaultTheme.TitleBG.bmp"));

			//== Write embedded resources to disk
			try
			{
				// Saved under the file names that the generated theme.xml refers to.
				imgBackground.Save(Path.Combine(strPath, "Background.bmp"));
				imgComponentBackground.Save(Path.Combine(strPath, "ComponentBackground.bmp"));
				imgComponentButtons.Save(Path.Combine(strPath, "ComponentButtons.bmp"));
				imgForm.Save(Path.Combine(strPath, "form.bmp"));
				imgScrollButtons.Save(Path.Combine(strPath, "scrollbuttons.bmp"));
				imgStartButton.Save(Path.Combine(strPath, "startbutton.bmp"));
				imgSysButtons.Save(Path.Combine(strPath, "SysButtons.bmp"));
				imgTitleBackground.Save(Path.Combine(strPath, "TitleBG.bmp"));

				// The XML is written only after the images, and the preferences are switched only
				// after that, so a failed write never selects a half-built theme.
				WriteXml (strPath + "\\theme.xml");
                
                //== Set the DashOptions variable strCurrentTheme to "V12"

                PrefsClass myPrefs = new PrefsClass ();
	            // Read-modify-write: only the current theme is changed, and every other saved
	            // setting is written back as loaded.
	            PrefsSerializer.Deserialize (ref myPrefs);
                myPrefs.pnPrefs.strCurrentTheme = "V12";                               
                PrefsSerializer.Serialize (ref myPrefs);                
			}
			catch (Exception)
			{
                

                // V12 may be left partly written; the fallback builds a separate folder rather
                // than reusing it.
                if (!Directory.Exists (strDefaultPath))
                {
                    Directory.CreateDirectory(strDefaultPath);
                }

                imgBackground.Save(Path.Combine(strDefaultPath, "Background.bmp"));
                imgComponentBackground.Save(Path.Combine(strDefaultPath, "ComponentBackground.bmp"));
                imgComponentButtons.Save(Path.Combine(strDefaultPath, "ComponentButtons.bmp"));
                imgForm.Save(Path.Combine(strDefaultPath, "form.bmp"));
                imgScrollButtons.Save(Path.Combine(strDefaultPath, "scrollbuttons.bmp"));
                imgStartButton.Save(Path.Combine(strDefaultPath, "startbutton.bmp"));
                imgSysButtons.Save(Path.Combine(strDefaultPath, "SysButtons.bmp"));
                imgTitleBackground.Save(Path.Combine(strDefaultPath, "TitleBG.bmp"));

                WriteXml(strDefaultPath + "\\theme.xml");

                //== Set the DashOptions variable strCurrentTheme to "Default"

                PrefsClass myPrefs = new PrefsClass();
                PrefsSerializer.Deserialize(ref myPrefs);
                myPrefs.pnPrefs.strCurrentTheme = "Default";
                // The preferences are saved last here as well, so "Default" is selected only after
                // its files exist.
                PrefsSerializer.Serialize(ref myPrefs);


			}
		}

		/// <summary>
		/// Writes a fixed theme description that maps each theme element to an image file name,
		/// plus fonts and colours.
		/// </summary>
		private static void WriteXml (string strFile)
		{
			// This constructor overwrites any existing file and writes UTF-8 by default, which
			// matches the declared encoding.
			StreamWriter sw = new StreamWriter (strFile);
			sw.WriteLine ("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
			sw.WriteLine ("<Theme Name=\"V1 1.2\" version=\"3.0\">");
			sw.WriteLine ("	<ThemeAbout>");
			sw.WriteLine ("		<Publisher>STOP Network Productions Ltd</Publisher>");
			sw.WriteLine ("		<Designer>Kestrel</Designer>");
			sw.WriteLine ("		<Website></Website>");
			sw.WriteLine ("		<Description>V1 Updated by RKL</Description>");
			sw.WriteLine ("	</ThemeAbout>");
			sw.WriteLine ("	<Background>Background.bmp</Background>");
			sw.WriteLine ("	<ComponentBackground>ComponentBackground.bmp</ComponentBackground>");
			sw.WriteLine ("	<ComponentTitleBar>TitleBG.bmp</ComponentTitleBar>");
			sw.WriteLine ("	<ComponentButtons>ComponentButtons.bmp</ComponentButtons>");
			sw.WriteLine ("	<Buttons>Buttons.bmp</Buttons>");
			sw.WriteLine ("	<ScrollButtons>scrollbuttons.bmp</ScrollButtons>");
			sw.WriteLine ("	<SysButtons>SysButtons.bmp</SysButtons>");
			sw.WriteLine ("	<BackgroundImage>bgimage.gif</BackgroundImage>");
			sw.WriteLine ("	<FormImage>form.bmp</FormImage>");
			sw.WriteLine ("	<ThemeFont size=\"7.5\" red=\"255\" green=\"255\" blue=\"255\">Verdana</ThemeFont>");
			sw.WriteLine ("	<TitleFont size=\"7.5\" red=\"255\" green=\"255\" blue=\"255\">Verdana</TitleFont>");
			sw.WriteLine ("	<Highlight red=\"0\" green=\"0\" blue=\"0\" />");
			sw.WriteLine ("	<Separator1 red=\"134\" green=\"160\" blue=\"215\" />");
			sw.WriteLine ("	<Separator2 red=\"134\" green=\"160\" blue=\"215\" />");
			sw.WriteLine ("	<DrawSeparatorLines>false</DrawSeparatorLines>");
			sw.WriteLine ("	<ControlHeight>24</ControlHeight>");
			sw.WriteLine ("	<StartButton>startbutton.bmp</StartButton>");
			sw.WriteLine ("</Theme>");

			// Closing flushes the buffered lines; without it the file could be left empty or cut
			// short.
			sw.Close ();
		}
	}
}

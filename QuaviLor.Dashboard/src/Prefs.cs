using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;

namespace QuaviLor.Dashboard
{
	/// <summary>
	/// The dashboard's preferences: the window's settings and the installed components of the
	/// three pin groups, each group in its on-screen order.
	/// </summary>
	[XmlRoot("DashboardPrefs")]
	public class PrefsClass
	{
		public PanelPrefs pnPrefs = new PanelPrefs();
		public InstalledGroup igTopPin = new InstalledGroup();
		public InstalledGroup igNonePin = new InstalledGroup();
		public InstalledGroup igBottomPin = new InstalledGroup();
	}

	public class PanelPrefs
	{
		/// <summary>
		/// The screen side the window sits at, "Right" or "Left".
		/// </summary>
		public string strSide = "Right";

		/// <summary>
		/// The program that components open links with.
		/// </summary>
		public string BrowserLocation = "";

		/// <summary>
		/// The folder name of the theme under Themes.
		/// </summary>
		public string strCurrentTheme = "V12";
	}

	public class InstalledGroup
	{
		[XmlElement("Feature")]
		public InstalledFeature[] ifFeature;

		/// <summary>
		/// The index of the component with this DLL name, or -1.
		/// </summary>
		public int FindComponent(string DLLName)
		{
			if (ifFeature == null)
				return -1;
			for (int i = 0; i < ifFeature.Length; i++)
				if (ifFeature[i].DLLName.ToLower() == DLLName.ToLower())
					return i;
			return -1;
		}

		public void AddFeature(InstalledFeature Feature)
		{
			ArrayList alFeatures = ifFeature == null ? new ArrayList() : new ArrayList(ifFeature);
			alFeatures.Add(Feature);
			ifFeature = (InstalledFeature[])alFeatures.ToArray(typeof(InstalledFeature));
		}

		public void RemoveFeature(string DLLName)
		{
			int nIndex = FindComponent(DLLName);
			if (nIndex != -1)
				RemoveFeature(nIndex);
		}

		public void RemoveFeature(int Index)
		{
			if (ifFeature == null || Index < 0 || Index >= ifFeature.Length)
				return;
			ArrayList alFeatures = new ArrayList(ifFeature);
			alFeatures.RemoveAt(Index);
			ifFeature = (InstalledFeature[])alFeatures.ToArray(typeof(InstalledFeature));
		}
	}

	/// <summary>
	/// One installed component: its file in Downloaded Components (.dll or .dul), whether it is
	/// minimised, its height and title.
	/// </summary>
	public class InstalledFeature
	{
		public string DLLName;
		public bool Minimized;
		public int Height;
		public string Title;

		public InstalledFeature()
		{
		}

		public InstalledFeature(string DLLName, bool Minimized, int Height, string Title)
		{
			this.DLLName = DLLName;
			this.Minimized = Minimized;
			this.Height = Height;
			this.Title = Title;
		}
	}

	/// <summary>
	/// Reads and writes the preferences in Dashboard\Prefs.xml under the roaming application data
	/// folder. A missing file reads as the defaults.
	/// </summary>
	public class PrefsSerializer
	{
		public static string PrefsFile
		{
			get { return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Dashboard"), "Prefs.xml"); }
		}

		// Components save from their animation timers' threads while the window reads on paint.
		static readonly object FileLock = new object();

		public static void Serialize(ref PrefsClass Prefs)
		{
			XmlSerializer xs = new XmlSerializer(typeof(PrefsClass));
			lock (FileLock)
			{
				StreamWriter sw = new StreamWriter(PrefsFile);
				xs.Serialize(sw, Prefs);
				sw.Close();
			}
		}

		public static void Deserialize(ref PrefsClass Prefs)
		{
			XmlSerializer xs = new XmlSerializer(typeof(PrefsClass));
			lock (FileLock)
			{
				if (!File.Exists(PrefsFile))
				{
					Prefs = new PrefsClass();
					return;
				}
				StreamReader sr = new StreamReader(PrefsFile);
				try
				{
					Prefs = (PrefsClass)xs.Deserialize(sr);
				}
				finally
				{
					sr.Close();
				}
			}
		}
	}
}

/*
 * Keeps the tile's single setting, a station code, as XML in
 * Dashboard\ComponentPrefs\GlobalWeather.xml under the user's application-data folder.
 * GlobalWeatherPrefs holds an InnerPrefs and passes it by ref to PrefsSerializer. Deserialize
 * replaces that field with a newly read object, so InnerPrefs references taken from Data before
 * the call no longer match the prefs.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

namespace QuaviLor.Dashboard.GlobalWeather
{
	public class GlobalWeatherPrefs
	{
		public InnerPrefs Data
		{
			get{return data;}
		}

		private InnerPrefs data = new InnerPrefs();
		
		public GlobalWeatherPrefs()
		{
			string path;
			path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + 
				"Dashboard\\ComponentPrefs\\GlobalWeather.xml";

			// A missing file is created with default values, a null Code, so a later Deserialize
			// has a file to read.
			if(!File.Exists(path))
				this.Serialize();
		}

		public void Serialize()
		{
			PrefsSerializer.Serialize(ref data);
		}

		public void Deserialize()
		{
			PrefsSerializer.Deserialize(ref data);
		}
	}
	
	[XmlRoot("GlobalWeatherPrefs")]
	public class InnerPrefs
	{
		[XmlElement("Code")]
		public string Code;
	}

	public class PrefsSerializer
	{
		public static void Serialize(ref InnerPrefs data)
		{
			string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + 
				"Dashboard\\ComponentPrefs\\GlobalWeather.xml";

			XmlSerializer ser = new XmlSerializer(typeof(InnerPrefs));
			// StreamWriter replaces any existing file, and the Dashboard\ComponentPrefs folder
			// must already exist for this to succeed.
			StreamWriter sw = new StreamWriter(path);
			ser.Serialize(sw, data);
			sw.Close();
		}

		public static void Deserialize(ref InnerPrefs data)
		{
			string path = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\" + 
				"Dashboard\\ComponentPrefs\\GlobalWeather.xml";
			
			XmlSerializer ser = new XmlSerializer(typeof(InnerPrefs));
			StreamReader sr = new StreamReader(path);
			XmlReaderSettings settings = new XmlReaderSettings();
			// With DTDs prohibited and no resolver, the reader rejects document type declarations
			// and fetches no external resources.
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			XmlReader xr = XmlReader.Create(sr, settings);
			try
			{
				// The finally block closes both readers even when parsing throws, and the
				// exception still reaches the caller.
				data = (InnerPrefs)ser.Deserialize(xr);
			}
			finally
			{
				xr.Close();
				sr.Close();
			}
		}
	}
}

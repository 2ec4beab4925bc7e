/*
 * Holds a component's support contacts, both empty unless the XML supplies them, and reads them
 * with XmlSerializer.
 */
using System.IO;
using System.Xml.Serialization;

namespace QuaviLor.Dashboard.PimsxmlCreator
{
	/// <summary>
	/// A component's support details, read from "&lt;dll&gt;.extra" in Downloaded Components:
	/// &lt;ExtraPimsXml&gt;&lt;SupportEmail&gt;...&lt;/SupportEmail&gt;&lt;SupportURL&gt;...&lt;/SupportURL&gt;&lt;/ExtraPimsXml&gt;
	/// </summary>
	public class ExtraPimsXml
	{
		public string SupportEmail = "";
		public string SupportURL = "";
	}

	public class ExtraSerializer
	{
		/// <summary>
		/// Extra is replaced only on success; the reader closes in finally, and a bad file's
		/// exception reaches the caller.
		/// </summary>
		public static void Deserialize(ref ExtraPimsXml Extra, string Path)
		{
			XmlSerializer xs = new XmlSerializer(typeof(ExtraPimsXml));
			StreamReader sr = new StreamReader(Path);
			try
			{
				Extra = (ExtraPimsXml)xs.Deserialize(sr);
			}
			finally
			{
				sr.Close();
			}
		}
	}
}

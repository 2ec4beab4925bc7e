using System.IO;
using System.Xml;

namespace QuaviLor.Dashboard
{
	/// <summary>
	/// A .dul file is a component package: a small XML file beside the component's binary that
	/// names it, &lt;DulComponent&gt;&lt;Binary&gt;Name.dll&lt;/Binary&gt;&lt;/DulComponent&gt;.
	/// </summary>
	public class DulComponents
	{
		/// <summary>
		/// The full path of the binary the package names, or "" when it names none or that file
		/// is not there.
		/// </summary>
		public string GetComponentBinary(string DulPath)
		{
			if (!File.Exists(DulPath))
				return "";
			XmlDocument xdDul = new XmlDocument();
			xdDul.Load(DulPath);
			XmlElement xeBinary = xdDul.DocumentElement["Binary"];
			if (xeBinary == null || xeBinary.InnerText.Trim() == "")
				return "";
			string strBinary = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(DulPath)), xeBinary.InnerText.Trim());
			return File.Exists(strBinary) ? strBinary : "";
		}
	}
}

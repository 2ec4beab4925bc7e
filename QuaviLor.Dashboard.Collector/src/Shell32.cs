using System.Drawing;

namespace QuaviLor.Classes
{
	public class Shell32
	{
		/// <summary>
		/// The large (32x32) icon associated with a file.
		/// </summary>
		public static Icon ExtractLargeIcon(string FilePath)
		{
			return Icon.ExtractAssociatedIcon(FilePath);
		}
	}
}

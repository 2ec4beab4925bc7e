using System.IO;
using System.Xml.Serialization;

namespace QuaviLor.Dashboard.NewsAggregator
{
	/// <summary>
	/// Deserializes an RSS Feed at a given path
	/// </summary>
	public class RSSFeedSerializer
	{
		/// <summary>
		/// Deserialize an RSS Feed to a RSSNewsFeed object
		/// </summary>
		/// <param name="theFeed">The object to deserialize into</param>
		/// <param name="strPath">The path to deserialize</param>
		public static void Deserialize(ref RSSNewsFeed theFeed, string strPath)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(RSSNewsFeed));
			StreamReader reader = new StreamReader(strPath);
			// The whole file is mapped onto RSSNewsFeed. Items with no <title> or <link> element
			// leave those fields null. The file is closed also when the read fails.
			try
			{
				theFeed = (RSSNewsFeed)xmlSerializer.Deserialize(reader);
			}
			finally
			{
				reader.Close();
			}
		}
	}
}

using System;
using System.Xml.Serialization;

namespace QuaviLor.Dashboard.NewsAggregator
{
	/// <summary>
	/// Represents an RSS Feed.
	/// </summary>
	[XmlRoot("rss")]
	public class RSSNewsFeed
	{
		/// <summary>
		/// Version of the RSS Feed
		/// </summary>
		[XmlAttribute("version")]
		public string strVersion;
		/// <summary>
		/// ChannelClass object for the RSS Feed (serialized from
		/// the <channel> element)
		/// </summary>
		[XmlElement("channel")]
		public ChannelClass ccChannel;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public RSSNewsFeed()
		{
		}
	}

	/// <summary>
	/// Describes the news items in an RSS Feed
	/// </summary>
	public class ChannelClass
	{
		/// <summary>
		/// Array of items contained in the Feed, serialized
		/// from the <item> elements
		/// </summary>
		[XmlElement("item")]
		public RSSItemClass[] niItem;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public ChannelClass()
		{
		}
	}

	/// <summary>
	/// Represents a single news item from an RSS Feed
	/// </summary>
	public class RSSItemClass
	{
		/// <summary>
		/// The title of the news item, serialized
		/// from the <title> element
		/// </summary>
		[XmlElement("title")]
		public string strTitle;

		/// <summary>
		/// The URL of the news item, serialized
		/// from the <link> element
		/// </summary>
		[XmlElement("link")]
		public string strLink;

		/// <summary>
		/// The description of the news item, serialized
		/// from the <description> element
		/// </summary>
		[XmlElement("description")]
		public string strDescription;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public RSSItemClass()
		{
		}
	}
}

using System;
using System.Xml.Serialization;
using System.Collections;
using System.IO;

namespace QuaviLor.Dashboard.NewsAggregator
{
	/// <summary>
	/// This class handles the saving and retrieving of Component-specific
	/// preferences to an XML file.  All Widget or App code should be based
	/// off of this format.
	/// </summary>
	[XmlRoot("NewsAggregatorPrefs")]
	public class NewsPrefs
	{
		/// <summary>
		/// This is an array of all the Feeds listed in the XML file,
		/// serialized from the <NewsFeed> elements
		/// </summary>
		[XmlElement("NewsFeed")]
		public NewsFeedClass[] NewsFeed;

		/// <summary>
		/// Public Interval for SLOW TIME ACCESS (on every Refresh)
		/// </summary>
		[XmlElement("Interval1")]
		public int Interval1 = 30000;

		/// <summary>
		/// Public Interval for NORMAL TIME ACCESS (on every Advance)
		/// </summary>
		[XmlElement("Interval2")]
		public int Interval = 300000;

		/// <summary>
		/// Function to add a new Feed to the NewsAggregator
		/// </summary>
		/// <param name="strName">The Name of the new Feed</param>
		/// <param name="strURL">The RDF URL of the new Feed</param>
		/// <param name="strType">The type of the new Feed</param>
		public void AddFeed(string strName, string strURL, string strType)
		{
			// Rebuilds the array with one more slot, so each add copies every existing feed; order
			// is kept and the new feed goes last.
			ArrayList alFeeds = new ArrayList();

			// A null NewsFeed (no <NewsFeed> elements yet) throws here and is treated as an empty
			// list.
			try
			{
				foreach(NewsFeedClass nfWalk in NewsFeed)
					alFeeds.Add(nfWalk);
			}
			catch(NullReferenceException)
			{
			}

			// The argument order differs from AddFeed's: the constructor takes name, type, then
			// location.
			alFeeds.Add(new NewsFeedClass(strName, strType, strURL));

			NewsFeed = new NewsFeedClass[alFeeds.Count];

			int i;
			for(i=0;i<alFeeds.Count;i++)
				NewsFeed[i] = (NewsFeedClass)alFeeds[i];
		}

		/// <summary>
		/// Function to remove a Feed from the NewsAggregator
		/// </summary>
		/// <param name="nIndex">The zero-based index of the feed to remove</param>
		public void RemoveFeed(int nIndex)
		{
			// An nIndex outside 0..Length-1 matches no element, so the array is rebuilt unchanged.
			ArrayList alFeeds = new ArrayList();

			// A null NewsFeed leaves an empty, non-null array after the rebuild.
			try
			{
				for(int i=0;i<NewsFeed.Length;i++)
					if(i != nIndex)
						alFeeds.Add(NewsFeed[i]);
			}
			catch(NullReferenceException)
			{
			}

			NewsFeed = new NewsFeedClass[alFeeds.Count];

			for(int i=0;i<alFeeds.Count;i++)
				NewsFeed[i] = (NewsFeedClass)alFeeds[i];
		}
	}

	/// <summary>
	/// Describes a new Feed
	/// </summary>
	public class NewsFeedClass
	{
		/// <summary>
		/// The Name of the Feed
		/// </summary>
		[XmlAttribute("name")]
		public string FeedName;

		/// <summary>
		/// The type of feed
		/// </summary>
		[XmlAttribute("type")]
		public string Type;

		/// <summary>
		/// The location of the Feed
		/// </summary>
		[XmlText]
		public string FeedLocation;

		/// <summary>
		/// Default Constructor (needed for XmlSerializer)
		/// </summary>
		public NewsFeedClass()
		{
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="strName">The name of this Feed</param>
		/// <param name="strType">The type of this Feed</param>
		/// <param name="strLocation">The URL location of the Feed</param>
		public NewsFeedClass(string strName, string strType, string strLocation)
		{
			FeedName = strName;
			FeedLocation = strLocation;
			Type = strType;
		}
	}

	/// <summary>
	/// The Serializer that works on a NewsPrefs object
	/// </summary>
	public class NewsPrefsSerializer
	{
		/// <summary>
		/// Serialize a NewsPrefs object, and write it to the appropriate XML file.
		/// </summary>
		/// <param name="pcPrefs">The object to serialize</param>
		public static void Serialize(ref NewsPrefs pcPrefs)
		{

			// All users share one file under the common application data folder; the
			// Dashboard\ComponentPrefs folder must already exist for the writer to open it.
			string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			strPath += "\\Dashboard\\ComponentPrefs\\NewsAggregator.xml";

			try
			{
				// Every "&" in a location is written to the file as the word AMPERSAND, and
				// Deserialize turns it back. A URL that really contains "AMPERSAND" comes back
				// with "&" in its place.
				for(int i=0;i<pcPrefs.NewsFeed.Length;i++)
					pcPrefs.NewsFeed[i].FeedLocation = pcPrefs.NewsFeed[i].FeedLocation.Replace("&", "AMPERSAND");
			}
			catch(NullReferenceException)
			{
				// XML file does not contain any <NewsFeed> elements yet, so disregard the NULL
			}

			XmlSerializer xmlSerializer = new XmlSerializer(typeof(NewsPrefs));
			StreamWriter writer = new StreamWriter(strPath);


			// The Interval field is written as <Interval2>, not <Interval>, because of its
			// XmlElement name.
			xmlSerializer.Serialize(writer, pcPrefs);
			writer.Close();

			try
			{
				// Restores the in-memory locations, so the caller's object still holds real "&"
				// characters after saving.
				for(int i=0;i<pcPrefs.NewsFeed.Length;i++)
					pcPrefs.NewsFeed[i].FeedLocation = pcPrefs.NewsFeed[i].FeedLocation.Replace("AMPERSAND", "&");
			}
			catch(NullReferenceException)
			{
			}
		}

		/// <summary>
		/// Deserialize an XML file into a NewsPrefs object.  If the
		/// file does not exist, create a new default one.
		/// </summary>
		/// <param name="pcPrefs">The object to deserialize into</param>
		public static void Deserialize(ref NewsPrefs pcPrefs)
		{
			string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			strPath += "\\Dashboard\\ComponentPrefs\\NewsAggregator.xml";

			// When no file exists, the values now in pcPrefs (the field defaults, 30000 and 300000
			// ms) are written first, so the read below always has a file.
			if(!File.Exists(strPath))
				Serialize(ref pcPrefs);

			XmlSerializer xmlSerializer = new XmlSerializer(typeof(NewsPrefs));
			StreamReader reader = new StreamReader(strPath);
			// Replaces the caller's reference with a fresh object. Anything set on the old one
			// that is not in the file is lost. The file is closed also when the read fails.
			try
			{
				pcPrefs = (NewsPrefs)xmlSerializer.Deserialize(reader);
			}
			finally
			{
				reader.Close();
			}

			try
			{
				for(int i=0;i<pcPrefs.NewsFeed.Length;i++)
					pcPrefs.NewsFeed[i].FeedLocation = pcPrefs.NewsFeed[i].FeedLocation.Replace("AMPERSAND", "&");
			}
			catch(NullReferenceException)
			{
				// XML file does not contain any NewsFeed elements yet, so disregard the NULL
			}
		}
	}
}

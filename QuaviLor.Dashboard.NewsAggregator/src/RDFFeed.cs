using System;
using System.Windows.Forms;
using System.Collections;
using System.Xml;

namespace QuaviLor.Dashboard.NewsAggregator
{
	/// <summary>
	/// A representation of an RDF Feed
	/// </summary>
	public class RDFNewsFeed
	{
		/// <summary>
		/// Array of RDFItemClasses
		/// </summary>
		public RDFItemClass[] Items;

		/// <summary>
		/// Default Constructor
		/// </summary>
		public RDFNewsFeed()
		{
		}

		/// <summary>
		/// Clear this object of all data members, allowing
		/// them to be garbage-collected
		/// </summary>
		public void Clear()
		{
			try
			{
				// A null Items throws here and is caught, so Clear works on an empty feed.
				for(int i=0;i<Items.Length;i++)
				{
					GC.ReRegisterForFinalize(Items[i]);
					Items[i] = null;
				}
			}
			catch(NullReferenceException)
			{
				// They were already null.  Do nothing.
			}

			// After Clear, Items is null, not an empty array; AddItem and callers must allow for
			// that.
			Items = null;
		}

		/// <summary>
		/// Add a new item to the RDFNewsFeed object.
		/// </summary>
		/// <param name="Title">Title of the news item</param>
		/// <param name="URL">URL of the news item</param>
		public void AddItem(string Title, string URL)
		{
			// Each add copies the whole array, so n items cost O(n squared) copies in total.
			RDFItemClass rdfcNew = new RDFItemClass();
			ArrayList rdfItem = new ArrayList();

			rdfcNew.Title = Title;
			rdfcNew.URL = URL;

			// The first add finds Items null and starts from an empty list.
			try
			{
				for(int i=0; i < Items.Length; i++)
					rdfItem.Add(Items[i]);
			}
			catch(NullReferenceException)
			{
			}

			rdfItem.Add(rdfcNew);

			Items = new RDFItemClass[rdfItem.Count];

			for(int i=0; i < rdfItem.Count; i++)
				Items[i] = (RDFItemClass)rdfItem[i];
		}
	}

	/// <summary>
	/// Describes an item from an RDF feed
	/// </summary>
	public class RDFItemClass
	{
		/// <summary>
		/// The title of this News Item
		/// </summary>
		public string Title;

		/// <summary>
		/// The URL of this News Item
		/// </summary>
		public string URL;

		/// <summary>
		/// Standard constructor
		/// </summary>
		public RDFItemClass()
		{
		}
	}

	/// <summary>
	/// Deserializes an RDFNewsFeed from a given feed
	/// </summary>
	public class RDFFeedSerializer
	{
		/// <summary>
		/// Create and populate an RDFNewsFeed object from a given feed
		/// </summary>
		/// <param name="thisNews">The object to be created</param>
		/// <param name="TempFilePath">The downloaded file path of the feed</param>
		public static void Deserialize(ref RDFNewsFeed thisNews, string TempFilePath)
		{
			string link = "";
			string title = "";

			// Clear runs first, so items from an earlier read are never mixed with this one.
			thisNews.Clear();

			XmlTextReader reader = new XmlTextReader(TempFilePath);
			// With no resolver, external DTDs and entities in the downloaded file are not fetched.
			reader.XmlResolver = null;

#region Deserializer
			while (reader.Read())
			{
					// Look for an <item> element
                if (reader.Name == "item" && reader.NodeType != XmlNodeType.EndElement)
                {
					// Once we find it, reset these variables...
                    link = "";
                    // Both are reset for each <item>, so an item missing either value never reuses
                    // the previous item's text.
                    title = "";

					// ... and continue reading...
                    while (reader.Read())
                    {
							// If we find a <title> element, store the value of it's
							// element data in the appropriate variable
                        if (reader.Name == "title" && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();// skip to node which holds text
                            title = reader.Value;
                        }

							// If we find a <link> element, store the value of it's
							// element data in the appropriate variable
                        if (reader.Name == "link" && reader.NodeType != XmlNodeType.EndElement)
                        {
                            reader.Read();// skip to node which holds text
                            link = reader.Value;
                        }

							/*
							 * If, after looking for <title>'s and <link>'s, we have
							 * found the data from a <title> and <link> element,
							 * add it to our news feed object.
							 */
                        if (link != "" && title != "")
                        {
                            // Only the first title/link pair inside an item is kept. An item that
                            // never has both keeps reading into later items until a pair is found.
                            thisNews.AddItem(title, link);
                            break;
						}
                    }
                }
			}
#endregion

			reader.Close();
		}
	}
}

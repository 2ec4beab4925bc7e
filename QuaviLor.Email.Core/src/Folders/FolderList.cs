/*
 * Keeps a list of folder names as a string array that XmlSerializer maps to repeated Folder
 * elements under a ProspectFolderList root. The list is loaded from
 * Prospect\Folders\FolderList.xml under the user's application-data directory. Adding and removing
 * copy the array into a StringCollection and build a new array, treating a null array as empty.
 */
using System;
using System.Collections.Specialized;
using System.Xml;
using System.Xml.Serialization;
using System.IO;

namespace QuaviLor.Email.Core.Folders
{
	[XmlRoot("ProspectFolderList")]
	[Serializable()]
	public class FolderList
	{
		[XmlElement("Folder")]
		public string[] Folder;

		public FolderList()
		{
		}
		public void AddNewFolder(string NewFolder)
		{
			StringCollection Folders = new StringCollection();
			try
			{
				for (int i = 0; i<Folder.Length; i++)
					Folders.Add(Folder[i]);

			}
			catch (NullReferenceException) 
			{
				//new list
			}
			// Duplicates are not checked, so adding an existing name gives a second entry.
			Folders.Add(NewFolder);
			Folder = new string[Folders.Count];
			for (int i = 0; i< Folders.Count; i++)
				Folder[i] = Folders[i];
		}

		public void RemoveFolder(string DeadFolder)
		{
			StringCollection Folders = new StringCollection();
			try
			{
				// String == compares by value, and every matching entry is dropped, so a name
				// added twice goes entirely.
				for (int i = 0; i<Folder.Length; i++)
					if (Folder[i] != DeadFolder)
						Folders.Add(Folder[i]);

			}
			catch (NullReferenceException) 
			{
				//new list
			}
			// A null list comes out as an empty array, not null.
			Folder = new string[Folders.Count];
			for (int i = 0; i< Folders.Count; i++)
				Folder[i] = Folders[i];
		}

		public bool FolderExists(string FolderName)
		{
			if (Folder == null)
				return false;

			for (int i = 0; i<Folder.Length; i++)
				if (Folder[i] == FolderName)
					return true;

			return false;
		}


	}

	public class FolderListSerializer
	{
		public FolderListSerializer()
		{

		}
		/// <summary>
		/// The caller's variable is replaced only if deserialization succeeds.
		/// </summary>
		public static void Deserialize(ref FolderList theList)
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)+"\\Prospect\\Folders\\FolderList.xml";
			XmlSerializer xs = new XmlSerializer(typeof(FolderList)); 
			// A missing file or malformed XML throws out of this method; the stream is closed
			// either way.
			StreamReader textReader = new StreamReader(path); 
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Prohibit;
			settings.XmlResolver = null;
			try
			{
				theList = (FolderList)xs.Deserialize(XmlReader.Create(textReader, settings));
			}
			finally
			{
				textReader.Close();
			}
		}

	}
}

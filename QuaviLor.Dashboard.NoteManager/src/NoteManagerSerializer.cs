using System;
using System.Xml.Serialization;
using System.IO;

namespace QuaviLor.Dashboard.NoteManager
{
	public class NoteManagerSerializer
	{
		/// <summary>
		/// Newlines are turned into a literal \n in a copy that is written; the notes in pcPrefs
		/// stay as they are.
		/// </summary>
		public static void Serialize ( ref NoteManagerPrefs pcPrefs )
		{
			// Get the MyDocuments folder
			string myDocFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

			// Add the root folder
			myDocFolder += @"\Dashboard\ComponentPrefs\NoteManager.xml";

			NoteManagerPrefs written = new NoteManagerPrefs();
			try
			{
				//convert new lines to \n
				written.Note = new string[pcPrefs.Note.Length];
				for (int i=0; i < pcPrefs.Note.Length; i++) written.Note[i] = pcPrefs.Note[i].Replace(Environment.NewLine, @"\n");
			}
			catch(NullReferenceException)
			{
			}

			// Create a XML serializer
			XmlSerializer xs = new XmlSerializer( typeof( NoteManagerPrefs ) );

			// create a file and save the object
			StreamWriter wr = new StreamWriter(myDocFolder);
			// With no notes, Note is null and no Note elements are written, so reading it back
			// gives a null Note.
			xs.Serialize(wr, written);
			wr.Close();
		}

		/// <summary>
		/// Replaces pcPrefs with a new object read from the file; a missing file throws
		/// FileNotFoundException, which InitializeNotes relies on.
		/// </summary>
		public static void Deserialize( ref NoteManagerPrefs pcPrefs )
		{
			// Get the MyDocuments folder
			string myDocFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments);

			// Add the root folder
			myDocFolder += @"\Dashboard\ComponentPrefs\NoteManager.xml";

			// Create a XML serializer
			XmlSerializer xs = new XmlSerializer( typeof( NoteManagerPrefs ) );

			// open the file and load the object, and close it also when the load fails
			StreamReader rd = new StreamReader(myDocFolder);
			try
			{
				pcPrefs = (NoteManagerPrefs)xs.Deserialize(rd);
			}
			finally
			{
				rd.Close();
			}

			// Reverses the \n encoding from Serialize. Any text that already held a literal \n
			// also comes back as a newline.
			try
			{
				//convert \n back to new lines
				for (int i=0; i < pcPrefs.Note.Length; i++) pcPrefs.Note[i] = pcPrefs.Note[i].Replace(@"\n", Environment.NewLine);
			}
			catch(NullReferenceException)
			{
			}
		}
	}
}

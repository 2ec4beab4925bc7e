/*
 * Saves a MailFolder to an XML file named after the folder under the user's application data
 * Prospect\Folders directory with XmlSerializer, and reads it back into the caller's reference.
 * AppointmentFolder only keeps the name it is given.
 */
using System;
using System.IO;
using System.Xml;

namespace QuaviLor.Email.Core.Folders
{
	public class MailFolderSerializer
	{
	
		public static void Serialize (ref MailFolder theFolder, string FolderName)
		{
			string strFullName = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData) + "\\Prospect\\Folders\\" + FolderName + ".xml";
			System.Xml.Serialization.XmlSerializer sl = new System.Xml.Serialization.XmlSerializer(typeof(MailFolder));
			// Overwrites any existing file of that name; if the Folders directory does not exist,
			// this throws before anything is written.
			StreamWriter sw = new StreamWriter(strFullName);
			try
			{
				sl.Serialize(sw, theFolder);
			}
			finally
			{
				sw.Close();
			}
		}
		public static void Deserialize(ref MailFolder theFolder, string FolderName)
		{
			string strFullName;
			strFullName = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData) + "\\Prospect\\Folders\\" + FolderName + ".xml";
			try
			{
				System.Xml.Serialization.XmlSerializer sl = new System.Xml.Serialization.XmlSerializer(typeof(MailFolder));
				StreamReader sr = new StreamReader(strFullName);
				try
				{
					// The caller's reference is replaced only when reading succeeds. On a missing
					// file or bad XML it keeps its old value, and Console.Read then waits for
					// input.
					theFolder = (MailFolder) sl.Deserialize(sr);
				}
				finally
				{
					sr.Close();
				}
			}
			catch (Exception ex)
			{
				Console.Write (ex.InnerException);
				Console.Read ();
			}
			
		}
	}
	/// <summary>
	/// Holds Appointment items for a Mailbox, used in Offline usage, and locally stored Appointments
	/// </summary>
	public class AppointmentFolder
	{
		private string strName = "";
		
		public AppointmentFolder (string FolderName)
		{
			strName = FolderName;
		}
	}
}

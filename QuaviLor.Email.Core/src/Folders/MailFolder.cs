using System;
using System.Xml.Serialization;

namespace QuaviLor.Email.Core.Folders
{
	/// <summary>
	/// The MailFolder class is used to store all Email Messages, for local messages, and offline messages.  This class is also used to manage
	/// the IMAP/POP3 folder interface.  It has support for serializing and deserializing to XML files, and nesting of folders.
	/// </summary>
	[XmlRoot("MailFolder")]
	public class MailFolder
	{
		/// <summary>
		/// The name of the MailFolder
		/// </summary>
		public string Name
		{
			// Name is read and written as an element by XmlSerializer, so it round-trips with the
			// folder.
			get {return strFolderName;}
			set {strFolderName = value;}
		}
		private string strFolderName = "";
		/// <summary>
		/// Collection of EmailMessages within the MailFolder
		/// </summary>
		[XmlElement("Message")]
		public EmailMessage[] Messages;

		/// <summary>
		/// Creates a new MailFolder
		/// </summary>
		public MailFolder ()
		{
			strFolderName="";
		}
		/// <summary>
		/// Creates a new MailFolder
		/// </summary>
		/// <param name="Name">The name of the MailFolder</param>
		public MailFolder(string Name)
		{
			strFolderName = Name;
		}
		/// <summary>
		/// Adds a new EmailMessage to the MailFolder
		/// </summary>
		/// <param name="NewMessage">EmailMessage to add</param>
		public void AddMailMessage (EmailMessage NewMessage)
		{
			System.Collections.ArrayList arTemp = new System.Collections.ArrayList ();
			try 
			{
				for (int i = 0; i <= (Messages.Length - 1); i ++) arTemp.Add (Messages[i]);
			} 
			catch (System.NullReferenceException e) {}
			// Duplicates are allowed. A null Messages array is treated as empty.
			arTemp.Add (NewMessage);
			Messages = new EmailMessage[arTemp.Count];
			for (int i = 0; i <= arTemp.Count-1; i++)  Messages[i] = (EmailMessage)arTemp[i];
		}
		/// <summary>
		/// Removes an EmailMessage from the MailFolder
		/// </summary>
		/// <param name="RemoveMessage">EmailMessage to remove</param>
		public void RemoveMailMessage (EmailMessage RemoveMessage)
		{
			try
			{
				for (int i = 0; i <= Messages.Length - 1; i++)
				{
					// Removal matches by reference, so a deserialized copy of a message never
					// matches the original instance.
					if (Messages[i] == RemoveMessage) {RemoveMailMessage(i); break;}
				}
			}
			catch (System.NullReferenceException e) {}
		}
		private void RemoveMailMessage (int Index)
		{
			System.Collections.ArrayList arTemp = new System.Collections.ArrayList ();
			try 
			{
				for (int i = 0; i <= Messages.Length-1; i++)
					if (i != Index) arTemp.Add (Messages[i]);
			}
			catch (System.NullReferenceException e) {}

			Messages = new EmailMessage[arTemp.Count];
			for (int i = 0; i <= arTemp.Count-1; i++)  Messages[i] = (EmailMessage) arTemp[i];
		}

	}

}

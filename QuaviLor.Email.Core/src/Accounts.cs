using System;
using System.Xml;
using System.Xml.Serialization; 

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for Accounts.
	/// </summary>


	[XmlRoot("ProspectAccounts") ]
	public class Accounts
	{
		/// <summary>
		/// Each account is written as its own repeated Account element directly under the root,
		/// with no wrapping array element.
		/// </summary>
		[XmlElement("Account") ]
		public AccountClass[] Account;
	}

	public class AccountClass
	{
		[XmlElement("Name") ]
		public string Name;

		[XmlElement("EmailAddress") ]
		public string EmailAddress;

		[XmlElement("POP3Server") ]
		public string POP3;

		[XmlElement("SMTPServer") ]
		public string SMTP;

		[XmlElement("POPUsername") ]
		public string POPUsername;

		[XmlElement("POPPassword") ]
		public string POPPassword;

		[XmlElement("SMTPUsername") ]
		public string SMTPUsername;

		[XmlElement("SMTPPassword") ]
		public string SMTPPassword;

		[XmlElement("POPPort") ]
		public string POPPort;

		[XmlElement("SMTPPort") ]
		public string SMTPPort;
		
	}

	/// <summary>
	/// Both methods use the same fixed path under My Documents. The Prospect folder is not created
	/// here, so it must already exist.
	/// </summary>
	public class AccountSerializer
	{
		// Serialize
		public static void Serialize(ref Accounts theAccounts)
		{
			string strPath;
			int i;

			// Get my documents folder
			strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

			// Add to path
			strPath += @"\Prospect\accounts.xml";

			// Because the XMLSerializer tends to break my email addresses, remove the @ and
			// replace it with AT SIGN
			try 
			{
				// A null account array or a null address throws here, which also ends the loop for
				// the accounts that follow it.
				for(i=0; i<theAccounts.Account.Length; i++)
					theAccounts.Account[i].EmailAddress = theAccounts.Account[i].EmailAddress.Replace("@", "ATSIGN");
			}
			catch(NullReferenceException ne)
			{ }

			
			XmlSerializer theSerializer = new XmlSerializer(typeof(Accounts));
			System.IO.StreamWriter theWriter = new System.IO.StreamWriter(strPath);
			// The file is written while the addresses still hold the placeholder, so what is on
			// disk never contains the @ character.
			theSerializer.Serialize(theWriter, theAccounts);
			theWriter.Close();



			// Remove the above done for serializing
			try 
			{
				// This restores the caller's objects, because the encoding above changed them in
				// place.
				for(int k=0; k<theAccounts.Account.Length; k++)
					theAccounts.Account[k].EmailAddress = theAccounts.Account[k].EmailAddress.Replace("ATSIGN", "@");
			}
			catch(NullReferenceException ne)
			{ }
		}

		// De-Serialize
		public static void Deserialize(ref Accounts theAccounts)
		{
			string strPath;

			// Get my documents folder
			strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);

			// Add to path
			strPath += @"\Prospect\accounts.xml";


			XmlSerializer theSerializer = new XmlSerializer(typeof(Accounts));
			System.IO.StreamReader theReader = new System.IO.StreamReader(strPath);

			// The caller's reference is replaced by a new object, which is why the parameter is
			// passed by ref. The file is closed also when the read fails.
			try
			{
				theAccounts = (Accounts)theSerializer.Deserialize(theReader);
			}
			finally
			{
				theReader.Close();
			}


			// Replace the ATSIGN with @ again
			try 
			{
				// An address that really contains the text "ATSIGN" also becomes @ here, so that
				// text does not survive a save and load.
				for(int g=0; g<theAccounts.Account.Length; g++)
					theAccounts.Account[g].EmailAddress = theAccounts.Account[g].EmailAddress.Replace("ATSIGN", "@");
			}
			catch(NullReferenceException ne)
			{ }

		}
	}
}

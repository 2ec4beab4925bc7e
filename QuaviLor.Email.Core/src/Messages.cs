/*
 * Models an email message whose To, From, Cc, Bcc, subject, body, headers and attachment names are
 * stored encoded: Mangle replaces &, @, < and > with the words AMPERSAND, ATSYMBOL, LESSTHAN and
 * GREATERTHAN, and Unmangle reverses this on each read. XmlSerializer skips the array properties
 * marked XmlIgnore and instead reads the Xml* properties, which copy the raw encoded arrays into
 * BodyClass objects, while the string recipient and subject properties pass through their decoding
 * getters and encoding setters. Lists splits and extends recipient strings separated by commas or
 * semicolons. AddAttachmentOutgoing copies a file into Prospect\Attachments and records only its
 * name.
 */
using System;
using System.Collections;
using QuaviLor.Core;
using System.Xml.Serialization;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for Messages.
	/// </summary>

	public enum MsgPriority
	{
		High,
		Low,
		Normal
	}

	public enum RecipientType
	{
		To,
		Cc,
		Bcc
	}

	[Serializable]
	public class EmailMessage 
	{
		// Is the message read?
		private bool bMessageRead;

		// Is the message sent?
		private bool bMessageSent;

		// Message Sent and Received Times
		private DateTime dtTimeSent = new DateTime();
		private DateTime dtTimeReceived = new DateTime();

		// Message's Recipients
		private string strMessageTo;
		/// <summary>
		/// These hold the Mangle form; Tag is the only text field stored as given.
		/// </summary>
		private string strMessageFrom;
		private string strMessageCc;
		private string strMessageBcc;
		private string strMessageSubject;
		private string strMessageTag;

		// The body of the message
		private string[] strMessageLines;

		// Message Headers
		private string[] strMessageHeaders;

		// Message's priority
		private MsgPriority MessagePriority = MsgPriority.Normal;

		// Attachment's Filenames
		private string[] strAttachments;

		// For XMLSerializer compatibility (Important)

		[XmlElement("Body")]
		public BodyClass XmlMessageBody
		{
			// Copies the stored lines without decoding, so the XML keeps words such as ATSYMBOL. A
			// null line array gives an empty BodyClass.
			get
			{
				try 
				{
					BodyClass newBody = new BodyClass();
					newBody.XmlMessageLine = new string[strMessageLines.Length];

					for(int i=0; i<strMessageLines.Length; i++)
						newBody.XmlMessageLine[i] = strMessageLines[i];

					return newBody;
				}
				catch(NullReferenceException ne)
				{
					return new BodyClass();
				}
			}
			// Stores the lines as given, matching the getter, so a load restores the encoded form.
			// A null value or null XmlMessageLine leaves the stored lines unchanged.
			set
			{
				try 
				{
					strMessageLines = new string[value.XmlMessageLine.Length];

					for(int i=0; i<value.XmlMessageLine.Length; i++)
						strMessageLines[i] = value.XmlMessageLine[i];
				}
				catch(NullReferenceException je)
				{
				}
			}

		}


		/// <summary>
		/// Same copy scheme as XmlMessageBody, for the header lines.
		/// </summary>
		[XmlElement("Headers")]
		public BodyClass XmlMessageHeaders
		{
			get
			{
				try 
				{
					BodyClass newBody = new BodyClass();
					newBody.XmlMessageLine = new string[strMessageHeaders.Length];

					for(int i=0; i<strMessageHeaders.Length; i++)
						newBody.XmlMessageLine[i] = strMessageHeaders[i];

					return newBody;
				}
				catch(NullReferenceException ne)
				{
					return new BodyClass();
				}
			}
			set
			{
				try 
				{
					strMessageHeaders = new string[value.XmlMessageLine.Length];

					for(int i=0; i<value.XmlMessageLine.Length; i++)
						strMessageHeaders[i] = value.XmlMessageLine[i];
				}
				catch(NullReferenceException je)
				{
				}
			}

		}


		/// <summary>
		/// Same copy scheme as XmlMessageBody, for the attachment names.
		/// </summary>
		[XmlElement("Attachments")]
		public BodyClass XmlAttachments
		{
			get
			{

				try 
				{
					BodyClass newBody = new BodyClass();
					newBody.XmlMessageLine = new string[strAttachments.Length];

					for(int i=0; i<strAttachments.Length; i++)
						newBody.XmlMessageLine[i] = strAttachments[i];

					return newBody;
				}
				catch(NullReferenceException ne)
				{
					return new BodyClass();
				}

			}

			set
			{
				try 
				{
					strAttachments = new string[value.XmlMessageLine.Length];

					for(int i=0; i<value.XmlMessageLine.Length; i++)
						strAttachments[i] = value.XmlMessageLine[i];
				}
				catch(NullReferenceException je)
				{
				}

			}
		}
			



		[XmlIgnore]
		public string[] Body
		{
			get
			{
				// This decodes a copy of the stored array, so the stored lines stay encoded.
				return Unmangle(strMessageLines);
			}

			set
			{
				// A copy of the caller's array is encoded and stored, so the caller's array is
				// left as it was.
				strMessageLines = Mangle(value);
			}
		}

		[XmlIgnore]
		public string[] Headers
		{
			get
			{
				return Unmangle(strMessageHeaders);
			}

			set
			{
				strMessageHeaders = Mangle(value);
			}
		}

		[XmlIgnore]
		public string[] Attachments
		{
			get
			{
				return Unmangle(strAttachments);
			}

			set
			{
				strAttachments = Mangle(value);
			}
		}

		public DateTime TimeReceived
		{
			get
			{
				return dtTimeReceived;
			}

			set
			{
				dtTimeReceived = value;
			}
		}

		public DateTime TimeSent
		{
			get
			{
				return dtTimeSent;
			}

			set
			{
				dtTimeSent = value;
			}
		}

		public bool Read
		{
			get
			{
				return bMessageRead;
			}

			set
			{
				bMessageRead = value;
				return;
			}
		}

		public bool Sent
		{
			get
			{
				return bMessageSent;
			}

			set
			{
				bMessageSent = value;
				return;
			}
		}

		/// <summary>
		/// The whole comma-separated To string; XmlSerializer writes it decoded, and the setter
		/// encodes it again on load.
		/// </summary>
		public string ToList
		{
			get
			{
				return Unmangle(strMessageTo);
			}

			set
			{
				strMessageTo = Mangle(value);
				return;
			}

		}

		public string From
		{
			get
			{
				return Unmangle(strMessageFrom);
			}

			set
			{
				strMessageFrom = Mangle(value);
				return;
			}

		}

		public string CcList
		{
			get
			{
				return Unmangle(strMessageCc);
			}

			set
			{
				strMessageCc = Mangle(value);
				return;
			}
		}

		public string Subject
		{
			get
			{
				return Unmangle(strMessageSubject);
			}
			set
			{
				strMessageSubject = Mangle(value);
				return;
			}
		}

		/// <summary>
		/// Stored and returned without encoding.
		/// </summary>
		public string Tag
		{
			get
			{
				return strMessageTag;
			}

			set
			{
				strMessageTag = value;
				return;
			}
		}

		public string BccList
		{
			get
			{
				return Unmangle(strMessageBcc);
			}
			set
			{
				strMessageBcc = Mangle(value);
				return;
			}

		}


		// As an array of strings
		[XmlIgnore]
		public string[] To
		{
			get
			{
				// Decodes first, so the split happens on the original separators.
				return Lists.ParseRecipientList(Unmangle(strMessageTo));
			}

			// Joins the encoded entries with commas: "a@x" and "b@y" become
			// "aATSYMBOLx,bATSYMBOLy". An empty array stores "".
			set
			{
				strMessageTo = "";

				for(int i=0; i<value.Length; i++)
				{
					if( i==0 )
						strMessageTo += Mangle(value[i]);
					else
						strMessageTo = strMessageTo + ',' + Mangle(value[i]);
				}
			}
		}

		[XmlIgnore]
		public string[] Cc
		{
			get
			{
				return Lists.ParseRecipientList(Unmangle(strMessageCc));
			}

			set
			{
				strMessageCc = "";

				for(int i=0; i<value.Length; i++)
				{
					if( i==0 )
						strMessageCc += Mangle(value[i]);
					else
						strMessageCc = strMessageCc + ',' + Mangle(value[i]);
				}
			}

		}

		[XmlIgnore]
		public string[] Bcc
		{
			get
			{
				return Lists.ParseRecipientList(Unmangle(strMessageBcc));
			}
			
			set
			{
				strMessageBcc = "";

				for(int i=0; i<value.Length; i++)
				{
					if( i==0 )
						strMessageBcc += Mangle(value[i]);
					else
						strMessageBcc = strMessageBcc + ',' + Mangle(value[i]);
				}


			}


		}


		/// <summary>
		/// Starts as Normal.
		/// </summary>
		public MsgPriority Priority
		{
			get
			{
				return MessagePriority;
			}
			
			set
			{
				MessagePriority = value;
			}

		}

		public EmailMessage()
		{
			
		}

		/// <summary>
		/// Passes the still-encoded list, so old entries come back encoded and the new address raw.
		/// The setter encodes all of them again, which leaves encoded entries unchanged because the
		/// replacement words contain none of the four characters.
		/// </summary>
		public void AddRecipient(RecipientType Type, string Address)
		{
			if(Type == RecipientType.To)
				To = Lists.AddToRecipientList(strMessageTo, Address);

			else if(Type == RecipientType.Cc)
				Cc = Lists.AddToRecipientList(strMessageCc, Address);

			else if(Type == RecipientType.Bcc)
				Bcc = Lists.AddToRecipientList(strMessageBcc, Address);
		}

		/// <summary>
		/// The name is stored without a folder, and the copy overwrites only when no free numbered
		/// name is found. For example, if report.txt and report[1].txt already exist, the file is
		/// copied as report[2].txt.
		/// </summary>
		public void AddAttachmentOutgoing(string OriginalLocation)
		{
			string strPath;
			string strName = URI.GetFileName(OriginalLocation);
			
			strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			strPath += @"\Prospect\Attachments\";

			// A name that an attachment saved before already has gets a number, as
			// "report[1].txt", so that attachment is not overwritten. The Attachments folder must
			// already exist.
			for(int n=1; System.IO.File.Exists(strPath + strName); n++)
				strName = System.IO.Path.GetFileNameWithoutExtension(URI.GetFileName(OriginalLocation)) + "[" + n + "]" + System.IO.Path.GetExtension(URI.GetFileName(OriginalLocation));
			System.IO.File.Copy(OriginalLocation, strPath + strName, true);

			// Only the file name goes into the attachment list.
			AddAttachmentIncoming(strName);
		}
		
		/// <summary>
		/// Appends the name as given, without encoding, and allows duplicates. A null list becomes
		/// a one-element array.
		/// </summary>
		public void AddAttachmentIncoming(string Filename)
		{
			ArrayList AL = new ArrayList();

			try
			{
				for(int i=0; i<strAttachments.Length; i++)
				{
					AL.Add(strAttachments[i]);
				}
			}
			catch(NullReferenceException ne)
			{}

			AL.Add(Filename);

			strAttachments = new string[AL.Count];

			for(int i=0; i<AL.Count; i++)
			{
				strAttachments[i] = AL[i].ToString();
			}
		}

		/// <summary>
		/// Drops every entry equal to Filename, compared with the stored form, which is encoded for
		/// names set through Attachments. A null list becomes an empty array.
		/// </summary>
		public void RemoveAttachment(string Filename)
		{
			ArrayList AL = new ArrayList();

			try
			{
				for(int i=0; i<strAttachments.Length; i++)
				{
					if(strAttachments[i]!=Filename)
						AL.Add(strAttachments[i]);
				}
			}

			catch(System.NullReferenceException ne)
			{ }
			

			strAttachments = new string[AL.Count];

			for(int i=0; i<AL.Count; i++)
			{
				strAttachments[i] = AL[i].ToString();
			}
		}

		/// <summary>
		/// Null passes through as null.
		/// </summary>
		private string Unmangle(string Mangled)
		{
			string retVal;
			retVal = Mangled;
			if (retVal == null) return null;

			retVal = retVal.Replace("AMPERSAND", "&");
			retVal = retVal.Replace("LESSTHAN", "<");
			retVal = retVal.Replace("GREATERTHAN", ">");
			retVal = retVal.Replace("ATSYMBOL", "@");

			return retVal;
		}
		
		/// <summary>
		/// Works on a clone so the stored array stays encoded; a null array is returned as null.
		/// </summary>
		private string[] Unmangle(string[] Mangled)
		{
			string[] retVal;
			retVal = Mangled;

			try 
			{
				retVal = (string[])Mangled.Clone();
				for(int i=0; i<retVal.Length; i++)
				{
					retVal[i] = retVal[i].Replace("AMPERSAND", "&");
					retVal[i] = retVal[i].Replace("LESSTHAN", "<");
					retVal[i] = retVal[i].Replace("GREATERTHAN", ">");
					retVal[i] = retVal[i].Replace("ATSYMBOL", "@");
				}
			}
			catch(System.NullReferenceException ne)
			{}

			return retVal;
		}

		/// <summary>
		/// For example, "a&lt;b@c" becomes "aLESSTHANbATSYMBOLc".
		/// </summary>
		private string Mangle(string Unmangled)
		{
			string retVal;
			retVal = Unmangled;

			retVal = retVal.Replace("&", "AMPERSAND");
			retVal = retVal.Replace("@", "ATSYMBOL");
			retVal = retVal.Replace("<", "LESSTHAN");
			retVal = retVal.Replace(">", "GREATERTHAN");
			

			return retVal;
		}

		/// <summary>
		/// Clones the array before encoding, so the caller's array is not changed; a null array is
		/// returned as null.
		/// </summary>
		private string[] Mangle(string[] Unmangled)
		{
			string[] retVal;
			retVal = Unmangled;
			
			try
			{
				retVal = (string[])Unmangled.Clone();
				for(int i=0; i<retVal.Length; i++)
				{
					retVal[i] = retVal[i].Replace("&", "AMPERSAND");
					retVal[i] = retVal[i].Replace("@", "ATSYMBOL");
					retVal[i] = retVal[i].Replace("<", "LESSTHAN");
					retVal[i] = retVal[i].Replace(">", "GREATERTHAN");
				}
			}
			catch(NullReferenceException ne)
			{}

			return retVal;
		}


	}

	public sealed class Lists
	{
		/// <summary>
		/// Splits on both ',' and ';' without trimming. Empty fields between separators are kept,
		/// and only a trailing empty field is dropped. For example, "a,b;;c," gives "a", "b", "",
		/// "c", and "a, b" gives "a" and " b". Null gives an empty array.
		/// </summary>
		public static string[] ParseRecipientList(string List)
		{
			int i = 0;
			string fieldText; // The string of each field
			string[] retVal;
			System.Collections.ArrayList AL = new ArrayList();

			// Detect if there are any commas in the string
			try
			{
				fieldText = "";

				for(int j=0; j<List.Length; j++)
				{
					// If we've found a comma.. put this text in the editfield and create a new field
					if((List[j] == ',') | (List[j] == ';')) 
					{					
						AL.Add(fieldText);
						fieldText = "";
						i = i + 1;
					}

					// If we've found text... Add it 
					else
						fieldText = fieldText + List[j];
				}

				if(fieldText != "")
					AL.Add(fieldText);
			}
			catch(NullReferenceException ne)
			{
				return new string[0];
			}


			// Add the string to the Emails list
			retVal = new string[AL.Count];

			for(int k=0; k<AL.Count; k++)
				retVal[k] = AL[k].ToString();

			return(retVal);
		}

		/// <summary>
		/// Parses the list, then appends Address as given, with no duplicate check.
		/// </summary>
		public static string[] AddToRecipientList(string List, string Address)
		{
			string[] OldList = ParseRecipientList(List);
			System.Collections.ArrayList AL = new ArrayList();

			foreach(string Addresses in OldList)
				AL.Add(Addresses);

			AL.Add(Address);

			OldList = new string[AL.Count];
			
			int i;
			for(i=0; i<AL.Count; i++)
				OldList[i] = AL[i].ToString();

			return OldList;
		}
	}
}

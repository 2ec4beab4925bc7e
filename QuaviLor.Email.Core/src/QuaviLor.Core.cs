/*
 * Classifies attachment file names by extension and saves and loads EmailMessage objects as XML,
 * binary or plain internet-message text. It also swaps the characters &, @, < and > for fixed
 * words and back. CheckAttachment maps a name to an AttachmentType, with a default result when no
 * listed extension matches. Each serializer method pairs with a reader of the same format, and
 * every reader assigns the ref argument only after it has read the whole file. The classes keep no
 * state between calls, so they can be used in any order.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Cryptography;
namespace QuaviLor.Email.Core {
	/// <summary>
	/// Checks attachment file names against a list of unsafe extensions.
	/// </summary>
	public class AttachmentCheck {
		/// <summary>
		/// Only the last extension is checked, so "notes.txt.exe" gives ".exe" and is reported as
		/// an Application, while "notes.exe.txt" is reported as safe.
		/// </summary>
		public static AttachmentType CheckAttachment(string strRealFile) {
			// This default is returned for any extension not listed, including "" for a name with
			// no extension. Its empty Extension lets callers tell it apart from a match.
			AttachmentType checkedFile = new AttachmentType("", "Safe Attachment");

			// GetExtension returns the dot and the last extension, such as ".vbs" for "run.vbs".
			// It returns "" when there is none, which falls through to the default.
			string strExtension = Path.GetExtension(strRealFile);
			// Matching ignores case, so ".EXE" and ".Exe" are reported as risky too.
			switch (strExtension == null ? null : strExtension.ToLowerInvariant())
			{
				// The returned Extension is the lowercase case label, not the file's own casing,
				// so "SETUP.MSI" yields ".msi".
				case ".ade":	checkedFile = new AttachmentType(".ade", "Microsoft Access project extension");									break;
				case ".adp":	checkedFile = new AttachmentType(".adp", "Microsoft Access project");													break;
				case ".bas":	checkedFile = new AttachmentType(".bas", "Microsoft Visual Basic class module");										break;
				case ".bat":	checkedFile = new AttachmentType(".bat", "Batch file");																	break;
				case ".chm":	checkedFile = new AttachmentType(".chm", "Compiled HTML Help File");													break;
				case ".cmd":	checkedFile = new AttachmentType(".cmd", "Microsoft Windows NT Command script");										break;
				case ".com":	checkedFile = new AttachmentType(".com", "Microsoft MS-DOS Program");													break;
				case ".cpl":	checkedFile = new AttachmentType(".cpl", "Control Panel extension");													break;
				case ".crt":	checkedFile = new AttachmentType(".crt", "Security certificate");														break;
				case ".exe":	checkedFile = new AttachmentType(".exe", "Application");																break;
				case ".hlp":	checkedFile = new AttachmentType(".hlp", "Help File");																	break;
				case ".hta":	checkedFile = new AttachmentType(".hta", "HTML Application");															break;
				case ".inf":	checkedFile = new AttachmentType(".inf", "Setup information file");														break;
				case ".ins":	checkedFile = new AttachmentType(".ins", "Internet Naming Service");													break;
				case ".isp":	checkedFile = new AttachmentType(".isp", "Internet Communication Settings");											break;
				case ".js":		checkedFile = new AttachmentType(".js", "JScript or Javascript file");													break;
				case ".jse":	checkedFile = new AttachmentType(".jse", "JScript encoded script file");												break;
				case ".lnk":	checkedFile = new AttachmentType(".lnk", "Executable shortcut");														break;
				case ".mdb":	checkedFile = new AttachmentType(".mdb", "Microsoft Access program");													break;
				case ".mde":	checkedFile = new AttachmentType(".mde", "Microsoft Access MDE database");												break;
				case ".msc":	checkedFile = new AttachmentType(".msc", "Microsoft Common Console document");											break;
				case ".msi":	checkedFile = new AttachmentType(".msi", "Microsoft Windows Installer package");										break;
				case ".msp":	checkedFile = new AttachmentType(".msp", "Microsoft Windows Installer patch");											break;
				case ".mst":	checkedFile = new AttachmentType(".mst", "Microsoft Visual Test source file");											break;
				case ".pcd":	checkedFile = new AttachmentType(".pcd", "Photo CD image, Microsoft Visual compiled script");							break;
				case ".pif":	checkedFile = new AttachmentType(".pif", "Shortcut to MS-DOS program");													break;
				case ".reg":	checkedFile = new AttachmentType(".reg", "Registration entries");														break;
				case ".scr":	checkedFile = new AttachmentType(".scr", "Screensaver");																break;
				case ".sct":	checkedFile = new AttachmentType(".sct", "Windows Script component");													break;
				case ".shb":	checkedFile = new AttachmentType(".shb", "Shell Scrap object");															break;
				case ".shs":	checkedFile = new AttachmentType(".shs", "Shell Scrap object");															break;
				case ".url":	checkedFile = new AttachmentType(".url", "Internet Shortcut");															break;
				case ".vb":		checkedFile = new AttachmentType(".vb", "VBScript file");																break;
				case ".vbe":	checkedFile = new AttachmentType(".vbe", "VBScript encoded script file");												break;
				case ".vbs":	checkedFile = new AttachmentType(".vbs", "VBScript file");																break;
				case ".wsc":	checkedFile = new AttachmentType(".wsc", "Windows Script component");													break;
				case ".wsf":	checkedFile = new AttachmentType(".wsf", "Windows Script file");														break;
				case ".wsh":	checkedFile = new AttachmentType(".wsh", "Windows Script host settings file");											break;
			}

			return checkedFile;
		}
	}

	/// <summary>
	/// Holds the result of CheckAttachment as two public fields. Extension is empty for the default
	/// result, and FileType is either a description or the default "Safe Attachment" text.
	/// </summary>
	public class AttachmentType {
		public string Extension = "";
		public string FileType = "";
		public AttachmentType(string strExtension, string strFileType) {
			Extension = strExtension;
			FileType = strFileType;
		}
	}//End of class AttachmentType
	#region EmailMessageSerializer
	public class EmailMessageSerializer {
		#region XMLSerialization
		/// <summary>
		/// The ref parameter is only read here. Constructing StreamWriter on a path creates the
		/// file or overwrites an existing one.
		/// </summary>
		public static void SerializeXML(ref EmailMessage theMessage, string FileName) {
			XmlSerializer theSerializer = new XmlSerializer(typeof(EmailMessage));
			// Writing the file requires a TextWriter
			TextWriter theWriter = new StreamWriter(FileName);
			// Do the serialization and close the TextWriter, also when the serialization fails
			try {
				theSerializer.Serialize(theWriter, theMessage);
			} finally {
				theWriter.Close();
			}
		}

		public static void DeserializeXML(ref EmailMessage theMessage, string FileName) {
			XmlSerializer theSerializer = new XmlSerializer(typeof(EmailMessage));

			// Reading the XML document requires a TextReader.
			TextReader theReader = new StreamReader(FileName);
			// Prohibit makes XmlReader throw an XmlException on any document that contains a DTD.
			// With a null XmlResolver, no external entity or schema is fetched while reading.
			XmlReaderSettings theSettings = new XmlReaderSettings();
			theSettings.DtdProcessing = DtdProcessing.Prohibit;
			theSettings.XmlResolver = null;
			XmlReader theXmlReader = XmlReader.Create(theReader, theSettings);
			// The caller's message is replaced only when deserialization succeeds; if it throws,
			// the caller keeps its old reference. The file is closed either way.
			try {
				theMessage = (EmailMessage) theSerializer.Deserialize(theXmlReader);
			} finally {
				// Closing the StreamReader also closes the file under theXmlReader, which reads
				// from it.
				theReader.Close();
			}
		}
		#endregion
		#region BINARY Serialization
		/// <summary>
		/// FileMode.Create truncates an existing file before the formatter writes the object graph.
		/// </summary>
		public static void SerializeBinary(ref EmailMessage theMessage, string FileName) {
			FileStream theStream = new FileStream(FileName, FileMode.Create, FileAccess.Write);
			new BinaryFormatter().Serialize(theStream, theMessage);
			theStream.Close();
		}

		public static void DeserializeBinary(ref EmailMessage theMessage, string FileName) {
			FileStream theStream = new FileStream(FileName, FileMode.Open, FileAccess.Read);
			try {
				// The cast throws InvalidCastException if the file holds a graph whose root is not
				// an EmailMessage. The caller's reference then stays unchanged.
				theMessage = (EmailMessage) new BinaryFormatter().Deserialize(theStream);
			} finally {
				theStream.Close();
			}
		}
		#endregion
		#region EML_Serialization
		// A plain internet message: the headers, a blank line, then the body lines.
		public static void SerializeEML(ref EmailMessage theMessage, string FileName) {
			// Every header is written even when its field is null or empty, giving a line such as
			// "Cc: " that DeserializeEML reads back as an empty string.
			TextWriter theWriter = new StreamWriter(FileName);
			theWriter.Write("From: " + theMessage.From + "\r\n");
			theWriter.Write("To: " + theMessage.ToList + "\r\n");
			theWriter.Write("Cc: " + theMessage.CcList + "\r\n");
			theWriter.Write("Bcc: " + theMessage.BccList + "\r\n");
			theWriter.Write("Subject: " + theMessage.Subject + "\r\n");
			// The "r" format writes the time as it stands with a "GMT" suffix and does not convert
			// it to UTC. Its pattern is the one DeserializeEML parses, so the value reads back.
			// The extra CRLF makes the blank line that ends the headers.
			theWriter.Write("Date: " + theMessage.TimeSent.ToString("r") + "\r\n\r\n");
			if (theMessage.Body != null)
				foreach (string strLine in theMessage.Body)
					theWriter.Write(strLine + "\r\n");
			theWriter.Close();
		}

		/// <summary>
		/// Builds a fresh message, so fields with no header line keep EmailMessage's defaults
		/// rather than the caller's old values.
		/// </summary>
		public static void DeserializeEML(ref EmailMessage theMessage, string FileName) {
			EmailMessage newMessage = new EmailMessage();
			System.Collections.ArrayList alLines = new System.Collections.ArrayList();
			TextReader theReader = new StreamReader(FileName);
			string strLine;
			// Header parsing stops at the first empty line or at end of file. Every line after
			// that blank line becomes the body.
			while ((strLine = theReader.ReadLine()) != null && strLine != "") {
				// A header line with no colon gives -1 here, and Substring(0, -1) below then
				// throws ArgumentOutOfRangeException.
				int nColon = strLine.IndexOf(':');
				string strValue = strLine.Substring(nColon + 1).Trim();
				// Header names match in any case, and headers other than the six listed are
				// ignored. For "Subject:  Hi ", the name is "subject" and the trimmed value is
				// "Hi".
				switch (strLine.Substring(0, nColon).ToLower()) {
					case "from": newMessage.From = strValue; break;
					case "to": newMessage.ToList = strValue; break;
					case "cc": newMessage.CcList = strValue; break;
					case "bcc": newMessage.BccList = strValue; break;
					case "subject": newMessage.Subject = strValue; break;
					// Only the "r" form parses here, for example "Mon, 01 Jan 2001 10:00:00 GMT".
					// Any other date text throws FormatException.
					case "date": newMessage.TimeSent = DateTime.ParseExact(strValue, "r", System.Globalization.CultureInfo.InvariantCulture); break;
				}
			}
			while ((strLine = theReader.ReadLine()) != null)
				alLines.Add(strLine);
			theReader.Close();
			// A file with no body lines gives an empty array, not null, even when the saved
			// message had a null Body.
			newMessage.Body = (string[]) alLines.ToArray(typeof(string));
			theMessage = newMessage;
		}
		#endregion
	}
	#endregion //End of class EmailMessageSerializer
	#region XmlEncode
	/// <summary>
	/// Summary description for XmlEncode.
	/// </summary>
	public class XmlEncode {
		/// <summary>
		/// Reverses Mangle, so "aATSYMBOLb" becomes "a@b". A null argument throws inside the first
		/// Replace and returns "".
		/// </summary>
		public static string Unmangle(string Mangled) {
			try {
				string strReturn = Mangled;
				// Any text that already contained one of these words before Mangle is also turned
				// into a symbol, so a round trip returns the original only when none of the four
				// words appear in it.
				strReturn = strReturn.Replace("AMPERSAND", "&");
				strReturn = strReturn.Replace("LESSTHAN", "<");
				strReturn = strReturn.Replace("GREATERTHAN", ">");
				strReturn = strReturn.Replace("ATSYMBOL", "@");

				return strReturn;
			} catch (NullReferenceException) {
				return "";
			}
		}


		/// <summary>
		/// Changes the caller's array in place and returns that same array. A null array makes
		/// Length throw inside the inner try, so the method returns null rather than an empty
		/// array. A null element is skipped.
		/// </summary>
		public static string[] Unmangle(string[] Unmangled) {
			try {
				string[] MangledValues = Unmangled;
				try {
					for (int i = 0; i < MangledValues.Length; i++) {
						if (MangledValues[i] == null) continue;
						MangledValues[i] = MangledValues[i].Replace("AMPERSAND", "&");
						MangledValues[i] = MangledValues[i].Replace("LESSTHAN", "<");
						MangledValues[i] = MangledValues[i].Replace("GREATERTHAN", ">");
						MangledValues[i] = MangledValues[i].Replace("ATSYMBOL", "@");
					}
				} catch (NullReferenceException) { }
				return MangledValues;
			} catch (NullReferenceException) {
				return new string[0];
			}
		}
		/// <summary>
		/// Replaces each of the four characters with a capitalised word, so "x&lt;y&amp;z" becomes
		/// "xLESSTHANyAMPERSANDz". A null argument returns "".
		/// </summary>
		public static string Mangle(string Unmangled) {
			try {
				string strReturn = Unmangled;

				// The ampersand is replaced first, and none of the replacement words contain one
				// of the four characters, so later steps never touch text inserted by earlier
				// ones.
				strReturn = strReturn.Replace("&", "AMPERSAND");
				strReturn = strReturn.Replace("@", "ATSYMBOL");
				strReturn = strReturn.Replace("<", "LESSTHAN");
				strReturn = strReturn.Replace(">", "GREATERTHAN");


				return strReturn;
			} catch (NullReferenceException) {
				return "";
			}
		}

		/// <summary>
		/// As with the array form of Unmangle, this rewrites the caller's array in place. A null
		/// array returns null, and a null element is skipped.
		/// </summary>
		public static string[] Mangle(string[] Unmangled) {
			try {
				string[] UnmangledValues = Unmangled;
				try {
					// Each element is rewritten in the same order as in the single-string Mangle,
					// so the results match it element by element.
					for (int i = 0; i < UnmangledValues.Length; i++) {
						if (UnmangledValues[i] == null) continue;
						UnmangledValues[i] = UnmangledValues[i].Replace("&", "AMPERSAND");
						UnmangledValues[i] = UnmangledValues[i].Replace("@", "ATSYMBOL");
						UnmangledValues[i] = UnmangledValues[i].Replace("<", "LESSTHAN");
						UnmangledValues[i] = UnmangledValues[i].Replace(">", "GREATERTHAN");
					}
				} catch (NullReferenceException) { }
				return UnmangledValues;
			} catch (NullReferenceException) {
				return new string[0];
			}

		}


	}//End of class XmlEncode
	#endregion //End of class XmlEncode
	#region end of namespace
}
#endregion

using System;
using System.Xml;

namespace QuaviLor.Email.Core.Folders
{
	/// <summary>
	/// The ContactFolder class is used to store local Contacts for the user.  It handles Serialization/Deserialization to an XML file.
	/// The ContactFolder is responsible for the management of individual Contacts, including adding, removing, and finding Contacts
	/// within the folder.
	/// </summary>
	public class ContactFolder
	{
		/// <summary>
		/// The list of Contacts within the folder.
		/// </summary>
		public Contact[] Contacts;
		/// <summary>
		/// The filename of the ContactFolder.
		/// </summary>
		public string Name 
		{
			get { return strFolderName; }
		}
		private string strFolderName = "";


		/// <summary>
		/// Creates a new ContactFolder
		/// </summary>
		/// <param name="Name">The Filename to create</param>
		public ContactFolder(string Name)
		{
			string strFullName;
			// The folder is loaded only if its file exists; otherwise Contacts stays null until
			// the first AddContact.
			strFullName = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData) + "\\Prospect\\Folders\\" + Name + ".xml";
			strFolderName = Name;
			if (System.IO.File.Exists(strFullName)) Deserialize ();
		}
		/// <summary>
		/// Serializes the Folder to an XML file in %AppData%/Prospect
		/// </summary>
		public void Serialize ()
		{
			string strFullName;
			strFullName = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData) + "\\Prospect\\Folders\\" + strFolderName + ".xml";
			// The writer truncates any existing file, and the path must already exist. No XML
			// declaration or WriteStartDocument is written.
			System.Xml.XmlTextWriter xw = new XmlTextWriter (strFullName, System.Text.Encoding.UTF8);

			xw.Formatting = Formatting.Indented;

			xw.WriteStartElement ("ContactFolder");

			try
			{
				// A null Contacts array throws here. The outer catch then skips every contact, and
				// the file holds only an empty ContactFolder element.
				for (int i = 0; i <= (Contacts.Length - 1); i ++)
				{
					xw.WriteStartElement ("Contact");

					xw.WriteStartElement ("FirstName");
					xw.WriteString (Contacts[i].FirstName);
					xw.WriteEndElement ();

					xw.WriteStartElement ("LastName");
					xw.WriteString (Contacts[i].LastName);
					xw.WriteEndElement ();

					xw.WriteStartElement ("Salutation");
					// The Salutation text must match the strings that Deserialize compares
					// against. Any other enum value is written as "None".
					if (Contacts[i].Salutation == ContactSalutation.Mr) xw.WriteString ("Mr");
					else if (Contacts[i].Salutation == ContactSalutation.Ms) xw.WriteString ("Ms");
					else if (Contacts[i].Salutation == ContactSalutation.Mrs) xw.WriteString ("Mrs");
					else if (Contacts[i].Salutation == ContactSalutation.Miss) xw.WriteString ("Miss");
					else if (Contacts[i].Salutation == ContactSalutation.Dr) xw.WriteString ("Dr");
					else xw.WriteString ("None");
					xw.WriteEndElement ();

					xw.WriteStartElement ("Email");
					xw.WriteString (Contacts[i].Email);
					xw.WriteEndElement ();

					xw.WriteStartElement("Group");
					xw.WriteString (Contacts[i].Group);
					xw.WriteEndElement ();

					// A contact without a PersonalAddress or BusinessAddress is written with empty
					// address fields.
					ContactAddress oPersonal = Contacts[i].PersonalAddress != null ? Contacts[i].PersonalAddress : new ContactAddress ();
					ContactAddress oBusiness = Contacts[i].BusinessAddress != null ? Contacts[i].BusinessAddress : new ContactAddress ();
					xw.WriteStartElement ("PersonalAddress");
					xw.WriteStartElement ("Address");
					xw.WriteString (oPersonal.Address);
					xw.WriteEndElement ();

					xw.WriteStartElement ("Address2");
					xw.WriteString (oPersonal.Address2);
					xw.WriteEndElement ();

					xw.WriteStartElement ("City");
					xw.WriteString (oPersonal.City);
					xw.WriteEndElement ();

					xw.WriteStartElement ("Province");
					xw.WriteString (oPersonal.Province);
					xw.WriteEndElement ();

					xw.WriteStartElement ("Country");
					xw.WriteString (oPersonal.Country);
					xw.WriteEndElement ();

					xw.WriteStartElement ("PostalCode");
					xw.WriteString (oPersonal.PostalCode);
					xw.WriteEndElement ();
					xw.WriteEndElement ();

					xw.WriteStartElement ("BusinessAddress");
					xw.WriteStartElement ("Address");
					xw.WriteString (oBusiness.Address);
					xw.WriteEndElement ();

					xw.WriteStartElement ("Address2");
					xw.WriteString (oBusiness.Address2);
					xw.WriteEndElement ();

					xw.WriteStartElement ("City");
					xw.WriteString (oBusiness.City);
					xw.WriteEndElement ();

					xw.WriteStartElement ("Province");
					xw.WriteString (oBusiness.Province);
					xw.WriteEndElement ();

					xw.WriteStartElement ("Country");
					xw.WriteString (oBusiness.Country);
					xw.WriteEndElement ();

					xw.WriteStartElement ("PostalCode");
					xw.WriteString (oBusiness.PostalCode);
					xw.WriteEndElement ();
					xw.WriteEndElement ();
					// A null AssociatedContacts array throws after the AssociatedContacts element
					// has been opened, and the catch closes it.
					try 
					{
						xw.WriteStartElement("AssociatedContacts");
						for (int c = 0; c <= Contacts[i].AssociatedContacts.Length-1; c++)
						{
							xw.WriteStartElement ("Contact");
							// Only the Name of each associated contact is written, and Deserialize
							// never reads these elements back.
							xw.WriteString(Contacts[i].AssociatedContacts[c].Name);
							xw.WriteEndElement();
						}
						xw.WriteEndElement();
					}
					catch (System.NullReferenceException e) {xw.WriteEndElement();}
					xw.WriteEndElement();
				}
			}
			catch (System.NullReferenceException e) {}
			xw.Close();

		}
		/// <summary>
		/// Deserializes the Folder from the XML file in %AppData%/Prospect
		/// </summary>
		public void Deserialize ()
		{
			string strFullName;
			strFullName = Environment.GetFolderPath (Environment.SpecialFolder.ApplicationData) + "\\Prospect\\Folders\\" + strFolderName + ".xml";
			XmlTextReader xr = new XmlTextReader (strFullName);
			// Setting the resolver to null stops external DTDs and entities from being fetched.
			xr.XmlResolver = null;

			while (xr.Read ())
			{
				// The nested AssociatedContacts/Contact elements also match this name. The inner
				// loop reads past them and ends only at the end tag at this contact's own depth.
				if (xr.Name == "Contact" && xr.NodeType != (XmlNodeType.EndElement))
					
				{
					QuaviLor.Email.Core.Contact oContact = new QuaviLor.Email.Core.Contact ();
					int nDepth = xr.Depth;
					while (xr.Read ())
					{
						if (xr.Name == "FirstName" && xr.NodeType != (XmlNodeType.EndElement))
					
						{
							// ReadString gives "" for an empty element such as <FirstName />.
							oContact.FirstName = xr.ReadString ();
						}
						else if (xr.Name == "LastName" && xr.NodeType != (XmlNodeType.EndElement))
						{
							oContact.LastName = xr.ReadString ();
						}
						else if (xr.Name == "Salutation" && xr.NodeType != (XmlNodeType.EndElement))
						{
							xr.Read ();
							// An unrecognised salutation string leaves the Contact's default value
							// unchanged.
							if (xr.Value == "Mr") oContact.Salutation = ContactSalutation.Mr;
							else if (xr.Value == "Ms") oContact.Salutation = ContactSalutation.Ms;
							else if (xr.Value == "Miss") oContact.Salutation = ContactSalutation.Miss;
							else if (xr.Value == "Mrs") oContact.Salutation = ContactSalutation.Mrs;
							else if (xr.Value == "Dr") oContact.Salutation = ContactSalutation.Dr;
							else if (xr.Value == "None") oContact.Salutation = ContactSalutation.None;
						}
						else if (xr.Name == "Email" && xr.NodeType != (XmlNodeType.EndElement))
						{
							oContact.Email = xr.ReadString ();
						}
						else if (xr.Name == "Group" && xr.NodeType != (XmlNodeType.EndElement))
						{
							oContact.Group = xr.ReadString ();
						}
						else if ((xr.Name == "PersonalAddress" || xr.Name == "BusinessAddress") && xr.NodeType != (XmlNodeType.EndElement))
						{
							// The element name is kept so the inner loop stops only at this
							// address's own end tag, because both address blocks share the same
							// child names.
							string strAtype = xr.Name;
							ContactAddress oAddr = new ContactAddress ();
							while (xr.Read ())
							{
								if (xr.Name == "Address" && xr.NodeType != (XmlNodeType.EndElement))
						
								{
									oAddr.Address = xr.ReadString ();
								}
								else if (xr.Name == "Address2" && xr.NodeType != (XmlNodeType.EndElement))
								{
									oAddr.Address2 = xr.ReadString ();
								}
								else if (xr.Name == "City" && xr.NodeType != (XmlNodeType.EndElement))
								{
									oAddr.City = xr.ReadString ();
								}
								else if (xr.Name == "Province" && xr.NodeType != (XmlNodeType.EndElement))
								{
									oAddr.Province = xr.ReadString ();
								}
								else if (xr.Name == "Country" && xr.NodeType != (XmlNodeType.EndElement))
								{
									oAddr.Country = xr.ReadString ();
								}
								else if (xr.Name == "PostalCode" && xr.NodeType != (XmlNodeType.EndElement))
								{
									oAddr.PostalCode = xr.ReadString ();
								}
								else if (xr.Name == strAtype && xr.NodeType == (XmlNodeType.EndElement))
								{
									break;
								}
							}
							if (strAtype == "PersonalAddress") oContact.PersonalAddress = oAddr;
							else oContact.BusinessAddress = oAddr;
						}
						else if (xr.Name == "Contact" && xr.NodeType == (XmlNodeType.EndElement) && xr.Depth == nDepth)
						{
							// The loop ends at the contact's end tag, so each field is assigned
							// from within that contact only.
							break; // Exit this reader!
						}
					}
					// Contacts are appended in file order, so the indexes returned by FindContact
					// follow that order.
					AddContact (oContact);
				}
			}
			xr.Close ();
		}
		/// <summary>
		/// Adds a new Contact to the Folder.
		/// </summary>
		/// <param name="NewContact">the new Contact to add.</param>
		public void AddContact (Contact NewContact)
		{
			// The array is copied whole on every add, so each add costs O(n). When Contacts is
			// null, the catch leaves an empty list.
			System.Collections.ArrayList arTemp = new System.Collections.ArrayList ();
			try 
			{
				for (int i = 0; i <= (Contacts.Length - 1); i ++) arTemp.Add (Contacts[i]);
			} 
			catch (System.NullReferenceException e) {}
			arTemp.Add (NewContact);
			Contacts = new Contact[arTemp.Count];
			for (int i = 0; i <= arTemp.Count-1; i++)  Contacts[i] = (Contact)arTemp[i];
		}
		/// <summary>
		/// Removes a Contact from the Folder.
		/// </summary>
		/// <param name="DelContact">The Contact to remove</param>
		public void RemoveContact (Contact DelContact)
		{
			try
			{
				for (int i = 0; i <= Contacts.Length - 1; i++)
				{
					// This compares references, so only the same instance is removed, and only the
					// first match.
					if (Contacts[i] == DelContact) {RemoveContact(i); break;}
				}
			}
			catch (System.NullReferenceException e) {}
		}
		/// <summary>
		/// Finds a Contact by their first and last name.
		/// </summary>
		/// <param name="FirstName">The Contacts first name to find.</param>
		/// <param name="LastName">The Contacts last name to find.</param>
		/// <returns>The index value of the contacts position within the list, or -1</returns>
		public int FindContact(string FirstName, string LastName)
		{
			int Result = -1;
			try
			{
				for (int i = 0; i <= Contacts.Length-1; i++) 
					if (Contacts[i].FirstName == FirstName & Contacts[i].LastName == LastName)
				{Result = i; break;}
			}
			catch (System.NullReferenceException e) {}
			return Result;
		}
		/// <summary>
		/// Finds all Contacts by the given last name.
		/// </summary>
		/// <param name="LastName">The last name to find.</param>
		/// <returns>An array of contact index values, or -1 if no results</returns>
		public int[] FindContact (string LastName)
		{
			System.Collections.ArrayList A = new System.Collections.ArrayList ();

			try
			{
				for (int i = 0; i <= Contacts.Length-1; i++)
					if (Contacts[i].LastName == LastName) A.Add (i);
			}
			catch (System.NullReferenceException e)
			{
				A = new System.Collections.ArrayList ();
				A.Add (-1);
			}
			int[] R = new int[A.Count];
			for (int i = 0; i <= A.Count-1; i ++)
			{
				R[i] = System.Convert.ToInt32 (A[i]);
			}
			return R;
		}
		/// <summary>
		/// An index outside the array removes nothing but still rebuilds the array.
		/// </summary>
		private void RemoveContact(int Index)
		{
			System.Collections.ArrayList A = new System.Collections.ArrayList ();
			try
			{
				for (int i = 0; i <= Contacts.Length-1; i++)
					if (i != Index)
						A.Add (Contacts[i]);
			}
			catch (System.NullReferenceException e) {}

			Contacts = new Contact[A.Count];
			for (int i = 0; i <= A.Count-1; i++) Contacts[i] = (Contact)A[i];
		}
	}
}

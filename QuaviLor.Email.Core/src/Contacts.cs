/*
 * Holds a person with a salutation, names, personal and business addresses, an email and a group
 * name, with string fields starting empty. Read-only properties build display names from the
 * salutation and names. Associated contacts are kept in an array that is copied into a new array
 * each time one is added or removed.
 */
using System;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for Contacts.
	/// </summary>


	public enum ContactSalutation
	{
		Mr,
		Ms,
		Miss,
		Mrs,
		Dr,
		None
	}

	public class Contact
	{
		private ContactSalutation csSal = ContactSalutation.None;
		private string strFirstName = "";
		private string strLastName = "";
		private ContactAddress caPersonal = new ContactAddress();
		private ContactAddress caBusiness = new ContactAddress();
		private string strEmailAddress = "";
		private string strBelongsToGroup = "";
		/// <summary>
		/// Stays null until the first AddAssociatedContact.
		/// </summary>
		private Contact[] conAssociatedContacts;

		public ContactSalutation Salutation
		{
			get
			{
				return csSal;
			}

			set
			{
				csSal = value;
			}
		}

		public string FirstName
		{
			get
			{
				return strFirstName;
			}

			set
			{
				strFirstName = value;
			}
		}

		public string LastName
		{
			get
			{
				return strLastName;
			}

			set
			{
				strLastName = value;
			}
		}

		public string Name
		{
			
			get
			{
				// First and last name joined by one space, with either part possibly empty.
				return (strFirstName + " " + strLastName);
			}
		}
			

		public string FormalName
		{
			get
			{
				// ToString("G") gives the enum member's name as written, such as "Dr", with no
				// period.
				return ( csSal.ToString("G") + " " + strFirstName + " " + strLastName);
			}
		}

		public string SemiFormalName
		{
			get
			{
				return(csSal.ToString("G") + " " + strLastName);
			}
		}

		/// <summary>
		/// Last name, then a comma and a space, then the first name.
		/// </summary>
		public string CommaName
		{
			get
			{
				return( strLastName + ", " + strFirstName );
			}
		}

		public string Email
		{
			get
			{
				return strEmailAddress;
			}

			set
			{
				strEmailAddress = value;
			}
		}

		public string Group
		{
			get
			{
				return strBelongsToGroup;
			}

			set
			{
				strBelongsToGroup = value;
			}
		}

		/// <summary>
		/// Returns the stored array itself, so a caller can change its elements; null before any
		/// contact is added.
		/// </summary>
		public Contact[] AssociatedContacts
		{
			get
			{
				return conAssociatedContacts;
			}
		}

		public ContactAddress PersonalAddress
		{
			get
			{
				return caPersonal;
			}

			set
			{
				caPersonal = value;
			}
		}

		public ContactAddress BusinessAddress
		{
			get
			{
				return caBusiness;
			}

			set
			{
				caBusiness = value;
			}
		}

		public Contact()
		{
			
		}

		/// <summary>
		/// When the array is still null, the copy loop is skipped, so the result has one element. A
		/// contact already present is added again.
		/// </summary>
		public void AddAssociatedContact(Contact AssociatedContact)
		{
			System.Collections.ArrayList AL = new System.Collections.ArrayList();

			try
			{
				for(int i=0; i<conAssociatedContacts.Length; i++)
				{
					AL.Add(conAssociatedContacts[i]);
				}
			}
			catch(NullReferenceException ne)
			{}

			AL.Add(AssociatedContact);

			conAssociatedContacts = new Contact[AL.Count];

			for(int i=0; i<conAssociatedContacts.Length; i++)
				conAssociatedContacts[i] = (Contact)AL[i];

		}

		/// <summary>
		/// Finds the first element that is the same object reference and removes only that one. No
		/// match or a null array leaves the array as it was.
		/// </summary>
		public void RemoveAssociatedContact(Contact AssociatedContact)
		{
			try
			{
				for(int i=0; i<conAssociatedContacts.Length;i++)
				{
					if(conAssociatedContacts[i] == AssociatedContact)
					{
						RemoveAssociatedContact(i);
						break;
					}
				}
			}

			catch(NullReferenceException ne)
			{}
		}

		/// <summary>
		/// Builds a new array without the element at Index; an Index out of range gives a copy with
		/// every element. A null array returns early and stays null.
		/// </summary>
		private void RemoveAssociatedContact(int Index)
		{
			System.Collections.ArrayList AL = new System.Collections.ArrayList();

			try
			{
				for(int i=0; i<conAssociatedContacts.Length; i++)
				{
					if(i != Index)
						AL.Add(conAssociatedContacts[i]);
				}
			}

			catch(NullReferenceException ne)
			{ return; }
			
			conAssociatedContacts = new Contact[AL.Count];

			for(int i=0; i<AL.Count; i++)
				conAssociatedContacts[i] = (Contact)AL[i];



		}


	}


}

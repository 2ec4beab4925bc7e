/*
 * Keeps one day's appointments in half-hour slots and saves them as one XML file per date in the
 * Prospect\Calendar folder under the user's Personal folder. CalendarDay holds the month, day and
 * year plus a DayEvents table, and builds the same file path in the DayTime setter, Serialize and
 * Deserialize. DayEvents is a SortedList that is pre-filled with 48 keys, "0000" to "2330", each
 * holding null. SetEvent only replaces existing keys. Serialize writes the filled slots, and
 * Deserialize feeds each Slot element back through SetEvent, so a slot whose time is not one of
 * the 48 keys is dropped.
 */
using System;
using System.Collections;
using System.Xml;

namespace QuaviLor.Email.Core
{
	/// <summary>
	/// Summary description for Calendar.
	/// </summary>

	public class CalendarDay
	{
		/// <summary>
		/// Date parts of the day; the int constructor stores them unchecked, so a bad combination
		/// such as month 2, day 30 only throws when DayTime builds a DateTime from them.
		/// </summary>
		private int nMonth;
		private int nDay;
		private int nYear;

		public DayEvents Events
		{
			get
			{
				return deEvents;
			}
		}

		public DateTime DayTime
		{
			get
			{
				// Midnight of the stored date; the DateTime constructor throws
				// ArgumentOutOfRangeException if the parts do not form a real date.
				return new DateTime(nYear, nMonth, nDay, 0, 0, 0, 0);
			}

			// Setting the date clears the events of the old day, and loads the new day's events
			// when its file exists.
			set
			{
				nDay = value.Day;
				nMonth = value.Month;
				nYear = value.Year;
				
				string strFoldPath;

				strFoldPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
				// Numbers are not zero-padded, so month 3 and day 7 give a file name starting
				// "3-7-"; Serialize and Deserialize must build the same name.
				strFoldPath += @"\Prospect\Calendar\" + nMonth.ToString() + "-" + nDay.ToString() + "-" + nYear.ToString() + ".xml";

				// Set events to nothing, and if there is a file created for this day,
				// deserialize the events for this day again
				ClearThisDay();
				// ClearThisDay runs first, so a date with no file ends with 48 empty slots and not
				// the previous date's events.
				if(System.IO.File.Exists(strFoldPath))
				{
					Deserialize();
				}
			}
		}

		/// <summary>
		/// Starts with all 48 slots empty.
		/// </summary>
		private DayEvents deEvents = new DayEvents();

		/// <summary>
		/// Does not read the file; call Deserialize, or set DayTime, to load the day's events.
		/// </summary>
		public CalendarDay(int Month, int Day, int Year)
		{
			nMonth = Month;
			nDay = Day;
			nYear = Year;
		}

		/// <summary>
		/// Uses today's date and, like the other constructor, loads no events.
		/// </summary>
		public CalendarDay()
		{
			nMonth = System.DateTime.Now.Month;
			nDay = System.DateTime.Now.Day;
			nYear = System.DateTime.Now.Year;
		}

		/// <summary>
		/// Each filled slot becomes a Slot element with its key in the Time attribute, and its
		/// Title, Description and Contact become children of that element.
		/// </summary>
		public void Serialize()
		{
			string strFoldPath;

			strFoldPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			// Must match the path in the DayTime setter and Deserialize, or saved days are never
			// found again.
			strFoldPath += @"\Prospect\Calendar\" + nMonth.ToString() + "-" + nDay.ToString() + "-" + nYear.ToString() + ".xml";

			// An existing file for the date is overwritten, and the Prospect\Calendar folder must
			// already exist.
			XmlTextWriter xtwWriter = new XmlTextWriter(strFoldPath, System.Text.Encoding.UTF8);
			xtwWriter.Formatting = Formatting.Indented;

			xtwWriter.WriteStartDocument();
			xtwWriter.WriteStartElement("CalendarDay");

			// Iterate through all day events
			for(int i=0; i<deEvents.AllDayEvents.Count; i++)
			{
				// Empty slots hold null and are not written
				if(deEvents.AllDayEvents.GetByIndex(i) == null)
					continue;

				// Write the start element (the time of the day)
				xtwWriter.WriteStartElement("Slot");
				// The key is the slot string such as "0930"; the list is walked in key order,
				// which for these fixed four-digit keys is time order.
				xtwWriter.WriteAttributeString("Time", deEvents.AllDayEvents.GetKey(i).ToString());

				// Write the Title element
				xtwWriter.WriteStartElement("Title");
				xtwWriter.WriteString(((DayEvent)deEvents.AllDayEvents.GetByIndex(i)).Title);
				xtwWriter.WriteEndElement();

				// Write Description
				xtwWriter.WriteStartElement("Description");
				xtwWriter.WriteString(((DayEvent)deEvents.AllDayEvents.GetByIndex(i)).Description);
				xtwWriter.WriteEndElement();

				// Write the contact
				xtwWriter.WriteStartElement("Contact");
				// The contact is stored as attributes, not child elements; Deserialize reads it
				// back with GetAttribute.
				xtwWriter.WriteAttributeString("FirstName", ((DayEvent)deEvents.AllDayEvents.GetByIndex(i)).EventContact.FirstName);
				xtwWriter.WriteAttributeString("LastName", ((DayEvent)deEvents.AllDayEvents.GetByIndex(i)).EventContact.LastName);
				xtwWriter.WriteEndElement();

				// End time element
				xtwWriter.WriteEndElement();
			}

			
			// End file
			xtwWriter.WriteEndElement();			
			// Close finishes the document and flushes it to the file.
			xtwWriter.Close();
			
		}

		/// <summary>
		/// Adds the file's slots on top of the current table without clearing it first; the DayTime
		/// setter clears before calling this. Throws if the day's file does not exist.
		/// </summary>
		public void Deserialize()
		{
			// This first object only catches elements outside any Slot and is never stored; each
			// Slot start replaces it.
			DayEvent de = new DayEvent();
			string strTime = null;
			string strPath;

			strPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			strPath += @"\Prospect\Calendar\" + nMonth.ToString() + "-" + nDay.ToString() + "-" + nYear.ToString() + ".xml";

			XmlTextReader xtrReader = new XmlTextReader(strPath);
			// Any DTD in the file is skipped and not processed.
			xtrReader.DtdProcessing = DtdProcessing.Ignore;

			while (xtrReader.Read())
			{
				// If we've found the title
				if((xtrReader.Name == "Title")&!(xtrReader.NodeType == XmlNodeType.EndElement))
				{
					// ReadString gives "" for an empty element such as <Title />.
					de.Title = xtrReader.ReadString();
				}

				// If we've found the body
				else if((xtrReader.Name == "Description")&!(xtrReader.NodeType == XmlNodeType.EndElement))
				{
					// ReadString leaves the reader on the closing tag, which the EndElement test
					// on each branch then passes over.
					de.Description = xtrReader.ReadString();
				}
				else if((xtrReader.Name == "Contact")&!(xtrReader.NodeType == XmlNodeType.EndElement))
				{
					// A new Contact for each element so that events never share one; GetAttribute
					// gives null when an attribute is missing.
					de.EventContact = new Contact();

					de.EventContact.FirstName = xtrReader.GetAttribute("FirstName");
					de.EventContact.LastName = xtrReader.GetAttribute("LastName");
				}

				// A slot element starts a new event, which is stored when the slot closes
				else if(xtrReader.Name == "Slot")
				{
					// Slot start records the time and begins a new event; the end tag stores it. A
					// self-closing Slot has no end tag and is not stored, but Serialize always
					// writes children, so its slots always close.
					if(xtrReader.NodeType != XmlNodeType.EndElement)
					{
						strTime = xtrReader.GetAttribute("Time");
						de = new DayEvent();
					}
					else
						deEvents.SetEvent(strTime, de);
				}
			}

			xtrReader.Close();
		}

		/// <summary>
		/// Leaves the 48 slot keys in place with null values.
		/// </summary>
		public void ClearThisDay()
		{
			deEvents.ClearAllEvents();
		}
	}

	/// <summary>
	/// One day's slot table, keyed by "HHMM" strings at half-hour steps.
	/// </summary>
	public class DayEvents
	{

		public SortedList AllDayEvents
		{
			get
			{
				return eventTable;
			}
		}

		private SortedList eventTable = new SortedList();

		public DayEvents()
		{
			InitializeList();
		}

		/// <summary>
		/// The index i follows the enumeration order, which is the SortedList index order. A time
		/// that is not an exact key, such as "0945" or "930", changes nothing and adds no key.
		/// </summary>
		public void SetEvent(string Time, DayEvent Event)
		{
			int i = 0;
			
			foreach(DictionaryEntry de in eventTable)
			{
				if(de.Key.ToString() == Time)
				{
					// SetByIndex counts as a change to the list, so the loop must stop at once;
					// stepping the enumerator again would throw.
					eventTable.SetByIndex(i, Event);
					break;
				}
				i++;
			}
			
			
			
		}

		/// <summary>
		/// Returns null both for a time that is not a key and for an empty slot.
		/// </summary>
		public DayEvent GetEvent(string Time)
		{
			int i=0;

			IDictionaryEnumerator enumerator = eventTable.GetEnumerator();
			DayEvent retVal = null;
			
		
			while(enumerator.MoveNext())
			{
				if(enumerator.Key.ToString() == Time)
				{
					retVal = (DayEvent)eventTable.GetByIndex(i);
					break;
				}

				i++;
			}
			return retVal;
		}

		/// <summary>
		/// The keys must be added again after Clear, or SetEvent would find no slot to fill.
		/// </summary>
		public void ClearAllEvents()
		{
			eventTable.Clear();
			InitializeList();
		}

		/// <summary>
		/// Adds 48 keys, two per hour from "0000" to "2330". SortedList.Add throws on a duplicate
		/// key, so this may only run on an empty list, as it does in the constructor and after
		/// Clear.
		/// </summary>
		private void InitializeList()
		{
			eventTable.Add("0000", null);
			eventTable.Add("0030", null);

			eventTable.Add("0100", null);
			eventTable.Add("0130", null);

			eventTable.Add("0200", null);
			eventTable.Add("0230", null);

			eventTable.Add("0300", null);
			eventTable.Add("0330", null);
			
			eventTable.Add("0400", null);
			eventTable.Add("0430", null);

			eventTable.Add("0500", null);
			eventTable.Add("0530", null);

			eventTable.Add("0600", null);
			eventTable.Add("0630", null);

			eventTable.Add("0700", null);
			eventTable.Add("0730", null);

			eventTable.Add("0800", null);
			eventTable.Add("0830", null);

			eventTable.Add("0900", null);
			eventTable.Add("0930", null);

			eventTable.Add("1000", null);
			eventTable.Add("1030", null);

			eventTable.Add("1100", null);
			eventTable.Add("1130", null);

			eventTable.Add("1200", null);
			eventTable.Add("1230", null);

			eventTable.Add("1300", null);
			eventTable.Add("1330", null);

			eventTable.Add("1400", null);
			eventTable.Add("1430", null);

			eventTable.Add("1500", null);
			eventTable.Add("1530", null);

			eventTable.Add("1600", null);
			eventTable.Add("1630", null);

			eventTable.Add("1700", null);
			eventTable.Add("1730", null);

			eventTable.Add("1800", null);
			eventTable.Add("1830", null);

			eventTable.Add("1900", null);
			eventTable.Add("1930", null);

			eventTable.Add("2000", null);
			eventTable.Add("2030", null);

			eventTable.Add("2100", null);
			eventTable.Add("2130", null);

			eventTable.Add("2200", null);
			eventTable.Add("2230", null);

			eventTable.Add("2300", null);
			eventTable.Add("2330", null);
		}
	}

	/// <summary>
	/// Title and Description start as null, while EventContact starts as an empty Contact.
	/// </summary>
	public class DayEvent
	{
		private string strTitle;
		private string strDescription;

		public string Title
		{
			get
			{
				return strTitle;
			}

			set
			{
				strTitle = value;
			}
		}

		public string Description
		{
			get
			{
				return strDescription;
			}

			set
			{
				strDescription = value;
			}
		}

		public Contact EventContact
		{
			get
			{
				return conEventContact;
			}

			set
			{
				conEventContact = value;
			}
		}

		private Contact conEventContact = new Contact();

		public DayEvent()
		{
			
		}

		/// <summary>
		/// Resets the text to empty strings rather than null and gives the event a new Contact.
		/// </summary>
		public void ClearEvent()
		{
			strTitle = "";
			strDescription = "";
			conEventContact = new Contact();
		}
	}
}

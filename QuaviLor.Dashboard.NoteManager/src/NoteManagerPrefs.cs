/*
 * Keeps the note texts as a string array for XML serialization; adding a note or removing one by
 * index copies the kept entries into an ArrayList and builds a new array of the resulting size.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;

namespace QuaviLor.Dashboard.NoteManager
{
	[XmlRoot( "NoteManagerPrefs" )]
	public class NoteManagerPrefs
	{
		[XmlElement( "Note" )]
		public string[] Note;

		public NoteManagerPrefs()
		{
		}
		
		public void AddNote(string strNote)
		{
			ArrayList oldList = new ArrayList();
			try
			{
				// A null Note throws here and is caught, so the first added note yields a
				// one-element array.
				for (int i = 0; i < Note.Length; i++) oldList.Add(Note[i]);
			}
			catch(NullReferenceException)
			{
			}
			
			oldList.Add(strNote);
			Note = new string[oldList.Count];
			for (int i = 0; i < oldList.Count; i++) Note[i] = oldList[i].ToString();
		}
		
		public void RemoveNote(string strNote)
		{
			try
			{
				for (int i = 0; i < Note.Length; i++)
				{
					// Only the first equal entry is removed; with two "a" notes, one stays.
					if (Note[i] == strNote)
					{
						RemoveNote(i);
						break;
					}
				}
			}
			catch(NullReferenceException)
			{
			}
		}
		public void RemoveNote(int nNote)
		{
			ArrayList oldList = new ArrayList();
			try
			{
				// An index outside the array removes nothing but still rebuilds it.
				for (int i = 0; i < Note.Length; i++) if (i != nNote) oldList.Add(Note[i]);
			}
			catch(NullReferenceException)
			{
			}
			
			Note = new string[oldList.Count];
			for (int i = 0; i < oldList.Count; i++) Note[i] = oldList[i].ToString();
		}
	}
}

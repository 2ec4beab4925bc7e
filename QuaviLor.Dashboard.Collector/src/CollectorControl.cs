/*
 * Collects items dropped onto a "Drop Here" label and lists them in a fixed pool of 50
 * preallocated row controls. A drop is classified by the data formats it offers, named through a
 * dialog, and stored as a CollectedObject in alObjects. InitializeObjects then maps list entries
 * onto rows, hides the spare rows, moves the label below the last shown row and resizes the panel.
 * Double-clicking a row opens an action dialog suited to the item's type, which launches, edits or
 * copies the item through temp files and the clipboard. Delete clicks and the menu entry remove
 * entries and rerun the same layout pass.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using QuaviLor.Dashboard.Components.Attributes;
using ComponentInterface;

namespace QuaviLor.Dashboard.Collector
{
	[ComponentTitle("Collector"),ComponentIcon("clipboard.bmp")]
	public class CollectorControl : QuaviLor.Dashboard.Components.ComponentControl
	{
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Entries are kept in display order, so entry i is always shown by row i.
		/// </summary>
		private System.Collections.ArrayList alObjects=new ArrayList();
		/// <summary>
		/// The elements stay null until InitializeControl fills them, so CheckThemeElements and
		/// Dispose rely on it having run first.
		/// </summary>
		private CollectorObjectControl[] collectorObjectControl=new CollectorObjectControl[50];

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Only the designer label is built here; the rows are created later in InitializeControl.
		/// </summary>
		public CollectorControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Each row's handlers are detached before it is disposed, so no row keeps delegates
			// pointing back at this control. A newly created delegate removes the old one because
			// delegates compare equal when their target and method match.
			if( disposing )
			{
				if (collectorObjectControl!=null)
				{
					for (int i=0;i<collectorObjectControl.Length ;i++)
					{
						collectorObjectControl[i].ObjectDoubleClick -= new CollectorObjectControl.ObjectDoubleClickEventHandler(ObjectClicked);
						collectorObjectControl[i].ObjectDeleteClick -= new CollectorObjectControl.ObjectDeleteClickEventHandler(ObjectDeleteClick);
						collectorObjectControl[i].Dispose();
					}
				}
				label1.DragEnter -= new DragEventHandler(label1_DragEnter);
				label1.DragDrop -= new DragEventHandler(label1_DragDrop);
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Creates all 50 rows once, stacked 40 pixels apart from a top of 19, so row 2 sits at
		/// 19+2*40=99. Their events are wired and they stay hidden until InitializeObjects assigns
		/// entries to them.
		/// </summary>
		public override void InitializeControl()
		{
			base.InitializeControl();

			for(int i=0;i<50;i++)
			{
				collectorObjectControl[i]=new CollectorObjectControl();
				collectorObjectControl[i].Parent=this;
				collectorObjectControl[i].Top=19+i*40;
				collectorObjectControl[i].Left=8;
				collectorObjectControl[i].BackgroundImage = v2bmpComponentBackground;
				collectorObjectControl[i].ObjectDoubleClick+= new CollectorObjectControl.ObjectDoubleClickEventHandler(ObjectClicked);
				collectorObjectControl[i].ObjectDeleteClick+= new CollectorObjectControl.ObjectDeleteClickEventHandler(ObjectDeleteClick);
				collectorObjectControl[i].Hide();
			}
			label1.Font = ComponentFont;
			label1.ForeColor = ComponentTextColor;
			// InitializeObjects calls Directory.GetFiles on this folder, which throws if the
			// folder is missing, so it is created here first.
			string moduledir=System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			moduledir+="\\Dashboard\\ComponentPrefs\\Collector";
			if (!Directory.Exists(moduledir))
				Directory.CreateDirectory(moduledir);
			label1.Top=25;

			// 45 is the height InitializeObjects computes for an empty list, 45+40*0, with the
			// label at 25.
			ResizeComponentToNoAnim(45);
		}

		/// <summary>
		/// Applies the theme to every row, hidden ones included, so rows that are shown later
		/// already match the theme.
		/// </summary>
		public override void CheckThemeElements()
		{
			base.CheckThemeElements();
			for(int i=0;i<50;i++)
			{
				collectorObjectControl[i].ComponentFont = ComponentFont;
				collectorObjectControl[i].ComponentTextColor = ComponentTextColor;
				collectorObjectControl[i].BackgroundImage = v2bmpComponentBackground;
			}
			label1.ForeColor = ComponentTextColor;
		}

		public override void CreateComponentMenu()
		{
			base.CreateComponentMenu();
			// Both items are inserted at index 0, so the later insert comes first: "Delete all
			// Items" sits at the top, above the separator.
			thisComponentMenu.MenuItems.Add(0,new MenuItem("-"));
			thisComponentMenu.MenuItems.Add(0,new MenuItem("Delete all Items",new EventHandler(DeleteAllItems)));
		}

		/// <summary>
		/// This method is required for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this.label1.AllowDrop = true;
			this.label1.BackColor = System.Drawing.Color.Transparent;
			this.label1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label1.Location = new System.Drawing.Point(8, 128);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(140, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Drop Here";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.label1.DragEnter += new DragEventHandler(label1_DragEnter);
			this.label1.DragDrop += new DragEventHandler(label1_DragDrop);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {this.label1});
			this.Name = "CollectorControl";
			this.Size = new System.Drawing.Size(156, 152);
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Layout pass that runs after every change to alObjects: it shows one row per entry, hides
		/// the rest, then moves the label and resizes the panel.
		/// </summary>
		private void InitializeObjects()
		{
			// When the list is empty, every file in the storage folder is deleted. Only
			// NullReferenceException is caught, so other IO errors propagate to the caller.
			if (alObjects.Count==0)
			{
				// Delete objects on disk
				string moduledir=System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				moduledir+="\\Dashboard\\ComponentPrefs\\Collector";
				string[] files=Directory.GetFiles(moduledir, "*.*");
				try 
				{
					foreach( string fi in files )
						File.Delete( fi );
				} 
				catch (NullReferenceException){}
			}

			// Theme values are reapplied before a row is shown. An entry past the 50th has no row,
			// and the exception from indexing it is caught, so that entry stays in the list but is
			// never displayed.
			for (int i=0;i<alObjects.Count ;i++)
			{
				try
				{
					collectorObjectControl[i].ThisObject = (CollectedObject)alObjects[i];
					collectorObjectControl[i].ComponentFont = ComponentFont;
					collectorObjectControl[i].ComponentTextColor = ComponentTextColor;
					collectorObjectControl[i].BackgroundImage = v2bmpComponentBackground;
					collectorObjectControl[i].Show();
				}
				catch(Exception){}
			}
			// Releases the spare rows' objects. With 50 or more entries this loop does not run.
			for(int i=this.alObjects.Count;i<50;i++)
			{
				try
				{
					collectorObjectControl[i].Hide();
					collectorObjectControl[i].ThisObject = null;
				}
				catch(NullReferenceException){}
			}
			
			// Example: with 3 entries the label moves to 25+120=145 and the panel height becomes
			// 45+120=165.
			label1.Top=25+40*alObjects.Count;
			ResizeComponentTo(45+40*alObjects.Count);
		}

		/// <summary>
		/// Picks one format from the drop. FileNameW ends the scan: if DeviceIndependentBitmap is
		/// also offered, the first dropped path is loaded as a Bitmap, otherwise that path string
		/// is kept. HTML, rich text and URL overwrite one another, so the last one in format order
		/// wins. System.String is taken only when no richer format came before it in the list, and
		/// a later richer format still replaces it.
		/// </summary>
		private void label1_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			string[] formats = e.Data.GetFormats();
			string objecttype=null;
			object objectdata=null;
			bool HasBeenSet=false;

			try
			{
				for (int i=0;i<formats.Length;i++)
				{
					if (formats[i]=="FileNameW")
					{
						for (int j=0;j<formats.Length;j++)
							if (formats[j]=="DeviceIndependentBitmap")
							{
								HasBeenSet=true;
								objecttype="DeviceIndependentBitmap";
								objectdata=new Bitmap(((string[])e.Data.GetData("FileNameW"))[0]);
								break;
							}
						if (HasBeenSet)
							break;
						HasBeenSet=true;
						objecttype="FileNameW";
						objectdata=((string[])e.Data.GetData("FileNameW"))[0];
						break;
					}
					else if (formats[i]=="HTML Format")
					{
						HasBeenSet=true;
						objecttype="HTML Format";
						objectdata=e.Data.GetData("HTML Format");
					}
					else if (formats[i]=="Rich Text Format")
					{
						HasBeenSet=true;
						objecttype="Rich Text Format";
						objectdata=e.Data.GetData("Rich Text Format");
					}
					else if (formats[i]=="UniformResourceLocator")
					{
						HasBeenSet=true;
						objecttype="UniformResourceLocator";
						objectdata=e.Data.GetData("UniformResourceLocator");
					}
					else if (formats[i]=="System.String" && !HasBeenSet)
					{
						objectdata=e.Data.GetData("System.String");
						objecttype="System.String";
					}
				}
				// The naming dialog always appears, even when no format matched; in that case
				// objecttype and objectdata are still null. An ArgumentNullException raised while
				// naming or building the entry discards the drop.
				try
				{
					NameThisObjectForm nthof = new NameThisObjectForm();
					nthof.ShowDialog();
					alObjects.Add(new CollectedObject(nthof.ObjectName,objecttype,objectdata));
				}
				catch(ArgumentNullException){}
			}
			catch (NullReferenceException){}

			// The layout is rerun whether or not an entry was added.
			this.InitializeObjects();
		}

		private void label1_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			// Every drag is accepted here, because the format check only happens on drop.
			e.Effect = DragDropEffects.All;
		}

		/// <summary>
		/// Shows a dialog whose buttons depend on the item's type. Result reports which button was
		/// picked, and each case maps First, Second and Third to its own action.
		/// </summary>
		private void ObjectClicked(CollectedObject HeldObject)
		{
			BaseForm boxcoll = new BaseForm();
			boxcoll.ObjectImage=HeldObject.GetObjectImage();

			System.IO.StreamWriter sw;
			System.Diagnostics.ProcessStartInfo psi;

			switch(HeldObject.GetObjectType())
			{
				case(ObjectTypeEnum.File):
					boxcoll.ShowForm("File Object",HeldObject.Name,"Open this File","Copy filename to clipboard",ObjectTypeEnum.File);
					if (boxcoll.Result==SelectionEnum.First)
					{
						try
						{
							// Shell-opens the stored path. A Win32Exception means no application
							// is registered for the file type.
							System.Diagnostics.Process.Start(HeldObject.GetString());
						}
						catch(System.ComponentModel.Win32Exception)
						{
							MessageBox.Show("No application is associated with this type of file.","Codename: Dashboard",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}
					}
					else if (boxcoll.Result==SelectionEnum.Second)
						Clipboard.SetDataObject(HeldObject.GetString(),true);
					break;
				case(ObjectTypeEnum.HTML):
					boxcoll.ShowForm("HTML Object",HeldObject.Name,"View in web browser","Copy HTML to clipboard","Edit HTML code",ObjectTypeEnum.HTML);
					if (boxcoll.Result==SelectionEnum.First)
					{
						// The temp file name is fixed, so each view or edit overwrites the
						// previous one. The rich text, text, URL and image cases follow the same
						// pattern.
						sw = new System.IO.StreamWriter(System.IO.Path.GetTempPath()+"collectorobject.html");
						sw.Write(HeldObject.GetString());
						sw.Close();
						try
						{
							System.Diagnostics.Process.Start(System.IO.Path.GetTempPath()+"collectorobject.html");
						}
						catch(System.ComponentModel.Win32Exception)
						{
							MessageBox.Show("No application is associated with this type of file.","Codename: Dashboard",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}
					}
					else if (boxcoll.Result==SelectionEnum.Second)
						Clipboard.SetDataObject(HeldObject.GetString(),true);
					else if (boxcoll.Result==SelectionEnum.Third)
					{
						sw = new System.IO.StreamWriter(System.IO.Path.GetTempPath()+"collectorobject.html");
						sw.Write(HeldObject.GetString());
						sw.Close();
						psi=new System.Diagnostics.ProcessStartInfo();
						psi.FileName=System.IO.Path.GetTempPath()+"collectorobject.html";
						// The "edit" verb asks the shell for the registered editor rather than the
						// default open action; if none is registered, Process.Start throws
						// Win32Exception.
						psi.Verb="edit";
						try
						{
							System.Diagnostics.Process.Start(psi);
						}
						catch(System.ComponentModel.Win32Exception)
						{
							MessageBox.Show("No application is set up to edit HTML files. Codename: Dashboard cannot launch any application for this file.","Codename: Dashboard",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}
					}
					break;
				case(ObjectTypeEnum.Image):
					// The button order differs here: Second means edit and Third means copy.
					boxcoll.ShowForm("Image Object",HeldObject.Name,"View Image","Edit Image","Copy image to clipboard",ObjectTypeEnum.Image);
					if (boxcoll.Result==SelectionEnum.First)
					{
						Bitmap bitmap=HeldObject.GetBitmap();
						bitmap.Save(System.IO.Path.GetTempPath()+"collectedobject.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
						try
						{
							System.Diagnostics.Process.Start(System.IO.Path.GetTempPath()+"collectedobject.bmp");
						}
						catch(System.ComponentModel.Win32Exception)
						{
							MessageBox.Show("No application is associated with this type of file.","Codename: Dashboard",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}
					}
					else if (boxcoll.Result==SelectionEnum.Second)
					{
						//Edit
						SaveFileDialog sfd = new SaveFileDialog();
						// To edit, the image is first saved where the user chooses, in the chosen
						// format, and the editor is then launched on that saved file.
						sfd.Title="Save Image to File...";
						sfd.OverwritePrompt=true;
						sfd.InitialDirectory=System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
						sfd.Filter="Bitmap Image|*.bmp|GIF Image|*.gif|JPEG Image|*.jpg|PNG Image|*.png|Icon|*.ico";
						if (sfd.ShowDialog()==DialogResult.OK)
						{
							string fileext;
							fileext = System.IO.Path.GetExtension(sfd.FileName);
							// The match ignores case, so ".BMP" is written too. An unlisted extension
							// writes nothing, and the editor is still launched on that path.
							switch(fileext.ToLower())
							{
								case (".bmp"):
									HeldObject.GetBitmap().Save(sfd.FileName,ImageFormat.Bmp);
									break;
								case(".gif"):
									HeldObject.GetBitmap().Save(sfd.FileName,ImageFormat.Gif);
									break;
								case (".jpg"):
									HeldObject.GetBitmap().Save(sfd.FileName,ImageFormat.Jpeg);
									break;
								// Both .jpg and .jpeg are written as JPEG.
								case (".jpeg"):
									HeldObject.GetBitmap().Save(sfd.FileName,ImageFormat.Jpeg);
									break;
								case (".png"):
									HeldObject.GetBitmap().Save(sfd.FileName,ImageFormat.Png);
									break;
								case (".ico"):
									HeldObject.GetBitmap().Save(sfd.FileName,ImageFormat.Icon);
									break;
							}
							// Now open the file for editing
							psi=new System.Diagnostics.ProcessStartInfo();
							psi.FileName=sfd.FileName;
							psi.Verb="edit";
							try
							{
								System.Diagnostics.Process.Start(psi);
							}
							catch(System.ComponentModel.Win32Exception)
							{
								MessageBox.Show("No application is set to edit image files. Codename: Dashboard cannot launch any application for this file.","Codename: Dashboard",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
							}
						}
					}
					else if (boxcoll.Result==SelectionEnum.Third)
						Clipboard.SetDataObject(HeldObject.GetBitmap(),true);
					break;
				case(ObjectTypeEnum.RichText):
					boxcoll.ShowForm("Rich Text Object",HeldObject.Name,"Edit the Rich Text", "Copy to clipboard", ObjectTypeEnum.RichText);
					if (boxcoll.Result==SelectionEnum.First)
					{
						sw = new System.IO.StreamWriter(System.IO.Path.GetTempPath()+"collectedobject.rtf");
						sw.Write(HeldObject.GetString());
						sw.Close();
						psi=new System.Diagnostics.ProcessStartInfo();
						psi.FileName=System.IO.Path.GetTempPath()+"collectedobject.rtf";
						psi.Verb="edit";
						try
						{
							System.Diagnostics.Process.Start(psi);
						}
						catch(System.ComponentModel.Win32Exception)
						{
							MessageBox.Show("No application is set up to edit rich text files. Codename: Dashboard cannot launch any application for this file.","Codename: Dashboard",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}
					}
					else if (boxcoll.Result==SelectionEnum.Second)
						Clipboard.SetDataObject(HeldObject.GetObject(),true);
					break;
				case(ObjectTypeEnum.Text):
					boxcoll.ShowForm("Text Object",HeldObject.Name,"Edit the text", "Copy to clipboard", ObjectTypeEnum.Text);
					if (boxcoll.Result==SelectionEnum.First)
					{
						sw = new System.IO.StreamWriter(System.IO.Path.GetTempPath()+"collectedobject.txt");
						sw.Write(HeldObject.GetString());
						sw.Close();
						psi=new System.Diagnostics.ProcessStartInfo();
						psi.FileName=System.IO.Path.GetTempPath()+"collectedobject.txt";
						psi.Verb="edit";
						try
						{
							System.Diagnostics.Process.Start(psi);
						}
						catch(System.ComponentModel.Win32Exception)
						{
							MessageBox.Show("No application is set up to edit plain text files. Codename: Dashboard cannot launch any application for this file.","Codename: Dashboard",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}
					}
					else if (boxcoll.Result==SelectionEnum.Second)
						Clipboard.SetDataObject(HeldObject.GetString());
					break;
				case(ObjectTypeEnum.URL):
					boxcoll.ShowForm("Web Shortcut",HeldObject.Name,"Open in web browser", "Copy to clipboard", ObjectTypeEnum.URL);
					if (boxcoll.Result==SelectionEnum.First)
					{
						// The stored URL content is written to a .url file, which is then
						// shell-opened.
						sw = new System.IO.StreamWriter(System.IO.Path.GetTempPath()+"collectedobject.url");
						sw.Write(HeldObject.GetString());
						sw.Close();
						try
						{
							System.Diagnostics.Process.Start(System.IO.Path.GetTempPath()+"collectedobject.url");
						}
						catch(System.ComponentModel.Win32Exception)
						{
							MessageBox.Show("Codename: Dashboard cannot launch this file.","Codename: Dashboard",MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
						}
					}
					else if (boxcoll.Result==SelectionEnum.Second)
						Clipboard.SetDataObject(HeldObject.GetObject());
					break;
			}
		}

		/// <summary>
		/// Rebuilds the list without every entry for which != against objCollected is false, so
		/// duplicates of that entry are removed too.
		/// </summary>
		private void ObjectDeleteClick(CollectedObject objCollected)
		{
			System.Collections.ArrayList alTemp=new ArrayList();
			for (int i=0;i<alObjects.Count ;i++)
			{
				if ((CollectedObject)alObjects[i]!=objCollected)
					alTemp.Add(alObjects[i]);
			}
			// Refills the same ArrayList instance rather than replacing the field.
			alObjects.Clear();
			for (int i=0;i<alTemp.Count ;i++)
				alObjects.Add(alTemp[i]);
			// Reinitialise
			this.InitializeObjects();
		}

		/// <summary>
		/// Clearing the list also makes InitializeObjects delete the files in the storage folder.
		/// </summary>
		private void DeleteAllItems(object sender, EventArgs e)
		{
			alObjects.Clear();
			this.InitializeObjects();
		}
	}
	public class SavedObjects
	{
		public SavedObjects()
		{
			
		}
	}
}

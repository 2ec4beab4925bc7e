using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Specialized;
using System.Reflection;
using System.IO;
using QuaviLor.Dashboard;
using QuaviLor.Dashboard.PimsxmlCreator;
using QuaviLor.Dashboard.Themer;
using QuaviLor.Dashboard.UI;
using QuaviLor.Dashboard.Components;
using QuaviLor.Dashboard.Components.Attributes;

namespace QuaviLor.Dashboard
{
	public class ComponentContainer : System.Windows.Forms.UserControl, IMainForm
	{
		//Used to send a message back to the main form regarding the components that are loaded into the container.		
		public delegate void ComponentSetChangedHandler();
		public event ComponentSetChangedHandler ComponentSetChanged;
		
		//Used to send a scroll wheel message back to the main form to resize the panel. If this is not done, the 
		//mousewheel starts behaving very strangely.
		public delegate void ScrollWheelHandler(int nDelta);
		public event ScrollWheelHandler ScrollWheel;

		//The splash used for displaying the progress bar and icons.
		private QuaviLor.Dashboard.UI.SplashScreen mainSplash;

		//The theme being currently used by the dashboard.
		Themer.ThemeClass currentTheme;
		public Themer.ThemeClass CurrentTheme {
			get {return currentTheme;}
		}

		//The pin location this container is dealing with
		string strPinLocation = "None";
		public string PinLocation {
			set {strPinLocation = value;}
		}

		//Components that we're to ignore while loading
		StringCollection slIgnoreComponents = new StringCollection();
		public StringCollection IgnoredComponents {
			set {slIgnoreComponents = value;}
		}

		//Used to set the splash screen
		public SplashScreen MainSplash {
			set {mainSplash = value;}
		}

		Bitmap bmpBackground = null;

		private System.Windows.Forms.Timer timer1;
		private System.ComponentModel.IContainer components;	
		
		ArrayList alComponents = new ArrayList();

		public ComponentContainer()
		{
			
			InitializeComponent();
			// Double buffering with all painting in WM_PAINT avoids flicker when the tiled
			// background and components redraw.
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Methods

		#region UI
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.timer1 = new System.Windows.Forms.Timer( this.components );
			this.timer1.Enabled = true;
			this.timer1.Interval = 1000;
			this.timer1.Tick += new System.EventHandler( this.timer1_Tick );

			this.Name = "ComponentContainer";
			this.Resize +=new System.EventHandler(ComponentContainer_Resize);
			this.Load += new System.EventHandler(this.ComponentContainer_Load);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ComponentContainer_Paint);
			
		}
		#endregion

		#region Components
		//Load up all the components in preferences and paint them to the container.
		private ArrayList LoadComponents()
		{
			ArrayList alAssemblyIgnore = new ArrayList();
			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);
			InstalledFeature[]myComponents;

			if (strPinLocation == "Top") 
				myComponents = myPrefs.igTopPin.ifFeature;
			else if (strPinLocation == "Bottom") 
				myComponents = myPrefs.igBottomPin.ifFeature;
			else 
				myComponents = myPrefs.igNonePin.ifFeature;

			if (myComponents == null) 
				return alAssemblyIgnore;

			for (int i = 0; i < myComponents.Length; i++)
			{
				string binaryPath = "";
				// A .dll is taken straight from the Downloaded Components folder, and a .dul is
				// resolved to its binary through DulComponents. Any other extension leaves the
				// path empty, so the File.Exists check below reports it as not found.
				if (Path.GetExtension(myComponents[i].DLLName) == ".dll")
					binaryPath = Application.StartupPath + "\\Downloaded Components\\" + myComponents[i].DLLName;
				else if (Path.GetExtension(myComponents[i].DLLName) == ".dul") 
				{
					DulComponents myDulComponent = new DulComponents();
					binaryPath = myDulComponent.GetComponentBinary(Application.StartupPath + "\\Downloaded Components\\" + myComponents[i].DLLName);
					// An empty result from a .dul removes that DLL name from all three pin groups
					// and saves. The file-not-found entry below is still added for it.
					if (binaryPath == "") 
					{
						myPrefs.igTopPin.RemoveFeature(myComponents[i].DLLName);
						myPrefs.igNonePin.RemoveFeature(myComponents[i].DLLName);
						myPrefs.igBottomPin.RemoveFeature(myComponents[i].DLLName);
						PrefsSerializer.Serialize(ref myPrefs);
					}
				}

				// Missing files are reported before the ignore list is checked, so an ignored
				// component whose file is gone is still reported.
				if (System.IO.File.Exists(binaryPath) == false) 
				{
					AssemblyIgnoreLoad myAssemblyIgnore = new AssemblyIgnoreLoad("System.IO.FileNotFoundException", "File Was Not Found", Path.GetFileName(myComponents[i].DLLName), false);
					alAssemblyIgnore.Add(myAssemblyIgnore);
				}
				else
				{
					//See if we're supposed to ignore this component
					if (slIgnoreComponents.IndexOf(myComponents[i].DLLName) != -1) 
						continue;

					Assembly myAssembly = null;

					try 
					{
						myAssembly = Assembly.LoadFrom(binaryPath);
					}
					catch (System.IO.FileLoadException erLoad) 
					{
						AssemblyIgnoreLoad myAssemblyIgnore = new AssemblyIgnoreLoad("System.IO.FileLoadException", erLoad.Message, Path.GetFileName(myComponents[i].DLLName), false);
						alAssemblyIgnore.Add(myAssemblyIgnore);
						continue;
					}
					catch(System.ArgumentNullException erArg) 
					{
						AssemblyIgnoreLoad myAssemblyIgnore = new AssemblyIgnoreLoad("System.ArgumentNullException", erArg.Message, Path.GetFileName(myComponents[i].DLLName), false);
						alAssemblyIgnore.Add(myAssemblyIgnore);
						continue;
					}
					catch (System.ArgumentException erArg) 
					{
						AssemblyIgnoreLoad myAssemblyIgnore = new AssemblyIgnoreLoad("System.ArgumentException", erArg.Message, Path.GetFileName(myComponents[i].DLLName), false);
						alAssemblyIgnore.Add(myAssemblyIgnore);
						continue;
					}
					catch (System.BadImageFormatException erBad) 
					{
						AssemblyIgnoreLoad myAssemblyIgnore = new AssemblyIgnoreLoad("System.BadImageFormatException", erBad.Message, Path.GetFileName(myComponents[i].DLLName), false);
						alAssemblyIgnore.Add(myAssemblyIgnore);
						continue;
					}

					Type[] Types;
					try 
					{
						Types = myAssembly.GetTypes();
					}
					catch (ReflectionTypeLoadException ex) 
					{
						// Each loader exception is shown in its own message box. The DLL is then
						// skipped without an ignore entry and without changing preferences.
						foreach (Exception e in ex.LoaderExceptions)
							System.Windows.Forms.MessageBox.Show( e.ToString() );
						continue;
					}

					if (Types == null) 
						continue;

					foreach (Type t in Types) 
					{
						//We'll try to find the interface;
						Type[] ComponentInterfaces = t.GetInterfaces();

						if (ComponentInterfaces == null)
							continue;

						foreach (Type ic in ComponentInterfaces)
						{
							// The interface is matched by its full name rather than by type
							// reference. The first type in the assembly that implements it becomes
							// the component.
							if (ic.FullName == "QuaviLor.Dashboard.IComponentInterface") 
							{
								Object myComponent;

								//Try to instantiate the object to test for exceptions
								try 
								{	
									// Construction is attempted here so a component that throws in
									// its constructor is reported and dropped before it reaches
									// the list.
									myComponent = Activator.CreateInstance(t);
								}
								catch (Exception e) 
								{
									//Remove Item
									if (strPinLocation == "Top") 
										myPrefs.igTopPin.RemoveFeature(myComponents[i].DLLName);
									else if (strPinLocation == "Bottom") 
										myPrefs.igBottomPin.RemoveFeature(myComponents[i].DLLName);
									else if (strPinLocation == "None") 
										myPrefs.igNonePin.RemoveFeature(myComponents[i].DLLName);

									//Get the assembly info
									string strComponentBasePath = Path.GetFileName(myComponents[i].DLLName) + ".extra";
									ExtraPimsXml myComponentInfo = new ExtraPimsXml();
									if (System.IO.File.Exists(Application.StartupPath + "\\Downloaded Components\\" + strComponentBasePath))
										ExtraSerializer.Deserialize(ref myComponentInfo, Application.StartupPath + "\\Downloaded Components\\" + strComponentBasePath);

									//Form to alert the user that something went wrong
									ComponentExceptionForm myForm = new ComponentExceptionForm();
									myForm.DLL = myComponents[i].DLLName;
									myForm.ExceptionText = e.ToString();
									myForm.SupportEmail = myComponentInfo.SupportEmail;
									myForm.Website = myComponentInfo.SupportURL;
									myForm.ShowDialog();

									//Place assembly in the ignore assembly list
									AssemblyIgnoreLoad myAssemblyIgnore = new AssemblyIgnoreLoad(e.GetType().FullName, e.Message, myComponents[i].DLLName, true);
									alAssemblyIgnore.Add(myAssemblyIgnore);

									//Write the preferences
									PrefsSerializer.Serialize(ref myPrefs);
									// The loop moves on to the next interface of the same type,
									// not to the next DLL.
									continue;
								}
								
								//Add this object to our component list now
								alComponents.Add(myComponent);

								// These defaults apply unless the type carries
								// InitialHeightAttribute, ComponentTitleAttribute or
								// HasPrefsAttribute.
								int nHeight = 100;
								string strDefaultTitle = "Dashboard Component";
								bool bHasPrefs = false;

								//Get any attributes and set variables accordingly.
								Object[] attribs = t.GetCustomAttributes(false);
								if (attribs != null) 
								{
									foreach (Object a in attribs)
										if (a is InitialHeightAttribute) 
											nHeight = ((InitialHeightAttribute)a).Value;
										else if (a is HasPrefsAttribute) 
											bHasPrefs = true;
										else if (a is ComponentTitleAttribute) 
											strDefaultTitle = ((ComponentTitleAttribute)a).Value;
										else if (a is ComponentIconAttribute) 
										{
											object attribValue = ((ComponentIconAttribute)a).Value;
											if (attribValue is Icon)
												mainSplash.AddIcon((Icon)attribValue);
											else if (attribValue is Bitmap)
												mainSplash.AddIcon((Bitmap)attribValue);
										}
								}

								//Title setting
								if (myComponents[i].Minimized == false) 
								{
									((IComponentInterface)alComponents[alComponents.Count - 1]).Height = nHeight;
									((IComponentInterface)alComponents[alComponents.Count - 1]).LastHeight = nHeight;
									((IComponentInterface)alComponents[alComponents.Count - 1]).Closed = false;
								}
								else 
								{
									((IComponentInterface)alComponents[alComponents.Count - 1]).Height = 19;
									((IComponentInterface)alComponents[alComponents.Count - 1]).LastHeight = nHeight;
									((IComponentInterface)alComponents[alComponents.Count - 1]).Closed = true;
								}
								((IComponentInterface)alComponents[alComponents.Count - 1]).HasPrefs = bHasPrefs;
								((IComponentInterface)alComponents[alComponents.Count - 1]).ComponentTitle = strDefaultTitle;

								((IComponentInterface)alComponents[alComponents.Count - 1]).MyFeature = myComponents[i];
								
								//Since we found the interface, we don't need to loop anymore
								break;
							}
						} //foreach(Type ic in ti)
					} //foreach(Type t in myTypes)
				} //we were able to load an assembly
			} //for (int i = 0; i < myComponents.Length; i++)			

			//Call to setup their themes, sizes and point to their parent and load them up to appear in the window.
			alAssemblyIgnore.AddRange(InitializeComponents());

			//If there were no components, then return blank, otherwise proceed to size everything and place them in position
			if (alComponents.Count == 0) 
				return alAssemblyIgnore;

			//Set the size for the user control
			this.Height = ((IComponentInterface)alComponents[alComponents.Count - 1]).Top + ((IComponentInterface)alComponents[alComponents.Count - 1]).Height;
			
			//Return the assembly ignore list
			return alAssemblyIgnore;
		}

		//Initialze all current components
		private ArrayList InitializeComponents()
		{
			ArrayList alAssemblyIgnore = new ArrayList();
			PrefsClass app = new PrefsClass();
			PrefsSerializer.Deserialize(ref app);
			bool bFound = false;

			int ypos = 0;
			for (int i = 0; i < alComponents.Count; i++)
			{
				//Give this guy his theme
				GiveComponentTheme(alComponents[i]);

				//Point them to the user control
				((IComponentInterface)alComponents[i]).Parent = this;

				//Give them the default location and size 
				((IComponentInterface)alComponents[i]).Top = ypos;
				((IComponentInterface)alComponents[i]).Left = 0;
				((IComponentInterface)alComponents[i]).Width = this.Width;
				((IComponentInterface)alComponents[i]).Tag = i;

				//Give them the necessary information for the menu
				((IComponentInterface)alComponents[i]).ScreenSide = app.pnPrefs.strSide;
				((IComponentInterface)alComponents[i]).BrowserLocation = app.pnPrefs.BrowserLocation;

				//They're not designing within the main application
				((IComponentInterface)alComponents[i]).IsDesigning = false;

				//We know where he is
				((IComponentInterface)alComponents[i]).PinLocation = strPinLocation;

				// A failure in any of these steps disposes the component, removes it from its pin
				// group in the preferences, and lists it as ignored.
				try 
				{
					//Make the component menu
					((IComponentInterface)alComponents[i]).CreateComponentMenu();

					((IComponentInterface)alComponents[i]).InitializeControl();
					
					((IComponentInterface)alComponents[i]).Show();
					((IComponentInterface)alComponents[i]).CheckThemeElements();
				}
				catch (Exception e) 
				{
					//Get the component info
					InstalledFeature featureData = ((IComponentInterface)alComponents[i]).MyFeature;

					//Get the assembly info
					string strComponentBasePath = Path.GetFileName(featureData.DLLName) + ".extra";
					ExtraPimsXml myComponentInfo = new ExtraPimsXml();
					if (System.IO.File.Exists(Application.StartupPath + "\\Downloaded Components\\" + strComponentBasePath))
						ExtraSerializer.Deserialize(ref myComponentInfo, Application.StartupPath + "\\Downloaded Components\\" + strComponentBasePath);

					//Form to alert the user that something went wrong
					ComponentExceptionForm myForm = new ComponentExceptionForm();
					myForm.DLL = featureData.DLLName;
					myForm.ExceptionText = e.ToString();
					myForm.SupportEmail = myComponentInfo.SupportEmail;
					myForm.Website = myComponentInfo.SupportURL;
					myForm.ShowDialog();

					//Dispose of the object, remove it from the list
					((IComponentInterface)alComponents[i]).Dispose();
					((IComponentInterface)alComponents[i]).Hide();
					alComponents.RemoveAt(i);

					//Place in the ignore list
					AssemblyIgnoreLoad myAssemblyIgnore = new AssemblyIgnoreLoad(e.GetType().FullName, e.Message, featureData.DLLName, true);
					alAssemblyIgnore.Add(myAssemblyIgnore);

					//Write the good prefs
					if (strPinLocation == "Top") 
						app.igTopPin.RemoveFeature(featureData.DLLName);
					else if (strPinLocation == "Bottom") 
						app.igBottomPin.RemoveFeature(featureData.DLLName);
					else if (strPinLocation == "None") 
						app.igNonePin.RemoveFeature(featureData.DLLName);
					PrefsSerializer.Serialize(ref app);

					//Something not right, we found a bad type
					bFound = true;
					// RemoveAt has shifted the later components down by one. Stepping i back makes
					// the next pass handle the component that now sits at this index instead of
					// skipping it.
					i--;
					continue;
				}
				
				//Set the current height
				if (((IComponentInterface)alComponents[i]).Height == 19) 
					((IComponentInterface)alComponents[i]).ComponentMinimized();
				else 
					((IComponentInterface)alComponents[i]).ComponentMaximized();

				//Move to the next one
				ypos += ((IComponentInterface)alComponents[i]).Height;
			}

			//We had to call this because one of the components wasn't created, they need to be retagged for this to work
			if (bFound == true) 
				ReTagComponents();
			
			return alAssemblyIgnore;
		}

		//Method to give the component the container's theme
		private void GiveComponentTheme(Object objComponent)
		{
			((IComponentInterface)objComponent).V2BmpComponentBackground = currentTheme.V2ComponentBackground;
			((IComponentInterface)objComponent).V2BmpComponentTitleBar = currentTheme.V2ComponentTitleBar;
			((IComponentInterface)objComponent).V2BmpMaximizeButton = currentTheme.V2ComponentMaximizeButton;
			((IComponentInterface)objComponent).V2BmpMaximizeButtonDown = currentTheme.V2ComponentMaximizeButtonDown;
			((IComponentInterface)objComponent).V2BmpMaximizeButtonHighlight = currentTheme.V2ComponentMaximizeButtonHighlight;
			((IComponentInterface)objComponent).V2BmpMinimizeButton = currentTheme.V2ComponentMinimizeButton;
			((IComponentInterface)objComponent).V2BmpMinimizeButtonDown = currentTheme.V2ComponentMinimizeButtonDown;
			((IComponentInterface)objComponent).V2BmpMinimizeButtonHighlight = currentTheme.V2ComponentMinimizeButtonHighlight;
			((IComponentInterface)objComponent).ComponentFont = new Font(currentTheme.V2FontName, Convert.ToSingle(7.5));
			((IComponentInterface)objComponent).ComponentTextColor = currentTheme.V2FontColor;
			((IComponentInterface)objComponent).ComponentTitleColor = currentTheme.V2TitleColor;
			((IComponentInterface)objComponent).ComponentTextHighlight = currentTheme.V2HighlightColor;
			((IComponentInterface)objComponent).V2BDrawSeparatorLines = currentTheme.V2DrawSeparatorLines;
		}

		//Method to add a component to the container
		public void AddComponent(Object objComponent, bool bPinningAllowed) 
		{
			((IComponentInterface)objComponent).Parent = this;
			((IComponentInterface)objComponent).AllowPinning = bPinningAllowed;
			((IComponentInterface)objComponent).PinLocation = strPinLocation;
			((IComponentInterface)objComponent).CreateComponentMenu();
			// Added components go to the end of the list. ReTagComponents then restacks all of
			// them and resizes the control.
			alComponents.Add(objComponent);
			//Add to the top of the pin collection
			ReTagComponents();
		}

		public AssemblyIgnoreLoad LoadSingleComponent(string DLLPath)
		{
			string binaryPath = "";

			if (Path.GetExtension(DLLPath) == ".dll")
				binaryPath = DLLPath;
			else if (Path.GetExtension(DLLPath) == ".dul") 
			{
				DulComponents myDulComponent = new DulComponents();
				binaryPath = myDulComponent.GetComponentBinary(DLLPath);
			}

			// An extension other than .dll or .dul, or a .dul that resolves to nothing, ends here
			// before any load attempt.
			if (binaryPath == "") 
				return new AssemblyIgnoreLoad("System.ArgumentException", "Filename cannot be a zero-length string.", Path.GetFileName(DLLPath), false);

			Assembly myAssembly = null;
			AssemblyIgnoreLoad myAssemblyIgnore = null;

			try 
			{
				myAssembly = Assembly.LoadFrom(binaryPath);
			}
			catch (System.IO.FileLoadException erLoad) 
			{
				myAssemblyIgnore = new AssemblyIgnoreLoad("System.IO.FileLoadException", erLoad.Message, Path.GetFileName(binaryPath), false);
				return myAssemblyIgnore;
			}
			catch(System.ArgumentNullException erArg) 
			{
				myAssemblyIgnore = new AssemblyIgnoreLoad("System.ArgumentNullException", erArg.Message, Path.GetFileName(binaryPath), false);
				return myAssemblyIgnore;
			}
			catch (System.ArgumentException erArg) 
			{
				myAssemblyIgnore = new AssemblyIgnoreLoad("System.ArgumentException", erArg.Message, Path.GetFileName(binaryPath), false);
				return myAssemblyIgnore;
			}
			catch (System.BadImageFormatException erBad) 
			{
				myAssemblyIgnore = new AssemblyIgnoreLoad("System.BadImageFormatException", erBad.Message, Path.GetFileName(binaryPath), false);
				return myAssemblyIgnore;
			}

			// GetTypes is not guarded here. A ReflectionTypeLoadException goes to the caller.
			Type[] Types = myAssembly.GetTypes();
			if (Types == null) 
				return new AssemblyIgnoreLoad("System.BadImageFormatException", "No types were found within the assembly.", binaryPath, false);

			foreach (Type t in Types) 
			{
				bool bBreak = false;

				//We'll try to find the interface;
				Type[] ti = t.GetInterfaces();

				if (ti == null)
					continue;

				foreach (Type ic in ti)
				{
					if (ic.FullName == "QuaviLor.Dashboard.IComponentInterface") 
					{
						Object myComponent = null;

						//Try to instantiate the object to test for exceptions
						try 
						{	
							myComponent = Activator.CreateInstance(t);
						}
						catch (Exception e) 
						{
							//Get the component info
							PrefsClass myPrefs = new PrefsClass();
							PrefsSerializer.Deserialize(ref myPrefs);

							//Remove Item
							if (strPinLocation == "Top") 
								myPrefs.igTopPin.RemoveFeature(Path.GetFileName(DLLPath));
							else if (strPinLocation == "Bottom") 
								myPrefs.igBottomPin.RemoveFeature(Path.GetFileName(DLLPath));
							else if (strPinLocation == "None") 
								myPrefs.igNonePin.RemoveFeature(Path.GetFileName(DLLPath));

							//Get the assembly info
							string strComponentBasePath = Path.GetFileName(DLLPath) + ".extra";
							ExtraPimsXml myComponentInfo = new ExtraPimsXml();
							if (System.IO.File.Exists(Application.StartupPath + "\\Downloaded Components\\" + strComponentBasePath))
								ExtraSerializer.Deserialize(ref myComponentInfo, Application.StartupPath + "\\Downloaded Components\\" + strComponentBasePath);

							//Form to alert the user that something went wrong
							ComponentExceptionForm myForm = new ComponentExceptionForm();
							myForm.DLL = Path.GetFileName(DLLPath);
							myForm.ExceptionText = e.ToString();
							myForm.SupportEmail = myComponentInfo.SupportEmail;
							myForm.Website = myComponentInfo.SupportURL;
							myForm.ShowDialog();

							myAssemblyIgnore = new AssemblyIgnoreLoad(e.GetType().FullName, e.Message, Path.GetFileName(DLLPath), true);
							//Write the preferences
							PrefsSerializer.Serialize(ref myPrefs);
							// After a failed construction the search continues. The returned
							// record is the last one set, or null when a component was added.
							continue;
						}

						((IComponentInterface)myComponent).ComponentInstalled();

						//Add this object to our component list now
						alComponents.Add(myComponent);
						
						int nHeight = 100;
						string strDefaultTitle = "Dashboard Component";
						bool bHasPrefs = false;

						//Get any attributes and set variables accordingly.
						Object[] attribs = t.GetCustomAttributes(false);
						if (attribs != null) 
						{
							foreach (Object a in attribs) 
								if (a is InitialHeightAttribute) 
									nHeight = ((InitialHeightAttribute)a).Value;
								else if (a is ComponentTitleAttribute)
									strDefaultTitle = ((ComponentTitleAttribute)a).Value;
								else if (a is HasPrefsAttribute) 
									bHasPrefs = true;
						}

						//Title setting
						((IComponentInterface)alComponents[alComponents.Count - 1]).HasPrefs = bHasPrefs;
						((IComponentInterface)alComponents[alComponents.Count - 1]).Height = nHeight;
						((IComponentInterface)alComponents[alComponents.Count - 1]).LastHeight = nHeight;
						((IComponentInterface)alComponents[alComponents.Count - 1]).ComponentTitle = strDefaultTitle;
						((IComponentInterface)alComponents[alComponents.Count - 1]).MyFeature = new InstalledFeature(Path.GetFileName(DLLPath), false, nHeight, strDefaultTitle);
						
						//Set this baby up
						InitializeSingleComponent(alComponents[alComponents.Count - 1]);

						//Since we found the interface, we don't need to loop anymore
						bBreak = true;
						break;
					}
				} //foreach(Type ic in ti)				

				//Since we successfully loaded this major loop up, we won't want any more than one component, since
				//we only support one component per dlls, this kills the loop, figures that this is faster than a return :)
				if (bBreak == true)
					break;
			} //foreach(Type t in myTypes)

			//Since new components take up space
			SizeUserControl();

			//We opted to have this return even though the error will never be displayed to the form.
			return myAssemblyIgnore;

		}

		//Initialze a single component
		private void InitializeSingleComponent(Object objComponent)
		{
			PrefsClass app = new PrefsClass();
			PrefsSerializer.Deserialize(ref app);

			//Point them to the user control
			((IComponentInterface)objComponent).Parent = this;

			//Place it in the correct position
			if (alComponents.Count - 2 != -1) 
				((IComponentInterface)objComponent).Top = ((IComponentInterface)alComponents[alComponents.Count - 2]).Top + ((IComponentInterface)alComponents[alComponents.Count - 2]).Height;
			((IComponentInterface)objComponent).Left = 0;
			((IComponentInterface)objComponent).Width = this.Width;
			((IComponentInterface)objComponent).Tag = new Random().Next(1000000);

			//Give them the necessary information for the menu
			((IComponentInterface)objComponent).ScreenSide = app.pnPrefs.strSide;
			((IComponentInterface)objComponent).BrowserLocation = app.pnPrefs.BrowserLocation;

			//They're not designing within the main application
			((IComponentInterface)objComponent).IsDesigning = false;
			((IComponentInterface)objComponent).PinLocation = strPinLocation;

			//Give him the current theme
			GiveComponentTheme(objComponent);

			try 
			{
				//Make his menu
				((IComponentInterface)objComponent).CreateComponentMenu();

				//Initialize the control
				((IComponentInterface)objComponent).InitializeControl();
				
				//And show him!
				((IComponentInterface)objComponent).Show();
				((IComponentInterface)objComponent).CheckThemeElements();
			}
			catch (Exception e) 
			{
				//Get the component info
				InstalledFeature featureData = ((IComponentInterface)objComponent).MyFeature;

				//Get the assembly info
				string strComponentBasePath = Path.GetFileName(featureData.DLLName) + ".extra";
				ExtraPimsXml myComponentInfo = new ExtraPimsXml();
				if (System.IO.File.Exists(Application.StartupPath + "\\Downloaded Components\\" + strComponentBasePath))
					ExtraSerializer.Deserialize(ref myComponentInfo, Application.StartupPath + "\\Downloaded Components\\" + strComponentBasePath);

				//Form to alert the user that something went wrong
				ComponentExceptionForm myForm = new ComponentExceptionForm();
				myForm.DLL = featureData.DLLName;
				myForm.ExceptionText = e.ToString();
				myForm.SupportEmail = myComponentInfo.SupportEmail;
				myForm.Website = myComponentInfo.SupportURL;
				myForm.ShowDialog();

				//Dispose of the object, remove it from the list
				((IComponentInterface)objComponent).Dispose();
				((IComponentInterface)objComponent).Hide();
				// The failed component is removed by reference, and its entry is removed from this
				// container's pin group and saved.
				alComponents.Remove(objComponent);

				//Write the good prefs
				if (strPinLocation == "Top") 
					app.igTopPin.RemoveFeature(featureData.DLLName);
				else if (strPinLocation == "None") 
					app.igNonePin.RemoveFeature(featureData.DLLName);
				else if (strPinLocation == "Bottom") 
					app.igBottomPin.RemoveFeature(featureData.DLLName);

				PrefsSerializer.Serialize(ref app);		
			}
			
			//Set the current height
			if (((IComponentInterface)objComponent).Height == 19) 
				((IComponentInterface)objComponent).ComponentMinimized();
			else 
				((IComponentInterface)objComponent).ComponentMaximized();

			//Reorder the tags
			ReTagComponents();
		}

		//We called this since the positions in the array list may have changed so we'll SEND
		//an order tag to the component as well. This way we can see which ones were deleted and act 
		//accordingly.
		private void ReTagComponents() 
		{
			int ypos = 0;
			for (int i = 0; i < alComponents.Count; i++) 
			{
				((IComponentInterface)alComponents[i]).Top = ypos;
				((IComponentInterface)alComponents[i]).Tag = new Random(i).Next(1000000);
				ypos += ((IComponentInterface)alComponents[i]).Height;
			}
			SizeUserControl();
		}

		public void RemoveSingleComponent(int Tag) 
		{
			for (int i = 0; i < alComponents.Count; i++) 
			{
				// Tags are position-based, so this matches the component currently at that
				// position.
				if (((IComponentInterface)alComponents[i]).Tag == Tag) 
				{
					((IComponentInterface)alComponents[i]).ClosingComponent();
					((IComponentInterface)alComponents[i]).Hide();
					((IComponentInterface)alComponents[i]).Dispose();
					string strDLLName = ((IComponentInterface)alComponents[i]).MyFeature.DLLName;
					alComponents.RemoveAt(i);

					//Reorder the preferences
					PrefsClass myPrefs = new PrefsClass();
					PrefsSerializer.Deserialize(ref myPrefs);

					// The preferences entry is removed by the component's DLL name, since entries
					// that failed to load stay in the saved list without a place on screen.
					if (strPinLocation == "Top") 
						myPrefs.igTopPin.RemoveFeature(strDLLName);
					else if (strPinLocation == "None") 
						myPrefs.igNonePin.RemoveFeature(strDLLName);
					else if (strPinLocation == "Bottom") 
						myPrefs.igBottomPin.RemoveFeature(strDLLName);

					PrefsSerializer.Serialize(ref myPrefs);
					
					//Reset the positions
					ReTagComponents();

					//Resize this baby
					if (Parent is OuterComponentContainer)
						((OuterComponentContainer)Parent).CheckControlHeight();

					break;
				}
			}
		}

		public void RemoveSingleComponent(string DLL) 
		{
			int i = 0;
			for (; i < alComponents.Count; i++) 
			{
				// DLL names are compared case-insensitively. The name is removed from all three
				// pin groups, whichever one this container holds.
				if (((IComponentInterface)alComponents[i]).MyFeature.DLLName.ToLower() == DLL.ToLower()) 
				{
					((IComponentInterface)alComponents[i]).ClosingComponent();
					((IComponentInterface)alComponents[i]).Hide();
					((IComponentInterface)alComponents[i]).Dispose();
					alComponents.RemoveAt(i);

					//Reset the positions
					ReTagComponents();

					//Resize this baby
					if (Parent is OuterComponentContainer)
						((OuterComponentContainer)Parent).CheckControlHeight();
				}
			}

			//Remove it from the preferences
			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);

			myPrefs.igTopPin.RemoveFeature(DLL);
			myPrefs.igBottomPin.RemoveFeature(DLL);
			myPrefs.igNonePin.RemoveFeature(DLL);
			
			PrefsSerializer.Serialize(ref myPrefs);
		}

		//Used to reorder components by dragging in the container, receives the current set in component tag titles
		//and moves them as requested by the calling dragged component's title menu.
		public void ComponentDragged(int MyTag, int ComponentTag) 
		{
			int MyTagLocation = -1;
			int ComponentTagLocation = -1;

			for (int i = 0; i < alComponents.Count; i++) 
			{
				if (((IComponentInterface)alComponents[i]).Tag == MyTag)
					MyTagLocation = i;
				else if (((IComponentInterface)alComponents[i]).Tag == ComponentTag)
					ComponentTagLocation = i;
			}

			Object objComponent;
			
			try 
			{
				// If the dragged tag was not found, the index is -1 and ArrayList throws
				// ArgumentOutOfRangeException. The drag is then dropped without changing anything.
				objComponent = alComponents[ComponentTagLocation];
			}
			catch (IndexOutOfRangeException) 
			{
				return;
			}
			catch (ArgumentOutOfRangeException) 
			{
				return;
			}

			alComponents.RemoveAt(ComponentTagLocation);
			// The component is removed before being reinserted at the target's index. With A,B,C,
			// dragging C onto A removes index 2 and inserts at 0, giving C,A,B.
			alComponents.Insert(MyTagLocation, objComponent);

			//Repaint all the components
			ReTagComponents();

			//Reset the preferences
			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);

			// The pin group's feature list is rebuilt from the on-screen order, so the saved order
			// matches what the user sees after the drag.
			InstalledFeature[] myComponents = new InstalledFeature[alComponents.Count];

			for (int i = 0; i < alComponents.Count; i++) 
			{
				myComponents[i] = ((IComponentInterface)alComponents[i]).MyFeature;	
			}

			// Any pin location other than "Top" or "Bottom" writes to the None group.
			if (strPinLocation == "Top") 
				myPrefs.igTopPin.ifFeature = myComponents;
			else if (strPinLocation == "Bottom") 
				myPrefs.igBottomPin.ifFeature = myComponents;
			else 
				myPrefs.igNonePin.ifFeature = myComponents;

			PrefsSerializer.Serialize(ref myPrefs);
		}
		#endregion

		#region IMainForm members
		public void ResumeAutoHide() { }

		public void ContainerMessage(string Message) {}
		void IMainForm.ContainerMessage(string Message, string Param1) {}
		void IMainForm.ContainerMessage(string Message, string Param1, string Param2) {}
		void IMainForm.ContainerMessage(string Message, string Param1, string Param2, string Param3) {}
		public void ChangeTheme() {}

		public void SwitchSide(string ScreenSide) 
		{
			//Change all the screen sides
			for (int i = 0; i < alComponents.Count; i++) 
			{	
				((IComponentInterface)alComponents[i]).SwitchingSide();
				((IComponentInterface)alComponents[i]).ScreenSide = ScreenSide;
			}
		}

		public void RestoreWindow() {}
			
		public void ComponentPrefs(int nComponent) {}

		public void ComponentResize(int nComponent) 
		{
			//Move the titles to their proper positions
			int ypos = 0;
			for (int i = 0; i < alComponents.Count; i++) 
			{
				((IComponentInterface)alComponents[i]).Top = ypos;

				ypos += ((IComponentInterface)alComponents[i]).Height;
			}

			//Enlarge and contract the user control
			SizeUserControl();
		}

		public int FindComponent(string ComponentClass) 
		{
			// The first component whose class matches is returned as its tag, which RelayMessage
			// looks the receiver up by. -1 means none matched.
			for (int i = 0; i < alComponents.Count; i++) 
				if (alComponents[i].GetType().FullName == ComponentClass) 
					return ((IComponentInterface)alComponents[i]).Tag;

			return -1;
		}

		public void HaltAutoHide() { }

		public ComponentMessageResult RelayMessage(int nSender, int nTag, ComponentMessage message) 
		{
			//See if we can find the sender
			string strSender = "";
			// If more than one component carried the sender's tag, the last one found would be
			// used as the sender.
			for (int i = 0; i < alComponents.Count; i++) {
				if (((IComponentInterface)alComponents[i]).Tag == nSender) 
					strSender = alComponents[i].GetType().FullName;
			}

			// An unknown sender is reported as ReceivingComponentInvalid, the same result as an
			// unknown receiver.
			if (strSender == "") 
				return ComponentMessageResult.ReceivingComponentInvalid;
			
			//Now we'll wait for the right object that has the right tag
			for (int i = 0; i < alComponents.Count; i++) 
			{
				if (((IComponentInterface)alComponents[i]).Tag == nTag) 
				{
					//We found the right guy
					return ((IComponentInterface)alComponents[i]).ReceiveMessage(strSender, message);
				}
			}

			return ComponentMessageResult.ReceivingComponentInvalid;						
		}

		#endregion

		#region SysTray Menu
		//Called when the component is being maximized
		public void ComponentResizeDone() 
		{
			SizeUserControl();
		}

		public void ScrollWheelMoved(int nDelta) 
		{
			if (ScrollWheel != null)
				ScrollWheel(nDelta);
		}

		#endregion		

		#region Pin Stuffs

		public void PinComponent(Object objComponent, string strLocation) 
		{
			// The component leaves this list before the outer container takes it, so the restack
			// below no longer counts it.
			alComponents.Remove(objComponent);
			((OuterComponentContainer)(Parent)).PinComponent(objComponent, strLocation);
			//Reposition the window and resize it

			ReTagComponents();
		}

		public void UnpinComponent(Object objComponent) 
		{
			//User control will handle the unpinning and repositioning
			alComponents.Remove(objComponent);
			((QuaviLor.Dashboard.UI.MainForm)(Parent)).UnpinComponent(objComponent);
			//Reposition the window and resize it
			ReTagComponents();
		}
		
		//Called when a component is maximized by the user's request, it will store these variables in the 
		//preferences file to be used when the dashboard is load.
		public void ComponentMaximized(int Tag) 
		{
			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);

			//Find the component being maximized
			for (int i = 0; i < alComponents.Count; i++) 
			{
				if (((IComponentInterface)alComponents[i]).Tag == Tag) 
				{
					string strDLLName = ((IComponentInterface)alComponents[i]).MyFeature.DLLName;

					// FindComponent looks up by DLL name within the pin group. The minimised state
					// is saved so the next load restores it.
					if (strPinLocation == "Top") 
						myPrefs.igTopPin.ifFeature[myPrefs.igTopPin.FindComponent(strDLLName)].Minimized = false;
					else if (strPinLocation == "Bottom") 
						myPrefs.igBottomPin.ifFeature[myPrefs.igBottomPin.FindComponent(strDLLName)].Minimized = false;
					else 
						myPrefs.igNonePin.ifFeature[myPrefs.igNonePin.FindComponent(strDLLName)].Minimized = false;

					break;
				}
			}

			PrefsSerializer.Serialize(ref myPrefs);
		}

		//Same as component maximized
		public void ComponentMinimized(int Tag) 
		{
			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);

			//Find the component being minimized
			for (int i = 0; i < alComponents.Count; i++) 
			{
				if (i > alComponents.Count - 1) 
				{
					break;
				}

				if (((IComponentInterface)alComponents[i]).Tag == Tag) 
				{
					string strDLLName = ((IComponentInterface)alComponents[i]).MyFeature.DLLName;

					if (strPinLocation == "Top") 
						myPrefs.igTopPin.ifFeature[myPrefs.igTopPin.FindComponent(strDLLName)].Minimized = true;
					else if (strPinLocation == "Bottom") 
						myPrefs.igBottomPin.ifFeature[myPrefs.igBottomPin.FindComponent(strDLLName)].Minimized = true;
					else 
						myPrefs.igNonePin.ifFeature[myPrefs.igNonePin.FindComponent(strDLLName)].Minimized = true;

					break;
				}
			}

			PrefsSerializer.Serialize(ref myPrefs);
		}

		public int GetMyLocation(int Tag) 
		{
			for (int i = 0; i < alComponents.Count; i++) 
				if (((IComponentInterface)alComponents[i]).Tag == Tag) 
					return i;
			return -1;
		}

		#endregion

		//Reads the preferences and gets the current theme and loads it up
		private void ReadPrefsTheme()
		{
			PrefsClass myPrefs = null;
			try
			{
				myPrefs = new PrefsClass();
				PrefsSerializer.Deserialize(ref myPrefs);
				// If the theme saved in preferences cannot be loaded, the theme "V12" is used and
				// written back. The next start then loads it directly.
				currentTheme = new Themer.ThemeClass(myPrefs.pnPrefs.strCurrentTheme,true);
			}
			catch (Themer.CannotLoadThemeException)
			{
				System.Windows.Forms.MessageBox.Show("An error occurred loading the Dashboard theme. The default theme will be applied.","Theme Error",MessageBoxButtons.OK,MessageBoxIcon.Information);
				currentTheme = new Themer.ThemeClass("V12",true);
				myPrefs.pnPrefs.strCurrentTheme = "V12";
				PrefsSerializer.Serialize(ref myPrefs);
			}

		}

		#region Sizing Stuff
		private void SizeUserControl()
		{
			int nTotalComponentHeight = 0;
			for (int i = 0; i < alComponents.Count; i++) 
				nTotalComponentHeight += ((IComponentInterface)alComponents[i]).Height;

			// The control's height is the sum of the component heights. It is 0 when there are
			// none.
			this.Height = nTotalComponentHeight;
			// This fires on every resize, including every timer tick. Handlers run about once a
			// second even when nothing has changed.
			if (ComponentSetChanged != null) 
				ComponentSetChanged();
		}
		#endregion

		//Changes the theme of the container and all components.
		public void ChangeTheme(string strTheme)
		{
			string themeName;
			try
			{
				// When the requested theme fails, "V12" is both applied and saved in its place.
				currentTheme = new Themer.ThemeClass(strTheme,true);
				themeName = strTheme;
			}
			catch (Themer.CannotLoadThemeException)
			{
				System.Windows.Forms.MessageBox.Show("An error occurred loading the Dashboard theme. The default theme will be applied.","Theme Error",MessageBoxButtons.OK,MessageBoxIcon.Information);
				currentTheme = new Themer.ThemeClass("V12",true);
				themeName = "V12";
			}

			PrefsClass myPrefs = new PrefsClass();
			PrefsSerializer.Deserialize(ref myPrefs);
			myPrefs.pnPrefs.strCurrentTheme = themeName;
			PrefsSerializer.Serialize(ref myPrefs);

			// The background is rebuilt from the new theme, and components are re-themed one by
			// one afterwards. Each re-checks its theme elements and repaints.
			CreateBackgroundImage();
			this.Invalidate();

			for (int i = 0; i < alComponents.Count; i++ ) 
			{
				GiveComponentTheme(alComponents[i]);
				((IComponentInterface)alComponents[i]).CheckThemeElements();
				((IComponentInterface)alComponents[i]).Invalidate();
			}
		}

		//Called to suspend all components
		public void SuspendAllComponents() {
			for (int i = 0; i < alComponents.Count; i++) 
				((IComponentInterface)alComponents[i]).SuspendComponent();
		}

		//Called to resume all components
		public void ResumeAllComponents() {
			for (int i = 0; i < alComponents.Count; i++) 
				((IComponentInterface)alComponents[i]).ResumeComponent();
		}

		//Loads the main application
		public ArrayList LoadApp()
		{		
			// Components are loaded from the preferences for this container's pin location, so
			// PinLocation must be set before this call.
			ArrayList alAssemblyIgnore = LoadComponents();
			SizeUserControl();
			return alAssemblyIgnore;
		}

		//Closes all components
		public void ClosingAllComponents() {
			for (int i = 0; i < alComponents.Count; i++)
				((IComponentInterface)alComponents[i]).ClosingComponent();
		}
		#endregion

		#region Events
		private void ComponentContainer_Load(object sender, System.EventArgs e)
		{
			// The theme is read on Load because loading and theming components depends on
			// currentTheme. The background is then built from it.
			ReadPrefsTheme();
			CreateBackgroundImage();
		}

		private void timer1_Tick(object sender, System.EventArgs e)
		{
			SizeUserControl();
		}

		private void ComponentContainer_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			try 
			{
				// bmpBackground stays null until Load or the first resize. Any drawing failure is
				// swallowed, so the control paints nothing rather than throwing during WM_PAINT.
				e.Graphics.DrawImage(bmpBackground, 0, 0);
			}
			catch (System.Exception ) {}
		}

		private void CreateBackgroundImage() 
		{
			//Make up a bitmap as big as this control will ever grow
			try 
			{
				// The bitmap is fixed at the sidebar width by 1000 pixels. Anything the control draws beyond that
				// size gets no background.
				bmpBackground = new Bitmap(MainForm.SidebarWidth,1000);
			}
			catch (System.ArgumentException)
			{
				return;
			}
			Graphics myGraphics = Graphics.FromImage(bmpBackground);

			// Tiles the theme's main background every 3 pixels down the bitmap. For a height of
			// 1000 this runs 1000 / 3 + 3 = 336 times, so the last tile starts at y = 1005. Any
			// tile past the bottom edge is clipped by GDI+.
			for (int i = 0; i < bmpBackground.Height / 3 + 3; i++) 
			{
				try 
				{
					// A theme with no main background image throws NullReferenceException here. It
					// is swallowed for each row, leaving the bitmap blank instead of stopping the
					// control from being created.
					myGraphics.DrawImage(currentTheme.V2MainBackground, 0, i * 3, currentTheme.V2MainBackground.Width, currentTheme.V2MainBackground.Height);
				}
				catch (System.NullReferenceException) {}
			}
			myGraphics.Dispose();
		}

		private void ComponentContainer_Resize(object sender, EventArgs e) {
			// The background bitmap is built here only when a resize comes before Load. Load and
			// ChangeTheme build it again from their theme.
			if (bmpBackground == null) 
				CreateBackgroundImage();
		}
		#endregion		
	}
}

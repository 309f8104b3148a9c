using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using FMI.CityGuide.SDK;
using FMI.CityGuide.SDK.Types;
using System.IO;
using System.Text;
using System.Reflection;
namespace CGLauncher
{
	/// <summary>
	/// Summary description for Form1.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		// this file will be read by the main application
		private static string FalkCityGuideFileName = "cg_slist.dat";

		public Form1()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.ClientSize = new System.Drawing.Size(314, 215);
			this.Click += new System.EventHandler(this.Form1_Click);
			this.Load += new System.EventHandler(this.Form1_Load);
		}
		#endregion

		/// <summary>
		/// The main entry point for the application.
		/// </summary>

		static void Main()
		{
			Application.Run(new Form1());
		}
		
		/// <summary>
		/// Covers the whole primary screen with no border or caption, so no title bar shows.
		/// </summary>
		protected void SetFormPosition(Form1 mDlgForm)
		{
			mDlgForm.Location = new System.Drawing.Point(0, 0);
			mDlgForm.Size = new System.Drawing.Size(
				System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width, 
				System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height);
			mDlgForm.Width = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
			mDlgForm.Height = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
			mDlgForm.ControlBox = false;			
			mDlgForm.MaximizeBox = false;
			mDlgForm.MinimizeBox = false;

			mDlgForm.FormBorderStyle = FormBorderStyle.None; // to hide the caption text
			
			mDlgForm.Text ="";
		}

		private void Form1_Load(object sender, System.EventArgs e)
		{
			// reset cursor (if disk error was in));
			Cursor.Current = null;	
			SetFormPosition(this);	// to avoid titlebar
			BringToFront();			// to avoid titlebar



			int mode = 0;	// to simulate failure flag
			StartFalkCityGuide(ref mode);	// first start falk city guide ( mode is 1 means succesfully) 
			FormTemp formTemp = new FormTemp();


			// FormTemp closes itself as soon as it gets focus, so this returns quickly. Closing
			// the main form then ends Application.Run.
			formTemp.ShowDialog();
			Close();

		}
		private static String FalkCityGuidePath()
		{
			// Directory of the running module, cut at the last separator, e.g. "\Program
			// Files\CG\CGLauncher.exe" becomes "\Program Files\CG".
			String path = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;
			path = path.Substring(0, path.LastIndexOf(Path.DirectorySeparatorChar));

			return path;
		}

		/* ------------------------------------------------------------------------ */
		/// <summary>
		/// Geodezische Koordinaten in Mercator koordinaten umwandeln
		/// </summary>
		/// <param name="lon">
		/// Longitude in Grad
		/// </param>
        /// <param name="lat">
        /// Latitude in Grad
        /// </param>
        /// <param name="m_x">
        /// Mercator x (Ergebnis) in Meter
        /// </param>
        /// <param name="m_y">
        /// Mercator y (Ergebnis) in Meter
        /// </param>
        private static void Geodez2Mercator(double lon, double lat, ref int m_x, ref int m_y) {
            // Longitude scales linearly, e.g. lon 180 gives 2 * 1.00075433980428198e7 = 20015086 m
            // and lon 0 gives 0.
            m_x = (int)((2 * 1.00075433980428198e7 * lon) / 180);
            double tan = Math.Tan((float)Math.PI / 4 + (float)Math.PI * (lat / 360));
            // At lat 0 the tangent is 1, so m_y is 0. Near lat -90 the tangent is not positive and
            // the logarithm is undefined, so m_y falls back to 0 instead.
            if (tan > 0) {
                m_y = (int)(6371000 * Math.Log(tan));
            } else {
                m_y = 0;
            }
        }

		/// <summary>
		/// Serialize the givven list of stations. To avoid 
		/// time consuming readings of Falkmap index files,
		/// we convert list to text file. This file will be 
		/// read by our application later.
		/// </summary>
		/// <param name="poiCount"> count of the stations</param>
		/// <param name="pois">reference to the stations list</param>
		private static void SerializeStationList(int poiCount, ref IEnumerator pois)
		{
			// Nothing is written for an empty or missing list, so an existing file from an earlier
			// run stays in place.
			if (poiCount <= 0 || pois == null) {
				return;
			}

			FileStream fileStream = null;
			StreamWriter streamWriter = null;

			try {
				string dir = Path.Combine(FalkCityGuidePath(), "data");
				if (!Directory.Exists(dir)) {
					Directory.CreateDirectory(dir);
				}
				// path to file
				string path = Path.Combine(dir, FalkCityGuideFileName);
				// delete file if it exist
				File.Delete(path);
				// The old file is deleted first because OpenOrCreate does not truncate, so
				// leftover bytes from a longer earlier file would remain after the new content.
				fileStream = new FileStream(path, FileMode.OpenOrCreate);
				streamWriter = new StreamWriter(fileStream, Encoding.Default);
				// Reset makes the enumeration start at the first station even if the enumerator
				// was already advanced.
				pois.Reset();
				streamWriter.WriteLine("Version=1.0");
				streamWriter.WriteLine();
				int i = 0;
				while (pois.MoveNext()) {
					SDKFalkCityGuidePoi poi = pois.Current as SDKFalkCityGuidePoi;
					// Each station block is: section header, name, blank line, Mercator x,
					// Mercator y, type, ID, blank line, "0". The reader depends on this line
					// order. Sections are numbered from 0.
					streamWriter.WriteLine("[Station_" + Convert.ToString(i) + "]");
					streamWriter.WriteLine(poi.GetName());
					streamWriter.WriteLine();
               
                    int mercatorX = 0;
                    int mercatorY = 0;                
                    // Here is a conversion from Geodezic to Mercator coordinates.
				    Geodez2Mercator(poi.GetGeoWGS84_X(), poi.GetGeoWGS84_Y(), ref mercatorX, ref mercatorY);

                    streamWriter.WriteLine(mercatorX);
                    streamWriter.WriteLine(mercatorY);
					// poi type
					streamWriter.WriteLine("8"); // 8 = landmark in CG
					// group
					streamWriter.WriteLine(poi.GetID());
					streamWriter.WriteLine();
					streamWriter.WriteLine("0");
					// Flushing per station keeps every finished block on disk if a later write
					// throws an IOException.
					streamWriter.Flush();
					i += 1;
				}
			} catch (IOException ) {
				// On an IOException the finally block still closes both streams, and the file may
				// hold only part of the list.
				return;
			} finally {
				if (streamWriter != null) streamWriter.Close();
				if (fileStream != null) fileStream.Close();
			}
		}

		/// <summary>
		/// Über die ein FalkCityGuide gestartet wird
		/// </summary>
		/// <param name="mode">2-FalkCityGuide kann nicht gestartet werden, 1-falkCityguide hat erfolgreich ausgeführt</param>
		private static void StartFalkCityGuide(ref int mode)
		{
			// wir brauchen SDKFalkCityGuide
			SDKFalkCityGuide m_FalkCityGuide = new SDKFalkCityGuide();
			// Init runs with the splash screen. Run uses it again only when InitData returned
			// 14680071.
			int iFlagValue = SDKFlag.FCG_SplashScreenYes;
			int iRetVal = m_FalkCityGuide.InitData(iFlagValue);
			iFlagValue = SDKFlag.FCG_SplashScreenNo;
			switch (iRetVal) {
				case SDKPackage.iPACKAGE_NOTINIT:
					MessageBox.Show("Fehler beim Initialisieren des Falk City Guides");
					// mode 2 means the guide could not be started. Only a zero Run result with
					// stations sets mode 1.
					mode = 2;
					return;
				case 14680071:
					iFlagValue = SDKFlag.FCG_SplashScreenYes;
					break;
				case SDKPackage.iPACKAGE_MAPS_NONE:
					MessageBox.Show(
						"Es sing keine Gebietspakete " + 
						"installiert. Der Falk City Guide " + 
						"kann nicht gestartet werden. Bitte " +
						"installieren Sie zuerst Gebietspakete.");
					mode = 2;
					return;
				default:         
					break;
			}
			// Landessprache deutsch
			// SetGUILocale(int iLCID) setzt Sprache
			// http://www.microsoft.com/globaldev/reference/lcid-all.aspx
			// 1031,1033
			iRetVal = m_FalkCityGuide.SetGUILocale(1031);
			if(iRetVal == SDKPackage.iLangNotSupported) {
				MessageBox.Show("Sprache wird nicht unterstützt");
				mode = 2;
				return;
			}
			int poiCount = 0;
			IEnumerator pois = null;
			iRetVal = m_FalkCityGuide.Run(iFlagValue, ref poiCount, ref pois);			
			switch (iRetVal) {
				case SDKPackage.iPACKAGE_OUTOFMEMORY:
					MessageBox.Show("Speicher reicht nicht aus, um Falk City Guide zu starten");
					mode = 2;
					break;
				case 14680069: 
					MessageBox.Show("Interner Fehler: Sprache wurde nicht gesetzt.");
					mode = 2;
					break;
				default:
				{ 
					// if no error occured
					if (iRetVal == 0) {
						if ( poiCount > 0)	{						
							SerializeStationList(poiCount, ref pois);
							mode = 1;
							// Both flag file paths start with a separator, so they are created at
							// the filesystem root, not in the program directory. Only whether the
							// file exists is used as the signal.
							CreateFlagFile("\\get_cg_pois");
						} else {
							// something was wrong with the station list. 
							// go directly to find a route
							mode = 2;
							CreateFlagFile("\\no_splash");
						}
					}
					m_FalkCityGuide.UnloadData();
					break;
				}			
			}
		}

		private static void CreateFlagFile(string filePath) {
			try {				
				File.Create(filePath);
			} catch (IOException ) {
				return;				
			}
		}

		/// <summary>
		/// allocate unmanaged memory for unicode strings
		/// </summary>
		private class Memory
		{
			private const int LMEM_FIXED    = 0x0000;
			private const int LMEM_MOVEABLE = 0x0002;
			private const int LMEM_ZEROINIT = 0x0040;	

			[DllImport("coredll.dll", SetLastError=true)]
			static extern IntPtr LocalAlloc( uint flags, uint bytes);

			[DllImport("coredll.dll", SetLastError=true)]
			static extern IntPtr LocalFree( IntPtr mem);

			[DllImport("coredll.dll", 
				 SetLastError=true)]
			static extern IntPtr LocalReAlloc( IntPtr mem,  uint bytes, uint flags);

			// This method allocates zero-initialized unmanaged memory.
			public static IntPtr AllocHLocal( uint cb) 
			{
				return LocalAlloc( LMEM_ZEROINIT, cb);
			}

			// This method frees the unmanaged memory.
			public static bool FreeHLocal( IntPtr hlocal) 
			{
				if(!hlocal.Equals(IntPtr.Zero)) 
				{
					// LocalFree returns null on success, so any other result is reported as false.
					if(!IntPtr.Zero.Equals(LocalFree(hlocal))) 
					{
						return false;
					}
					hlocal = IntPtr.Zero;
				}
				return true;
			}

			// This method reallocates the unmanaged memory.
			public static IntPtr ReAllocHLocal(IntPtr pv, uint cb) 
			{
				// LMEM_MOVEABLE lets the block move. On failure Zero is returned and pv still owns
				// the old block.
				IntPtr pvTemp = LocalReAlloc(pv, cb, LMEM_MOVEABLE);
				if(pvTemp.Equals( IntPtr.Zero )) 
				{
					return IntPtr.Zero;
				}
				return pvTemp;
			}

			// This method copies a string to unmanaged unicode memory.
			public static IntPtr StringToHLocalUni(string s) 
			{
				// An empty string yields Zero, the same value as a failed allocation.
				if(s.Length == 0) 
				{
					return IntPtr.Zero;
				}
				uint length = (uint)s.Length;
				// One extra UTF-16 unit is kept for the terminator, e.g. "abc" gives 8 bytes. Only
				// 6 are copied, and the zero-initialized last 2 bytes end the string.
				uint bytes = 2 * (1 + length);
				IntPtr hlocal = AllocHLocal(bytes);
				if(hlocal.Equals( IntPtr.Zero )) 
				{
					return IntPtr.Zero;
				}
				Marshal.Copy(s.ToCharArray(), 0, hlocal, s.Length);
				return hlocal;
			}
		}

		private void Form1_Click(object sender, System.EventArgs e)
		{
		
		}
	}
}

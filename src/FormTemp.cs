using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FMI.CityGuide.SDK;
namespace CGLauncher
{
	/// <summary>
	/// Summary description for FormTemp.
	/// </summary>
	public class FormTemp : System.Windows.Forms.Form
	{
		/// <summary>
		/// A borderless form of size 0 by 0 that Form1 shows as a modal dialog.
		/// </summary>
		public FormTemp()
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
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FormTemp));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.ClientSize = new System.Drawing.Size(0, 0);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.GotFocus += new System.EventHandler(this.FormTemp_GotFocus);

		}
		#endregion

		/// <summary>
		/// Closes on the first focus, so the dialog is never visible for long.
		/// </summary>
		private void FormTemp_GotFocus(object sender, System.EventArgs e)
		{
			Close();
		}
	


	}
}

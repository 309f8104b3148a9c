/*
 * Runs the launcher form against area packages in temporary folders and checks the station list
 * and flag files it writes. Each run points FALK_CITYGUIDE_DATA at the test's data, deletes the
 * shared station list, moves the current directory into a fresh work folder and runs Form1 on a
 * message loop. Meanwhile a timer closes every other form it finds and counts it as a message.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Xunit;
namespace CGLauncher.Tests
{
	/// <summary>
	/// Starts the launcher as its Main does, on area packages of the test's own.
	/// </summary>
	public class LauncherTests
	{
		private static string StationList = Path.Combine(
			Path.GetDirectoryName(typeof(Form1).Assembly.Location), "data", "cg_slist.dat");

		private string work = NewFolder();

		private static string NewFolder()
		{
			string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(dir);
			return dir;
		}

		/// <summary>
		/// Runs Form1 until it closes by itself, with its flag files in the test's
		/// own folder; returns how many messages it showed (each is closed).
		/// </summary>
		private int Launch(string dataFolder)
		{
			Environment.SetEnvironmentVariable("FALK_CITYGUIDE_DATA", dataFolder);
			// The list sits beside the test assembly and all tests share it, so a file from an
			// earlier run is removed before any assertion reads it.
			File.Delete(StationList);
			string before = Environment.CurrentDirectory;
			Environment.CurrentDirectory = work;
			ArrayList messages = new ArrayList();
			int ticks = 0;
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate {
				ticks += 1;
				// Counting down keeps the indices valid while closed forms drop out of OpenForms.
				for (int i = Application.OpenForms.Count - 1; i >= 0; i--) {
					Form form = Application.OpenForms[i];
					// At 100 ms a tick, 100 ticks give FormTemp about ten seconds to close on its
					// own.
					if (form is FormTemp && ticks > 100) {
						form.Close();	// it did not close by itself
					} else if (!(form is Form1) && !(form is FormTemp)) {
						// A form can still be listed on a later tick, so the check keeps it
						// counted only once.
						if (!messages.Contains(form)) messages.Add(form);
						form.Close();
					}
				}
			};
			timer.Start();
			try {
				Application.Run(new Form1());
			} finally {
				timer.Dispose();
				Environment.CurrentDirectory = before;
			}
			Assert.True(ticks <= 100, "FormTemp did not close by itself");
			return messages.Count;
		}

		[Fact]
		public void WritesStationsAndLeavesFlag()
		{
			string data = NewFolder();
			File.WriteAllLines(Path.Combine(data, "area.txt"), new string[] {
				"7;Ost;90;45", "8;West;-45;-45" });

			Assert.Equal(0, Launch(data));

			Assert.Equal(
				"Version=1.0\n\n" +
				"[Station_0]\nOst\n\n10007543\n5615231\n8\n7\n\n0\n" +
				"[Station_1]\nWest\n\n-5003771\n-5615230\n8\n8\n\n0\n",
				File.ReadAllText(StationList).Replace("\r\n", "\n"));
			Assert.True(File.Exists(Path.Combine(work, "\\get_cg_pois")));
		}

		[Fact]
		public void PackageWithoutStationsWritesNoListButNoSplashFlag()
		{
			string data = NewFolder();
			File.WriteAllText(Path.Combine(data, "area.txt"), "");

			Assert.Equal(0, Launch(data));

			Assert.False(File.Exists(StationList));
			Assert.True(File.Exists(Path.Combine(work, "\\no_splash")));
		}

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void WithoutPackagesShowsMessageAndWritesNothing(bool folderExists)
		{
			// Passing null removes the variable, so one case has no data folder and the other has
			// an empty one; each should show one message.
			Assert.Equal(1, Launch(folderExists ? NewFolder() : null));

			Assert.False(File.Exists(StationList));
			Assert.Empty(Directory.GetFiles(work));
		}
	}
}

/*
 * Runs the program's private static Main by reflection with command-line arguments, and checks its
 * exit code and what it leaves in the registry or shows in the window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace I_Ching.Tests
{
	public class MainTests
	{
		/// <summary>
		/// Main is private to FormMain, so Ui.Call invokes it on the type and its int exit code is
		/// unboxed.
		/// </summary>
		static int Main(params string[] args)
		{
			return (int)Ui.Call(typeof(FormMain), "Main", new object[] { args });
		}

		[Fact]
		public void RegisterWritesTheFileType()
		{
			// /R registers the .I-Ching extension, an icon taken from the executable and an open
			// command that passes the file path.
			Assert.Equal(0, Main("/R"));
			Assert.Equal("I-Ching.File", Registry.ClassesRoot.OpenSubKey(".I-Ching").GetValue(""));
			Assert.Equal(Application.ExecutablePath + ",0", Registry.ClassesRoot.OpenSubKey(@"I-Ching.File\DefaultIcon").GetValue(""));
			Assert.Equal(Application.ExecutablePath + " \"%1\"", Registry.ClassesRoot.OpenSubKey(@"I-Ching.File\shell\open\command").GetValue(""));
		}

		[Fact]
		public void UnregisterRemovesTheFileTypeAndTheUserSettings()
		{
			// Registers first, with the other prefix and case, so /u has keys to remove.
			Assert.Equal(0, Main("-r"));
			// A user setting is created so the test can confirm that unregistering removes the
			// whole key above it.
			Registry.CurrentUser.CreateSubKey(@"Software\TelraDex\I-Ching\1.0.0").SetValue("DataPath", "/tmp");
			Assert.Equal(0, Main("/u"));
			Assert.Null(Registry.ClassesRoot.OpenSubKey(".I-Ching"));
			Assert.Null(Registry.ClassesRoot.OpenSubKey("I-Ching.File"));
			Assert.Null(Registry.CurrentUser.OpenSubKey(@"Software\TelraDex"));

			// Nothing is left to remove
			Assert.Equal(1, Main("-U"));
		}

		[Fact]
		public void StartsTheWindowOnAnExistingFileOnly()
		{
			string comment = null;
			Timer timer = new Timer();
			// Main blocks in the message loop while the window is open, so the timer reads the
			// comment and closes the window to let Main return.
			timer.Tick += delegate
			{
				FormMain form = Application.OpenForms.OfType<FormMain>().FirstOrDefault();
				if (form != null)
				{
					timer.Stop();
					comment = Ui.Get<Label>(form, "labelComment").Text;
					form.Close();
				}
			};
			timer.Start();
			Assert.Equal(0, Main(HexagramTests.Write("From the command line", 0, 0, 0, 0, 0, 0)));
			Assert.Equal("From the command line", comment);

			// A path that does not exist is ignored
			Ui.SetStartFile(null);
			timer.Start();
			Assert.Equal(0, Main("/no/such/file.I-Ching"));
			Assert.Equal("", comment);
			timer.Dispose();
		}
	}
}

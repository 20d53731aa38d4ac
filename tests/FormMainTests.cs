/*
 * Drives the main window through its private controls as a user would, and checks what it shows in
 * each state: the open state with six yang lines, a loaded or saved figure, the reading tabs, the
 * analyse tab, the About box, F1 help and exit. Each test starts its own window with Ui.Start,
 * acts through PerformClick or checkbox changes, and compares texts and images with entries of one
 * shared Resources instance. File dialogs and message boxes are modal, so Ui.OnModal answers them
 * from a timer while the click that opened them blocks. Figures are written with
 * HexagramTests.Write, one value per line from the bottom up: 0 and 2 are still yang and yin, and
 * setting the low bit makes a line moving.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace I_Ching.Tests
{
	public class FormMainTests
	{
		/// <summary>
		/// One instance serves every test, since the tests only read strings from it.
		/// </summary>
		static readonly Resources res = new Resources();

		static T Get<T>(FormMain form, string name)
		{
			return Ui.Get<T>(form, name);
		}

		static string Text(FormMain form, string name)
		{
			return Get<Control>(form, name).Text;
		}

		/// <summary>
		/// The line images are private fields of the form's hexagram object, so Assert.Same checks
		/// that a picture box shows exactly that instance and not merely an equal picture.
		/// </summary>
		static Image LineImage(FormMain form, string name)
		{
			return Ui.Get<Image>(Get<Hexagram>(form, "hexagram"), name);
		}

		/// <summary>
		/// Builds the heading the form shows for a hexagram; for example Label(44) gives "44. "
		/// followed by the Name44 resource.
		/// </summary>
		static string Label(uint number)
		{
			return number + ". " + res.GetString("Name" + number);
		}

		/// <summary>
		/// A new directory under the temp path, named by a GUID, so the saved file and the DataPath
		/// it leaves can be compared with an exact path.
		/// </summary>
		static string NewDirectory()
		{
			return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
		}

		[Fact]
		public void StartsWithSixYangLinesOnEveryTab()
		{
			using (FormMain form = Ui.Start())
			{
				Assert.Equal(res.GetString("Caption") + " 1.0", form.Text);
				// With no file, each line starts as a still yang line and its button is shown so
				// the user can turn it.
				for (int i = 1; i <= 6; i++)
				{
					Assert.Same(LineImage(form, "imageLineYang"), Get<PictureBox>(form, "pictureBoxLine" + i).Image);
					Assert.True(Get<Button>(form, "buttonLine" + i).Visible);
				}
				Assert.Equal(Label(1), Text(form, "labelIdeoOld"));
				Assert.Contains(res.GetString("TranslatedName1"), Text(form, "richTextBoxHexagrams"));
				Assert.Contains(res.GetString("Judgement1"), Text(form, "richTextBoxJudgements"));
				Assert.Contains(res.GetString("Image1"), Text(form, "richTextBoxImages"));
				Assert.Contains("No line is moving", Text(form, "richTextBoxLines"));
				Assert.Equal(res.GetString("ButtonOpen"), Text(form, "buttonFunc"));
			}
		}

		[Fact]
		public void StartsOnAFileOrReportsABadOne()
		{
			// The bottom line is a moving yang and the rest are still yang, so the changed figure
			// is one yin line under five yang lines, hexagram 44.
			string path = HexagramTests.Write("Start question", 1, 0, 0, 0, 0, 0);
			using (FormMain form = Ui.Start(path))
			{
				Assert.Equal("Start question", Text(form, "labelComment"));
				Assert.Equal(Label(44), Text(form, "labelIdeoNew"));
				Assert.Equal(res.GetString("ButtonNew"), Text(form, "buttonFunc"));
				// Once a figure is loaded the lines can no longer be turned, so the line buttons
				// are hidden and the function button offers New.
				Assert.False(Get<Button>(form, "buttonLine1").Visible);
				Assert.Equal(Path.GetDirectoryName(path), Application.UserAppDataRegistry.GetValue("DataPath"));
			}

			string bad = Path.GetTempFileName();
			File.WriteAllText(bad, "a comment and no figure\r\n");
			FormMain failed = null;
			// Start only returns once the error box has been closed by MessageOf, so failed is
			// assigned inside the lambda and used afterwards.
			Assert.Equal(res.GetString("ExceptIChingFile"), Ui.MessageOf(() => failed = Ui.Start(bad)));
			using (failed)
			{
				// A rejected start file leaves the window in the open state.
				Assert.Equal(res.GetString("ButtonOpen"), Text(failed, "buttonFunc"));
				Assert.True(Get<Button>(failed, "buttonLine1").Visible);
			}
		}

		[Fact]
		public void LineButtonTurnsItsLine()
		{
			using (FormMain form = Ui.Start())
			{
				// A click turns a still yang line into a moving one; line three changing gives
				// hexagram 10, and with a figure to keep the function button offers Save.
				Get<Button>(form, "buttonLine3").PerformClick();
				Assert.Same(LineImage(form, "imageLineYangOld"), Get<PictureBox>(form, "pictureBoxLine3").Image);
				Assert.Equal(Label(10), Text(form, "labelIdeoNew"));
				Assert.Contains(res.GetString("Name10"), Text(form, "richTextBoxHexagrams"));
				Assert.Contains("Nine in the third place:", Text(form, "richTextBoxLines"));
				Assert.Equal(res.GetString("ButtonSave"), Text(form, "buttonFunc"));
			}
		}

		[Fact]
		public void SaveWritesTheFigure()
		{
			string directory = NewDirectory();
			string path = Path.Combine(directory, "Saved question.I-Ching");
			using (FormMain form = Ui.Start())
			{
				Get<Button>(form, "buttonLine1").PerformClick();
				// The click opens the save dialog, which ChooseFile fills with the path and
				// confirms.
				Ui.OnModal(() => Get<Button>(form, "buttonFunc").PerformClick(), dialog => Ui.ChooseFile(dialog, path));
				// The comment label takes the file name without its extension.
				Assert.Equal("Saved question", Text(form, "labelComment"));
				Assert.Equal(res.GetString("ButtonNew"), Text(form, "buttonFunc"));
				Assert.Equal(directory, Application.UserAppDataRegistry.GetValue("DataPath"));
			}
			// Reading the file back through a separate Hexagram checks what was written, not what
			// the form still holds.
			Hexagram saved = new Hexagram();
			saved.Open(path);
			Assert.Equal(44u, saved.NewNumber);
		}

		[Fact]
		public void OpenLoadsAFigureAndRejectsABadFile()
		{
			string bad = Path.GetTempFileName();
			File.WriteAllText(bad, "\r\n\r\n");
			string good = HexagramTests.Write("Opened question", 2, 2, 2, 2, 2, 2);
			using (FormMain form = Ui.Start())
			{
				Button buttonFunc = Get<Button>(form, "buttonFunc");
				string message = null;
				// Two modal windows come in turn: first the file dialog, then the error box for
				// the bad file, whose text is captured before it is closed.
				Ui.OnModal(() => buttonFunc.PerformClick(), dialog => Ui.ChooseFile(dialog, bad),
					box => message = Ui.CloseMessage(box));
				Assert.Equal(res.GetString("ExceptIChingFile"), message);
				// A rejected file changes nothing: the button still offers Open and the figure is
				// still hexagram 1.
				Assert.Equal(res.GetString("ButtonOpen"), buttonFunc.Text);
				Assert.Equal(Label(1), Text(form, "labelIdeoOld"));

				// Six still yin lines give hexagram 2 with a yin top line.
				Ui.OnModal(() => buttonFunc.PerformClick(), dialog => Ui.ChooseFile(dialog, good));
				Assert.Equal(Label(2), Text(form, "labelIdeoOld"));
				Assert.Same(LineImage(form, "imageLineYin"), Get<PictureBox>(form, "pictureBoxLine6").Image);
				Assert.Equal("Opened question", Text(form, "labelComment"));
				Assert.Equal(res.GetString("ButtonNew"), buttonFunc.Text);
			}
		}

		[Fact]
		public void NewGoesBackToTheOpenState()
		{
			using (FormMain form = Ui.Start(HexagramTests.Write("Old question", 0, 0, 0, 0, 0, 0)))
			{
				// In the loaded state the function button offers New, and clicking it brings back
				// the line buttons without any dialog.
				Get<Button>(form, "buttonFunc").PerformClick();
				Assert.Equal(res.GetString("ButtonOpen"), Text(form, "buttonFunc"));
				Assert.Equal("", Text(form, "labelComment"));
				Assert.True(Get<Button>(form, "buttonLine6").Visible);
			}
		}

		[Fact]
		public void ReadingTabsShowBothHexagramsAndTheMovingLines()
		{
			// Fire over thunder (21) with the first and third lines moving changes into fire over mountain (56)
			using (FormMain form = Ui.Start(HexagramTests.Write("Reading", 1, 2, 3, 0, 2, 0)))
			{
				Assert.Contains(Label(21), Text(form, "richTextBoxHexagrams"));
				Assert.Contains(Label(56), Text(form, "richTextBoxHexagrams"));
				Assert.Contains(res.GetString("Judgement56"), Text(form, "richTextBoxJudgements"));
				Assert.Contains(res.GetString("Image21"), Text(form, "richTextBoxImages"));
				Assert.Equal(Label(56), Text(form, "labelIdeoNew"));
				Assert.NotNull(Get<PictureBox>(form, "pictureBoxIdeoOld").Image);

				// Each moving line's heading in bold above its reading, and no other line
				Get<TabControl>(form, "tabControl").SelectedTab = Get<TabPage>(form, "tabPageLines");
				// DoEvents processes the tab change before the selection font of the box is read.
				Application.DoEvents();
				RichTextBox lines = Get<RichTextBox>(form, "richTextBoxLines");
				// Line three holds 3, a moving yin line, so its heading says six; line one holds
				// 1, a moving yang, so it says nine; line two is still and has no text.
				int heading = lines.Text.IndexOf("Six in the third place:");
				// Selecting a few characters of the heading makes SelectionFont report their
				// style.
				lines.Select(heading, 3);
				Assert.True(lines.SelectionFont.Bold);
				lines.Select(lines.Text.IndexOf("The task is old"), 3);
				Assert.False(lines.SelectionFont.Bold);
				Assert.Contains("Nine at the beginning:", lines.Text);
				Assert.DoesNotContain("in the second place", lines.Text);

				// The governing ruler of 21 is its fifth line
				Assert.Same(LineImage(form, "imageLordDominant"), Get<PictureBox>(form, "pictureBoxLord5").Image);
				// Line one holds no ruler, so its box has no image.
				Assert.Null(Get<PictureBox>(form, "pictureBoxLord1").Image);
			}

			using (FormMain form = Ui.Start(HexagramTests.Write("All moving", 3, 3, 3, 3, 3, 3)))
			{
				// Six moving yin lines bring the special text for all sixes.
				Assert.Contains("All six lines are sixes:", Text(form, "richTextBoxLines"));
			}
		}

		[Fact]
		public void AnalyseMirrorsInvertsAndSwapsTheTrigrams()
		{
			// Earth over thunder (24), the bottom line moving
			using (FormMain form = Ui.Start(HexagramTests.Write("Analyse", 1, 2, 2, 2, 2, 2)))
			{
				Get<TabControl>(form, "tabControl").SelectedTab = Get<TabPage>(form, "tabPageAnalyse");
				CheckBox mirror = Get<CheckBox>(form, "checkBoxMirror");
				CheckBox invert = Get<CheckBox>(form, "checkBoxInvert");
				// Mirroring turns the figure upside down: the moving yang bottom line of 24 goes
				// to the top, giving 23, and keeps its moving image.
				mirror.Checked = true;
				Assert.Equal(Label(23), Text(form, "labelIdeoOld"));
				Assert.Same(LineImage(form, "imageLineYangOld"), Get<PictureBox>(form, "pictureBoxLine6").Image);
				mirror.Checked = false;
				Assert.Equal(Label(24), Text(form, "labelIdeoOld"));
				// Inverting swaps yin and yang in every line: five yin over a yang become five
				// yang over a yin, 44, and the judgement follows.
				invert.Checked = true;
				Assert.Equal(Label(44), Text(form, "labelIdeoOld"));
				Assert.Contains(res.GetString("Judgement44"), Text(form, "richTextBoxJudgements"));
				invert.Checked = false;

				// The lower trigram is thunder now and earth once the bottom line has changed
				Button swap = Get<Button>(form, "buttonSwapTrigram");
				Assert.Contains("Chen", Text(form, "richTextBoxLowerTrigram"));
				// Each click toggles the lower trigram between its current form and its form after
				// the moving bottom line has changed, and its first picture box follows.
				swap.PerformClick();
				Assert.Contains("K'un", Text(form, "richTextBoxLowerTrigram"));
				Assert.Same(LineImage(form, "imageLineYin"), Get<PictureBox>(form, "pictureBoxTrigram1").Image);
				swap.PerformClick();
				Assert.Contains("Chen", Text(form, "richTextBoxLowerTrigram"));
				Assert.Same(LineImage(form, "imageLineYang"), Get<PictureBox>(form, "pictureBoxTrigram1").Image);
			}
		}

		[Fact]
		public void AboutMenuShowsVersionAndBuildDate()
		{
			using (FormMain form = Ui.Start())
			{
				// No system menu reaches a window under Mono: the message comes as Windows sends it
				object[] args = { Message.Create(form.Handle, Win32.WM_SYSCOMMAND, (IntPtr)1, IntPtr.Zero) };
				string text = Ui.MessageOf(() => Ui.Call(form, "WndProc", args));
				Version version = typeof(FormMain).Assembly.GetName().Version;
				// The build date comes from the version: Build counts days from the start of 2000
				// and Revision counts two-second steps, so Build 100 and Revision 1800 give 100
				// days and one hour after it.
				DateTime built = new DateTime(2000, 1, 1).AddDays(version.Build).AddSeconds(version.Revision * 2);
				// The test therefore only passes on an assembly built within the last two days.
				Assert.InRange(built, DateTime.Now.AddDays(-2), DateTime.Now);
				// The About text is filled with version 1.0, the build date in general short
				// format and "release".
				Assert.Equal(String.Format(res.GetString("AboutText"), 1, 0, built.ToString("g"), "release"), text);
			}
		}

		[Fact]
		public void F1ShowsTheHelpOfTheControl()
		{
			using (FormMain form = Ui.Start())
			{
				// F1 reaches the control as WM_HELP
				Button button = Get<Button>(form, "buttonFunc");
				object[] args = { Message.Create(button.Handle, 0x53, IntPtr.Zero, IntPtr.Zero) };
				Ui.Call(button, "WndProc", args);
				// The help text appears in the help provider's private tooltip control; for the
				// function button in its open state it is HelpOpen.
				Control tip = Ui.Get<Control>(Get<HelpProvider>(form, "helpProvider"), "tooltip");
				Assert.True(tip.Visible);
				Assert.Equal(res.GetString("HelpOpen"), tip.Text);
			}
		}

		[Fact]
		public void ExitClosesTheWindow()
		{
			FormMain form = Ui.Start();
			// Exit closes and disposes the form, so no using block is needed.
			Get<Button>(form, "buttonExit").PerformClick();
			Assert.True(form.IsDisposed);
		}
	}
}

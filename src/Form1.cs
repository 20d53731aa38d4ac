/*
 * Main window of a Windows Forms program that shows a six-line hexagram held in the `hexagram`
 * field, plus a command-line mode that registers or removes the `.I-Ching` file association.
 * Buttons, checkboxes and the open/save dialogs each change `hexagram`, refresh the line pictures
 * and then call UpdateForm, which rebuilds every picture and RTF box from it. The field `uState`
 * drives one multi-purpose button through a cycle: Open loads a file and goes to New, a line click
 * goes to Save, a save goes to New, and New goes back to Open. Resources fetches localized strings
 * and images.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Reflection;
using System.Resources;
using Microsoft.Win32;
using System.IO;

namespace I_Ching
{
	public partial class FormMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Entry point. The exit code is 0 on success and 1 when registering or unregistering
		/// fails. STAThread is required because Windows Forms and its common file dialogs need a
		/// single-threaded apartment.
		/// </summary>
		[STAThread]
		static int Main(string[] args)
		{
			// Only the first argument is examined. An unknown switch or a path that does not exist
			// still starts the window normally.
			if(args.Length > 0)
			{
				// The third argument `true` makes the comparison ignore case, so "/R", "-r" and
				// "/r" all register.
				if(String.Compare(args[0], "/r", true) == 0 || String.Compare(args[0], "-r", true) == 0)
				{
					// Registrieren
					return Register();
				}
				else if(String.Compare(args[0], "/u", true) == 0 || String.Compare(args[0], "-u", true) == 0)
				{
					// Registrierung aufheben
					return Unregister();
				}
				else if(File.Exists(args[0]))
				{
					// The path is stored in the static field before the form is constructed.
					strFileName = args[0];
				}
			}

			// Blocks until the main window closes.
			Application.Run(new FormMain());
			return 0;
		}

		// Registrieren
		private static int Register()
		{
			// The result is 0 when every key was written and 1 if any step throws. Keys created
			// before the failing step are left in place.
			int nResult = 0;
			string strApp = Application.ExecutablePath;

			// Writing under HKEY_CLASSES_ROOT usually needs administrator rights, so a normal user
			// ends up in the catch with result 1.
			RegistryKey reg = Registry.ClassesRoot;
			try
			{
				// .I-Ching
				//   (Default) = I-Ching.File
				RegistryKey key1 = reg.CreateSubKey(".I-Ching");
				// The empty value name sets the key's default value, which maps the extension to
				// the ProgID created below.
				key1.SetValue("", "I-Ching.File");

				// I-Ching.File
				//   (Default) = I-Ching Hexagram File
				//   DefaultIcon
				//       (Default) = <Programmpfad>,0
				//   shell
				//       open
				//           command
				//               (Default) = <Programmpfad> "%1"
				RegistryKey key2 = reg.CreateSubKey("I-Ching.File");
				key2.SetValue("", "I-Ching Hexagram File");
				RegistryKey key3 = key2.CreateSubKey("DefaultIcon");
				// The ",0" suffix selects the first icon embedded in the executable.
				key3.SetValue("", String.Format("{0},0", strApp));
				key3 = key2.CreateSubKey("shell");
				key3 = key3.CreateSubKey("open");
				key3 = key3.CreateSubKey("command");
				// "%1" is quoted so a document path containing spaces reaches Main as a single
				// args[0].
				key3.SetValue("", String.Format("{0} \"%1\"", strApp));
			}
			catch
			{
				nResult = 1;
			}

			return nResult;
		}

		// Registrierung aufheben
		private static int Unregister()
		{
			// Each deletion has its own try, so one failure does not skip the rest.
			// DeleteSubKeyTree throws when the key is absent, so running /u twice returns 1.
			int nResult = 0;

			try
			{
				Registry.ClassesRoot.DeleteSubKeyTree(".I-Ching");
			}
			catch
			{
				nResult = 1;
			}
			try
			{
				Registry.ClassesRoot.DeleteSubKeyTree("I-Ching.File");
			}
			catch
			{
				nResult = 1;
			}

			// Removes the per-user settings subtree under the vendor key in HKCU\Software.
			RegistryKey key1 = Registry.CurrentUser.OpenSubKey("Software", true);
			// If either key is missing, key2 is null. The call below then throws, the catch sets
			// result 1, and the null check later skips the vendor cleanup.
			RegistryKey key2 = key1.OpenSubKey("TelraDex", true);
			try
			{
				key2.DeleteSubKeyTree("I-Ching");
			}
			catch
			{
				nResult = 1;
			}

			// The vendor key is removed only when it has no remaining subkeys or values, so other
			// entries stored beside it survive.
			if(key2 != null && key2.SubKeyCount == 0 && key2.ValueCount == 0)
			{
				try
				{
					key1.DeleteSubKeyTree("TelraDex");
				}
				catch
				{
					nResult = 1;
				}
			}

			return nResult;
		}

		// Alle Informationen im Formular aktualisieren
		private void UpdateForm()
		{
			// Each Resources instance creates its own two ResourceManagers.
			Resources res = new Resources();

			// Bilder der Linien-Steuerelemente abrufen
			pictureBoxLord1.Image = hexagram.GetLordImage(0);
			// Indices 0 to 5 map to the controls numbered 1 to 6.
			pictureBoxLord2.Image = hexagram.GetLordImage(1);
			pictureBoxLord3.Image = hexagram.GetLordImage(2);
			pictureBoxLord4.Image = hexagram.GetLordImage(3);
			pictureBoxLord5.Image = hexagram.GetLordImage(4);
			pictureBoxLord6.Image = hexagram.GetLordImage(5);

			// Texte und Bilder der anderen Steuerelemente aktualisieren
			labelIdeoOld.Text = String.Format("{0}. {1}", hexagram.OldNumber,
				hexagram.OldName);
			// "Old" is the hexagram as cast and "New" the one it changes into. The new fields are
			// filled in the labels even when no line is changing.
			labelIdeoNew.Text = String.Format("{0}. {1}", hexagram.NewNumber,
				hexagram.NewName);
			pictureBoxIdeoOld.Image = hexagram.OldIdeogram;
			pictureBoxIdeoNew.Image = hexagram.NewIdeogram;

			// Text im RichTextBox-Steuerelement, das Informationen über das
			// Hexagramm enthält, aktualisieren
			if(hexagram.Changing)
			{
				// The resource strings are RTF templates for String.Format. Any literal RTF braces
				// in them must be doubled, and this one takes six placeholders.
				richTextBoxHexagrams.Rtf = String.Format(res.GetString("FmtHexagrams1"),
					hexagram.OldNumber, hexagram.OldName, hexagram.OldTranslatedName,
					hexagram.NewNumber, hexagram.NewName, hexagram.NewTranslatedName);
			}
			else
			{
				richTextBoxHexagrams.Rtf = String.Format(res.GetString("FmtHexagrams2"),
					hexagram.OldNumber, hexagram.OldName, hexagram.OldTranslatedName);
			}

			// Text im RichTextBox-Steuerelement, das die Deutungen enthält,
			// aktualisieren
			if(hexagram.Changing)
			{
				// RTF ignores raw CR/LF, so each text line break is turned into a \par paragraph
				// mark before it is inserted.
				richTextBoxJudgements.Rtf = String.Format(res.GetString("FmtJudgements1"),
					hexagram.OldNumber, hexagram.OldName, hexagram.OldTranslatedName,
					hexagram.OldJudgement.Replace("\r\n", "\\par "),
					hexagram.NewNumber, hexagram.NewName, hexagram.NewTranslatedName,
					hexagram.NewJudgement.Replace("\r\n", "\\par "));
			}
			else
			{
				richTextBoxJudgements.Rtf = String.Format(res.GetString("FmtJudgements2"),
					hexagram.OldNumber, hexagram.OldName, hexagram.OldTranslatedName,
					hexagram.OldJudgement.Replace("\r\n", "\\par "));
			}

			// Text im RichTextBox-Steuerelement, das die Bilder enthält,
			// aktualisieren
			if(hexagram.Changing)
			{
				richTextBoxImages.Rtf = String.Format(res.GetString("FmtImages1"),
					hexagram.OldNumber, hexagram.OldName, hexagram.OldTranslatedName,
					hexagram.OldImage.Replace("\r\n", "\\par "),
					hexagram.NewNumber, hexagram.NewName, hexagram.NewTranslatedName,
					hexagram.NewImage.Replace("\r\n", "\\par "));
			}
			else
			{
				richTextBoxImages.Rtf = String.Format(res.GetString("FmtImages2"),
					hexagram.OldNumber, hexagram.OldName, hexagram.OldTranslatedName,
					hexagram.OldImage.Replace("\r\n", "\\par "));
			}

			// Text im RichTextBox-Steuerelement, das die beweglichen Linien
			// enthält, aktualisieren
			if(hexagram.Changing)
			{
				// Collects each changing line in index order 0 to 5. Each entry is followed by two
				// \par, which leaves a blank line between entries.
				string strLines = "";

				for(uint i = 0; i < 6; i++)
				{
					if(hexagram.IsLineChanging(i))
					{
						string strLine = hexagram.GetLine(i).Replace("\r\n", "\\par ");
						strLines += FormatHeading(strLine) + "\\par \\par ";
					}
				}

				// A null SpecialLine means there is nothing to add. Otherwise it is appended after
				// the changing lines with the same formatting.
				string strSpecialLine = hexagram.SpecialLine;
				if(strSpecialLine != null)
				{
					string strLine = strSpecialLine.Replace("\r\n", "\\par ");
					strLines += FormatHeading(strLine) + "\\par \\par ";
				}

				richTextBoxLines.Rtf = String.Format(res.GetString("FmtLines"), strLines);
			}
			else
			{
				// Even with no arguments the text still passes through String.Format, so doubled
				// braces in NoLines collapse the same way as in the other templates.
				richTextBoxLines.Rtf = String.Format(res.GetString("NoLines"));
			}

			// Felder für die interne Handlungswirkung aktualisieren
			buttonSwapTrigram.Text = "è";
			pictureBoxTrigram1.Image = hexagram.GetLineImageOld(0);
			pictureBoxTrigram2.Image = hexagram.GetLineImageOld(1);
			pictureBoxTrigram3.Image = hexagram.GetLineImageOld(2);
			pictureBoxTrigram4.Image = hexagram.GetLineImageOld(3);
			pictureBoxTrigram5.Image = hexagram.GetLineImageOld(4);
			pictureBoxTrigram6.Image = hexagram.GetLineImageOld(5);
			// These values go into the Rtf property, so they must be RTF text.
			richTextBoxUpperTrigram.Rtf = hexagram.UpperTrigramNameOld;
			richTextBoxLowerTrigram.Rtf = hexagram.LowerTrigramNameOld;
		}

		// Zustand ändern
		private void SetState(uint uState)
		{
			// The field is set first so that a later click in buttonFunc_Click sees the new state.
			this.uState = uState;
			Resources res = new Resources();

			switch(uState)
			{
			// Open and Save show the line buttons and clear the comment label. New hides the line
			// buttons and keeps the loaded comment. Any other value changes only the checkboxes
			// below.
			case StateOpen: // Öffnen

				// Titel des Öffnen-Buttons aktualisieren
				buttonFunc.Text = res.GetString("ButtonOpen");

				// Comment-Feld löschen
				labelComment.Text = "";

				// Linien-Buttons einblenden
				ShowHexagramButtons(true);

				// Hilfe für die Steuerelemente aktualisieren
				helpProvider.SetHelpString(buttonFunc, res.GetString("HelpOpen"));
				// A null help string removes the help text from the label.
				helpProvider.SetHelpString(labelComment, null);
				break;

			case StateSave: // Speichern

				// Titel des Speichern-Buttons aktualisieren
				buttonFunc.Text = res.GetString("ButtonSave");

				// Comment-Feld löschen
				labelComment.Text = "";

				// Linien-Buttons einblenden
				ShowHexagramButtons(true);

				// Hilfe für die Steuerelemente aktualisieren
				helpProvider.SetHelpString(buttonFunc, res.GetString("HelpSave"));
				helpProvider.SetHelpString(labelComment, null);
				break;

			case StateNew: // Neu

				// Titel des Neu-Buttons aktualisieren
				buttonFunc.Text = res.GetString("ButtonNew");

				// Linien-Buttons ausblenden
				ShowHexagramButtons(false);

				// Hilfe für die Steuerelemente aktualisieren
				helpProvider.SetHelpString(buttonFunc, res.GetString("HelpNew"));
				// The comment label has help text only in the New state, which is when a loaded
				// comment is shown.
				helpProvider.SetHelpString(labelComment, res.GetString("HelpComment"));
				break;
			}

			// Haken-Steuerelemente zurücksetzen
			bSetState = true;
			// bSetState makes both CheckedChanged handlers return early, so unchecking here does
			// not apply Mirror or Invert to the hexagram again. Assigning false to an already
			// unchecked box raises no event.
			checkBoxMirror.Checked = false;
			checkBoxInvert.Checked = false;
			bSetState = false;
		}

		// Linien-Buttons ein-/ausblenden
		private void ShowHexagramButtons(bool bShow)
		{
			Resources res = new Resources();
			// One help text is used while the lines can be edited and the other while they are
			// locked.
			string strHelp = res.GetString(bShow ? "HelpHexagram1" : "HelpHexagram2");

			// HelpProvider aktualisieren
			helpProvider.SetHelpString(pictureBoxLine1, strHelp);
			helpProvider.SetHelpString(pictureBoxLine2, strHelp);
			helpProvider.SetHelpString(pictureBoxLine3, strHelp);
			helpProvider.SetHelpString(pictureBoxLine4, strHelp);
			helpProvider.SetHelpString(pictureBoxLine5, strHelp);
			helpProvider.SetHelpString(pictureBoxLine6, strHelp);
			helpProvider.SetHelpString(buttonLine1, strHelp);
			helpProvider.SetHelpString(buttonLine2, strHelp);
			helpProvider.SetHelpString(buttonLine3, strHelp);
			helpProvider.SetHelpString(buttonLine4, strHelp);
			helpProvider.SetHelpString(buttonLine5, strHelp);
			helpProvider.SetHelpString(buttonLine6, strHelp);

			// Hiding the buttons is what stops line edits in the New state. The pictures stay
			// visible.
			buttonLine1.Visible = bShow;
			buttonLine2.Visible = bShow;
			buttonLine3.Visible = bShow;
			buttonLine4.Visible = bShow;
			buttonLine5.Visible = bShow;
			buttonLine6.Visible = bShow;
		}

		// Bestimmt ob Windows XP da ist
		private uint GetStyle()
		{
			if(Environment.OSVersion.Version > new Version("4.0.0.0") && 
				File.Exists(Application.ExecutablePath + ".manifest"))
			{
				return StyleXP;
			}

			return StyleNormal;
		}

		// Kürzt den String ab
		private string ShortenString(int iLength, string str)
		{
			// Example: with iLength 30 and a 35-character string, 27 characters plus "..." gives
			// 30. When iLength is below 3, Math.Max prevents a negative length and the result is
			// just "...", which is longer than iLength.
			if(str.Length <= iLength)
				return str;
			else
				return str.Substring(0, Math.Max(0, iLength - 3)) + "...";
		}

		// Überschrift formatieren
		private string FormatHeading(string strLine)
		{
			// Runs after "\r\n" has become "\par ", so a colon that ended the first text line
			// marks a heading. Example: "Head:\r\nBody" becomes "{\b Head:} {\b0 \par Body}".
			int nIndex = strLine.IndexOf(":\\par ");
			// The test is greater than 0, not at least 0, so a colon at the very start does not
			// count as a heading.
			if(nIndex > 0)
			{
				string strColon = strLine.Substring(0, nIndex + 1);
				string strLabel = strLine.Substring(nIndex + 1);
				// Doubled braces yield literal RTF group braces. \b starts bold and \b0 ends it.
				return String.Format("{{\\b {0}}} {{\\b0 {1}}}", strColon, strLabel);
			}

			return String.Format("{{\\b0 {0}}}", strLine);
		}

		// Fügt dem Systemmenü des Formulars das Menü 'Info...' hinzu
		private void InsertAboutMenu()
		{
			Resources res = new Resources();
			// Passing false to GetSystemMenu returns the window's own menu copy so it can be
			// modified.
			int hSysMenu = Win32.GetSystemMenu(Handle.ToInt32(), false);

			// Trennlinie einfügen
			Win32.InsertMenu(hSysMenu, 0, Win32.MF_SEPARATOR | Win32.MF_BYPOSITION, (UIntPtr)0, null);

			// Menü einfügen
			Win32.InsertMenu(hSysMenu, 0, Win32.MF_STRING | Win32.MF_BYPOSITION, (UIntPtr)idAboutMenu, res.GetString("MenuAbout"));
		}

		// Fenster 'Info...' anzeigen
		private void ShowAboutMenu()
		{
			Resources res = new Resources();

			// Versions- und Erstelldatum ermitteln
			Version version = Assembly.GetExecutingAssembly().GetName().Version;
			// Uses the automatic build numbering convention, where Build counts days and Revision
			// counts two-second units since midnight. Example: Build 100 and Revision 21600 give
			// 100 days plus 43200 seconds, which is noon, after the base date passed to the
			// constructor.
			DateTime dateBuild = new DateTime(2000, 1, 1) + new TimeSpan(version.Build, 0, 0, version.Revision * 2);

			// Art der Erstellung ermitteln
			string strType = "release";

			// Fenster anzeigen
			MessageBox.Show(String.Format(res.GetString("AboutText"), version.Major, version.Minor, dateBuild.ToString("g"), strType),
				res.GetString("CaptionAbout"));
		}

		// Schaltfläche 'Beenden'
		private void buttonExit_Click(object sender, System.EventArgs e)
		{
			// Fenster schließen
			Close();
		}

		// Schaltfläche 'Öffnen' / 'Neu' / 'Speichern'
		private void buttonFunc_Click(object sender, System.EventArgs e)
		{
			// The same button performs whichever action uState currently stands for.
			switch(uState)
			{
			case StateOpen: // Öffnen
			{
				Resources res = new Resources();

				// Datei öffnen
				OpenFileDialog dialog = new OpenFileDialog();
				dialog.Filter = res.GetString("FileFilter");
				dialog.CheckFileExists = true;
				// The last used folder is kept per user under DataPath. On the first run the value
				// is null and the program folder is used instead.
				object objDataPath = Application.UserAppDataRegistry.GetValue("DataPath");
				if(objDataPath == null)
				{
					dialog.InitialDirectory = Application.StartupPath;
				}
				else
				{
					dialog.InitialDirectory = objDataPath.ToString();
				}

				if(dialog.ShowDialog() == DialogResult.OK)
				{
					// Hexagramm laden
					try
					{
						// On failure the message is shown and the break leaves the switch. State,
						// DataPath and the display then stay as they were.
						hexagram.Open(dialog.FileName);
					}
					catch(Exception ex)
					{
						MessageBox.Show(this, ex.Message, res.GetString("Caption"),
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					}

					// Dateiverzeichnis speichern
					string strPath = Path.GetDirectoryName(dialog.FileName);
					// The folder is remembered only after a successful load.
					Application.UserAppDataRegistry.SetValue("DataPath", strPath);

					// Kommentar formatieren
					labelComment.Text = ShortenString(30, hexagram.Comment);

					// Bilder der Linien-Steuerelemente abrufen
					pictureBoxLine1.Image = hexagram.GetLineImage(0);
					// The form's own line pictures must be set here, because UpdateForm refreshes
					// only the other controls.
					pictureBoxLine2.Image = hexagram.GetLineImage(1);
					pictureBoxLine3.Image = hexagram.GetLineImage(2);
					pictureBoxLine4.Image = hexagram.GetLineImage(3);
					pictureBoxLine5.Image = hexagram.GetLineImage(4);
					pictureBoxLine6.Image = hexagram.GetLineImage(5);

					// Informationssteuerelemente aktualisieren
					UpdateForm();

					// Zustand ändern
					SetState(StateNew);
				}
				// Also reached when the dialog is cancelled, in which case nothing changes.
				break;
			}

			case StateSave: // Speichern
			{
				Resources res = new Resources();

				// Datei speichern
				SaveFileDialog dialog = new SaveFileDialog();
				dialog.Filter = res.GetString("FileFilter");
				// Appended when the user types a name without an extension, so saved files match
				// the registered extension.
				dialog.DefaultExt = "I-Ching";
				object objDataPath = Application.UserAppDataRegistry.GetValue("DataPath");
				if(objDataPath == null)
				{
					dialog.InitialDirectory = Application.StartupPath;
				}
				else
				{
					dialog.InitialDirectory = objDataPath.ToString();
				}

				if(dialog.ShowDialog() == DialogResult.OK)
				{
					// Hexagramm speichern
					try
					{
						// On failure the state stays Save, so the user can try saving again.
						hexagram.Save(dialog.FileName);
					}
					catch(Exception ex)
					{
						MessageBox.Show(this, ex.Message, res.GetString("Caption"),
							MessageBoxButtons.OK, MessageBoxIcon.Error);
						break;
					}

					// Dateiverzeichnis speichern
					string strPath = Path.GetDirectoryName(dialog.FileName);
					// The save folder becomes the starting folder for the next open or save
					// dialog.
					Application.UserAppDataRegistry.SetValue("DataPath", strPath);

					// Kommentar formatieren
					labelComment.Text = ShortenString(30, hexagram.Comment);

					// Zustand ändern
					SetState(StateNew);
				}
				break;			
			}

			// No hexagram method is called here. The displayed hexagram stays as it is, and only
			// the button mode and the line buttons change.
			case StateNew: // Neu

				// Neue Datei erstellen
				SetState(StateOpen);
				break;
			}
	   }

		// Anklicken der Linien-Buttons
		private void buttonLine1_Click(object sender, System.EventArgs e)
		{
			// Linie ändern
			hexagram.SpinLine(0);
			// Only this line's picture changes, so only it is reloaded before the full refresh.
			// SetState then resets both checkboxes without triggering Mirror or Invert.
			pictureBoxLine1.Image = hexagram.GetLineImage(0);

			// Informationssteuerelemente aktualisieren
			UpdateForm();

			// Zustand ändern
			SetState(StateSave);
		}

		/// <summary>
		/// Same sequence as buttonLine1_Click for index 1. The buttons numbered 1 to 6 use indices
		/// 0 to 5.
		/// </summary>
		private void buttonLine2_Click(object sender, System.EventArgs e)
		{
			// Linie ändern
			hexagram.SpinLine(1);
			pictureBoxLine2.Image = hexagram.GetLineImage(1);

			// Informationssteuerelemente aktualisieren
			UpdateForm();

			// Zustand ändern
			SetState(StateSave);
		}

		/// <summary>
		/// Same sequence for index 2.
		/// </summary>
		private void buttonLine3_Click(object sender, System.EventArgs e)
		{
			// Linie ändern
			hexagram.SpinLine(2);
			pictureBoxLine3.Image = hexagram.GetLineImage(2);

			// Informationssteuerelemente aktualisieren
			UpdateForm();

			// Zustand ändern
			SetState(StateSave);
		}

		/// <summary>
		/// Same sequence for index 3.
		/// </summary>
		private void buttonLine4_Click(object sender, System.EventArgs e)
		{
			// Linie ändern
			hexagram.SpinLine(3);
			pictureBoxLine4.Image = hexagram.GetLineImage(3);

			// Informationssteuerelemente aktualisieren
			UpdateForm();

			// Zustand ändern
			SetState(StateSave);
		}

		/// <summary>
		/// Same sequence for index 4.
		/// </summary>
		private void buttonLine5_Click(object sender, System.EventArgs e)
		{
			// Linie ändern
			hexagram.SpinLine(4);
			pictureBoxLine5.Image = hexagram.GetLineImage(4);

			// Informationssteuerelemente aktualisieren
			UpdateForm();

			// Zustand ändern
			SetState(StateSave);
		}

		/// <summary>
		/// Same sequence for index 5.
		/// </summary>
		private void buttonLine6_Click(object sender, System.EventArgs e)
		{
			// Linie ändern
			hexagram.SpinLine(5);
			pictureBoxLine6.Image = hexagram.GetLineImage(5);

			// Informationssteuerelemente aktualisieren
			UpdateForm();

			// Zustand ändern
			SetState(StateSave);
		}

		// Ändern des Zustands der Haken-Steuerelemente 'Mirror' und 'Invert'
		private void checkBoxMirror_CheckedChanged(object sender, System.EventArgs e)
		{
			// Ignores changes made by SetState. A user toggle in either direction calls Mirror, so
			// unchecking applies it again, and uState is left unchanged.
			if(bSetState == true)
				return;

			// Operation durchführen
			hexagram.Mirror();

			// Bilder der Linien-Steuerelemente aktualisieren
			pictureBoxLine1.Image = hexagram.GetLineImage(0);
			pictureBoxLine2.Image = hexagram.GetLineImage(1);
			pictureBoxLine3.Image = hexagram.GetLineImage(2);
			pictureBoxLine4.Image = hexagram.GetLineImage(3);
			pictureBoxLine5.Image = hexagram.GetLineImage(4);
			pictureBoxLine6.Image = hexagram.GetLineImage(5);

			// Informationssteuerelemente aktualisieren
			UpdateForm();
	   }

		/// <summary>
		/// Same pattern as the mirror handler, calling Invert instead.
		/// </summary>
		private void checkBoxInvert_CheckedChanged(object sender, System.EventArgs e)
		{
			if(bSetState == true)
				return;

			// Operation durchführen
			hexagram.Invert();

			// Bilder der Linien-Steuerelemente aktualisieren
			pictureBoxLine1.Image = hexagram.GetLineImage(0);
			pictureBoxLine2.Image = hexagram.GetLineImage(1);
			pictureBoxLine3.Image = hexagram.GetLineImage(2);
			pictureBoxLine4.Image = hexagram.GetLineImage(3);
			pictureBoxLine5.Image = hexagram.GetLineImage(4);
			pictureBoxLine6.Image = hexagram.GetLineImage(5);

			// Informationssteuerelemente aktualisieren
			UpdateForm();
		}

		// Schaltfläche für das Wechseln der beiden Handlungswirkungen
		private void buttonSwapTrigram_Click(object sender, System.EventArgs e)
		{
			// The first character of the button text records which hexagram is shown. Any other
			// character does nothing.
			switch(buttonSwapTrigram.Text[0])
			{
			// Shows the current hexagram's lines and trigram names, then flips the text so the
			// next click shows the other one.
			case 'ç': // Zu aktuellem Hexagramm wechseln
				buttonSwapTrigram.Text = "è";
				pictureBoxTrigram1.Image = hexagram.GetLineImageOld(0);
				pictureBoxTrigram2.Image = hexagram.GetLineImageOld(1);
				pictureBoxTrigram3.Image = hexagram.GetLineImageOld(2);
				pictureBoxTrigram4.Image = hexagram.GetLineImageOld(3);
				pictureBoxTrigram5.Image = hexagram.GetLineImageOld(4);
				pictureBoxTrigram6.Image = hexagram.GetLineImageOld(5);
				richTextBoxUpperTrigram.Rtf = hexagram.UpperTrigramNameOld;
				richTextBoxLowerTrigram.Rtf = hexagram.LowerTrigramNameOld;
				break;

			// Shows the changed-into hexagram. UpdateForm sets the text back to 'è', so every
			// refresh returns the panel to the current hexagram.
			case 'è': // Zu neuem Hexagramm wechseln
				buttonSwapTrigram.Text = "ç";
				pictureBoxTrigram1.Image = hexagram.GetLineImageNew(0);
				pictureBoxTrigram2.Image = hexagram.GetLineImageNew(1);
				pictureBoxTrigram3.Image = hexagram.GetLineImageNew(2);
				pictureBoxTrigram4.Image = hexagram.GetLineImageNew(3);
				pictureBoxTrigram5.Image = hexagram.GetLineImageNew(4);
				pictureBoxTrigram6.Image = hexagram.GetLineImageNew(5);
				richTextBoxUpperTrigram.Rtf = hexagram.UpperTrigramNameNew;
				richTextBoxLowerTrigram.Rtf = hexagram.LowerTrigramNameNew;
				break;
			}
		}
	}

	// Lokalisierte Zeichenketten abrufen
	internal class Resources
	{
		/// <summary>
		/// ResourceManager.GetString returns null for an unknown name, so Trim would throw there.
		/// Trim removes surrounding whitespace from the stored text.
		/// </summary>
		public string GetString(string name)
		{
			return resStrings.GetString(name).Trim();
		}

		public System.Drawing.Image GetImage(string name)
		{
			// Returns null for an unknown name. An entry that is not an Image throws
			// InvalidCastException.
			return (Image)resImages.GetObject(name);
		}

		/// <summary>
		/// The lookup follows the current UI culture and falls back to the neutral resources when
		/// no culture-specific entry exists.
		/// </summary>
		private ResourceManager resStrings = new ResourceManager("I_Ching.Resources.Strings",
			Assembly.GetExecutingAssembly());
		private ResourceManager resImages = new ResourceManager("I_Ching.Resources.Images",
			Assembly.GetExecutingAssembly());
	}
}

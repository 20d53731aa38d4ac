/*
 * Builds the main window: the constructor fills the caption, context help and control texts from
 * one Resources instance, then picks background colours by the visual style that GetStyle reports.
 * It then creates a Hexagram and, when the static strFileName is set, opens that file, shows its
 * comment and stores the file's folder under the per-user registry key. Line images come from the
 * hexagram whether or not a file was opened, and UpdateForm and then SetState run last with the
 * chosen initial state. WndProc lets the base class handle each message first and then calls
 * ShowAboutMenu for a system command carrying idAboutMenu.
 */
using System;
using System.Drawing ;
using System.Windows.Forms;

namespace I_Ching
{
	/// <summary>
	/// FormMain is the main form of the I-Ching application.
	/// </summary>
	public partial class FormMain:Form
	{
		/// <summary>
		/// FormMain is the constructor for the main form.
		/// </summary>
		public FormMain() {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// This runs right after InitializeComponent, so the designer's controls already exist;
			// WndProc below reacts to a WM_SYSCOMMAND whose WParam equals idAboutMenu.
			InsertAboutMenu();

			// This single Resources object serves every string lookup in the constructor,
			// including the caption for any error box.
			Resources             Res = new Resources();
			System.Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

			// Initialize text strings
			Text = string.Format("{0} {1}.{2}", Res.GetString("Caption"), version.Major, version.Minor);

			// Initialize context-sensitive help strings
			string strHelpString = Res.GetString("HelpLords");
			// All six lord pictures share one help string, which is fetched once before these
			// calls.
			helpProvider.SetHelpString(pictureBoxLord1, strHelpString);
			helpProvider.SetHelpString(pictureBoxLord2, strHelpString);
			helpProvider.SetHelpString(pictureBoxLord3, strHelpString);
			helpProvider.SetHelpString(pictureBoxLord4, strHelpString);
			helpProvider.SetHelpString(pictureBoxLord5, strHelpString);
			helpProvider.SetHelpString(pictureBoxLord6, strHelpString);
			// A picture and its matching label are given the same key, so help reads the same on
			// either control.
			helpProvider.SetHelpString(pictureBoxIdeoOld, Res.GetString("HelpIdeoOld"));
			helpProvider.SetHelpString(pictureBoxIdeoNew, Res.GetString("HelpIdeoNew"));
			helpProvider.SetHelpString(labelIdeoOld, Res.GetString("HelpIdeoOld"));
			helpProvider.SetHelpString(labelIdeoNew, Res.GetString("HelpIdeoNew"));
			helpProvider.SetHelpString(tabPageHexagrams, Res.GetString("HelpPageHexagrams"));
			helpProvider.SetHelpString(tabPageJudgements, Res.GetString("HelpPageJudgements"));
			helpProvider.SetHelpString(tabPageLines, Res.GetString("HelpPageLines"));
			helpProvider.SetHelpString(tabPageImages, Res.GetString("HelpPageImages"));
			helpProvider.SetHelpString(checkBoxMirror, Res.GetString("HelpMirror"));
			helpProvider.SetHelpString(checkBoxInvert, Res.GetString("HelpInvert"));
			helpProvider.SetHelpString(labelMirror, Res.GetString("HelpMirror"));
			helpProvider.SetHelpString(labelInvert, Res.GetString("HelpInvert"));
			// Trigram pictures 4 to 6 share the upper-trigram help with the upper text box, and
			// pictures 1 to 3 share the lower-trigram help with the lower text box.
			helpProvider.SetHelpString(pictureBoxTrigram4, Res.GetString("HelpUpperTrigram"));
			helpProvider.SetHelpString(pictureBoxTrigram5, Res.GetString("HelpUpperTrigram"));
			helpProvider.SetHelpString(pictureBoxTrigram6, Res.GetString("HelpUpperTrigram"));
			helpProvider.SetHelpString(richTextBoxUpperTrigram, Res.GetString("HelpUpperTrigram"));
			helpProvider.SetHelpString(pictureBoxTrigram3, Res.GetString("HelpLowerTrigram"));
			helpProvider.SetHelpString(pictureBoxTrigram2, Res.GetString("HelpLowerTrigram"));
			helpProvider.SetHelpString(pictureBoxTrigram1, Res.GetString("HelpLowerTrigram"));
			helpProvider.SetHelpString(richTextBoxLowerTrigram, Res.GetString("HelpLowerTrigram"));
			helpProvider.SetHelpString(buttonSwapTrigram, Res.GetString("HelpSwapTrigram"));

			// Initialize UI strings
			tabPageHexagrams.Text           = Res.GetString("TabHexagrams");
			// Only these controls get their text here; any other control keeps the text set in
			// InitializeComponent.
			tabPageJudgements.Text          = Res.GetString("TabJudgements");
			tabPageLines.Text               = Res.GetString("TabLines");
			tabPageImages.Text              = Res.GetString("TabImages");
			tabPageAnalyse.Text             = Res.GetString("TabAnalyse");
			labelHeader1.Text               = Res.GetString("Header1");
			labelHeader2.Text               = Res.GetString("Header2");
			buttonExit.Text                 = Res.GetString("ButtonExit");
			checkBoxMirror.Text             = Res.GetString("ButtonMirror");
			checkBoxInvert.Text             = Res.GetString("ButtonInvert");
			labelMirror.Text                = Res.GetString("LabelMirror");
			labelInvert.Text                = Res.GetString("LabelInvert");

			// Under the XP style both the tab pages and the text boxes get ControlLightLight;
			// otherwise only the text boxes are set, to Control, and the tab pages keep the colour
			// set in InitializeComponent.
			if (GetStyle()==StyleXP) {
				tabPageHexagrams.BackColor  = SystemColors.ControlLightLight;
				tabPageJudgements.BackColor = SystemColors.ControlLightLight;
				tabPageLines.BackColor      = SystemColors.ControlLightLight;
				tabPageImages.BackColor     = SystemColors.ControlLightLight;
				tabPageAnalyse.BackColor    = SystemColors.ControlLightLight;
				richTextBoxHexagrams.BackColor  = SystemColors.ControlLightLight;
				richTextBoxJudgements.BackColor = SystemColors.ControlLightLight;
				richTextBoxLines.BackColor      = SystemColors.ControlLightLight;
				richTextBoxImages.BackColor     = SystemColors.ControlLightLight;
				richTextBoxUpperTrigram.BackColor  = SystemColors.ControlLightLight;
				richTextBoxLowerTrigram.BackColor  = SystemColors.ControlLightLight;
			} else {
				richTextBoxHexagrams.BackColor  = SystemColors.Control;
				richTextBoxJudgements.BackColor = SystemColors.Control;
				richTextBoxLines.BackColor      = SystemColors.Control;
				richTextBoxImages.BackColor     = SystemColors.Control;
				richTextBoxUpperTrigram.BackColor  = SystemColors.Control;
				richTextBoxLowerTrigram.BackColor  = SystemColors.Control;
			}

			// This stays StateOpen unless the file opens; it becomes StateNew only after
			// hexagram.Open returns without an exception.
			uint uInitialState = StateOpen;

			// Under Mono a text box whose window is made after its RTF was set loses the RTF's
			// fonts, so the windows of the text boxes are made before any text is set.
			foreach (RichTextBox richTextBox in new RichTextBox[] {richTextBoxHexagrams,
				richTextBoxJudgements, richTextBoxLines, richTextBoxImages,
				richTextBoxUpperTrigram, richTextBoxLowerTrigram}) {
				// Reading Handle forces the window to be created; the value itself is not needed.
				IntPtr hWnd = richTextBox.Handle;
			}

			// Create a hexagram
			hexagram = new Hexagram();

			// Open data file
			if (strFileName!=null) {
				// If Open throws, the state stays StateOpen. If a later step throws, for example
				// the registry write, the state is already StateNew. In both cases the message is
				// shown in an error box and construction goes on.
				try {
					hexagram.Open(strFileName);
					uInitialState=StateNew;

					// ShortenString is given a length of 30 to fit the comment to the label.
					labelComment.Text = ShortenString(30, hexagram.Comment);

					// UserAppDataRegistry is a per-user key; DataPath gets only the folder part of
					// strFileName, not the file name.
					Microsoft.Win32.RegistryKey regkeyMyApp=Application.UserAppDataRegistry;
					regkeyMyApp.SetValue("DataPath",
						System.IO.Path.GetDirectoryName(strFileName));
					regkeyMyApp.Close();
				}
				catch(Exception exc) {
					MessageBox.Show(this, exc.Message, Res.GetString("Caption"),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}

			// Indices 0 to 5 map to pictureBoxLine1 to pictureBoxLine6. These run after the open
			// attempt, so they show either the loaded hexagram or the one built by the Hexagram
			// constructor.
			pictureBoxLine1.Image=hexagram.GetLineImage(0);
			pictureBoxLine2.Image=hexagram.GetLineImage(1);
			pictureBoxLine3.Image=hexagram.GetLineImage(2);
			pictureBoxLine4.Image=hexagram.GetLineImage(3);
			pictureBoxLine5.Image=hexagram.GetLineImage(4);
			pictureBoxLine6.Image=hexagram.GetLineImage(5);

			// Set form state
			UpdateForm();
			// UpdateForm runs before SetState, so the form contents are filled before the initial
			// state is applied.
			SetState(uInitialState);
		}

		/// <summary>
		/// The Dispose override is overriden to cleanup any resources.
		/// </summary>
		protected override void Dispose(bool disposing) {
			// disposing is true only on an explicit Dispose call; the designer container is
			// released then, and the base class is disposed in every case.
			if (disposing) {
				if (components != null) 
					components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The WndProc override handles messaging.
		/// </summary>
		protected override void WndProc(ref Message msg)
		{
			// The base class handles the message first; the About check below only adds to that
			// handling.
			base.WndProc(ref msg);

			switch (msg.Msg) {
				case WM_SYSCOMMAND:
					// The system command id arrives in WParam and is compared with idAboutMenu,
					// which is 1.
					if (msg.WParam.ToInt32()==idAboutMenu)
						ShowAboutMenu();
					break;
			}
		}

		#region Constants
		/// <summary>
		/// The style constants are compared with the result of GetStyle. The state constants are
		/// values for SetState, of which the constructor passes only StateOpen or StateNew.
		/// </summary>
		private const uint StyleNormal               =  0;
		private const uint StyleXP                   =  1;
		private const uint StateOpen                 =  0;
		private const uint StateSave                 =  1;
		private const uint StateNew                  =  2;
		const int idAboutMenu                        =  1;
		/// <summary>
		/// 0x0112 is the Win32 WM_SYSCOMMAND message id.
		/// </summary>
		private const int WM_SYSCOMMAND              =  0x0112;
		#endregion

		#region Strings
		/// <summary>
		/// Being static, this is shared by all instances and must be set before a FormMain is
		/// constructed for a file to be opened; when null, no file is opened.
		/// </summary>
		private static string strFileName;
		#endregion

		#region Variables
		private uint                  uState;
		private bool                  bSetState;
		/// <summary>
		/// This is created in the constructor before any file is opened, and it supplies the
		/// comment and the six line images.
		/// </summary>
		private Hexagram              hexagram;
		#endregion

		#region Auto-generated declarations
		/// <summary>
		/// This holds the help strings assigned to the controls in the constructor.
		/// </summary>
		private System.Windows.Forms.HelpProvider helpProvider;
		private System.Windows.Forms.Panel panelHeader;
		private System.Windows.Forms.Label labelHeader1;
		private System.Windows.Forms.Label labelHeader2;
		private System.Windows.Forms.Button buttonExit;
		private System.Windows.Forms.PictureBox pictureBoxLine1;
		private System.Windows.Forms.PictureBox pictureBoxLine2;
		private System.Windows.Forms.PictureBox pictureBoxLine3;
		private System.Windows.Forms.PictureBox pictureBoxLine4;
		private System.Windows.Forms.PictureBox pictureBoxLine5;
		private System.Windows.Forms.PictureBox pictureBoxLine6;
		private System.Windows.Forms.Button buttonLine1;
		private System.Windows.Forms.Button buttonLine2;
		private System.Windows.Forms.Button buttonLine3;
		private System.Windows.Forms.Button buttonLine4;
		private System.Windows.Forms.Button buttonLine5;
		private System.Windows.Forms.Button buttonLine6;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageHexagrams;
		private System.Windows.Forms.TabPage tabPageJudgements;
		private System.Windows.Forms.TabPage tabPageImages;
		private System.Windows.Forms.TabPage tabPageLines;
		private System.Windows.Forms.TabPage tabPageAnalyse;
		private System.Windows.Forms.PictureBox pictureBoxIdeoOld;
		private System.Windows.Forms.PictureBox pictureBoxIdeoNew;
		private System.Windows.Forms.Label labelIdeoOld;
		private System.Windows.Forms.Label labelIdeoNew;
		private System.Windows.Forms.Label labelArrow;
		private System.Windows.Forms.RichTextBox richTextBoxHexagrams;
		private System.Windows.Forms.RichTextBox richTextBoxJudgements;
		private System.Windows.Forms.RichTextBox richTextBoxImages;
		private System.Windows.Forms.RichTextBox richTextBoxLines;
		/// <summary>
		/// The six lord pictures are declared out of order, but the constructor gives all of them
		/// the same help string.
		/// </summary>
		private System.Windows.Forms.PictureBox pictureBoxLord1;
		private System.Windows.Forms.PictureBox pictureBoxLord2;
		private System.Windows.Forms.PictureBox pictureBoxLord6;
		private System.Windows.Forms.PictureBox pictureBoxLord5;
		private System.Windows.Forms.PictureBox pictureBoxLord4;
		private System.Windows.Forms.PictureBox pictureBoxLord3;
		private System.Windows.Forms.Button buttonFunc;
		private System.Windows.Forms.Label labelComment;
		private System.Windows.Forms.CheckBox checkBoxMirror;
		private System.Windows.Forms.CheckBox checkBoxInvert;
		private System.Windows.Forms.Label labelMirror;
		private System.Windows.Forms.Label labelInvert;
		private System.Windows.Forms.PictureBox pictureBoxTrigram1;
		private System.Windows.Forms.PictureBox pictureBoxTrigram2;
		private System.Windows.Forms.PictureBox pictureBoxTrigram3;
		private System.Windows.Forms.PictureBox pictureBoxTrigram4;
		private System.Windows.Forms.PictureBox pictureBoxTrigram5;
		private System.Windows.Forms.PictureBox pictureBoxTrigram6;
		private System.Windows.Forms.RichTextBox richTextBoxUpperTrigram;
		private System.Windows.Forms.RichTextBox richTextBoxLowerTrigram;
		private System.Windows.Forms.Button buttonSwapTrigram;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
#endregion
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

// WinForms under Mono wants one thread
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace I_Ching.Tests
{
	/// <summary>
	/// Reaches the form's private members and answers the modal windows it opens, as a user would.
	/// </summary>
	static class Ui
	{
		const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

		public static T Get<T>(object target, string name)
		{
			return (T)target.GetType().GetField(name, Any).GetValue(target);
		}

		public static object Call(object target, string name, params object[] args)
		{
			Type type = target as Type ?? target.GetType();
			try
			{
				return type.GetMethod(name, Any).Invoke(target is Type ? null : target, args);
			}
			catch (TargetInvocationException e)
			{
				throw e.InnerException;
			}
		}

		/// <summary>Sets the file that Main hands to the window, or none.</summary>
		public static void SetStartFile(string file)
		{
			typeof(FormMain).GetField("strFileName", Any).SetValue(null, file);
		}

		/// <summary>Starts the program as Main does, on a file or on none.</summary>
		public static FormMain Start(string file = null)
		{
			SetStartFile(file);
			FormMain form = new FormMain();
			form.Show();
			Application.DoEvents();
			return form;
		}

		/// <summary>Runs open, which shows modal windows, and answers each in turn.</summary>
		public static void OnModal(Action open, params Action<Form>[] answers)
		{
			List<Form> answered = new List<Form>();
			Timer timer = new Timer();
			timer.Interval = 100;
			timer.Tick += delegate
			{
				Form modal = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal && !answered.Contains(f));
				if (modal != null && answered.Count < answers.Length)
				{
					answered.Add(modal);
					answers[answered.Count - 1](modal);
				}
			};
			timer.Start();
			try
			{
				open();
			}
			finally
			{
				timer.Dispose();
			}
		}

		/// <summary>Reads the text of a message box and closes it.</summary>
		public static string CloseMessage(Form box)
		{
			string text = Get<string>(box, "msgbox_text");
			box.Close();
			return text;
		}

		/// <summary>Runs open and returns the text of the message box it shows.</summary>
		public static string MessageOf(Action open)
		{
			string text = null;
			OnModal(open, box => text = CloseMessage(box));
			return text;
		}

		/// <summary>Types the path into the file dialog and presses its Open or Save button.</summary>
		public static void ChooseFile(Form dialog, string path)
		{
			Control[] controls = dialog.Controls.Cast<Control>().ToArray();
			controls.OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
			controls.OfType<Button>().First(b => b.Text == "Open" || b.Text == "Save").PerformClick();
		}
	}
}

using System;
using System.Runtime.InteropServices;

namespace I_Ching
{
	/// <summary>
	/// Just the necessary Win32 API needed to extend the system menu
	/// </summary>
	class Win32
	{	
		/// <summary>
		/// The window and menu handles are passed as int here.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern int GetSystemMenu(int hWnd, bool bRevert);

		[DllImport("user32.dll", CharSet=CharSet.Auto)]
		public static extern bool InsertMenu(int hMenu, uint uPos, uint uFlags, UIntPtr uId, string strItemText);

		/// <summary>
		/// Clicks on added system menu items arrive with this message.
		/// </summary>
		public const int WM_SYSCOMMAND = 0x112;

		/// <summary>
		/// Flags for InsertMenu: insert at a position, add a separator, or add a text item.
		/// </summary>
		public const uint MF_BYPOSITION = 0x400;
		public const uint MF_SEPARATOR = 0x800;
		public const uint MF_STRING = 0x0;
	}
}

/*
 * Stand-in for Windows' user32.dll, which this machine lacks: only the two calls that
 * Win32.cs declares. There is no system menu here, so GetSystemMenu hands back a dummy
 * handle and InsertMenu accepts the item and does nothing with it.
 */
#include <stdint.h>

int GetSystemMenu(int hWnd, int bRevert)
{
	return hWnd;
}

int InsertMenu(int hMenu, unsigned int uPos, unsigned int uFlags, uintptr_t uId, const void *strItemText)
{
	return 1;
}

/*
 * Stand-in for the Windows window manager calls (user32.dll / User32.dll) that ListBoxEx.RefreshLine
 * and TaskbarFlash.Flash make, over Debian's libX11; under Mono a Control.Handle is the X window id.
 * InvalidateRect asks the X server to repaint that rectangle, GetForegroundWindow returns the window
 * that has the input focus, and FlashWindowEx has no taskbar to flash.
 */
#include <X11/Xlib.h>

typedef struct {
	int left;
	int top;
	int right;
	int bottom;
} RECT;

static Display *display;

static Display *get_display(void)
{
	if (!display) {
		display = XOpenDisplay(NULL);
	}
	return display;
}

int InvalidateRect(void *hwnd, const RECT *rect, int erase)
{
	Display *d = get_display();
	if (!d) {
		return 0;
	}
	XClearArea(d, (Window)hwnd, rect->left, rect->top, rect->right - rect->left, rect->bottom - rect->top, True);
	XFlush(d);
	return 1;
}

void *GetForegroundWindow(void)
{
	Display *d = get_display();
	Window focus = 0;
	int revert;
	if (d) {
		XGetInputFocus(d, &focus, &revert);
	}
	return (void *)focus;
}

int FlashWindowEx(void *pwfi)
{
	return 0;
}

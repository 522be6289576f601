/* Stand-in for Windows' user32.dll under Mono, built as libuser32.so: only the two functions that
 * TableBodyPanel and ImageChooserPanel call, answered from the X server that the program is shown on. */
#include <X11/Xlib.h>

#define SM_SWAPBUTTON 23

static Display *display;

static int OpenDisplay(void)
{
	if (!display)
		display = XOpenDisplay(NULL);
	return display != NULL;
}

/* The logical X button of a physical one (1 left, 3 right), as the pointer mapping says. */
static unsigned int LogicalButton(int physical)
{
	unsigned char map[3] = { 1, 2, 3 };
	XGetPointerMapping(display, map, 3);
	return map[physical - 1];
}

int GetSystemMetrics(int index)
{
	if (index != SM_SWAPBUTTON || !OpenDisplay())
		return 0;
	return LogicalButton(1) != 1;
}

/* Virtual keys 1 and 2 are the physical left and right buttons, 0x10 Shift and 0x11 Control. */
short GetAsyncKeyState(int key)
{
	Window root, child;
	int rootX, rootY, x, y;
	unsigned int state = 0, mask = 0, button = 0;

	if (!OpenDisplay())
		return 0;
	if (key == 1)
		button = LogicalButton(1);
	else if (key == 2)
		button = LogicalButton(3);
	else if (key == 0x10)
		mask = ShiftMask;
	else if (key == 0x11)
		mask = ControlMask;
	if (button >= 1 && button <= 5)
		mask = Button1Mask << (button - 1);
	XQueryPointer(display, DefaultRootWindow(display), &root, &child, &rootX, &rootY, &x, &y, &state);
	return (state & mask) ? (short)0x8000 : 0;
}

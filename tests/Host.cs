/*
 * Shared helpers, imported statically by the test classes. Show builds and pumps a fixed form that
 * the caller disposes, Raise and Field use reflection on protected and private members, Snapshot
 * and Near let pixels be checked with a tolerance, and XTest moves the pointer and presses keys on
 * the X display. The assembly attribute runs tests one at a time, since they all share that
 * display's single pointer and keyboard.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Hosts controls in a shown form, raises their protected On* methods as Windows Forms would, reads
// their paint back, and drives the X server's real pointer and keys through XTest.
static class Host
{
	public static Form Show(params Control[] controls)
	{
		// Moves the real pointer off the new form's area first, so leftover pointer positions do
		// not hover the new controls.
		XTest.MoveTo(630, 470);
		Form form = new Form();
		form.StartPosition = FormStartPosition.Manual;
		form.Location = new Point(0, 0);
		form.ClientSize = new Size(560, 420);
		form.Controls.AddRange(controls);
		form.Show();
		// Processes the pending show and paint messages before returning, so the controls are laid
		// out when the caller starts.
		Application.DoEvents();
		return form;
	}

	public static Bitmap Snapshot(Control control)
	{
		Bitmap bitmap = new Bitmap(control.Width, control.Height);
		// Renders the control's own painting into the bitmap, so pixel checks read what its paint
		// code drew.
		control.DrawToBitmap(bitmap, new Rectangle(Point.Empty, control.Size));
		return bitmap;
	}

	public static void Raise(Control control, string method, EventArgs args)
	{
		// The lookup matches the exact runtime type of args, so a DragEventArgs finds
		// OnDragOver(DragEventArgs). A wrong name or type returns null from GetMethod and fails on
		// Invoke.
		control.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public,
			null, new Type[] { args.GetType() }, null).Invoke(control, new object[] { args });
	}

	public static object Field(object owner, string name)
	{
		// Reads private instance fields only, such as a control's m_ToolTip.
		return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
	}

	public static MouseEventArgs Mouse(int x, int y, int clicks = 1, MouseButtons button = MouseButtons.Left)
	{
		return new MouseEventArgs(button, clicks, x, y, 0);
	}

	public static void Near(Color expected, Color actual, int tolerance = 12)
	{
		// Compares red, green and blue separately and ignores alpha; a tolerance of 0 needs an
		// exact match.
		Assert.True(Math.Abs(expected.R - actual.R) <= tolerance && Math.Abs(expected.G - actual.G) <= tolerance &&
			Math.Abs(expected.B - actual.B) <= tolerance, "expected about " + expected + ", got " + actual);
	}
}

static class XTest
{
	/// <summary>
	/// The X keysyms for the left Shift and left Control keys.
	/// </summary>
	public const int ShiftKey = 0xffe1, ControlKey = 0xffe3;

	[DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
	[DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, UIntPtr keysym);
	[DllImport("libX11.so.6")] static extern int XSync(IntPtr display, bool discard);
	[DllImport("libXtst.so.6")] static extern int XTestFakeKeyEvent(IntPtr display, uint keycode, bool press, UIntPtr delay);
	[DllImport("libXtst.so.6")] static extern int XTestFakeButtonEvent(IntPtr display, uint button, bool press, UIntPtr delay);
	[DllImport("libXtst.so.6")] static extern int XTestFakeMotionEvent(IntPtr display, int screen, int x, int y, UIntPtr delay);

	/// <summary>
	/// A null name opens the display given by the DISPLAY environment variable, once, when XTest is
	/// first used.
	/// </summary>
	static readonly IntPtr display = XOpenDisplay(IntPtr.Zero);

	public static void Key(int keysym, bool press)
	{
		XTestFakeKeyEvent(display, XKeysymToKeycode(display, (UIntPtr)keysym), press, UIntPtr.Zero);
		// XSync waits until the server has handled the fake event, so the key state is current
		// when this returns.
		XSync(display, false);
	}

	public static void Button(bool press)
	{
		// Button 1 is the left mouse button.
		XTestFakeButtonEvent(display, 1, press, UIntPtr.Zero);
		XSync(display, false);
	}

	public static void MoveTo(int x, int y)
	{
		// A screen of -1 means the pointer's current screen.
		XTestFakeMotionEvent(display, -1, x, y, UIntPtr.Zero);
		XSync(display, false);
	}
}

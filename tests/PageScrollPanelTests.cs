/*
 * Checks three PageScrollPanel behaviours in one shown form: arrow keys, with or without Shift,
 * count as input keys, the mouse wheel does not scroll, and removing a child raises the form's
 * ControlRemoved.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using PinUpForms;
using Xunit;
using static Host;

public class PageScrollPanelTests
{
	[Fact]
	public void ArrowKeysReachThePanelTheWheelNeverScrollsAndRemovalReachesTheForm()
	{
		PageScrollPanel panel = new PageScrollPanel { Size = new Size(100, 100), AutoScroll = true };
		// A child at y = 500 makes the content taller than the 100-pixel panel, so there is room
		// to scroll.
		Button child = new Button { Location = new Point(0, 500) };
		panel.Controls.Add(child);
		using (Form form = Show(panel))
		{
			// IsInputKey is protected, so it is called through reflection.
			MethodInfo isInputKey = typeof(PageScrollPanel).GetMethod("IsInputKey", BindingFlags.Instance | BindingFlags.NonPublic);
			foreach (Keys key in new[] { Keys.Left, Keys.Right, Keys.Up, Keys.Down })
			{
				Assert.True((bool)isInputKey.Invoke(panel, new object[] { key }));
				Assert.True((bool)isInputKey.Invoke(panel, new object[] { key | Keys.Shift }));
			}

			panel.AutoScrollPosition = Point.Empty;
			// A delta of -360 would scroll a plain auto-scroll panel down; this panel's position
			// stays at the top.
			Raise(panel, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -360));
			Assert.Equal(Point.Empty, panel.AutoScrollPosition);

			Control removed = null;
			form.ControlRemoved += delegate (object sender, ControlEventArgs e) { removed = e.Control; };
			panel.Controls.Remove(child);
			Assert.Same(child, removed);
		}
	}
}

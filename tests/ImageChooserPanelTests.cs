/*
 * Exercises ImageChooserPanel on a 3 x 2 grid of 60 x 70 cells holding six 40 x 40 solid images.
 * Click works out a cell's centre from an image index and holds real modifier keys through XTest
 * while raising the press, so the modifier state the panel reads comes from the X server's
 * keyboard. The tests check painting, selection with Shift and Control, double clicks and the
 * hover tool tips.
 */
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using PinUpForms;
using Xunit;
using static Host;

public class ImageChooserPanelTests
{
	static readonly Color[] colors = { Color.Red, Color.Green, Color.Blue, Color.Orange, Color.Purple, Color.Teal };

	// Six 40 x 40 images in 3 columns and 2 rows of 60 x 70 cells.
	static ImageChooserPanel Panel(bool multiSelect)
	{
		ImageChooserPanel panel = new ImageChooserPanel { BalloonToolTip = false, HilightColor = Color.Blue, ThumbBorderColor = Color.Black };
		panel.CellSize = new Size(60, 70);
		panel.NumCols = 3;
		panel.NumRows = 2;
		panel.MultiSelect = multiSelect;
		ArrayList images = new ArrayList();
		panel.Captions = new StringCollection();
		panel.ToolTips = new StringCollection();
		foreach (Color color in colors)
		{
			Bitmap image = new Bitmap(40, 40);
			using (Graphics g = Graphics.FromImage(image))
				g.Clear(color);
			images.Add(image);
			panel.Captions.Add("W");
			panel.ToolTips.Add("tip " + color.Name);
		}
		panel.Images = images;
		return panel;
	}

	static int[] Selection(ImageChooserPanel panel)
	{
		// ToArray(typeof(int)) needs every entry to be a boxed int; the result is sorted because
		// the panel's order follows the clicks.
		int[] selection = (int[])panel.SelectedIndecies.ToArray(typeof(int));
		System.Array.Sort(selection);
		return selection;
	}

	static void Click(ImageChooserPanel panel, int index, params int[] keys)
	{
		foreach (int key in keys)
			XTest.Key(key, true);
		try
		{
			// Index 4 is column 4 % 3 = 1 and row 4 / 3 = 1, giving the point (90, 105).
			Raise(panel, "OnMouseDown", Mouse(index % 3 * 60 + 30, index / 3 * 70 + 35));
		}
		finally
		{
			// Released in finally so a failing press leaves no modifier held down for later tests.
			foreach (int key in keys)
				XTest.Key(key, false);
		}
	}

	[Fact]
	public void ShowsImagesCentredBorderedCaptionedAndShadowed()
	{
		ImageChooserPanel panel = Panel(false);
		panel.DropShadow = true;
		Bitmap large = new Bitmap(100, 100);
		using (Graphics g = Graphics.FromImage(large))
			g.Clear(Color.Yellow);
		// Swaps image 4, in the cell at (60, 70), for one larger than its 60 x 70 cell.
		panel.Images[4] = large;
		using (Show(panel))
		{
			Bitmap bitmap = Snapshot(panel);
			Color background = panel.BackColor;
			// The image at (10, 15) in its cell, its border, and a shadow along its bottom edge.
			Near(Color.Green, bitmap.GetPixel(60 + 30, 35), 0);
			Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(60 + 10, 35).ToArgb());
			// Two pixels left of the black border is still background.
			Assert.Equal(background.ToArgb(), bitmap.GetPixel(60 + 8, 35).ToArgb());
			// y = 55 is the image's bottom edge, 15 + 40, where the shadow darkens the pixels.
			Assert.True(bitmap.GetPixel(60 + 30, 55).R < background.R - 20);
			bool caption = false;
			for (int x = 60 + 20; x < 60 + 40; x++)
				for (int y = 59; y < 70; y++)
					caption |= bitmap.GetPixel(x, y).R < 100;
			Assert.True(caption);

			// An image larger than its cell is drawn inside that cell.
			Near(Color.Yellow, bitmap.GetPixel(60 + 2, 70 + 2), 0);
			// x = 55 lies in the neighbouring cell, which the large image must not spill into.
			Assert.Equal(background.ToArgb(), bitmap.GetPixel(55, 70 + 10).ToArgb());
		}
	}

	[Fact]
	public void MultiSelectClicksSelectToggleAndSpanAndAreHilighted()
	{
		ImageChooserPanel panel = Panel(true);
		using (Show(panel))
		{
			int changes = 0, doubleClicks = 0;
			panel.SelectionChanged += delegate { changes++; };
			panel.DoubleClick += delegate { doubleClicks++; };
			Click(panel, 1);
			Assert.Equal(new[] { 1 }, Selection(panel));
			Click(panel, 3, XTest.ShiftKey);
			// Shift-click selects the whole span from the earlier click.
			Assert.Equal(new[] { 1, 2, 3 }, Selection(panel));
			Click(panel, 2, XTest.ControlKey);
			// Control-click toggles index 2 off and keeps the rest.
			Assert.Equal(new[] { 1, 3 }, Selection(panel));
			Click(panel, 5, XTest.ShiftKey, XTest.ControlKey);
			// Shift with Control adds the span up to 5 while keeping the earlier selection.
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Selection(panel));
			// Each of the four clicks changed the selection once.
			Assert.Equal(4, changes);

			Bitmap bitmap = Snapshot(panel);
			// The selected cell 1 gets a blue hilight at its edge; the unselected cell 0 does not.
			Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(60 + 1, 35).ToArgb());
			Assert.NotEqual(Color.Blue.ToArgb(), bitmap.GetPixel(1, 35).ToArgb());

			panel.SelectedIndex = 0;
			Assert.Equal(new[] { 0 }, Selection(panel));
			// A press with a click count of 2 raises DoubleClick.
			Raise(panel, "OnMouseDown", Mouse(30, 35, 2));
			Assert.Equal(1, doubleClicks);
		}
	}

	[Fact]
	public void SingleSelectMovesTheSelectionAndIgnoresAClickOnTheSelectedImage()
	{
		ImageChooserPanel panel = Panel(false);
		using (Show(panel))
		{
			int changes = 0;
			panel.SelectionChanged += delegate { changes++; };
			Click(panel, 1);
			Click(panel, 1);
			// The second click on the already selected image raised no SelectionChanged.
			Assert.Equal(1, changes);
			Click(panel, 4, XTest.ControlKey);
			// Without MultiSelect, Control is ignored and the click just moves the selection.
			Assert.Equal(new[] { 4 }, Selection(panel));
			Assert.Equal(2, changes);
		}
	}

	[Fact]
	public void HoveringAnImageShowsItsToolTipWithTheTitle()
	{
		ImageChooserPanel panel = Panel(false);
		panel.BalloonToolTip = true;
		panel.ToolTipTitle = "Title";
		using (Show(panel))
		{
			ToolTip tip = (ToolTip)Field(panel, "m_ToolTip");
			// (90, 105) falls in cell 4, the purple image.
			Raise(panel, "OnMouseMove", Mouse(60 + 30, 70 + 35));
			Assert.Equal("tip Purple", tip.GetToolTip(panel));
			Assert.Equal("Title", tip.ToolTipTitle);
			Assert.True(tip.IsBalloon);
			// x = 500 is past the grid's 180-pixel width, so the tip is cleared.
			Raise(panel, "OnMouseMove", Mouse(500, 35));
			Assert.Equal("", tip.GetToolTip(panel));

			panel.BalloonToolTip = false;
			// Changing BalloonToolTip replaces the tool tip object, so the field is read again.
			tip = (ToolTip)Field(panel, "m_ToolTip");
			Raise(panel, "OnMouseMove", Mouse(30, 35));
			Assert.Equal("tip Red", tip.GetToolTip(panel));
			Assert.False(tip.IsBalloon);
		}
	}
}

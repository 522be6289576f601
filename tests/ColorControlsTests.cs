/*
 * Exercises ColorSlider, ColorWheel and ColorTray through the Host helpers: each shows the
 * controls in a form, drives their mouse handlers directly with Raise or moves the real pointer,
 * then checks values, event counts and painted pixels. The expected numbers come from each
 * control's geometry, such as the slider's track from x = 4 across Width - 9 pixels and the
 * wheel's radius of 73.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PinUpForms;
using Xunit;
using static Host;

public class ColorSliderTests
{
	[Fact]
	public void PressAndDragSetValueClampedAndRaiseValueChange()
	{
		ColorSlider slider = new ColorSlider { Size = new Size(200, 30) };
		ColorSlider vertical = new ColorSlider { Bounds = new Rectangle(250, 0, 30, 200), IsHorizontal = false };
		using (Show(slider, vertical))
		{
			int changes = 0;
			slider.ValueChange += delegate { changes++; };
			// The track runs from x = 4 over Width - 9 = 191 pixels: x = 99 is 95 / 191 of 255.
			Raise(slider, "OnMouseDown", Mouse(99, 15));
			// 95 * 255 / 191 is 126.8, which the slider truncates to 126.
			Assert.Equal(126, slider.Value);
			// x = 400 is past the track's end, so the value clamps at Max.
			Raise(slider, "OnMouseMove", Mouse(400, 15));
			Assert.Equal(255, slider.Value);
			Raise(slider, "OnMouseUp", Mouse(400, 15));
			// After the release, moves no longer change the value, so only the press and the first
			// drag counted.
			Raise(slider, "OnMouseMove", Mouse(10, 15));
			Assert.Equal(255, slider.Value);
			Assert.Equal(2, changes);

			// The track starts at Min.
			slider.Min = 100;
			slider.Max = 355;
			Raise(slider, "OnMouseDown", Mouse(99, 15));
			// The same pixel now lands 126 above the new Min of 100.
			Assert.Equal(226, slider.Value);
			Raise(slider, "OnMouseUp", Mouse(99, 15));

			// A vertical slider has Max at the top.
			Raise(vertical, "OnMouseDown", Mouse(15, 4));
			// y = 4 is the top end of the track, which is Max on a vertical slider.
			Assert.Equal(255, vertical.Value);
			Raise(vertical, "OnMouseMove", Mouse(15, 500));
			// y = 500 is below the track, so the value clamps at Min.
			Assert.Equal(0, vertical.Value);
			Raise(vertical, "OnMouseUp", Mouse(15, 500));
		}
	}

	[Fact]
	public void DrawsGradientFromMinToMaxWithTheThumbAtValue()
	{
		ColorSlider slider = new ColorSlider { Size = new Size(200, 30), MinColor = Color.Blue, MaxColor = Color.Red };
		ColorSlider vertical = new ColorSlider { Bounds = new Rectangle(250, 0, 30, 200), IsHorizontal = false, MinColor = Color.Blue, MaxColor = Color.Red };
		using (Show(slider, vertical))
		{
			Bitmap bitmap = Snapshot(slider);
			Near(Color.Blue, bitmap.GetPixel(5, 17), 20);
			Near(Color.Red, bitmap.GetPixel(193, 17), 20);
			// Value 128 puts the thumb's Control-coloured body at 191 * 128 / 255 + 4 = 99.
			Assert.Equal(SystemColors.Control.ToArgb(), bitmap.GetPixel(99, 17).ToArgb());
			slider.Min = 100;
			slider.Max = 355;
			// 228 is 128 above Min, the same offset as before, so the thumb stays at x = 99.
			slider.Value = 228;
			Assert.Equal(SystemColors.Control.ToArgb(), Snapshot(slider).GetPixel(99, 17).ToArgb());

			bitmap = Snapshot(vertical);
			// Vertical gradient: MinColor at the bottom, MaxColor at the top.
			Near(Color.Blue, bitmap.GetPixel(17, 193), 20);
			Near(Color.Red, bitmap.GetPixel(17, 5), 20);
		}
	}

	[Fact]
	public void HueSliderDrawsTheRainbowAtItsSaturationAndBrightnessOverTheBackgroundImage()
	{
		// Brightness 0.5 puts a fully saturated hue at about 127 in its strongest channel.
		ColorSlider slider = new ColorSlider { Size = new Size(200, 30), HueSlider = true, Brightness = 0.5, Value = 0 };
		Bitmap image = new Bitmap(8, 8);
		using (Graphics g = Graphics.FromImage(image))
			g.Clear(Color.Yellow);
		ColorSlider imageSlider = new ColorSlider { Bounds = new Rectangle(0, 50, 200, 30), BackgroundImage = image, DrawBackgoundImage = true,
			MinColor = Color.Transparent, MaxColor = Color.FromArgb(0, Color.White) };
		using (Show(slider, imageSlider))
		{
			Bitmap bitmap = Snapshot(slider);
			// Hue 120 (green) is a third of the way along the track, hue 240 (blue) two thirds.
			Near(Color.FromArgb(0, 127, 0), bitmap.GetPixel(69, 17));
			Near(Color.FromArgb(0, 0, 127), bitmap.GetPixel(132, 17));
			slider.Saturation = 0;
			// With no saturation every hue becomes the same grey at the slider's brightness.
			Near(Color.FromArgb(127, 127, 127), Snapshot(slider).GetPixel(132, 17));

			Near(Color.Yellow, Snapshot(imageSlider).GetPixel(150, 17));
		}
	}
}

public class ColorWheelTests
{
	// The default 150 x 150 wheel has radius 73 around (73, 73).
	[Fact]
	public void PressAndDragPickHueAndSaturationAndRaiseColorChange()
	{
		ColorWheel wheel = new ColorWheel();
		using (Show(wheel))
		{
			int changes = 0;
			wheel.ColorChange += delegate { changes++; };
			// 36 pixels straight above the centre: the angle is measured with y up, giving hue 90,
			// and saturation is distance over radius, 36 / 73. Whitening 127.5 and 0 by that much
			// gives red 192 and blue 129.
			Raise(wheel, "OnMouseDown", Mouse(73, 37));
			Assert.Equal(90, wheel.Hue);
			Assert.Equal(36 / 73.0, wheel.Saturation, 3);
			Assert.Equal(Color.FromArgb(192, 255, 129), wheel.Color);

			// Past the rim the saturation stops at 1.
			Raise(wheel, "OnMouseMove", Mouse(-200, 73));
			Assert.Equal(180, wheel.Hue);
			Assert.Equal(1, wheel.Saturation);
			Assert.Equal(Color.FromArgb(0, 255, 255), wheel.Color);
			Raise(wheel, "OnMouseUp", Mouse(-200, 73));
			// After the release a move changes nothing, so only the press and one drag raised
			// ColorChange.
			Raise(wheel, "OnMouseMove", Mouse(140, 73));
			Assert.Equal(180, wheel.Hue);
			Assert.Equal(2, changes);
		}
	}

	[Fact]
	public void DrawsTheWheelAtBrightnessWithTheCursorAtHueAndSaturation()
	{
		ColorWheel wheel = new ColorWheel();
		using (Show(wheel))
		{
			wheel.Brightness = 0.5;
			Bitmap bitmap = Snapshot(wheel);
			// Near the centre white scaled by Brightness, near the rim the hue at that angle.
			Near(Color.FromArgb(122, 117, 127), bitmap.GetPixel(73, 79));
			Near(Color.FromArgb(127, 14, 14), bitmap.GetPixel(138, 73), 16);
			Near(Color.FromArgb(78, 127, 29), bitmap.GetPixel(73, 17));

			wheel.Brightness = 1;
			wheel.Hue = 0;
			wheel.Saturation = 0.5;
			// Hue 0 at half saturation lifts green and blue halfway from 0 to 255, giving 127.
			Assert.Equal(Color.FromArgb(255, 127, 127), wheel.Color);
			// The cursor's white centre sits at the hue's angle, half way out.
			Assert.True(Snapshot(wheel).GetPixel(109, 73).G > 200);
			wheel.Brightness = 0.5;
			// Brightness re-reads hue and saturation from the cursor: 36 of 73 pixels out.
			Assert.Equal(Color.FromArgb(127, 64, 64), wheel.Color);
		}
	}
}

public class ColorTrayTests
{
	[Fact]
	public void HoldsSwatchesByRowAndColumnAndKeepsThemByFlatIndexOnResize()
	{
		ColorTray tray = new ColorTray();
		int changes = 0;
		tray.ContentsChange += delegate { changes++; };
		// Both the SetColor call and the indexer set count as content changes, hence two.
		tray.SetColor(1, 3, Color.Red);
		// The Point is (column, row), so this is row 0, column 5.
		tray[new Point(5, 0)] = Color.Blue;
		Assert.Equal(Color.Red, tray.GetColor(1, 3));
		Assert.Equal(Color.Blue, tray.GetColor(0, 5));
		Assert.Equal(Color.Blue, tray[new Point(5, 0)]);
		Assert.Equal(2, changes);

		// 2 x 16 becomes 2 x 8: the first 16 colours stay in order, so row 1 column 3 (index 19) goes.
		tray.numColumns = 8;
		Assert.Equal(Color.Blue, tray.GetColor(0, 5));
		// Cells beyond the kept colours read back as white.
		Assert.Equal(Color.White, tray.GetColor(1, 3));
		tray.numRows = 3;
		Assert.Equal(Color.Blue, tray.GetColor(0, 5));
		// Adding a row keeps the 16 colours at their flat indexes, and the new cells at index 16
		// to 23 are white.
		Assert.Equal(Color.White, tray.GetColor(2, 7));
	}

	[Fact]
	public void ClickSelectsASwatchAndDraggingItCopiesItOntoAnotherTray()
	{
		ColorTray source = new ColorTray { Size = new Size(320, 40) };
		ColorTray target = new ColorTray { Bounds = new Rectangle(0, 100, 320, 40) };
		source.SetColor(0, 2, Color.Red);
		using (Show(source, target))
		{
			int selected = 0, changes = 0;
			source.ColorSelected += delegate { selected++; };
			target.ContentsChange += delegate { changes++; };
			Point from = source.PointToScreen(new Point(50, 10));
			// With the default 2 rows of 16 swatches over 320 x 40, each swatch is 20 pixels
			// square: (50, 10) is row 0 column 2, the red one, and (110, 30) is row 1 column 5.
			Point to = target.PointToScreen(new Point(110, 30));

			// DoDragDrop returns only when the button comes up, so another thread moves and
			// releases the real pointer while this one runs the form.
			Thread mouse = new Thread(delegate ()
			{
				XTest.MoveTo(from.X, from.Y);
				Thread.Sleep(200);
				XTest.Button(true);
				for (int step = 1; step <= 10; step++)
				{
					Thread.Sleep(50);
					XTest.MoveTo(from.X + (to.X - from.X) * step / 10, from.Y + (to.Y - from.Y) * step / 10);
				}
				Thread.Sleep(200);
				XTest.Button(false);
				Thread.Sleep(300);
			});
			mouse.Start();
			// The form's messages are pumped here until the pointer thread finishes, so the drag
			// loop keeps receiving the pointer's moves.
			while (mouse.IsAlive)
			{
				Application.DoEvents();
				Thread.Sleep(10);
			}
			// Parks the pointer at (630, 470), outside the 560 x 420 form, as Show does.
			XTest.MoveTo(630, 470);

			Assert.Equal(Color.Red, source.SelectedColor);
			Assert.Equal(1, selected);
			Assert.Equal(Color.Red, target.GetColor(1, 5));
			Assert.Equal(1, changes);
		}
	}

	[Fact]
	public void RefusesOtherDragData()
	{
		ColorTray tray = new ColorTray { Size = new Size(320, 40) };
		using (Show(tray))
		{
			int changes = 0;
			tray.ContentsChange += delegate { changes++; };
			Point screen = tray.PointToScreen(new Point(10, 10));
			// The data object carries only text, not the ColorDrag a tray hands out, so the tray
			// turns the drag away and the drop changes nothing.
			DragEventArgs drag = new DragEventArgs(new DataObject("text"), 0, screen.X, screen.Y, DragDropEffects.All, DragDropEffects.Copy);
			Raise(tray, "OnDragOver", drag);
			Assert.Equal(DragDropEffects.None, drag.Effect);
			Raise(tray, "OnDragDrop", drag);
			Assert.Equal(0, changes);
		}
	}
}

/*
 * Exercises TablePanel with five 80, 40, 40, 30 and 30 pixel columns of different types, read from
 * an in-memory Rows server. Table wires the same column list into header and body and sets the row
 * count from the server; Y and Dark turn a row into a pixel position and count dark pixels. The
 * tests cover header clicks and drags, cell painting, selection events, in-place editing and row
 * dragging.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PinUpForms;
using Xunit;
using static Host;

public class TablePanelTests
{
	class Column : SimpleColumnDef
	{
		public Column(string name, uint type, int width) : base(name, (int)type, width) { }
		/// <summary>
		/// Each column's tip is its name, so a hover shows which column was hit.
		/// </summary>
		public override string ToolTip() { return "tip " + Name(); }
	}

	// Rows that keep edits; a cell is checked on even rows, and only row 0 has a bitmap handle.
	class Rows : TableRowServer
	{
		public List<string> texts = new List<string> { "row 0", "row 1", "row 2", "row 3" };
		public Bitmap image = new Bitmap(16, 16);
		IntPtr hBitmap;

		public Rows()
		{
			using (Graphics g = Graphics.FromImage(image))
				g.Clear(Color.Red);
			using (Bitmap bitmap = new Bitmap(16, 16))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
					g.Clear(Color.Blue);
				hBitmap = bitmap.GetHbitmap();
			}
		}

		public string GetCellText(int row, int col) { return texts[row]; }
		public void SetCellText(int row, int col, string text) { texts[row] = text; }
		public Image GetCellImage(int row, int col) { return image; }
		public bool IsCellChecked(int row, int col) { return row % 2 == 0; }

		public unsafe bool GetCellBitmap(int row, int col, void* bmpP)
		{
			*(IntPtr*)bmpP = hBitmap;
			// The handle is written for every row, but only row 0 returns true, so the other rows
			// draw no bitmap.
			return row == 0;
		}
	}

	// Columns: text 0..80, image 80..120, HBITMAP 120..160, check box 160..190, radio button 190..220.
	static TablePanel Table(Rows rows)
	{
		TablePanel table = new TablePanel { Size = new Size(300, 200) };
		TableColumnList columns = new TableColumnList();
		columns.AddColumn(new Column("Text", TableColumnDef.kColType_Text, 80));
		columns.AddColumn(new Column("Image", TableColumnDef.kColType_Image, 40));
		columns.AddColumn(new Column("Bitmap", TableColumnDef.kColType_HBITMAP, 40));
		columns.AddColumn(new Column("Check", TableColumnDef.kColType_CheckBox, 30));
		columns.AddColumn(new Column("Radio", TableColumnDef.kColType_RadioBtn, 30));
		table.HeaderPanel.ColumnDefs = columns;
		table.BodyPanel.ColumnDefs = columns;
		table.BodyPanel.RowServer = rows;
		table.BodyPanel.NumRows = rows.texts.Count;
		return table;
	}

	static int Y(TablePanel table, int row)
	{
		// The pixel y of the middle of a row: row 2 with 20-pixel rows gives 50.
		return row * table.BodyPanel.RowHeight + table.BodyPanel.RowHeight / 2;
	}

	/// <summary>
	/// Counts pixels whose red is below 100, which picks out text and marks against light
	/// backgrounds.
	/// </summary>
	static int Dark(Bitmap bitmap, Rectangle rect)
	{
		int count = 0;
		for (int x = rect.Left; x < rect.Right; x++)
			for (int y = rect.Top; y < rect.Bottom; y++)
				count += bitmap.GetPixel(x, y).R < 100 ? 1 : 0;
		return count;
	}

	[Fact]
	public void HeaderClicksResizesAndHides()
	{
		TablePanel table = Table(new Rows());
		using (Show(table))
		{
			TableHeaderPanel header = table.HeaderPanel;
			int height = header.Height;
			Assert.Equal(height, table.BodyScrollPanel.Top);
			// The scroll panel sits under the header and fills the rest of the 200-pixel height.
			Assert.Equal(200 - height, table.BodyScrollPanel.Height);
			List<int> clicks = new List<int>();
			table.ColumnClick += delegate (object sender, EventArgs e) { clicks.Add(((TableColumnClickEvent)e).Column); };
			// x = 100 falls in column 1, which spans 80 to 120.
			Raise(header, "OnMouseDown", Mouse(100, 5));
			Assert.Equal(new[] { 1 }, clicks);

			// A press near column 0's right border drags that border; the width stops at 10.
			Raise(header, "OnMouseDown", Mouse(84, 5));
			// The width follows the pointer from the column's left edge at 0, so it becomes 130,
			// and the body widens to 130 + 40 + 40 + 30 + 30 = 270.
			Raise(header, "OnMouseMove", Mouse(130, 5));
			Assert.Equal(130, header.ColumnDefs.GetColumnDef(0).Width());
			Assert.Equal(270, table.BodyPanel.Width);
			Raise(header, "OnMouseMove", Mouse(3, 5));
			Raise(header, "OnMouseUp", Mouse(3, 5));
			Assert.Equal(10, header.ColumnDefs.GetColumnDef(0).Width());
			// 10 + 40 + 40 + 30 + 30 = 150.
			Assert.Equal(150, table.BodyPanel.Width);
			// The border drag raised no ColumnClick.
			Assert.Equal(new[] { 1 }, clicks);

			table.SetColumnWidth(1, 70);
			// 10 + 70 + 40 + 30 + 30 = 180.
			Assert.Equal(180, table.BodyPanel.Width);

			// The header and the scroll panel follow the host's resize.
			table.Size = new Size(400, 250);
			Assert.Equal(400, header.Width);
			Assert.Equal(new Size(400, 250 - height), table.BodyScrollPanel.Size);

			table.ShowHeaderPanel = false;
			Assert.False(header.Visible);
			Assert.Equal(0, table.BodyScrollPanel.Top);
			Assert.Equal(250, table.BodyScrollPanel.Height);
			table.ShowHeaderPanel = false;
			// Hiding an already hidden header leaves the layout unchanged.
			Assert.Equal(250, table.BodyScrollPanel.Height);
		}
	}

	[Fact]
	public void BodyDrawsEachCellByItsTypeOnStripedRowsWithColumnToolTips()
	{
		Rows rows = new Rows();
		TablePanel table = Table(rows);
		table.RowColor = Color.White;
		table.RowColorAlternate = Color.LightGray;
		using (Show(table))
		{
			TableBodyPanel body = table.BodyPanel;
			Bitmap bitmap = Snapshot(body);
			// x = 78 is past the text in column 0, so only the row's stripe colour shows.
			Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(78, Y(table, 0)).ToArgb());
			Assert.Equal(Color.LightGray.ToArgb(), bitmap.GetPixel(78, Y(table, 1)).ToArgb());
			Assert.True(Dark(bitmap, new Rectangle(0, 0, 40, body.RowHeight)) > 0);
			Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(88, Y(table, 1)).ToArgb());
			Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(128, Y(table, 0)).ToArgb());
			// Row 1 has no bitmap handle, so its cell shows only the stripe.
			Assert.Equal(Color.LightGray.ToArgb(), bitmap.GetPixel(128, Y(table, 1)).ToArgb());
			// Rows 0 and 2 are checked, so their boxes and buttons hold more dark pixels.
			for (int x = 160; x < 220; x += 30)
				Assert.True(Dark(bitmap, new Rectangle(x, 2 * body.RowHeight, 30, body.RowHeight)) >
					Dark(bitmap, new Rectangle(x, 3 * body.RowHeight, 30, body.RowHeight)));

			table.AlternateRowColor = false;
			Assert.Equal(Color.White.ToArgb(), Snapshot(body).GetPixel(78, Y(table, 1)).ToArgb());

			Raise(body, "OnMouseMove", Mouse(100, Y(table, 1)));
			// x = 100 is over the Image column, so the tip is that column's.
			Assert.Equal("tip Image", ((ToolTip)Field(body, "m_ToolTip")).GetToolTip(body));
		}
	}

	[Fact]
	public void ClickSelectsTheRowAndRaisesRowSelectAndCellClick()
	{
		TablePanel table = Table(new Rows());
		table.RowColorSelected = Color.Green;
		using (Show(table))
		{
			TableBodyPanel body = table.BodyPanel;
			List<string> events = new List<string>();
			table.RowSelect += delegate (object sender, EventArgs e) { events.Add("table row " + ((TableRowSelectEvent)e).Row); };
			body.RowSelect += delegate (object sender, EventArgs e) { events.Add("body row " + ((TableRowSelectEvent)e).Row); };
			table.CellClick += delegate (object sender, EventArgs e)
			{
				TableCellClickEvent click = (TableCellClickEvent)e;
				events.Add("cell " + click.Row + " " + click.Column + " " + click.Button);
			};
			// x = 170 is in column 3, the check boxes, pressed with the right button.
			Raise(body, "OnMouseDown", Mouse(170, Y(table, 2), 1, MouseButtons.Right));
			// The table's RowSelect comes before the body's, and CellClick comes last.
			Assert.Equal(new[] { "table row 2", "body row 2", "cell 2 3 Right" }, events);
			Assert.Equal(2, body.SelectRow);
			Assert.Equal(Color.Green.ToArgb(), Snapshot(body).GetPixel(78, Y(table, 2)).ToArgb());
		}
	}

	[Fact]
	public void DoubleClickEditsATextCellThatEnterWritesBackAndEscapeDrops()
	{
		Rows rows = new Rows();
		TablePanel table = Table(rows);
		using (Show(table))
		{
			TableBodyPanel body = table.BodyPanel;
			// The edit box is the body's only child.
			TextBox editBox = (TextBox)body.Controls[0];
			Raise(body, "OnMouseDown", Mouse(10, Y(table, 1), 2));
			Assert.True(editBox.Visible);
			Assert.Equal("row 1", editBox.Text);
			editBox.Text = "one";
			// Enter closes the box and writes its text back through SetCellText.
			Raise(editBox, "OnKeyPress", new KeyPressEventArgs('\r'));
			Assert.False(editBox.Visible);
			Assert.Equal("one", rows.texts[1]);

			// Escape drops the edit, and a later click does not write it back.
			Raise(body, "OnMouseDown", Mouse(10, Y(table, 2), 2));
			editBox.Text = "two";
			// Character 27 is Escape, which closes the box without writing back.
			Raise(editBox, "OnKeyPress", new KeyPressEventArgs((char)27));
			Assert.False(editBox.Visible);
			Raise(body, "OnMouseDown", Mouse(10, Y(table, 3), 1, MouseButtons.Right));
			Assert.Equal("row 2", rows.texts[2]);

			// A click elsewhere commits an open edit.
			Raise(body, "OnMouseDown", Mouse(10, Y(table, 0), 2));
			editBox.Text = "zero";
			Raise(body, "OnMouseDown", Mouse(10, Y(table, 3), 1, MouseButtons.Right));
			Assert.Equal("zero", rows.texts[0]);

			// Only text cells are edited.
			Raise(body, "OnMouseDown", Mouse(100, Y(table, 0), 2));
			Assert.False(editBox.Visible);

			// Nor is anything past the last column.
			body.ColumnDefs.GetColumnDef(4).SetWidth(10);
			// With column 4 at 10 pixels the columns end at 200, so x = 215 hits no column.
			Raise(body, "OnMouseDown", Mouse(215, Y(table, 0), 2));
			Assert.False(editBox.Visible);
		}
	}

	[Fact]
	public void DraggingARowRaisesRowDragDropWithTheDropRowClamped()
	{
		TablePanel table = Table(new Rows());
		using (Show(table))
		{
			TableBodyPanel body = table.BodyPanel;
			List<string> drops = new List<string>();
			table.RowDragDrop += delegate (object sender, EventArgs e)
			{
				TableRowDropEvent drop = (TableRowDropEvent)e;
				drops.Add(drop.DragRow + " to " + drop.DropRow);
			};
			// Holds the real left button for the raised events and releases it in finally, so no
			// button stays down for later tests.
			XTest.Button(true);
			try
			{
				Raise(body, "OnMouseDown", Mouse(10, Y(table, 0)));
				Raise(body, "OnMouseMove", Mouse(10, Y(table, 2)));
				// Pressed on row 0 and released on row 3, giving the drop "0 to 3".
				Raise(body, "OnMouseUp", Mouse(10, Y(table, 3)));
				Raise(body, "OnMouseDown", Mouse(10, Y(table, 1)));
				// y = 1000 is far below the last row, so the drop row clamps to the row count, 4.
				Raise(body, "OnMouseUp", Mouse(10, 1000));
			}
			finally
			{
				XTest.Button(false);
			}
			Assert.Equal(new[] { "0 to 3", "1 to 4" }, drops);

			// A move after the button has come up ends the drag.
			Raise(body, "OnMouseDown", Mouse(10, Y(table, 0)));
			Raise(body, "OnMouseMove", Mouse(10, Y(table, 2)));
			Raise(body, "OnMouseUp", Mouse(10, Y(table, 2)));
			// No third drop was raised.
			Assert.Equal(2, drops.Count);
		}
	}
}

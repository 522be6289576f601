/*
 * Builds one form that places each control at a fixed spot, wires the controls to each other and
 * logs their events to the console. The wheel and the hue slider feed each other: a wheel change
 * copies its hue and saturation into the slider, and a slider change sets the wheel's hue. The
 * brightness slider sets the wheel's brightness and passes it on to the hue slider. The table's
 * header and body share one column list and read cells from an in-memory row server, and a row
 * drop reorders that server's names before the body repaints.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using PinUpForms;

// A form that hosts each PinUpForms control and prints every event they raise.
class ExampleForm : Form
{
	ColorWheel wheel = new ColorWheel();
	/// <summary>
	/// Set up below as a hue slider over 0 to 359, so its value can hold the wheel's hue in
	/// degrees.
	/// </summary>
	ColorSlider hueSlider = new ColorSlider();
	/// <summary>
	/// Vertical, starting at 255, its full default range; the handler below maps it onto the
	/// wheel's 0 to 1 brightness.
	/// </summary>
	ColorSlider brightnessSlider = new ColorSlider();

	ExampleForm()
	{
		Text = "PinUpForms example";
		ClientSize = new Size(760, 520);

		wheel.Bounds = new Rectangle(10, 10, 160, 160);
		hueSlider.Bounds = new Rectangle(180, 10, 200, 30);
		hueSlider.HueSlider = true;
		hueSlider.Max = 359;
		hueSlider.Value = 0;
		brightnessSlider.Bounds = new Rectangle(390, 10, 30, 160);
		brightnessSlider.IsHorizontal = false;
		brightnessSlider.Value = 255;
		wheel.ColorChange += delegate
		{
			Console.WriteLine("ColorWheel.ColorChange: Hue {0}, Saturation {1:F2}, Color {2}", wheel.Hue, wheel.Saturation, wheel.Color);
			// The cast truncates a fractional hue, so 90.7 shows as 90 on the slider.
			hueSlider.Value = (int)wheel.Hue;
			hueSlider.Saturation = wheel.Saturation;
		};
		hueSlider.ValueChange += delegate
		{
			Console.WriteLine("Hue ColorSlider.ValueChange: {0}", hueSlider.Value);
			wheel.Hue = hueSlider.Value;
		};
		brightnessSlider.ValueChange += delegate
		{
			Console.WriteLine("Brightness ColorSlider.ValueChange: {0}", brightnessSlider.Value);
			// Dividing by 255.0 keeps the fraction: a value of 128 gives a brightness of about
			// 0.502, where integer division would give 0.
			wheel.Brightness = brightnessSlider.Value / 255.0;
			// The slider gets the wheel's 0 to 1 brightness rather than the raw slider value, so
			// its rainbow is drawn at the same brightness as the wheel.
			hueSlider.Brightness = wheel.Brightness;
		};

		ColorTray tray = new ColorTray();
		tray.Bounds = new Rectangle(180, 60, 200, 40);
		tray.numColumns = 8;
		// Fills row 0 only: red rises and green falls by 32 per column, so column 7 is (224, 31,
		// 128).
		for (int col = 0; col < 8; col++)
			tray.SetColor(0, col, Color.FromArgb(255, col * 32, 255 - col * 32, 128));
		tray.ColorSelected += delegate { Console.WriteLine("ColorTray.ColorSelected: {0}", tray.SelectedColor); };
		tray.ContentsChange += delegate { Console.WriteLine("ColorTray.ContentsChange"); };

		ImageChooserPanel chooser = new ImageChooserPanel();
		chooser.Location = new Point(10, 190);
		chooser.BalloonToolTip = true;
		chooser.ToolTipTitle = "Swatch";
		chooser.HilightColor = Color.Blue;
		chooser.ThumbBorderColor = Color.Black;
		chooser.MultiSelect = true;
		chooser.DropShadow = true;
		chooser.CellSize = new Size(70, 80);
		chooser.NumCols = 4;
		// 4 columns by 2 rows gives 8 cells for the 7 images, leaving one cell empty.
		chooser.NumRows = 2;
		ArrayList images = new ArrayList();
		// Captions and ToolTips are parallel to the image list: entry i of each describes image i,
		// so all three are filled in the same loop.
		chooser.Captions = new StringCollection();
		chooser.ToolTips = new StringCollection();
		Color[] colors = { Color.Red, Color.Orange, Color.Gold, Color.Green, Color.Teal, Color.Blue, Color.Purple };
		foreach (Color color in colors)
		{
			Bitmap bitmap = new Bitmap(48, 48);
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(color);
				g.FillEllipse(Brushes.White, 12, 12, 24, 24);
			}
			images.Add(bitmap);
			chooser.Captions.Add(color.Name);
			chooser.ToolTips.Add("The colour " + color.Name);
		}
		chooser.Images = images;
		chooser.SelectionChanged += delegate
		{
			// SelectedIndecies holds boxed ints; each is turned into a string and joined, printing
			// for example "1,2,3".
			Console.WriteLine("ImageChooserPanel.SelectionChanged: " + string.Join(",", Array.ConvertAll(chooser.SelectedIndecies.ToArray(), Convert.ToString)));
		};
		chooser.DoubleClick += delegate { Console.WriteLine("ImageChooserPanel.DoubleClick"); };

		TablePanel table = new TablePanel();
		table.Bounds = new Rectangle(440, 10, 300, 200);
		ExampleRowServer rows = new ExampleRowServer();
		TableColumnList columns = new TableColumnList();
		// The widths 90, 50, 60, 50 and 50 add up to 300, the table's width.
		columns.AddColumn(new ExampleColumn("Name", TableColumnDef.kColType_Text, 90, "Double click to edit"));
		columns.AddColumn(new ExampleColumn("Image", TableColumnDef.kColType_Image, 50, "An Image"));
		columns.AddColumn(new ExampleColumn("HBITMAP", TableColumnDef.kColType_HBITMAP, 60, "A bitmap handle"));
		columns.AddColumn(new ExampleColumn("Check", TableColumnDef.kColType_CheckBox, 50, "A check box"));
		columns.AddColumn(new ExampleColumn("Radio", TableColumnDef.kColType_RadioBtn, 50, "A radio button"));
		// Header and body are handed the same TableColumnList object.
		table.HeaderPanel.ColumnDefs = columns;
		table.BodyPanel.ColumnDefs = columns;
		table.BodyPanel.RowServer = rows;
		// Set once; Move reorders the names without changing their count, so it stays right after
		// a drag.
		table.BodyPanel.NumRows = rows.names.Count;
		// The table raises plain EventArgs, so each handler casts to the concrete event type to
		// read its fields.
		table.ColumnClick += delegate(object sender, EventArgs e) { Console.WriteLine("TablePanel.ColumnClick: column {0}", ((TableColumnClickEvent)e).Column); };
		table.RowSelect += delegate(object sender, EventArgs e) { Console.WriteLine("TablePanel.RowSelect: row {0}", ((TableRowSelectEvent)e).Row); };
		table.CellClick += delegate(object sender, EventArgs e)
		{
			TableCellClickEvent click = (TableCellClickEvent)e;
			Console.WriteLine("TablePanel.CellClick: row {0}, column {1}, {2}", click.Row, click.Column, click.Button);
		};
		table.RowDragDrop += delegate(object sender, EventArgs e)
		{
			TableRowDropEvent drop = (TableRowDropEvent)e;
			Console.WriteLine("TablePanel.RowDragDrop: row {0} to {1}", drop.DragRow, drop.DropRow);
			rows.Move(drop.DragRow, drop.DropRow);
			// The row server changed under the body, so it is repainted to show the new order.
			table.BodyPanel.Invalidate();
		};

		PageScrollPanel page = new PageScrollPanel();
		page.Bounds = new Rectangle(440, 230, 300, 120);
		page.BorderStyle = BorderStyle.FixedSingle;
		Label remove = new Label();
		remove.Text = "Click to remove this label";
		remove.AutoSize = true;
		// The form's ControlRemoved handler below logs this removal by the label's text.
		remove.Click += delegate { page.Controls.Remove(remove); };
		page.Controls.Add(remove);
		page.KeyDown += delegate(object sender, KeyEventArgs e) { Console.WriteLine("PageScrollPanel.KeyDown: {0}", e.KeyData); };
		// Key events go to the focused control, so focusing the panel on a press lets it raise the
		// KeyDown logged above.
		page.MouseDown += delegate { page.Focus(); };
		ControlRemoved += delegate(object sender, ControlEventArgs e) { Console.WriteLine("Form.ControlRemoved: {0}", e.Control.Text); };

		Controls.AddRange(new Control[] { wheel, hueSlider, brightnessSlider, tray, chooser, table, page });
	}

	/// <summary>
	/// Windows Forms needs a single-threaded apartment on the UI thread, for instance for drag and
	/// drop and the clipboard.
	/// </summary>
	[STAThread]
	static void Main()
	{
		Application.Run(new ExampleForm());
	}
}


/// <summary>
/// Column definition that returns a fixed tool tip; the uint column-type constants are cast to the
/// int the base constructor takes.
/// </summary>
class ExampleColumn : SimpleColumnDef
{
	string m_toolTip;

	public ExampleColumn(string name, uint type, int width, string toolTip) : base(name, (int)type, width)
	{
		m_toolTip = toolTip;
	}

	public override string ToolTip()
	{
		return m_toolTip;
	}
}

// Rows kept in memory; edits and drags change them.
class ExampleRowServer : TableRowServer
{
	/// <summary>
	/// The only row data: GetCellText ignores the column, so every text cell in a row shows that
	/// row's name.
	/// </summary>
	public ArrayList names = new ArrayList(new string[] { "Alpha", "Bravo", "Charlie", "Delta", "Echo", "Foxtrot", "Golf", "Hotel", "India" });
	/// <summary>
	/// One image and one bitmap handle serve every row.
	/// </summary>
	Bitmap image = new Bitmap(16, 16);
	IntPtr hBitmap;

	public ExampleRowServer()
	{
		using (Graphics g = Graphics.FromImage(image))
			g.FillEllipse(Brushes.Crimson, 0, 0, 15, 15);
		using (Bitmap bitmap = new Bitmap(16, 16))
		{
			using (Graphics g = Graphics.FromImage(bitmap))
				g.FillRectangle(Brushes.SteelBlue, 2, 2, 12, 12);
			// GetHbitmap makes a separate GDI bitmap, so the handle still holds the blue square
			// after the Bitmap is disposed.
			hBitmap = bitmap.GetHbitmap();
		}
	}

	public string GetCellText(int row, int col) { return (string)names[row]; }

	public void SetCellText(int row, int col, string text)
	{
		Console.WriteLine("TableRowServer.SetCellText: row {0}, \"{1}\"", row, text);
		names[row] = text;
	}

	public Image GetCellImage(int row, int col) { return image; }

	/// <summary>
	/// Writes the shared handle through the pointer the table passes in, and returns true so every
	/// row shows it.
	/// </summary>
	public unsafe bool GetCellBitmap(int row, int col, void* bmpP)
	{
		*(IntPtr*)bmpP = hBitmap;
		return true;
	}

	/// <summary>
	/// The check box column (3) is checked on even rows and the other column on every third row:
	/// row 3 leaves the box clear and sets the radio button.
	/// </summary>
	public bool IsCellChecked(int row, int col) { return row % (col == 3 ? 2 : 3) == 0; }

	/// <summary>
	/// Moves a name so that it lands just before the one that was at the drop index. The drop index
	/// counts positions before removal, so moving down needs one less: from 0 to 3 removes Alpha
	/// and inserts it at 2, giving Bravo, Charlie, Alpha, Delta. A drop index equal to the count,
	/// as the table sends for a drop below its last row, appends.
	/// </summary>
	public void Move(int from, int to)
	{
		object name = names[from];
		names.RemoveAt(from);
		names.Insert(to > from ? to - 1 : to, name);
	}
}

/*
 * Shows a list of images as a fixed grid of equal cells and lets the user pick one or several of
 * them with the mouse. Images are laid out row by row, so index i sits in column i % NumCols and
 * row i / NumCols. Painting, hit testing and highlighting all rely on that same mapping. Setting
 * CellSize, NumRows or NumCols resizes the control to fit the grid exactly. Clicks update the list
 * of selected indices and raise SelectionChanged, while mouse moves pick the tool tip text for the
 * cell under the pointer.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Atlast.BasicControls;

namespace PinUpForms
{
	public partial class ImageChooserPanel : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Each element is cast to Image when painting, so the list must hold only images.
		/// </summary>
		private ArrayList		m_imageList;

		private Color			m_hilightColor;
		private Color			m_thumbBorderColor;
		private Pen				m_hilightPen;
		private Pen				m_thumbBorderPen;
		private Size			m_cellSize;
		private bool			m_multiSelect;
		private bool			m_drawDropShadow;
		private int				m_numRows;
		private int				m_numCols;
		private StringCollection m_captions;  // the captions for the images
		private StringCollection m_ToolTips;  // the tool tip for the images in this display
		/// <summary>
		/// Holds boxed int indices of the selected cells in the order they were added;
		/// AddUniqueIndex and the toggle logic keep each index in the list at most once.
		/// </summary>
		private ArrayList		m_selectedIndecies;

		// variables for the multiselect
		private int				m_startSelectIndex;

		// Variables to hold the cached ToolTip value.
		private BalloonToolTip	m_ToolTip;
		private bool			m_BalloonTooltips;

		public ImageChooserPanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

		}

		public bool MultiSelect
		{
			get { return m_multiSelect; }
			set { m_multiSelect = value; }
		}

		/// <summary>
		/// Replacing the list only repaints; the control size and the current selection are left as
		/// they were.
		/// </summary>
		public ArrayList Images
		{
			get
			{
				return m_imageList;
			}

			set
			{
				m_imageList = value;
				Invalidate();
			}
		}


		public int NumRows
		{
			get { return m_numRows; }
			set 
			{ 
				// Zero and negative counts are ignored.
				if (value > 0)
				{
					m_numRows = value;
					CalcSize();
					Invalidate();
				}
			}
		}

		public int NumCols
		{
			get { return m_numCols; }
			set 
			{ 
				// Only positive counts are accepted; both LocationToImageIndex and
				// ImageIndexToCell use this value to convert between an index and a cell.
				if (value > 0)
				{
					m_numCols = value;
					CalcSize();
					Invalidate();
				}
			}
		}

		public int SelectedIndex
		{
			set
			{
				// An index is taken only when an image list exists and the value is below its
				// count. It replaces the whole selection and becomes the anchor for later
				// Shift-clicks.
				if (m_imageList != null &&
					value < m_imageList.Count)
				{
					m_selectedIndecies.Clear();
					m_selectedIndecies.Add(value);
					m_startSelectIndex = value;
					Invalidate();
				}
			}
		}

		public ArrayList SelectedIndecies
		{
			get
			{
				return m_selectedIndecies;
			}
		}

		public Size CellSize
		{
			get { return m_cellSize; }
			set 
			{ 
				// Both dimensions are used as divisors when a mouse position is mapped to a cell.
				m_cellSize = value;
				CalcSize();
				Invalidate();
			}
		}

		public StringCollection Captions
		{
			get { return m_captions; }
			set 
			{ 
				m_captions = value;
				Invalidate();
			}
		}

		public Color HilightColor
		{
			get { return m_hilightColor; }
			set
			{
				m_hilightColor = value;
				// The old pen is disposed before a 2 px pen in the new colour replaces it.
				// HilightSelection draws with this pen, so the colour must be set before a
				// selection is painted.
				if (m_hilightPen != null)
					m_hilightPen.Dispose();
				m_hilightPen = new Pen(m_hilightColor, 2);
			}
		}

		public Color ThumbBorderColor
		{
			get { return m_thumbBorderColor; }
			set 
			{ 
				m_thumbBorderColor = value; 
				// Every thumbnail border is drawn with this 1 px pen, so the colour must be set
				// before images are painted.
				if (m_thumbBorderPen != null)
					m_thumbBorderPen.Dispose();
				m_thumbBorderPen = new Pen(m_thumbBorderColor, 1);
			}
		}

		public bool DropShadow
		{
			get { return m_drawDropShadow; }
			set { m_drawDropShadow = value; }
		}

		public string ToolTipTitle
		{
			// Forwards to the current tool tip object, which only the BalloonToolTip setter
			// creates, so that property must be set first.
			get { return m_ToolTip.Title; }
			set { m_ToolTip.Title = value; }
		}
		
		public StringCollection ToolTips
		{
			get { return m_ToolTips; }
			set
			{
				m_ToolTips = value;
			}
		}

		public bool BalloonToolTip
		{
			get
			{
				return m_BalloonTooltips;
			}
			set
			{
				m_BalloonTooltips = value;
				// The previous tool tip object is released with Nuke before one of the chosen
				// style replaces it.
				if (m_ToolTip != null)
					m_ToolTip.Nuke();
				if (value == true)
					m_ToolTip = new AtLastBalloonToolTip();
				else
					m_ToolTip = new AtLastRegularToolTip();
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		protected override void OnPaint(PaintEventArgs args)
		{
			// Nothing is drawn until an image list is set.
			if (m_imageList != null)
			{
				int x = 0;
				int y = 0;
				int left = 0;
				int top = 0;
				int j;
				int height = 0;
				int width = 0;
				int imageWidth;
				int imageHeight;
				int offset = 4;

				Graphics grP = args.Graphics;

				int cellWidth = m_cellSize.Width;
				int cellHeight = m_cellSize.Height;
				int cols, rows;
			
				string caption;
				StringFormat format = StringFormat.GenericDefault;
				format.Alignment = StringAlignment.Center;
				SolidBrush textBrush = new SolidBrush(this.ForeColor);

				j = 0;
				top = 0;
				rows = 0;
				// The outer loop walks rows and the inner loop columns, with j counting images.
				// Drawing stops at NumRows × NumCols cells or at the end of the list, whichever
				// comes first, so extra images are not shown.
				while (rows < m_numRows && j < m_imageList.Count)
				{
					cols = 0;
					left = 0;
					
					while (cols < m_numCols && j < m_imageList.Count)
					{
						imageWidth = ((Image)m_imageList[j]).Width;
						imageHeight = ((Image)m_imageList[j]).Height;

						// Each axis is limited to the cell separately and DrawImage stretches the
						// whole image into that size, so a 150x60 image in a 100x100 cell is drawn
						// 100x60 without keeping its proportions.
						if (imageWidth < cellWidth)
							width = imageWidth;
						else
							width = cellWidth;

						if (imageHeight < cellHeight)
							height = imageHeight;
						else
							height = cellHeight;

						// Centring uses the drawn size: a 60 px image in a 100 px cell gets an
						// offset of 20, and an image larger than the cell fills it from its corner.
						x = (cellWidth - width)/2;
						y = (cellHeight - height)/2;

						if (m_drawDropShadow)
						{
							DrawDropShadow(grP, x + left, y + top, width, height, offset);
						}

						grP.DrawImage((Image)m_imageList[j], left + x, top + y, width, height);
						// The border is drawn one pixel inside the image's bounds so it lies over
						// the image edge.
						grP.DrawRectangle(m_thumbBorderPen, left + x, top + y, width - 1, height - 1);

						// Captions are matched to images by index; images beyond the end of the
						// caption list get none.
						if (m_captions != null && j < m_captions.Count)
						{
							caption = m_captions[j];

							// The caption fills the space below the image, which is y tall. With a
							// 100x100 cell and a 60x80 image, y is 10, so the caption rectangle
							// starts at top + 92, 2 px below the image, and is 8 px tall.
							RectangleF rect = new RectangleF(left, cellHeight + top - y + 2, cellWidth, cellHeight - y - height - 2);
							grP.DrawString(caption, this.Font, textBrush, rect, format);
						}

						j++;
						left += cellWidth;
						cols++;
					}

					top += cellHeight;
					rows++;
				}
				textBrush.Dispose();
				format.Dispose();

				// Highlights are drawn last so they sit on top of the thumbnails and shadows.
				if (m_selectedIndecies != null && m_selectedIndecies.Count > 0)
					HilightSelection(grP);
			}
		}
		
		protected override void OnMouseDown(MouseEventArgs e)
		{
			int index = LocationToImageIndex(e.X, e.Y);
			
			// The high bit of the returned value is set while the key is down. The low bit only
			// says that it was pressed since the last call, so it is masked off.
			bool bCtrlKeyDown = (Module.GetAsyncKeyState((int)Keys.ControlKey) & 0x8000) != 0;
			bool bShiftKeyDown = (Module.GetAsyncKeyState((int)Keys.ShiftKey) & 0x8000) != 0;

			// With multi-select, Shift with Ctrl adds the range from the anchor to the clicked
			// cell, Shift alone replaces the selection with that range, Ctrl toggles the clicked
			// cell, and a plain click selects only it. SelectionChanged fires after every click in
			// this mode.
			if (m_multiSelect)
			{
				if (bShiftKeyDown)
				{
					if (bCtrlKeyDown)
					{
						AddSelectedSpan(m_startSelectIndex, index);
					}
					else
					{
						m_selectedIndecies.Clear();
						AddSelectedSpan(m_startSelectIndex, index);
					}
				}
				else if (bCtrlKeyDown)
				{
					ToggleSelectedIndex(index);
				}
				else
				{
					SelectedIndex = index;
				}
				
				Fire_SelectionChanged();
			}
			else if (!AlreadySelected(index))
			{
				// In single-select mode a click on the cell that is already selected changes
				// nothing and raises no event.
				this.SelectedIndex = index;
				Fire_SelectionChanged();
			}
			
			// The double-click event fires after the selection has been updated for the same
			// click.
			if (e.Clicks == 2)
				Fire_DoubleClick(e);
			base.OnMouseDown(e);
		}

		/// <summary>
		/// It takes sender and event arguments, so it does not override Control.OnMouseMove and
		/// runs only when attached as a MouseMove handler.
		/// </summary>
		protected void OnMouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			int index = LocationToImageIndex(e.X, e.Y);
			// Negative indices and cells past the end of the tool tip list clear the text instead.
			if (m_ToolTips != null &&
				index < m_ToolTips.Count &&
				index >= 0)
			{
				m_ToolTip.SetBalloonText(this, m_ToolTips[index]);
			}
			else
			{
				m_ToolTip.SetBalloonText(this, "");
			}
		}

		protected void ImageChooserPanel_HandleDestroyed(object sender, System.EventArgs e)
		{
			m_ToolTip.Nuke();
		}

		#region Helper Methods

		private void CalcSize()
		{
			// The control is sized to exactly NumCols × NumRows cells, e.g. 4 columns and 3 rows
			// of 100x80 cells give a 400x240 control.
			Size = new Size(m_cellSize.Width * m_numCols, m_cellSize.Height * m_numRows);
		}

		/// <summary>
		/// With 100x80 cells and 4 columns, a click at (250, 170) lands in row 2, column 2 and
		/// yields index 10. The result is not compared with the image count here; callers check it
		/// where they need to. It is 0 when no list is set.
		/// </summary>
		private int LocationToImageIndex(int x, int y)
		{
			if (m_imageList != null)
			{
				int col;
				
				int row = y/m_cellSize.Height;
				col = x/m_cellSize.Width;
				
				return (m_numCols * row + col);
			}
			return 0;
		}

		private void Fire_SelectionChanged()
		{
			if (SelectionChanged != null)
			{
				// Invokes the delegates.
				SelectionChanged(this, new EventArgs());
			}
		}
	
		private void Fire_DoubleClick(MouseEventArgs e)
		{
			if (this.DoubleClick != null)
			{
				// Invokes the delegates.
				DoubleClick(this, e);
			}
		}

		private Point ImageIndexToCell(int index)
		{
			// This is the inverse of LocationToImageIndex's mapping: with 4 columns, index 10
			// gives column 2, row 2.
			int row = index/m_numCols;
			int col = index%m_numCols;
			return new Point(col, row);
		}

		private void AddSelectedSpan(int index1, int index2)
		{
			int x = index1;
			// The bounds are put in ascending order so either direction works; anchor 7 and a
			// click on 3 add 3 through 7, skipping indices already selected. A lower bound of -1
			// selects only the other index instead.
			if (index2 < index1)
			{
				index1 = index2;
				index2 = x;
			}

			if (index1 == -1)
				SelectedIndex = index2;
			else
			{
				int i = index1;
				while (i <= index2)
				{
					AddUniqueIndex(i);
					i++;
				}
				Invalidate();
			}
		}

		private void AddUniqueIndex(int index)
		{
			if (!AlreadySelected(index))
				m_selectedIndecies.Add(index);
		}

		private bool AlreadySelected(int index)
		{
			// ArrayList.Contains compares the boxed ints by value.
			return m_selectedIndecies.Contains(index);
		}

		private void ToggleSelectedIndex(int index)
		{
			if (AlreadySelected(index))
				m_selectedIndecies.Remove(index);
			else
				m_selectedIndecies.Add(index);
			Invalidate();
		}

		private void HilightSelection(Graphics grP)
		{
			// The 2 px pen is kept inside the cell, so neighbouring outlines do not overlap.
			foreach (int index in m_selectedIndecies)
			{
				// The outline covers the whole cell, not just the image inside it.
				Point cell = ImageIndexToCell(index);
				grP.DrawRectangle(m_hilightPen, cell.X * m_cellSize.Width + 1, cell.Y * m_cellSize.Height + 1,
					m_cellSize.Width - 2, m_cellSize.Height - 2);
			}
		}

		/// <summary>
		/// Paints translucent black (alpha 64) shifted down and right by offset pixels: a strip
		/// under the image and a strip to its right, each starting 2 × offset in from the image's
		/// left or top edge and fading outward, plus two small triangles that soften the near ends
		/// of those strips.
		/// </summary>
		private void DrawDropShadow(Graphics grP, int left, int top, int width, int height, int offset)
		{
			Color shadow = Color.FromArgb(64, 0, 0, 0);

			Point[] bottom = new Point[4];
			bottom[0] = new Point(left + (offset*2), height + top);
			bottom[1] = new Point(offset + left, (offset + (height + top)));
			bottom[2] = new Point(offset + (width + left), (offset + (height + top)));
			bottom[3] = new Point(width + left, height + top);
			
			// The gradient rectangle spans the strip, so the shadow colour at the image edge fades
			// to transparent offset pixels away. The angle, 90 here and 0 for the right strip,
			// sets the direction of the fade.
			Rectangle rect = new Rectangle(offset + left, height + top, width, offset);
			System.Drawing.Drawing2D.LinearGradientBrush liBrush = 
				new System.Drawing.Drawing2D.LinearGradientBrush(rect, shadow, Color.Transparent, 90);
			grP.FillPolygon(liBrush, bottom);
			liBrush.Dispose();

			Point[] right = new Point[4];
			right[0] = new Point(width + left, top + (offset*2));
			right[1] = new Point(width + left, height + top);
			right[2] = new Point(offset + (width + left), (offset + (height + top)));
			right[3] = new Point(offset + (width + left), offset + top);

			rect = new Rectangle(width + left, offset + top, offset, height);
			liBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, shadow, Color.Transparent, 0f);
			grP.FillPolygon(liBrush, right);
			liBrush.Dispose();

			Point[] topleft = new Point[3];
			topleft[0] = new Point(offset + left, (offset + (height + top)));
			topleft[1] = new Point(left + (offset*2), height + top);
			topleft[2] = new Point(offset + left, height + top);

			rect = new Rectangle(offset + left, height + top, offset, offset);
			liBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, shadow, Color.Transparent, 180);
			grP.FillPolygon(liBrush, topleft);
			liBrush.Dispose();

			Point[] topRight = new Point[3];
			topRight[0] = new Point(width + left, top + (offset*2));
			topRight[1] = new Point(offset + (width + left), offset + top);
			topRight[2] = new Point(width + left, offset + top);

			rect = new Rectangle(width + left, offset + top, offset, offset);
			liBrush = new System.Drawing.Drawing2D.LinearGradientBrush(rect, shadow, Color.Transparent, 270);
			grP.FillPolygon(liBrush, topRight);
			liBrush.Dispose();
		}
		#endregion

		public event System.EventHandler SelectionChanged;
		/// <summary>
		/// This hides the inherited Control.DoubleClick event and passes along the MouseEventArgs
		/// of the second click.
		/// </summary>
		public event System.EventHandler DoubleClick; 
	}
}

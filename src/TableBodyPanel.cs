/*
 * Draws and handles input for the body of a table: striped rows, cells filled from a row server
 * and laid out by a column list, row selection, in-place text editing and drag-to-reorder of rows.
 * Row positions are always found by multiplying or dividing by the row height, so the control's
 * height is the row count times the row height. That height is recomputed whenever the row count,
 * the row height or the column list is set. Mouse input becomes selection, click, edit or drag
 * state, and each resulting event goes first to the parent table panel, when one is set, and then
 * to this control's own listeners.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Atlast.BasicControls;

namespace PinUpForms
{
	/// <summary>
	/// Summary description for TableBodyPanel.
	/// </summary>
	public partial class TableBodyPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Column widths, types and edit rules; while unset, painting draws only the background and
		/// mouse clicks do nothing beyond the base class.
		/// </summary>
		private TableColumnList		m_columnDefsP;
		/// <summary>
		/// Supplies cell text, images, bitmaps and check states and receives edited text; it must
		/// be set before a cell edit starts.
		/// </summary>
		private TableRowServer		m_rowServerP;
		/// <summary>
		/// Text box laid over a cell while it is being edited, hidden whenever no edit is active.
		/// </summary>
		private TextBox				cellEditBox;

		/// <summary>
		/// Owning table panel; every use casts it to TablePanel, so it must be one. It hears each
		/// event before this control's own listeners and supplies the scroll panel that bounds the
		/// insert line.
		/// </summary>
		private Control				m_tablePanelP;

		private int					m_numRows;
		private int					m_rowHeight;
		/// <summary>
		/// -1 in both edit fields means no edit is in progress; StartCellEdit sets them and
		/// CancelCellEdit resets them.
		/// </summary>
		private int					m_editRow;
		private int					m_editCol;
		/// <summary>
		/// Selected row index, or -1 for none; painted as a translucent overlay on that row.
		/// </summary>
		private int					m_selectRow;
		/// <summary>
		/// Row where the current drag started, or -1 when no drag is active.
		/// </summary>
		private int					m_dragRow;
		/// <summary>
		/// Y of the insert line now on screen, or -1 when none is drawn; kept so the reversible
		/// frame can be drawn again at the same spot to erase it.
		/// </summary>
		private int					m_prevMouseY;

		private Color				m_rowColor;
		private Color				m_rowColorAlternate;
		private Color				m_rowColorSelected;
		/// <summary>
		/// When false, every row uses RowColor.
		/// </summary>
		private bool				m_alternateRowColor;

		private AtLastRegularToolTip	m_ToolTip;

		private System.ComponentModel.Container components;

		[DllImport("user32.dll")]
		private static extern int GetSystemMetrics(int nIndex);

		[DllImport("user32.dll")]
		private static extern short GetAsyncKeyState(int vKey);
						   
		// Constructor.
		public TableBodyPanel()
		{
			m_rowServerP	= null;
			m_numRows		= 0;
			m_editRow		= -1;
			m_editCol		= -1;
			m_selectRow		= -1;
			m_dragRow		= -1;
			m_prevMouseY	= -1;

			m_rowColor			= SystemColors.ControlLightLight;
			m_rowColorAlternate	= SystemColors.ControlLight;
			// An alpha of 76 out of 255 makes the selection colour translucent, so it tints the
			// row colour painted beneath it instead of hiding it.
			m_rowColorSelected	= Color.FromArgb(76, SystemColors.Highlight);
			m_alternateRowColor = true;

			// Event pointers.
			RowSelect = null;
			CellClick = null;
			RowDragDrop = null;

			// This is required for Windows.Forms Designer support
			InitializeComponent();

			// Rows are 1.4 times the font height, rounded: a 13-pixel font gives 18.2, so 18-pixel
			// rows. This runs after InitializeComponent, so it uses the font in effect after that
			// setup.
			this.m_rowHeight = (int)Math.Round(Font.Height * 1.4);

			// Better animation.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
 
			// Create tool tip.
			m_ToolTip = new AtLastRegularToolTip();
		} // constructor.


		//-------------------------------------------------------------------------
		public TableColumnList ColumnDefs
		{
			get { return m_columnDefsP; }
			set
			{
				this.m_columnDefsP = value;
				// The width comes from the new column list, so the size is recalculated before
				// repainting.
				this.CalcSize();
				this.Invalidate();
			}
		} // end ColumnDefs property.

		//-------------------------------------------------------------------------
		public TableRowServer RowServer
		{
			get { return m_rowServerP; }
			set
			{
				m_rowServerP = value;
				this.Invalidate();
			}
		} // end RowServer property.

		//-------------------------------------------------------------------------
		public int NumRows
		{
			get { return m_numRows; }
			set
			{
				// Changing the row count resizes the control before it repaints.
				m_numRows = value;
				CalcSize();
				Invalidate();
			}
		} // end NumRows property.

		//-------------------------------------------------------------------------
		public int RowHeight
		{
			get { return m_rowHeight; }
			set
			{
				// RowHeight is the divisor in every row lookup and in the background loop, so it
				// must stay above zero.
				m_rowHeight = value;
				CalcSize();
				Invalidate();
			}
		} // end RowHeight property.

		//-------------------------------------------------------------------------
		public int SelectRow
		{
			get { return m_selectRow; }
			set 
			{
				// Values at or above NumRows are ignored and the old selection stays; negative
				// values are accepted, and -1 clears the selection.
				if (value < m_numRows)
				{
					m_selectRow = value;
					this.Invalidate();
				}
			}
		} // end SelectRow.

		//-------------------------------------------------------------------------
		public System.Drawing.Color RowColor
		{
			// The colour setters only store the value and do not repaint; a new colour shows at
			// the next paint.
			set { this.m_rowColor = value; }
			get { return this.m_rowColor; }
		}

		//-------------------------------------------------------------------------
		public Color RowColorAlternate
		{
			set { this.m_rowColorAlternate = value; }
			get { return this.m_rowColorAlternate; }
		}

		//-------------------------------------------------------------------------
		public Color RowColorSelected
		{
			set { this.m_rowColorSelected = value; }
			get { return this.m_rowColorSelected; }
		}

		//-------------------------------------------------------------------------
		public bool AlternateRowColor
		{
			get { return this.m_alternateRowColor; }
			set { this.m_alternateRowColor = value; }
		}

		//=========================================================================
		// Parent table panel.
		public void SetTablePanel(Control panelP)
		{
			m_tablePanelP = panelP;
		}

		//=========================================================================
		//
		/** Update the control size based on two properties:
		 *
		 * Width	=	Width of columns.
		 * Height	=	Number of rows * row height.
		 */
		//-------------------------------------------------------------------------
		public void CalcSize()
		{
			// With no column list the current width is kept and only the height changes.
			int width = Width;

			if (m_columnDefsP != null)
				width = m_columnDefsP.GetTotalWidth();

			// For example, 10 rows of 18 pixels give a height of 180; no rows gives zero height.
			int height = m_rowHeight * m_numRows;

			Size = new Size(width, height);
		} // end CalcSize

		//-------------------------------------------------------------------------
		public Rectangle GetCellRect(int row, int col)
		{
			// Without a column list the result is an empty rectangle at the origin. Otherwise the
			// top is the row times the row height, so row 3 with 18-pixel rows starts at y = 54.
			Rectangle rect = new Rectangle();
			if (m_columnDefsP != null)
			{
				rect.X = m_columnDefsP.GetColumnX(col);
				rect.Width = m_columnDefsP.GetColumnDef(col).Width();

				rect.Y = m_rowHeight * row;
				rect.Height = m_rowHeight;
			}
			return rect;
		} // end GetCellRect.

		//-------------------------------------------------------------------------
		public void StartCellEdit(int row, int col)
		{
			// Records the cell so EndCellEdit knows where to write the text. It then covers the
			// cell with the text box, loads the current text, selects all of it and gives the box
			// focus.
			m_editRow = row;
			m_editCol = col;
			Rectangle rect = GetCellRect(row, col);

			cellEditBox.Bounds = rect;
			cellEditBox.Text = m_rowServerP.GetCellText(row, col);
			cellEditBox.Visible = true;
			cellEditBox.SelectAll();
			cellEditBox.Focus();
		}

		/** Clean up any resources being used. */
		//-------------------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
				m_ToolTip.Nuke();
			}
			base.Dispose( disposing );
		}

		/** Paint background. */
		//-------------------------------------------------------------------------
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			Graphics gP = e.Graphics;

			int width = ClientRectangle.Width;

			// Brushes 0 and 1 are the striped row colours and 2 is the selection overlay; all
			// three are disposed after the loop.
			int numBrushes = 3;
			Brush[] brushes = new Brush[numBrushes];
			brushes[0] = new SolidBrush(m_rowColor);
			brushes[1] = new SolidBrush(m_rowColorAlternate);
			brushes[2] = new SolidBrush(m_rowColorSelected);


			// Fills every row position down the control plus one more, so a partial row at the
			// bottom is covered. With striping on, even rows take RowColor and odd rows
			// RowColorAlternate, and the selected row gets the translucent overlay drawn on top.
			for (int i=0; i<Height/m_rowHeight + 1; i++)
			{
				Brush brush;
				if (m_alternateRowColor)
				{
					brush = brushes[i & 1];
				}
				else
					brush = brushes[0];
				gP.FillRectangle(brush, 0, m_rowHeight * i, width, m_rowHeight);

				if (i == m_selectRow)
				{
					gP.FillRectangle(brushes[2], 0, m_rowHeight * i, width, m_rowHeight);
				}
			}

			// Release back colors.
			for (int i=0; i<numBrushes; i++)
				brushes[i].Dispose();
		} // end OnPaintBackground.

		/** Paint each row's cells from the row server, by their column's type. */
		//-------------------------------------------------------------------------
		protected override unsafe void OnPaint(PaintEventArgs e)
		{
			// Without both a column list and a row server, only the background is painted.
			if (m_columnDefsP == null || m_rowServerP == null)
				return;

			Graphics gP = e.Graphics;
			SolidBrush textBrush = new SolidBrush(ForeColor);
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.LineAlignment = StringAlignment.Center;

			// Only the rows that the clip rectangle touches are drawn.
			int lastRow = Math.Min(m_numRows, e.ClipRectangle.Bottom / m_rowHeight + 1);
			// With 18-pixel rows and a clip from y = 40 to 100, rows 2 through 5 are drawn; no row
			// at or beyond NumRows is ever drawn.
			for (int row=e.ClipRectangle.Top / m_rowHeight; row<lastRow; row++)
			{
				for (int col=0; col<m_columnDefsP.Count; col++)
				{
					TableColumnDef colDefP = m_columnDefsP.GetColumnDef(col);
					Rectangle rect = GetCellRect(row, col);
					// Column types not listed here leave their cells empty.
					switch (colDefP.GetType())
					{
						case TableColumnDef.kColType_Text:
							// The alignment codes 0, 1 and 2 are StringAlignment's Near, Center and Far.
							format.Alignment = (StringAlignment)colDefP.GetTextAlign();
							gP.DrawString(m_rowServerP.GetCellText(row, col), Font, textBrush, rect, format);
							break;
						case TableColumnDef.kColType_Image:
							Image image = m_rowServerP.GetCellImage(row, col);
							if (image != null)
								gP.DrawImageUnscaledAndClipped(image, rect);
							break;
						case TableColumnDef.kColType_HBITMAP:
							// The row server keeps the bitmap; only the copy made here is freed.
							IntPtr hBitmap = IntPtr.Zero;
							// The row server writes the handle through the pointer, which is why
							// this method is unsafe; when it returns false the cell is left empty.
							if (m_rowServerP.GetCellBitmap(row, col, &hBitmap))
							{
								using (Image bitmap = Image.FromHbitmap(hBitmap))
									gP.DrawImageUnscaledAndClipped(bitmap, rect);
							}
							break;
						case TableColumnDef.kColType_CheckBox:
						case TableColumnDef.kColType_RadioBtn:
							// A 13-pixel button, centred in the cell.
							Rectangle buttonRect = new Rectangle(rect.X + (rect.Width - 13) / 2, rect.Y + (rect.Height - 13) / 2, 13, 13);
							ButtonState state = m_rowServerP.IsCellChecked(row, col) ? ButtonState.Checked : ButtonState.Normal;
							if (colDefP.GetType() == TableColumnDef.kColType_CheckBox)
								ControlPaint.DrawCheckBox(gP, buttonRect, state);
							else
								ControlPaint.DrawRadioButton(gP, buttonRect, state);
							break;
					}
				}
			}
			textBrush.Dispose();
			format.Dispose();
		} // end OnPaint.

		//-------------------------------------------------------------------------
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (m_columnDefsP != null)
			{
				int col = m_columnDefsP.XToCol(e.X);
				int	row;
				// Rows come from plain division, so with 18-pixel rows y = 40 is row 2. col is -1
				// beyond the last column, where a double click edits nothing.
				row = e.Y / m_rowHeight;

				// A click anywhere first commits any open edit, writing the text box's contents to
				// the row server, before the new click is handled.
				if (m_editRow != -1 && m_editCol != -1)
				{
					EndCellEdit();
				}

				// A single click sets the selection and raises RowSelect and then CellClick, even
				// when col is -1. A double click arrives after its own first click, so that first
				// click has already selected the row and started a drag.
				if (e.Clicks == 1)
				{
					// The field is set directly, so no NumRows check applies.
					this.m_selectRow = row;
					Invalidate();
					FireRowSelect(row);
					FireCellClick(row, col, e.Button);

					// Begin drag if not right mouse button.
					if (e.Button != MouseButtons.Right)
					{
						m_dragRow = row;
						// Capturing the mouse keeps move and release messages coming here while
						// the pointer is outside the control, which the drag relies on.
						Capture = true;
					}					
				}
				else if (e.Clicks == 2  &&  e.Button != MouseButtons.Right  &&  m_columnDefsP != null  &&  col != -1)
				{
					TableColumnDef colP = m_columnDefsP.GetColumnDef(col);
					// GetType here is the column definition's own method, not object.GetType. The
					// edit box opens only on a text column that allows editing.
					if (colP.GetType() == TableColumnDef.kColType_Text  &&
						colP.CanEdit())
					{
						StartCellEdit(row, col);
					}
				}
			}
			base.OnMouseDown(e);
		} // end OnMouseDown.

		//-------------------------------------------------------------------------
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Insert dragged row.
			if (Capture && m_dragRow != -1)
			{
				// Remove last sort line.
				if (m_prevMouseY != -1)
				{
					// Drawing the reversible frame again at the same Y restores the screen there,
					// erasing the line.
					this.DrawInsertLine(m_prevMouseY);
					m_prevMouseY = -1;
				}

				// Fire drag drop event.
				int dropRow = e.Y / m_rowHeight;
				// Ignore if row being dragged.
				if (m_dragRow != dropRow)
				{
					// Clamps to 0 through NumRows, where NumRows means after the last row: with
					// 18-pixel rows and 5 rows, y = 200 gives row 11 and drops at 5, and y = -20
					// gives -1 and drops at 0. Dropping on the dragged row raises no event.
					if (dropRow < 0)
						dropRow = 0;
					if (dropRow > m_numRows)
						dropRow = m_numRows;

					this.FireRowDragDrop(m_dragRow, dropRow);
				}

				// The drag ends whether or not an event was raised.
				Capture = false;
				m_dragRow = -1;
			}
			base.OnMouseUp(e);
		}

		//-------------------------------------------------------------------------
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (m_columnDefsP != null)
			{
				int col = m_columnDefsP.XToCol(e.X);
				int row = e.Y / m_rowHeight;

				// Over any column, the balloon text becomes that column's tool tip, whether or not
				// a drag is active.
				if (row != -1  &&  col != -1)
				{
					TableColumnDef colDefP = m_columnDefsP.GetColumnDef(col);
					if (colDefP != null)
					{
						m_ToolTip.SetBalloonText(this, colDefP.ToolTip());
					}
				}
			}

			// Restore mouse cursor upon mouse button release.
			int event_mouse_button;
			if (GetSystemMetrics(23) == 0)  // SM_SWAPBUTTON.
				event_mouse_button = 0;
			else
				event_mouse_button = 1;

			// When the system reports swapped buttons, code 2 is polled instead of 1, so the
			// button checked is the one acting as primary.
			int virtual_mouse_button;
			if (event_mouse_button == 0)
				virtual_mouse_button = 1; 
			else
				virtual_mouse_button = 2;

			// The high bit of GetAsyncKeyState is set while the key is down. If the button is
			// already up, the drag ends here even when no mouse-up reached this control, and its
			// insert line is erased.
			if ((GetAsyncKeyState(virtual_mouse_button) & 0x8000) == 0)
			{
				Capture = false;
				m_dragRow = -1;
				if (m_prevMouseY != -1)
				{
					DrawInsertLine(m_prevMouseY);
					m_prevMouseY = -1;
				}
			}

			// Insert dragged row.
			if (Capture && m_dragRow != -1)
			{
				// Display sort line.
				Control windowP;
				// The visible area for the insert line is the parent's body scroll panel when a
				// parent is set, otherwise this control.
				if (m_tablePanelP != null)
					windowP = ((TablePanel)m_tablePanelP).BodyScrollPanel;
				else
					windowP = this;

				// The line moves only while the pointer is at least half a row below the top and
				// less than half a row above the bottom of that area; outside it, the last line
				// stays where it was. The old line is erased before the new one is drawn, so at
				// most one is on screen.
				if (e.Y >= m_rowHeight / 2)
				{
					Rectangle rect = windowP.ClientRectangle;
					if (e.Y < rect.Height - m_rowHeight / 2)
					{
						if (m_prevMouseY != -1)
							DrawInsertLine(m_prevMouseY);

						m_prevMouseY = e.Y;
						DrawInsertLine(m_prevMouseY);
					}
				}
			}

			base.OnMouseMove(e);
		}

		//=========================================================================
		// Cell editing.

		private void cellEditBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			// Escape discards the edit and Return commits it; marking the key handled keeps the
			// text box from processing it further.
			if (e.KeyChar == (char)Keys.Escape)
			{
				CancelCellEdit();
				e.Handled = true;
			}
			else if (e.KeyChar == (char)Keys.Return)
			{
				EndCellEdit();
				e.Handled = true;
			}
		}

		//-------------------------------------------------------------------------
		private void CancelCellEdit()
		{
			cellEditBox.Visible = false;
			m_editCol = -1;
			m_editRow = -1;
		} // end CancelCellEdit.

		//-------------------------------------------------------------------------
		private void EndCellEdit()
		{
			// Writes to the cell recorded by StartCellEdit, then hides the box and clears the edit
			// position.
			String text = cellEditBox.Text;
			m_rowServerP.SetCellText(m_editRow, m_editCol, text);
			CancelCellEdit();
		} // end EndCellEdit.

		//=========================================================================
		// Event firings.
		//
		//-------------------------------------------------------------------------
		void FireRowSelect(int row)
		{
			// The parent table panel is notified before this control's own RowSelect listeners.
			if (m_tablePanelP != null)
				((TablePanel)(m_tablePanelP)).FireRowSelect(row);

			if (this.RowSelect != null)
				this.RowSelect(this, new TableRowSelectEvent(row));
		} // end FireRowSelect.

		//-------------------------------------------------------------------------
		void FireCellClick(int row, int col, MouseButtons button)
		{
			// Same order as FireRowSelect: the parent first, then CellClick listeners with the
			// row, column and button.
			if (m_tablePanelP != null)
				((TablePanel)m_tablePanelP).FireCellClick(row, col, button);

			if (this.CellClick != null)
				this.CellClick(this, new TableCellClickEvent(row, col, button));
		} // end FireCellClick.

		//-------------------------------------------------------------------------
		void FireRowDragDrop(int dragRow, int dropRow)
		{
			// Same order again for a drop: the parent first, then RowDragDrop listeners.
			if (m_tablePanelP != null)
				((TablePanel)m_tablePanelP).FireRowDragDrop(dragRow, dropRow);

			if (this.RowDragDrop != null)
				this.RowDragDrop(this, new TableRowDropEvent(dragRow, dropRow));
		}


		//=========================================================================
		//-------------------------------------------------------------------------
		private void DrawInsertLine(int Y)
		{
			Color color = Color.White;

			// The frame is one row high and centred on Y: with 18-pixel rows, Y = 50 gives a frame
			// from 41 to 59 in client coordinates. It is converted to screen coordinates because
			// the reversible frame is drawn on the screen, and drawing it twice at the same place
			// restores what was there.
			System.Drawing.Point pt = new System.Drawing.Point(0, Y - m_rowHeight/2);
			System.Drawing.Point screenPt = PointToScreen(pt);

			Rectangle lineRect = new Rectangle(screenPt, 
				new Size(ClientRectangle.Width, m_rowHeight));
			ControlPaint.DrawReversibleFrame(lineRect, color, FrameStyle.Thick);
		} // end DrawInsertLine.


		//=========================================================================
		/**
		 * Event row select.
		 */
		public event EventHandler RowSelect;

		/**
		 * Event cell clicked.
		 */
		public event EventHandler CellClick;

		/**
		 * Event row drag dropped.
		 */
		public event EventHandler RowDragDrop;
	}  // end class TableBodyPanel.


	//=============================================================================
	public class TableCellClickEvent : EventArgs
	{
		/// <summary>
		/// Carries the row, the column (-1 when the click was past the last column) and the mouse
		/// button of a single click.
		/// </summary>
		int m_row;
		int m_column;
		MouseButtons m_Button;

		public TableCellClickEvent(int row, int col, MouseButtons button)
		{
			m_row = row;
			m_column = col;
			m_Button = button;
		}

		public int Row
		{
			get { return m_row; }
		}

		public int Column
		{
			get { return m_column; }
		}

		public System.Windows.Forms.MouseButtons Button
		{
			get { return m_Button; }
		}
	}  // end class TableCellClickEvent.


	//=============================================================================
	public class TableRowSelectEvent : EventArgs
	{
		/// <summary>
		/// Carries the row selected by a single click.
		/// </summary>
		int m_row;

		public TableRowSelectEvent(int row)
		{
			m_row = row;
		}

		public int Row
		{
			get { return m_row; }
		}

	} // end class TableRowSelectEvent.


	//=============================================================================
	public class TableRowDropEvent : EventArgs
	{
		/// <summary>
		/// Carries the source row of a drag and its drop position, already clamped to 0 through
		/// NumRows.
		/// </summary>
		int m_dragRow;
		int m_dropRow;

		public TableRowDropEvent(int dragRow, int dropRow)
		{
			m_dragRow = dragRow;
			m_dropRow = dropRow;
		}

		public int DragRow
		{
			get { return m_dragRow; }
		}

		public int DropRow
		{
			get { return m_dropRow; }
		}
	}
}

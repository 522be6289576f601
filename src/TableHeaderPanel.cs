/*
 * Draws a table's column header strip, lets the user resize a column by dragging near a column
 * boundary, and raises ColumnClick when a column is clicked elsewhere. Its height follows the
 * font, and when it belongs to a table panel it moves that panel's body scroll panel to sit just
 * below it. A resize writes the new width into the column definition. While the drag runs, and
 * again on release, the table's body panel is asked to recalculate its size. Column clicks go to
 * the parent table panel first and then to this control's own listeners.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace PinUpForms
{
	/// <summary>
	/// Summary description for TableHeaderPanel.
	/// </summary>
	public class TableHeaderPanel : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Total width of the grab zone across a column boundary: 8 pixels on each side.
		/// </summary>
		const int kResizeHandle_Width = 16;

		private TableColumnList		m_columnDefsP;
		private Control				m_tablePanelP;

		private int					m_fontPixelHeight;
		/// <summary>
		/// Column whose width is being dragged, or -1 when none.
		/// </summary>
		private int					m_selTrackingCol;

		private System.ComponentModel.Container components;

		// Constructor.
		public TableHeaderPanel()
		{
			m_columnDefsP = null;
			m_tablePanelP = null;
			// Overwritten by the Font setter that the constructor runs next.
			m_fontPixelHeight = 13;
			m_selTrackingCol  = -1;

			// Event handler pointers.
			ColumnClick = null;

			// Assigning the inherited font to itself runs the override below, which measures the
			// font and sets the header height.
			Font = this.Font;
		}

		/** Inherited from Control. */
		//-------------------------------------------------------------------------
		public override Font Font
		{
			set
			{
				base.Font = value;

				// Calculate font height.
				if (value.Unit == GraphicsUnit.Point)
					using (Graphics graphics = this.CreateGraphics())
						m_fontPixelHeight = (int)(graphics.DpiY * value.Size * 0.013888889F);
				else
					m_fontPixelHeight = (int)value.Size;

				Height = m_fontPixelHeight + 4;

				// Adjust body scroll panel.
				if (m_tablePanelP != null)
				{
					TablePanel tablePanelP = (TablePanel)m_tablePanelP;
					Panel bodyScrollPanelP = tablePanelP.BodyScrollPanel;
					if (bodyScrollPanelP != null)
					{
						// Starts the body scroll panel just below the header and gives it the rest of
						// the table's height.
						bodyScrollPanelP.Top = Height;
						bodyScrollPanelP.Height = tablePanelP.ClientSize.Height - Height;
					}
				}
			}
		}

		/**
		 * Set and get the list of columns to display.
		 */
		//-------------------------------------------------------------------------
		public TableColumnList ColumnDefs
		{
			get { return m_columnDefsP; }
			set
			{
				m_columnDefsP = value;

				// This only repaints; the body panel's size is not recalculated here.
				Invalidate();
			}
		} // end ColumnDefs property.

		//-------------------------------------------------------------------------
		public void SetTablePanel(Control panelP)
		{
			m_tablePanelP = panelP;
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
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

		/** Paint the header. */
		//-------------------------------------------------------------------------
		protected override void OnPaint(PaintEventArgs args)
		{
			Graphics gP = args.Graphics;

			Pen linePen = new Pen(Color.Gray, 1);
			Rectangle outlineRect = ClientRectangle;
			gP.DrawRectangle(linePen, outlineRect.Left, outlineRect.Top,
				outlineRect.Width - 1, outlineRect.Height - 1);

			if (m_columnDefsP != null)
			{
				SolidBrush sBrush = new SolidBrush(ForeColor);
				StringFormat format = StringFormat.GenericDefault;

				int	lineXPos = 0;
				for (int i=0; i<m_columnDefsP.Count; i++)
				{
					TableColumnDef colDefP = m_columnDefsP.GetColumnDef(i);

					// An alignment value other than the three known codes keeps whatever alignment
					// the previous column set.
					int textAlign = colDefP.GetTextAlign();
					switch (textAlign)
					{
						case (int)TableColumnDef.kTextAlign_Left:
							format.Alignment = StringAlignment.Near;
							break;
						case (int)TableColumnDef.kTextAligh_Center:
							format.Alignment = StringAlignment.Center;
							break;
						case (int)TableColumnDef.kTextAlign_Right:
							format.Alignment = StringAlignment.Far;
							break;
					}
					int colWidth = colDefP.Width();
					// Text starts half the font height below the header's top, and a divider is
					// drawn at each column's right edge.
					RectangleF fRect = new RectangleF(lineXPos, m_fontPixelHeight * 0.5F,
						colWidth, ClientRectangle.Height);
					String colName = colDefP.Name();
					gP.DrawString(colName, Font, sBrush, fRect, format);

					lineXPos = lineXPos + colWidth;
					gP.DrawLine(linePen, lineXPos, 0, lineXPos, Height);
				}
				sBrush.Dispose();
				format.Dispose();
			}
			linePen.Dispose();
		} // end OnPaint.

		//-------------------------------------------------------------------------
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (m_columnDefsP != null)
			{
				int col = this.m_columnDefsP.XToCol(e.X);
				if (col != -1)
				{
					// Within 8 pixels of the column's left edge the drag resizes the previous
					// column, within 8 of its right edge it resizes this one, and elsewhere the
					// click raises ColumnClick. With widths 50 and 80, x = 54 resizes column 0 and
					// x = 70 is a click on column 1.
					int colXPos = m_columnDefsP.GetColumnX(col);
					int colWidth = m_columnDefsP.GetColumnDef(col).Width();
					if (e.X < colXPos + TableHeaderPanel.kResizeHandle_Width / 2)
					{
						if (col > 0)
							m_selTrackingCol = col - 1;
					}
					else if (e.X > colXPos + colWidth - TableHeaderPanel.kResizeHandle_Width / 2)
					{
						m_selTrackingCol = col;
					}
					else
						this.FireColumnClick(col);

					// Capture keeps moves and the release coming here while the pointer is outside
					// the header.
					if (m_selTrackingCol != -1)
						Capture = true;
				}	
			}
			base.OnMouseDown(e);
		}

		//-------------------------------------------------------------------------
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Ending a resize drag recalculates the body panel's size once more and clears the
			// tracking column.
			if (Capture)
			{
				// Notify body panel that size may have changed.
				if (m_tablePanelP != null)
				{
					TablePanel tblPanelP = (TablePanel)m_tablePanelP;
					TableBodyPanel bodyPanelP = tblPanelP.BodyPanel;
					if (bodyPanelP != null)
						bodyPanelP.CalcSize();
				}

				m_selTrackingCol = -1;

				Capture = false;
			}
			base.OnMouseUp(e);
		}

		//-------------------------------------------------------------------------
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (Capture && m_columnDefsP != null && m_selTrackingCol != -1)
			{
				int colXPos = GetColumnXPos(m_selTrackingCol);
				// The new width is the pointer's distance from the column's left edge, kept at 10
				// pixels or more: x = 120 while dragging a column that starts at 50 makes it 70
				// wide. Columns that refuse sizing stay unchanged.
				int colWidth = e.X - colXPos;
				TableColumnDef colDef = m_columnDefsP.GetColumnDef(m_selTrackingCol);
				if (colDef.CanSize())
				{
					colWidth = (10 >  colWidth) ? 10 : colWidth;
					colDef.SetWidth(colWidth);
					Invalidate();
					// Update repaints at once instead of waiting, so the header and body follow
					// the pointer during the drag.
					Update();

					// Notify body panel that size may have changed.
					if (m_tablePanelP != null)
					{
						TablePanel tblPanelP = (TablePanel)m_tablePanelP;
						TableBodyPanel bodyPanelP = tblPanelP.BodyPanel;
						if (bodyPanelP != null)
						{
							bodyPanelP.CalcSize();
							bodyPanelP.Invalidate();
							bodyPanelP.Update();
						}
					}
				}
			}
			base.OnMouseMove(e);
		} // end OnMouseMove.

		//-------------------------------------------------------------------------
		int GetColumnXPos(int col)
		{
			// Left edge of col, or 0 when no column list is set.
			int colXPos;

			if (m_columnDefsP != null)
			{
				colXPos = m_columnDefsP.GetColumnX(col);
			}
			else
				colXPos = 0;

			return colXPos;
		}

		//-------------------------------------------------------------------------
		int MouseXToCol(int mouseX)
		{
			// Column under mouseX, or -1 when no column list is set.
			int col;
			if (m_columnDefsP != null)
			{
				col = m_columnDefsP.XToCol(mouseX);
			}
			else
				col = -1;

			return col;
		} // end MouseXToCol.


		//=========================================================================
		// Table Events

		/** Column clicked. */
		//-------------------------------------------------------------------------
		void FireColumnClick(int col)
		{
			// The parent table panel hears of the click before this control's own listeners.
			if (m_tablePanelP != null)
			{
				TablePanel tablePanelP = (TablePanel)m_tablePanelP;
				tablePanelP.FireColumnClick(col);
			}

			if (this.ColumnClick != null)
				this.ColumnClick(this, new TableColumnClickEvent(col));
		} // end FireColumnClick.
		/**
		 * Event column clicked.
		 */
		//-------------------------------------------------------------------------
		public event EventHandler ColumnClick;

	} // end class TableHeaderPanel.


	//=============================================================================
	public class TableColumnClickEvent : EventArgs
	{
		/// <summary>
		/// Index of the clicked column, never -1, since clicks past the last column raise no event.
		/// </summary>
		int m_column;

		public TableColumnClickEvent(int col)
		{
			m_column = col;
		}

		public int Column
		{
			get { return m_column; }
		}
	}
} // namespace.

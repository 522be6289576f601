using System;
using System.Windows.Forms;
using System.Drawing;

namespace PinUpForms
{

	// TablePanel is a user control.
    public partial class TablePanel : System.Windows.Forms.UserControl
    {
		public event EventHandler ColumnClick;
		public event EventHandler RowSelect;
		public event EventHandler CellClick;
		public event EventHandler RowDragDrop;
		private System.ComponentModel.Container components = null;
		private PinUpForms.TableHeaderPanel headerPanel;
		private System.Windows.Forms.Panel bodyScrollPanel;
		private PinUpForms.TableBodyPanel bodyPanel;
		private bool m_showHeaderPanel = true;

		/// <summary>
		/// Both panels get their back-reference to this table before the first layout pass runs.
		/// </summary>
		public TablePanel()
		{
			InitializeComponent ();
			headerPanel.SetTablePanel (this);
			bodyPanel.SetTablePanel (this);
			PositionPanels ();
		}

		public TableHeaderPanel HeaderPanel
		{
			get { return headerPanel; }
		}

		public Panel BodyScrollPanel
		{
			get { return bodyScrollPanel; }
		}

		public TableBodyPanel BodyPanel
		{
			get { return bodyPanel; }
		}

		//
		// The public functions and properties of this class serve as the interface 
		// between an application and TablePanel class.
		//

        public Color RowColor
		{
			set { bodyPanel.RowColor = value; }
			get { return bodyPanel.RowColor; }
		}

        public Color RowColorAlternate
		{
			set { bodyPanel.RowColorAlternate = value; }
			get { return bodyPanel.RowColorAlternate; }
		}

        public Color RowColorSelected
		{
			set { bodyPanel.RowColorSelected = value; }
			get { return bodyPanel.RowColorSelected; }
		}

		public bool AlternateRowColor
		{
			set { bodyPanel.AlternateRowColor = value; }
			get { return bodyPanel.AlternateRowColor; }
		}

		public bool ShowHeaderPanel
		{
			set
			{
				// The flag is stored before PositionPanels, which reads it to decide where the
				// body goes.
				m_showHeaderPanel = value;
				headerPanel.Visible = value;
				PositionPanels ();
			}
			get { return m_showHeaderPanel; }
		}

		/// <summary>
		/// Does nothing when there are no column definitions or no definition for col.
		/// </summary>
		public void SetColumnWidth (int col, int width)
		{
			TableColumnList cl = headerPanel.ColumnDefs;
			if (cl != null && (cl.GetColumnDef (col) != null)) {
				cl.GetColumnDef (col).SetWidth (width);
				headerPanel.Invalidate ();
				// The body recalculates its size after the width change, before it is repainted.
				bodyPanel.CalcSize ();
				bodyPanel.Invalidate ();
			}
		}

		//
		// The Fire functions are a set of lightweight functions that check whether
		// the user has registered for events and if so, raise the event with the
		// matching event arguments.
		//
		public void FireColumnClick (int col)
		{
			// Handlers receive the argument typed as EventArgs and must cast it to read the
			// column.
			if (ColumnClick != null) 
				ColumnClick (this, new TableColumnClickEvent (col));
		}

		public void FireRowSelect (int row)
		{
			if (RowSelect != null)
				RowSelect (this, new TableRowSelectEvent (row));
		}

		public void FireCellClick (int row, int col, MouseButtons button)
		{
			if (CellClick != null)
				CellClick (this, new TableCellClickEvent (row, col, button));
		}

		public void FireRowDragDrop (int dragRow, int dropRow)
		{
			if (RowDragDrop != null)
				RowDragDrop (this, new TableRowDropEvent (dragRow, dropRow));
		}

		//
		// Standard stuff
		//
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

		// Private helper functions
		private void PositionPanels ()
		{
			// The body fills the control below the header, so calling this again changes nothing.
			// With a 20-pixel header in a 200-pixel control, showing the header puts the body at
			// y=20 with height 180. Hiding it puts the body at y=0 with height 200.
			if (m_showHeaderPanel) {
				bodyScrollPanel.Location = new Point (0, headerPanel.Size.Height);
				bodyScrollPanel.Size = new Size (bodyScrollPanel.Width, ClientSize.Height - headerPanel.Size.Height);
			}
			else {
				bodyScrollPanel.Location = new Point (0, 0);
				bodyScrollPanel.Size = new Size (bodyScrollPanel.Width, ClientSize.Height);
			}
			bodyPanel.CalcSize ();
			bodyPanel.Invalidate ();
		}

	}
}

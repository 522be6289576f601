/*
 * Shows a grid of color cells, numRows by numColumns, kept row by row in one flat array where a
 * cell's index is row * numColumns + col. Clicking a cell makes its color SelectedColor, raises
 * ColorSelected and starts a copy drag carrying a ColorDrag. Dropping data in the
 * ColorDrag.DataFormatName format onto a cell replaces that cell's color, repaints and raises
 * ContentsChange. The paint handler draws grid lines scaled to the client size and fills each cell
 * inside them, while positionToColorIndex maps a client point back to a cell index.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using atlast;

namespace PinUpForms
{
	public partial class ColorTray : System.Windows.Forms.UserControl
	{
		public event System.EventHandler ContentsChange;
		public event System.EventHandler ColorSelected;
	
		int m_numRows;
		int m_numColumns;
		System.Drawing.Color[] m_colors;
		System.Drawing.Color m_selectedColor;


		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public ColorTray()
		{
			// Defaults to 2 rows of 16 white cells, the first of which is the initial selection.
			m_numRows = 2;
			m_numColumns = 16;
			m_selectedColor = new Color();

			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();

			m_colors = new Color[ m_numColumns * m_numRows ];
			for( int i = 0; i < m_colors.Length; i ++ )
			{
				m_colors[ i ] = Color.White;
			}
			m_selectedColor = m_colors[ 0 ];

			SetStyle( ControlStyles.ResizeRedraw, true );
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
		}

		public int numRows
		{
			get
			{
				return m_numRows;
			}
			set
			{
				int numKept;
				// Only the first min(old, new) entries are copied, in flat order, and any new
				// cells are white; with the column count unchanged, whole rows are kept or dropped
				// at the bottom. The setter neither repaints nor raises ContentsChange.
				if( m_numColumns * m_numRows < m_numColumns * value )
				{
					numKept = m_numColumns * m_numRows;
				}
				else
				{
					numKept = m_numColumns * value;
				}
				Color[] newColors = new Color[ m_numColumns * value ];
				for( int i = 0; i < numKept; i ++ )
				{
					newColors[ i ] = m_colors[ i ];
				}
				for( int i = numKept; i < newColors.Length; i ++ )
				{
					newColors[ i ] = Color.White;
				}
				m_numRows = value;
				m_colors = newColors;
			}
		}

		public int numColumns
		{
			get
			{
				return m_numColumns;
			}
			set
			{
				int numKept;
				// Entries are copied in flat order, so cells move between rows: going from 2x16 to
				// 2x8 keeps old entries 0..15, and old row 0 becomes new rows 0 and 1. No repaint
				// or ContentsChange follows.
				if( m_numColumns * m_numRows < m_numRows * value )
				{
					numKept = m_numColumns * m_numRows;
				}
				else
				{
					numKept = m_numRows * value;
				}
				Color[] newColors = new Color[ m_numRows * value ];
				for( int i = 0; i < numKept; i ++ )
				{
					newColors[ i ] = m_colors[ i ];
				}
				for( int i = numKept; i < newColors.Length; i ++ )
				{
					newColors[ i ] = Color.White;
				}
				m_numColumns = value;
				m_colors = newColors;
			}
		}

		/// <summary>
		/// The indexer is exposed under the name Color. The Point's X is the column and its Y the
		/// row, the reverse of GetColor's argument order.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName( "Color" )]
		public System.Drawing.Color this[ System.Drawing.Point location ]
		{
			get
			{
				return getColor( location.Y, location.X );
			}

			set
			{
				// Writes raise ContentsChange but do not repaint; SetColor behaves the same way.
				m_colors[ location.Y * m_numColumns + location.X ] = value;
				Fire_ContentsChange();
			}
		}

		public System.Drawing.Color SelectedColor
		{
			get
			{
				// Holds the color as it was when clicked; later edits to that cell do not change
				// it.
				return m_selectedColor;
			}
		}

		public System.Drawing.Color GetColor( int row, int col )
		{
			return m_colors[ m_numColumns * row + col ];
		}

		public void SetColor( int row, int col, Color color )
		{
			m_colors[ m_numColumns * row + col ] = color;
			Fire_ContentsChange();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void ColorTray_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;

			Pen blackPen = new Pen( Color.Black, 1 );
			SolidBrush brush;

			float x, y;
			int i;
			int nLeft, nRight;
			int nTop, nBot;
			int fx, fy;

			// Subtracting 1 puts the last grid line on the final pixel: Height 33 with 2 rows gives
			// lines at 0, 16 and 32.
			float yStep = ( ClientRectangle.Height - 1 ) / (float)m_numRows;
			float xStep = ( ClientRectangle.Width - 1 ) / (float)m_numColumns;

			// Draw horizontal lines
			y = 0;
			nLeft = ClientRectangle.Left;
			nRight = ClientRectangle.Right;
			// Rows+1 lines are drawn, including both outer edges, each at the truncated
			// accumulated float position.
			for( i = 0; i <= m_numRows; i ++ )
			{
				fy = (int)y;
				g.DrawLine( blackPen, nLeft, fy, nRight, fy );
				y += yStep;
			}

			// Draw vertical lines
			x = 0;
			nTop = ClientRectangle.Top;
			nBot = ClientRectangle.Bottom;
			for( i = 0; i <= m_numColumns; i ++ )
			{
				fx = (int)x;
				g.DrawLine( blackPen, fx, nTop, fx, nBot );
				x += xStep;
			}

			// Fill cells with color
			brush = new SolidBrush( getColor( 0, 0 ) );
			y = 0;
			for( int r = 0; r < m_numRows; r ++ )
			{
				float yBot;
				int yTopDev;
				int yBotDev;
				x = 0;
				for( int c = 0; c < m_numColumns; c ++ )
				{
					// Each fill starts one pixel past the truncated grid line and stops one pixel
					// short of the next: with yStep 16, row 0 fills y = 1..15 between the lines at
					// 0 and 16.
					yTopDev = (int)y;
					yBot = y + yStep;
					yBotDev = (int)yBot;
					yBotDev -= yTopDev;
					yBotDev -= 1;

					yTopDev += 1;

					brush.Color = getColor( r, c );
					int xLeftDev = (int)x;
					float xRight = x + xStep;
					int xRightDev = (int)xRight;
					g.FillRectangle( brush, xLeftDev + 1, yTopDev, xRightDev - xLeftDev - 1, yBotDev );
					x += xStep;			
				}
				y += yStep;
			}
			brush.Dispose();
			blackPen.Dispose();
		}

		private void ColorTray_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// The selection changes and ColorSelected fires before DoDragDrop, which does not
			// return until the drag ends.
			int colorIndex = positionToColorIndex( e.X, e.Y );
			m_selectedColor = m_colors[ colorIndex ];
			Fire_ColorSelected();
			DoDragDrop( new ColorDrag( this, m_selectedColor ), DragDropEffects.Copy );
		}

		private void ColorTray_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			System.Object objDropData = e.Data.GetData( ColorDrag.DataFormatName );
			if( objDropData != null )
			{
				// Drop coordinates arrive in screen space and are converted to client coordinates
				// before hit-testing.
				Point clientPoint = PointToClient( new Point( e.X, e.Y ) );
				int colorIndex = positionToColorIndex( clientPoint.X, clientPoint.Y );
				m_colors[ colorIndex ] = ((ColorDrag)objDropData).GetColor();
				Invalidate();
				Fire_ContentsChange();
			}
		}

		private void ColorTray_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if( e.Data.GetDataPresent( ColorDrag.DataFormatName ) )
			{
				// Only ColorDrag data is accepted, and only as a copy.
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void ColorTray_Resize(object sender, System.EventArgs e)
		{
			Invalidate();
		}

		private System.Drawing.Color getColor( int row, int col )
		{
			return m_colors[ m_numColumns * row + col ];
		}

		private int positionToColorIndex( int x, int y )
		{
			// Hit-testing scales by the full client size: with Width 161 and 16 columns, x = 80
			// gives 80 / 161 * 16 = 7.95, which truncates to column 7.
			int row = (int)( (double)y / ClientRectangle.Height * m_numRows );
			int col = (int)( (double)x / ClientRectangle.Width * m_numColumns );
			return m_numColumns * row + col;
		}

		private void Fire_ContentsChange()
		{
			// The event is raised only when a handler is attached.
			if( ContentsChange != null )
			{
				ContentsChange( this, new System.EventArgs() );
			}
		}

		private void Fire_ColorSelected()
		{
			if( ColorSelected != null )
			{
				ColorSelected( this, new System.EventArgs() );
			}
		}
	}
}

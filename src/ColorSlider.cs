/*
 * Draws a slider whose track shows either a two-color gradient or a hue bar, and maps an integer
 * Value within Min..Max to a position along that track. The paint handler lays out an inset track
 * rectangle, frames it, and draws ticks and a thumb at Value, using LogPosToDevX and LogPosToDevY
 * to turn values into pixels. Mouse-down captures the mouse and starts tracking. While tracking,
 * each move converts the pointer back through DevXToLogPos or DevYToLogPos, assigns Value (which
 * clamps) and raises ValueChange. Every appearance property invalidates only when its stored value
 * actually changes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Windows.Forms;


namespace PinUpForms
{
	public partial class ColorSlider : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Raised only from the mouse handlers, after every mouse-down and every tracked move, even
		/// when the clamped value is unchanged; assigning Value in code never raises it.
		/// </summary>
		public event System.EventHandler ValueChange;
		private int m_value;
		private int m_min;
		private int m_max;
		private System.Boolean m_isHueSlider;
		private System.Drawing.Color m_maxColor;
		private System.Drawing.Color m_minColor;
		private System.Boolean m_isHorizontal;
		/// <summary>
		/// True between mouse-down and mouse-up; MouseMove ignores the pointer otherwise.
		/// </summary>
		private System.Boolean m_tracking;
		private System.Boolean m_drawBackgoundImage;
		/// <summary>
		/// Saturation and Brightness are passed only to the hue bar drawing, while MinColor and
		/// MaxColor are passed only to the gradient drawing.
		/// </summary>
		private System.Double m_Saturation;
		private System.Double m_Brightness;
	
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		public ColorSlider()
		{
			m_value = 128;
			m_min = 0;
			m_max = 255;
			m_maxColor = System.Drawing.Color.White;
			m_minColor = System.Drawing.Color.Black;
			m_isHueSlider = false;
			m_isHorizontal = true;
			m_tracking = false;
			m_Saturation = 1.0F;
			m_Brightness = 1.0F;
			m_drawBackgoundImage = false;

			// Required for Windows.Forms Class Composition Designer support
			InitializeComponent();

			// ResizeRedraw repaints the whole control on resize, since every coordinate depends on
			// the client size. AllPaintingInWmPaint skips the separate background erase, which is
			// why the paint handler fills the background itself, and DoubleBuffer draws off screen
			// to avoid flicker.
			SetStyle( ControlStyles.ResizeRedraw, true );
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
		}

		public int Value
		{
			get
			{
				return m_value;
			}
			set
			{
				// Out-of-range values are clamped, so 300 with Max 255 is stored as 255; a repaint
				// follows only if the stored value changes.
				if( value > m_max )
				{
					value = m_max;
				}
				else if( value < m_min )
				{
					value = m_min;
				}
				if( m_value != value )
				{
					m_value = value;
					Invalidate();
				}
			}
		}

		public int Min
		{
			get
			{
				return m_min;
			}
			set
			{
				// Changing Min or Max does not re-clamp the current Value; only the Value setter
				// enforces the range.
				if( m_min != value )
				{
					m_min = value;
					Invalidate();
				}
			}
		}

		public int Max
		{
			get
			{
				return m_max;
			}
			set
			{
				if( m_max != value )
				{
					m_max = value;
					Invalidate();
				}
			}
		}

		public System.Drawing.Color MaxColor
		{
			get
			{
				return m_maxColor;
			}
			set
			{
				if( m_maxColor != value )
				{
					m_maxColor = value;
					Invalidate();
				}
			}
		}

		public System.Drawing.Color MinColor
		{
			get
			{
				return m_minColor;
			}
			set
			{
				if( m_minColor != value )
				{
					m_minColor = value;
					Invalidate();
				}
			}
		}

		public System.Boolean HueSlider
		{
			get
			{
				return m_isHueSlider;
			}
			set
			{
				if( m_isHueSlider != value )
				{
					m_isHueSlider = value;
					Invalidate();
				}
			}
		}

		public System.Boolean IsHorizontal
		{
			get
			{
				return m_isHorizontal;
			}
			set
			{
				if( m_isHorizontal != value )
				{
					m_isHorizontal = value;
					Invalidate();
				}
			}
		}

		public System.Double Saturation
		{
			get
			{
				return m_Saturation;
			}
			set
			{
				if( m_Saturation != value )
				{
					m_Saturation = value;
					Invalidate();
				}
			}
		}

		public System.Double Brightness
		{
			get
			{
				return m_Brightness;
			}
			set
			{
				if( m_Brightness != value )
				{
					m_Brightness = value;
					Invalidate();
				}
			}
		}

		public System.Boolean DrawBackgoundImage
		{
			get
			{
				return m_drawBackgoundImage;
			}
			set
			{
				if( m_drawBackgoundImage != value )
				{
					m_drawBackgoundImage = value;
					Invalidate();
				}
			}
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

		private void ColorSlider_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			Rectangle rectSlider;

			// The whole client area is first painted with the parent's BackColor, so the margins
			// around the track blend into the parent.
			Color parentColor = Parent.BackColor;
			SolidBrush brushBackground = new SolidBrush( parentColor );
			g.FillRectangle( brushBackground, ClientRectangle );
			brushBackground.Dispose();

			if( m_isHorizontal )
			{
				// Horizontally the track starts 4 px in and is Width-9 wide, the same span
				// LogPosToDevX uses; 7 px are left above it for the ticks and 3 below it for the
				// thumb. The vertical layout swaps the axes.
				rectSlider = new Rectangle( ClientRectangle.Left + 4, ClientRectangle.Top + 7, ClientRectangle.Width - 9, ClientRectangle.Height - 10 );
			}
			else
			{
				rectSlider = new Rectangle( ClientRectangle.Left + 7, ClientRectangle.Top + 4, ClientRectangle.Width - 10, ClientRectangle.Height - 9 );
			}

			if( m_drawBackgoundImage )
			{
				Rectangle bgRectSlider = rectSlider;
				// The texture covers one pixel beyond the track on each side.
				bgRectSlider.Inflate( 1, 1 );
				TextureBrush brushBackgoundImage = new TextureBrush( BackgroundImage );
				g.FillRectangle( brushBackgoundImage, bgRectSlider );
				brushBackgoundImage.Dispose();
			}

			if( m_isHueSlider )
			{
				// rectSlider is passed by ref, and the frame, ticks and thumb below use it as it
				// stands after this call.
				Module.DrawHueBar( g, ref rectSlider, m_Saturation, m_Brightness );
			}
			else
			{
				// The last argument selects the direction: 0 for a horizontal track, 1 for a
				// vertical one.
				Module.DrawGradient( g, ref rectSlider, m_minColor, m_maxColor, m_isHorizontal ? 0u : 1u );
			}

			// Two nested outlines, dark outside and light inside, frame the track 2 px and 1 px
			// beyond its edges.
			g.DrawRectangle( SystemPens.ControlDark, rectSlider.Left - 2, rectSlider.Top - 2, rectSlider.Width + 4, rectSlider.Height + 4 );
			g.DrawRectangle( SystemPens.ControlLightLight, rectSlider.Left - 1, rectSlider.Top - 1, rectSlider.Width + 2, rectSlider.Height + 2 );

			if( m_isHorizontal )
			{
				// Ticks mark logical 0, Max/2 (integer division) and Max, each running from just
				// above the track to the control's top edge.
				int zeroTickPos = LogPosToDevX( 0 );
				g.DrawLine( SystemPens.ControlDark, zeroTickPos, rectSlider.Top - 3, zeroTickPos, 0 );
				int halfTickPos = LogPosToDevX( m_max / 2 );
				g.DrawLine( SystemPens.ControlDark, halfTickPos, rectSlider.Top - 3, halfTickPos, 0 );
				int maxTickPos = LogPosToDevX( m_max );
				g.DrawLine( SystemPens.ControlDark, maxTickPos, rectSlider.Top - 3, maxTickPos, 0 );
			}
			else
			{
				int zeroTickPos = LogPosToDevY( 0 );
				g.DrawLine( SystemPens.ControlDark, 0, zeroTickPos, rectSlider.Left - 3, zeroTickPos );
				int halfTickPos = LogPosToDevY( m_max / 2 );
				g.DrawLine( SystemPens.ControlDark, 0, halfTickPos, rectSlider.Left - 3, halfTickPos );
				int maxTickPos = LogPosToDevY( m_max );
				g.DrawLine( SystemPens.ControlDark, 0, maxTickPos, rectSlider.Left - 3, maxTickPos );
			}

			if( m_isHorizontal )
			{
				// The thumb is outlined in ControlDarkDark: a base line below the track, two sides
				// at pos-4 and pos+4, and two slanted edges meeting in a point above the track. A
				// light left edge and a Control-colored fill give it a raised look.
				int pos = LogPosToDevX( m_value );
				g.DrawLine( SystemPens.ControlDarkDark, pos + 3, rectSlider.Bottom + 2, pos - 3, rectSlider.Bottom + 2 );
				g.DrawLine( SystemPens.ControlDarkDark, pos + 4, rectSlider.Bottom + 1, pos + 4, rectSlider.Top + 2 );
				int nPosLeftBtm = pos - 4;
				g.DrawLine( SystemPens.ControlDarkDark, nPosLeftBtm, rectSlider.Bottom + 1, nPosLeftBtm, rectSlider.Top + 2 );
				g.DrawLine( SystemPens.ControlDarkDark, pos + 4, rectSlider.Top + 2, pos, rectSlider.Top - 2 );
				g.DrawLine( SystemPens.ControlDarkDark, nPosLeftBtm, rectSlider.Top + 2, pos, rectSlider.Top - 2 );
				g.DrawLine( SystemPens.ControlLightLight, pos - 3, rectSlider.Bottom + 1, pos - 3, rectSlider.Top + 2 );
				int nPosLeftTop = pos - 2;
				g.DrawLine( SystemPens.ControlLightLight, nPosLeftTop, rectSlider.Top + 1, pos, rectSlider.Top - 1 );
				g.FillRectangle( SystemBrushes.Control, nPosLeftTop, rectSlider.Top + 2, 6, rectSlider.Height );
				g.DrawLine( SystemPens.Control, pos - 1, rectSlider.Top + 1, pos + 2, rectSlider.Top + 1 );
				g.DrawLine( SystemPens.Control, pos, rectSlider.Top, pos + 1, rectSlider.Top );
			}
			else
			{
				// The vertical thumb mirrors the horizontal one, with its point to the left of the
				// track and its base to the right.
				int pos = LogPosToDevY( m_value );
				g.DrawLine( SystemPens.ControlDarkDark, rectSlider.Right + 2, pos + 3, rectSlider.Right + 2, pos - 3 );
				int nPosLeftBtm = pos + 4;
				g.DrawLine( SystemPens.ControlDarkDark, rectSlider.Right + 1, nPosLeftBtm, rectSlider.Left + 2, nPosLeftBtm );
				int nPosLeftTop = pos - 4 ;
				g.DrawLine( SystemPens.ControlDarkDark, rectSlider.Right + 1, nPosLeftTop, rectSlider.Left + 2, nPosLeftTop );
				g.DrawLine( SystemPens.ControlDarkDark, rectSlider.Left + 2, nPosLeftBtm, rectSlider.Left - 2, pos );
				g.DrawLine( SystemPens.ControlDarkDark, rectSlider.Left + 2, nPosLeftTop, rectSlider.Left - 2, pos );
				g.DrawLine( SystemPens.ControlLightLight, rectSlider.Right + 1, pos - 3, rectSlider.Left + 2, pos - 3 );
				int nPosTop = pos - 2;
				g.DrawLine( SystemPens.ControlLightLight, rectSlider.Left + 1, nPosTop, rectSlider.Left - 1, pos );
				g.FillRectangle( SystemBrushes.Control, rectSlider.Left + 2, nPosTop, rectSlider.Width, 6 );
				g.DrawLine( SystemPens.Control, rectSlider.Left + 1, pos - 1, rectSlider.Left + 1, pos + 2 );
				g.DrawLine( SystemPens.Control, rectSlider.Left, pos, rectSlider.Left, pos + 1 );
			}
		}

		private void ColorSlider_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Capturing the mouse keeps MouseMove and MouseUp arriving when the pointer leaves the
			// control, so dragging past an end pins Value at Min or Max.
			Capture = true;
			m_tracking = true;
			int logValue;
			if( m_isHorizontal )
			{
				logValue = DevXToLogPos( e.X );
			}
			else
			{
				logValue = DevYToLogPos( e.Y );
			}
			// The Value setter clamps the converted position before ValueChange is raised.
			Value = logValue;
			Fire_ValueChange();
		}

		private void ColorSlider_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			Capture = false;
			m_tracking = false;
		}

		private void ColorSlider_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if( m_tracking )
			{
				int logValue;
				if( m_isHorizontal )
				{
					logValue = DevXToLogPos( e.X );
				}
				else
				{
					logValue = DevYToLogPos( e.Y );
				}
				Value = logValue;
				Fire_ValueChange();
			}
		}

		private int LogPosToDevX( int value )
		{
			// This maps a value onto the inset track, Min at its left end. With Width 100 and range
			// 0..255, value 128 gives 91 * 128 / 255 = 45.7, truncated to 45, plus 4 = 49.
			return (int) ( ( ( ClientRectangle.Width - 9 ) * ( value - m_min ) ) / (double)( m_max - m_min ) )  + 4;
		}

		private int LogPosToDevY( int value )
		{
			// Vertically Max maps to the top: with Height 100 and range 0..255, value 255 gives 0
			// + 4 = 4 and value 0 gives 91 + 4 = 95.
			return (int) ( ( ( ClientRectangle.Height - 9 ) * ( m_max - value ) ) / (double)( m_max - m_min )  ) + 4;
		}

		private int DevXToLogPos( int xPos )
		{
			// This is the inverse of LogPosToDevX and truncates toward zero. x = 49 with Width 100
			// gives 45 / 91 * 255 = 126.1, so Min + 126 and not the Min + 128 drawn there. Points
			// left of the inset give less than Min, which the Value setter clamps.
			return m_min + (int)( (double)( xPos - 4 ) / ( ClientRectangle.Width - 9 ) * ( m_max - m_min ) );
		}

		private int DevYToLogPos( int yPos )
		{
			// This is the inverse of LogPosToDevY: y = 4 gives Max, and y = 95 with Height 100
			// gives 255 - 255 = 0. Points above the track give more than Max, which the Value
			// setter clamps.
			return m_max - (int)( (double)( yPos - 4 ) / ( ClientRectangle.Height - 9 ) * ( m_max - m_min ) );
		}


		private void Fire_ValueChange()
		{
			// The event is raised only when a handler is attached.
			if( ValueChange != null )
			{
				ValueChange( this, new System.EventArgs() );
			}
		}
	}
}

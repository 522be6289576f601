using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PinUpForms
{
	public partial class ColorWheel : System.Windows.Forms.UserControl
	{
		// could use ColorDialog via interop to get the "proper" Windows Color Wheel
		// have to update multiple members in this class when a property changes
		private double m_hue;
		private double m_saturation;
		private double m_brightness;
		/// <summary>
		/// Derived from hue, saturation and brightness; each setter and the mouse handlers
		/// recompute it. Hue is in degrees (0 to 359 from the mouse), while saturation and
		/// brightness are clamped to 0..1.
		/// </summary>
		private Color m_color;

		private bool m_tracking;
		private int m_radius;
		private Point m_centerPoint;
		private Rectangle m_wheelRect;
		private Point m_cursorPos;
		private bool m_wheelDirty;
		private Bitmap m_wheelBmp;

		private System.ComponentModel.Container components = null;

		public double Hue 
		{
			get
			{
				return m_hue;
			}
			set
			{
				if (m_hue != value)
				{
					m_hue = value;
					// The distance handed over is the radius scaled by saturation: radius 48 at
					// saturation 0.5 gives 24.
					m_cursorPos = Module.PointOnCircle(m_hue, m_radius*m_saturation, m_centerPoint);
					m_color = Module.HSVToRGB(m_hue, m_saturation, m_brightness, 255);
					Invalidate();
				}
			}
		}

		public double Saturation 
		{
			get
			{
				return m_saturation;
			}
			set
			{
				if (value > 1.0)
					value = 1.0;
				else if (value < 0.0)
					value = 0.0;

				if (m_saturation != value)
				{
					m_saturation = value;
					m_cursorPos = Module.PointOnCircle(m_hue, m_radius*m_saturation, m_centerPoint);
					m_color = Module.HSVToRGB(m_hue, m_saturation, m_brightness, 255);
					Invalidate();
				}
			}
		}

		public double Brightness 
		{
			get
			{
				return m_brightness;
			}
			set
			{
				if (value > 1.0)
					value = 1.0;
				else if (value < 0.0)
					value = 0.0;

				if (m_brightness != value)
				{
					m_brightness = value;
					// Brightness changes every colour on the wheel, so the bitmap is rebuilt at
					// the next paint. Hue and saturation only move the cursor.
					m_wheelDirty = true;
					// PositionToColor also rewrites m_hue and m_saturation from the cursor
					// position, so the hue ends up as whole degrees.
					m_color = PositionToColor(m_cursorPos);
					Invalidate();
				}
			}
		}

		// color property redundant - for sane sematics
		public Color Color	
		{
			get { return m_color; }	
		}
		 
		public ColorWheel()
		{
			m_brightness = 1.0;
			m_color = Color.Black;
			m_tracking = false;
			m_wheelDirty = false;
			m_wheelBmp = null;

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.UserPaint, true);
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

		private void ColorWheel_SizeChanged(object sender, System.EventArgs e)
		{		
			if (ClientRectangle.Width > 0 && ClientRectangle.Height > 0)
			{
				int minDim = Math.Min(ClientRectangle.Width, ClientRectangle.Height);

				// Leaves a 2 px margin on each side. A 100x80 client gives minDim 80 and radius
				// 38.
				m_radius = (minDim - 4)/2;

				// The centre is shifted 2 px up and left. For 100x80 it lands at (48,38).
				m_centerPoint = new Point(ClientRectangle.Width/2 - 2, ClientRectangle.Height/2 - 2);
				m_cursorPos = m_centerPoint;

				m_wheelRect = new Rectangle(m_centerPoint.X - m_radius, m_centerPoint.Y - m_radius,
					m_radius*2, m_radius*2);

				// The radius is 0 or less when the smaller side is under 6 px. No bitmap is kept
				// then, and Paint draws nothing. The previous size's bitmap is freed either way.
				if (m_wheelBmp != null)
					m_wheelBmp.Dispose();
				if (m_wheelRect.Width > 0 && m_wheelRect.Height > 0)
				{
					// stays until switched to different parent control
					Graphics refGraphics = Graphics.FromHwnd(this.Handle);
					m_wheelBmp = new Bitmap(m_wheelRect.Width, m_wheelRect.Height, refGraphics);
					refGraphics.Dispose();
					m_wheelDirty = true;
				}
				else
				{
					m_wheelBmp = null;
				}

				Invalidate();
			}
		}
		
		private void ColorWheel_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Rebuilt lazily, so several brightness changes before a paint cost one regeneration.
			if (m_wheelDirty)
				GenerateColorWheel();

			if (m_wheelBmp != null)
			{
				Graphics grfx = e.Graphics;
				grfx.DrawImage(m_wheelBmp, m_wheelRect);

				// antialias color wheel
				grfx.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
				
				// A 2 px ring in the background colour covers the jagged edge of the filled wheel.
				Pen circlePen = new Pen(this.BackColor, 2);
				grfx.DrawEllipse(circlePen, m_wheelRect.Left, m_wheelRect.Top, m_wheelRect.Width - 1, m_wheelRect.Height);
				circlePen.Dispose();
				
				// Recomputed from hue and saturation on every paint, so this overrides the rim
				// position set in PositionToColor.
				m_cursorPos = Module.PointOnCircle(m_hue, m_radius*m_saturation, m_centerPoint);
				// A black 3x3 box around a white centre stays visible on any wheel colour.
				grfx.DrawRectangle(Pens.Black, m_cursorPos.X - 1, m_cursorPos.Y - 1, 3, 3);
				grfx.DrawRectangle(Pens.White, m_cursorPos.X, m_cursorPos.Y, 1, 1);
			}
		}

		private void ColorWheel_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_tracking = true;
			// Capture keeps MouseMove arriving after the pointer leaves the control. Positions
			// outside the wheel clamp to the rim.
			this.Capture = true; // track each mouse movement for color feedback

			m_color = PositionToColor(new Point(e.X, e.Y));
			Fire_ColorChange();

			Invalidate();
		}

		private void ColorWheel_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			m_tracking = false;
			this.Capture = false;
		}

		private void ColorWheel_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_tracking)
			{
				m_color = PositionToColor(new Point(e.X, e.Y));
				Fire_ColorChange();

				Invalidate();
			}
		}

		#region Private Methods

		/// <summary>
		/// Returns whole degrees 0..359 around the centre in screen coordinates: right 0, up 90,
		/// left 180, down 270. Offset (-1,-1) gives -45 + 180 = 135.
		/// </summary>
		private int CalcAngle(Point pos)
		{
			int angle;

			// Avoids dividing by zero on the vertical axis. The centre itself (0,0) yields 90.
			if (pos.X == 0)
			{
				if (pos.Y > 0)
					angle = 270;
				else angle = 90;
			}
			else
			{
				angle = (int)(Math.Atan((double)pos.Y/pos.X) * -360/(2.0*Math.PI));
				if (pos.X < 0)
					angle += 180;

				// adjust so that +angles are CW 	
				angle = (angle + 360)%360;
			}
			
			return angle;
		}

		private void GenerateColorWheel()
		{
			Graphics BmpGraphics = Graphics.FromImage(m_wheelBmp);
			Point center = new Point(m_radius, m_radius);

			// precache points on circle's circumference for better performance
			Point[] circle = new Point[1536];
			Module.CalcCirclePoints(circle, m_radius, center);

			System.Drawing.Drawing2D.PathGradientBrush pthGrBrush = new System.Drawing.Drawing2D.PathGradientBrush(circle);
			Color centerColor = Module.ScaleBrightness(Color.White, m_brightness);
			pthGrBrush.CenterColor = centerColor;
			pthGrBrush.CenterPoint = new PointF(center.X, center.Y);

			Color[] colors = new Color[1536];
			colors.Initialize();

			Module.CalcColors(colors, m_brightness);
			// libgdiplus blends a path gradient towards a single surround colour only, so the hues
			// are laid down as solid wedges and the gradient fades the centre colour out over them.
			SolidBrush wedgeBrush = new SolidBrush(centerColor);
			for (int i = 0; i < circle.Length; i++)
			{
				wedgeBrush.Color = colors[i];
				BmpGraphics.FillPolygon(wedgeBrush, new Point[] { center, circle[i], circle[(i + 1) % circle.Length] });
			}
			pthGrBrush.SurroundColors = new Color[] { Color.FromArgb(0, centerColor) };

			// Drawn in bitmap coordinates from (0,0). Paint places the bitmap at m_wheelRect.
			BmpGraphics.FillEllipse(pthGrBrush, 0, 0, m_wheelRect.Width, m_wheelRect.Height);
			wedgeBrush.Dispose();
			pthGrBrush.Dispose();
			BmpGraphics.Dispose();

			m_wheelDirty = false;
		}

		private void Fire_ColorChange()
		{
			if (ColorChange != null)
			{
				// Only the mouse handlers raise this. Setting Hue, Saturation or Brightness in
				// code does not.
				ColorChange(this, new EventArgs());
			}
		}

		private Color PositionToColor(Point pos)
		{
			Point objectPos = new Point(pos.X - m_centerPoint.X, pos.Y - m_centerPoint.Y);

			int angle = CalcAngle(objectPos);

			// Distance is normalised by the radius. Offset (30,40) with radius 100 gives 0.5.
			double radius = Math.Sqrt(objectPos.Y*objectPos.Y + objectPos.X*objectPos.X)/m_radius;

			if (radius > 1.0)
			{
				radius = 1.0;
				// reposition to actual boundary
				m_cursorPos = Module.PointOnCircle(angle, m_radius, m_centerPoint);
			}

			// Assigns the fields directly, bypassing the setters. Callers invalidate themselves.
			m_hue = angle;
			m_saturation = radius;

			return Module.HSVToRGB(m_hue, m_saturation, m_brightness, 255);
		}

		#endregion
		public event System.EventHandler ColorChange;
	} // end ColorWheel
} // end namespace

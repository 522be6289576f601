namespace PinUpForms
{
	public partial class ColorWheel
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// Load builds the wheel at the size the host gave, which SizeChanged misses when that is
			// the default size.
			this.Load += new System.EventHandler(this.ColorWheel_SizeChanged);
			this.SizeChanged += new System.EventHandler(this.ColorWheel_SizeChanged);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorWheel_Paint);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorWheel_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorWheel_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorWheel_MouseMove);
		}
		#endregion
	}
}

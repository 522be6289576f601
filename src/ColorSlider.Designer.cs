namespace PinUpForms
{
	public partial class ColorSlider
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorSlider_Paint);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorSlider_MouseDown);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ColorSlider_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ColorSlider_MouseMove);
		}
		#endregion
	}
}

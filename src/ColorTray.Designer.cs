namespace PinUpForms
{
	public partial class ColorTray
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.AllowDrop = true;
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.ColorTray_Paint);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ColorTray_MouseDown);
			this.DragDrop += new System.Windows.Forms.DragEventHandler(this.ColorTray_DragDrop);
			this.DragOver += new System.Windows.Forms.DragEventHandler(this.ColorTray_DragOver);
			this.Resize += new System.EventHandler(this.ColorTray_Resize);
		}
		#endregion
	}
}

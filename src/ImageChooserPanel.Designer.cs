namespace PinUpForms
{
	public partial class ImageChooserPanel
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_selectedIndecies = new System.Collections.ArrayList();
			this.m_startSelectIndex = -1;
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.OnMouseMove);
			this.HandleDestroyed += new System.EventHandler(this.ImageChooserPanel_HandleDestroyed);
		}
		#endregion
	}
}

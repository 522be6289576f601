namespace PinUpForms
{
	public partial class TableBodyPanel
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.cellEditBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// cellEditBox
			// 
			this.cellEditBox.Name = "cellEditBox";
			this.cellEditBox.Visible = false;
			this.cellEditBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.cellEditBox_KeyPress);
			// 
			// TableBodyPanel
			// 
			this.Controls.Add(this.cellEditBox);
			this.Name = "TableBodyPanel";
			this.ResumeLayout(false);
		}
		#endregion
	}
}

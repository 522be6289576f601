namespace PinUpForms
{
	public partial class TablePanel
	{
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.headerPanel = new PinUpForms.TableHeaderPanel();
			this.bodyScrollPanel = new System.Windows.Forms.Panel();
			this.bodyPanel = new PinUpForms.TableBodyPanel();
			this.bodyScrollPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// headerPanel
			// 
			this.headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.headerPanel.Name = "headerPanel";
			// 
			// bodyScrollPanel
			// 
			// It fills the control here; PositionPanels then puts it under the header.
			this.bodyScrollPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.bodyScrollPanel.AutoScroll = true;
			this.bodyScrollPanel.Controls.Add(this.bodyPanel);
			this.bodyScrollPanel.Location = new System.Drawing.Point(0, 0);
			this.bodyScrollPanel.Name = "bodyScrollPanel";
			this.bodyScrollPanel.Size = new System.Drawing.Size(150, 150);
			// 
			// bodyPanel
			// 
			this.bodyPanel.Location = new System.Drawing.Point(0, 0);
			this.bodyPanel.Name = "bodyPanel";
			// 
			// TablePanel
			// 
			this.Controls.Add(this.bodyScrollPanel);
			this.Controls.Add(this.headerPanel);
			this.Name = "TablePanel";
			this.Size = new System.Drawing.Size(150, 150);
			this.bodyScrollPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}

using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace PinUpForms
{
	public class PageScrollPanel : System.Windows.Forms.UserControl
	{
		private System.ComponentModel.Container components = null;

		public PageScrollPanel()
		{
		}

		protected override void OnControlRemoved(ControlEventArgs args)
		{
			base.OnControlRemoved(args);

			Form form = Parent as Form;
			if (form != null)
			{
				// Control.OnControlRemoved is protected, so reflection is used to run it on the
				// parent Form with the same args.
				MethodInfo onControlRemoved = typeof(Control).GetMethod("OnControlRemoved",
					BindingFlags.Instance | BindingFlags.NonPublic);
				onControlRemoved.Invoke(form, new object[] { args });
			}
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

		protected override bool IsInputKey(Keys keyData)
		{
			// Arrow keys, alone or with Shift, count as input keys. They reach the panel instead
			// of moving focus.
			bool retval = true;
			switch (keyData)
			{
				case Keys.Left:
				case Keys.Right:
				case Keys.Up:
				case Keys.Down:
				case Keys.Shift | Keys.Left:
				case Keys.Shift | Keys.Right:
				case Keys.Shift | Keys.Up:
				case Keys.Shift | Keys.Down:
					break;
				default:
					retval = base.IsInputKey(keyData);
					break;
			}

			return retval;
		}


		/// <summary>
		/// Empty on purpose, so the wheel never scrolls the panel.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs args)
		{
			// now eat the mouse wheel events
			// the font picker dialog requires no scroll bars
			// since their size has to be custom tailored to the actual glyphs
		}

		protected override void AdjustFormScrollbars(bool displayScrollbars)
		{
			base.AdjustFormScrollbars(displayScrollbars);
		
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
	}
}

// Stand-in for the maker's atlast.ColorDrag, which is not available: the drag data that a ColorTray
// hands to DoDragDrop, carrying the swatch colour and the control it came from.
using System.Drawing;
using System.Windows.Forms;

namespace atlast
{
	public class ColorDrag
	{
		/// <summary>
		/// Windows Forms files an object that is not an IDataObject under its type's full name.
		/// </summary>
		public static readonly string DataFormatName = typeof( ColorDrag ).FullName;

		private Control m_source;
		private Color m_color;

		public ColorDrag( Control source, Color color )
		{
			m_source = source;
			m_color = color;
		}

		public Color GetColor()
		{
			return m_color;
		}
	}
}

/*
 * Describes table columns in the abstract: name, width, tool tip, edit and resize permission, a
 * column-type code and a text alignment code. SimpleColumnDef keeps name, type and width in
 * fields.
 */
using System.Windows.Forms;

namespace PinUpForms
{
	public abstract class TableColumnDef
	{
		public const uint kColType_Text = 0;
		public const uint kColType_Image = 1;
		public const uint kColType_HBITMAP = 2;
		public const uint kColType_CheckBox = 3;
		public const uint kColType_RadioBtn = 4;
	
		public const uint kTextAlign_Left = 0;
		public const uint kTextAligh_Center = 1;
		public const uint kTextAlign_Right = 2;
		
		public abstract string Name();
		public virtual bool CanEdit() { return true; }
		public virtual bool CanSize() { return true; }
		public abstract string ToolTip();

		public abstract void SetWidth(int width);
		public abstract int Width();
		
		/// <summary>
		/// This parameterless GetType hides object.GetType, so through these types it returns a
		/// column-type code such as kColType_Image, not a System.Type.
		/// </summary>
		public abstract uint GetType();
		public abstract int GetTextAlign();
	} // end TableColumnDef

	public abstract class SimpleColumnDef : TableColumnDef
	{
		private string	m_colName;
		private int		m_colType;
		private int		m_colWidth;

		public SimpleColumnDef(string colName, int colType, int colWidth)
		{ 
			m_colName = colName;
			m_colType = colType; 
			m_colWidth = colWidth;
		}
		
		public override string Name() 
		{ 
			return m_colName; 
		}
		
		public override void SetWidth(int width) 
		{
			m_colWidth = width;
		}

		public override int Width() 
		{
			return m_colWidth;
		}
		
		public override uint GetType() 
		{
			// The type is stored as an int and cast here, so a negative code becomes a large uint.
			return (uint)m_colType;
		}

		public override int GetTextAlign() 
		{
			// The result is always left alignment.
			return (int)TableColumnDef.kTextAlign_Left;
		}

	} // end SimpleColumnDef
} // end namespace

/*
 * Keeps an ordered list of column definitions laid left to right from x = 0, and converts between
 * pixel positions and column indices by summing widths.
 */
using System.Collections;
using System.Windows.Forms;

namespace PinUpForms
{
	/// <summary>
	/// Summary description for TableColumnList.
	/// </summary>
	public class TableColumnList : System.Collections.ArrayList
	{
		// Constructor.
		public TableColumnList()
		{
		}

		//-------------------------------------------------------------------------
		public TableColumnDef GetColumnDef(int index)
		{
			return (TableColumnDef)(base[index]);
		}
		//-------------------------------------------------------------------------
		public void AddColumn(TableColumnDef colDefP)
		{
			base.Add(colDefP);
		}

		//-------------------------------------------------------------------------
		public int XToCol(int mouseX)
		{
			// Returns the first column whose right edge is at or past mouseX, so a boundary pixel
			// belongs to the left column: with widths 50 and 80, x = 50 gives 0, x = 51 gives 1
			// and x = 131 gives -1.
			int		colXPos = 0;
			int		i;

			for (i=0; i<Count; i++)
			{
				colXPos = colXPos + GetColumnDef(i).Width();
				if (mouseX <= colXPos)
					break;
			}
			if (i<Count)
				return i;
			else
				return -1;
		} 

		//-------------------------------------------------------------------------
		public int GetColumnX(int col)
		{
			// Sums the widths of the columns before col: with widths 50 and 80, col 1 gives 50 and
			// col 0 or less gives 0.
			int		colXPos = 0;
			int		i;

			if (col > 0)
			{
				for (i=0; i<Count; )
				{
					colXPos = colXPos + GetColumnDef(i).Width();
					i ++;
					if (i >= col)
						break;
				}
			}
			return colXPos;
		} 

		//-------------------------------------------------------------------------
		public int GetTotalWidth()
		{
			int		xPos = 0;
			foreach (TableColumnDef colDefP in this)
			{
				xPos = xPos + colDefP.Width();
			}
			return xPos;
		}

	}  // end class TableColumnList.
}  // end namespace.

/*
 * Defines the contract for supplying and editing table cell text, images, bitmaps and check states
 * by row and column index.
 */
using System;
using System.Drawing;

namespace PinUpForms 
{
    public interface TableRowServer
    {
        String GetCellText (int rowIndex, int colIndex);
        void SetCellText (int rowIndex, int colIndex, String textP);
        Image GetCellImage (int rowIndex, int colIndex);
        /// <summary>
        /// Takes an untyped pointer, so callers and implementers need an unsafe context.
        /// </summary>
        unsafe bool GetCellBitmap( int rowIndex, int colIndex, void *bmpP );
        bool IsCellChecked( int rowIndex, int colIndex );
    }

    public delegate void ShowColorPickerDelegate();
}

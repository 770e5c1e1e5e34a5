// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.

using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	public delegate void CellClickEventHandler(object sender, CellClickEventArgs e);

	public delegate void AutoSortedColumnEventHandler(object sender, AutoSortedColumnEventArgs e);

	public delegate void ChangeEventHandler(object sender, ChangeEventArgs e);

	/// <summary>
	/// A click on a cell (or row header) of row Row. Setting Cancel keeps the selection where
	/// it was.
	/// </summary>
	public class CellClickEventArgs : CancelEventArgs
	{
		private readonly int row;

		/// <param name="view">the sheet clicked (the callers pass null)</param>
		/// <param name="row">sheet row clicked</param>
		/// <param name="column">column clicked (not kept)</param>
		/// <param name="x">mouse x (not kept)</param>
		/// <param name="y">mouse y (not kept)</param>
		/// <param name="button">mouse button (not kept)</param>
		/// <param name="columnHeader">true for a click in the column header (not kept)</param>
		/// <param name="rowHeader">true for a click in the row header (not kept)</param>
		public CellClickEventArgs(SheetView view, int row, int column, int x, int y,
			MouseButtons button, bool columnHeader, bool rowHeader)
		{
			this.row = row;
		}

		public int Row
		{
			get { return this.row; }
		}
	}

	/// <summary>A column was sorted. The stand-in grid does not sort, so it never raises this.</summary>
	public class AutoSortedColumnEventArgs : EventArgs
	{
	}

	/// <summary>A cell was edited. The stand-in grid is read-only, so it never raises this.</summary>
	public class ChangeEventArgs : EventArgs
	{
	}
}

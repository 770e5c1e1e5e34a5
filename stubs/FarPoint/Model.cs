// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.

using System.Collections.Generic;

namespace FarPoint.Win.Spread.Model
{
	/// <summary>The cell values of a sheet.</summary>
	public class DefaultSheetDataModel
	{
		private readonly SheetView sheet;

		internal DefaultSheetDataModel(SheetView sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>Same as sheet.Cells[row, column].Value = value.</summary>
		public void SetValue(int row, int column, object value)
		{
			this.sheet.DataCells.Get(row, column).Value = value;
		}
	}

	/// <summary>The cell styles of a sheet.</summary>
	public class DefaultSheetStyleModel
	{
		private readonly SheetView sheet;

		internal DefaultSheetStyleModel(SheetView sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>Gives the cell this style (null takes it away); its cell type decides the cell's Text.</summary>
		public void SetDirectInfo(int row, int column, StyleInfo style)
		{
			this.sheet.DataCells.Get(row, column).Style = style;
		}
	}

	/// <summary>
	/// The selections of a sheet: ranges of rows, and the lead row (the row of the last
	/// selection made, -1 when there is none).
	/// </summary>
	public class DefaultSheetSelectionModel
	{
		private readonly List<int[]> ranges = new List<int[]>();	// {row, rowCount}
		private int leadRow = -1;

		internal DefaultSheetSelectionModel()
		{
		}

		public int LeadRow
		{
			get { return this.leadRow; }
		}

		internal int Count
		{
			get { return this.ranges.Count; }
		}

		internal void Add(int row, int column, int rowCount, int columnCount, bool replace)
		{
			if (replace)
			{
				this.ranges.Clear();
			}
			this.ranges.Add(new int[] { row, rowCount < 1 ? 1 : rowCount });
			this.leadRow = row;
		}

		internal bool IsSelected(int row)
		{
			foreach (int[] range in this.ranges)
			{
				if (row >= range[0] && row < range[0] + range[1])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>Drops the selections that start at or after rowCount (the sheet got shorter).</summary>
		internal void DropRowsFrom(int rowCount)
		{
			this.ranges.RemoveAll(delegate(int[] range) { return range[0] >= rowCount; });
			if (this.leadRow >= rowCount)
			{
				this.leadRow = -1;
			}
		}

		/// <summary>Moves the selections at or after row "at" down by count rows (rows inserted).</summary>
		internal void ShiftRows(int at, int count)
		{
			foreach (int[] range in this.ranges)
			{
				if (range[0] >= at)
				{
					range[0] += count;
				}
			}
			if (this.leadRow >= at)
			{
				this.leadRow += count;
			}
		}
	}
}

// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.

using System;
using System.Collections.Generic;
using FarPoint.Win.Spread.CellType;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// One cell of the data area, the column header or the row header.
	/// </summary>
	public class Cell
	{
		private readonly SheetView sheet;	// null for a cell outside the sheet (not kept)
		private object value;
		private int columnSpan = 1;
		private int rowSpan = 1;
		private StyleInfo style;
		private string label;

		internal Cell(SheetView sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>
		/// The value as set (string, DateTime, DBNull, ...). Null when never set.
		/// </summary>
		public object Value
		{
			get { return this.value; }
			set
			{
				this.value = value;
				this.Changed();
			}
		}

		/// <summary>
		/// The value as shown: "" for null or DBNull, a date through its DateTimeCellType's
		/// UserDefinedFormat, a combo code as its item text, otherwise Value.ToString().
		/// Setting it sets Value to the string.
		/// </summary>
		public string Text
		{
			get { return FormatValue(this.value, this.style); }
			set { this.Value = value; }
		}

		/// <summary>Number of columns the cell covers (1 = itself). Held only.</summary>
		public int ColumnSpan
		{
			get { return this.columnSpan; }
			set
			{
				this.columnSpan = value;
				this.Changed();
			}
		}

		/// <summary>Number of rows the cell covers (1 = itself). Row header rows it covers show no label.</summary>
		public int RowSpan
		{
			get { return this.rowSpan; }
			set
			{
				this.rowSpan = value;
				this.Changed();
			}
		}

		/// <summary>Style given through the style model.</summary>
		internal StyleInfo Style
		{
			get { return this.style; }
			set
			{
				this.style = value;
				this.Changed();
			}
		}

		/// <summary>Row label, kept on the row header cell of the row (RowHeader.Rows[r].Label).</summary>
		internal string Label
		{
			get { return this.label; }
			set
			{
				this.label = value;
				this.Changed();
			}
		}

		private void Changed()
		{
			if (this.sheet != null)
			{
				this.sheet.Changed();
			}
		}

		internal static string FormatValue(object value, StyleInfo style)
		{
			CellTypeBase cellType = style != null ? style.CellType : null;
			if (value == null || value is DBNull)
			{
				ButtonCellType button = cellType as ButtonCellType;
				return button != null && button.Text != null ? button.Text : "";
			}

			DateTimeCellType dateType = cellType as DateTimeCellType;
			if (dateType != null && !string.IsNullOrEmpty(dateType.UserDefinedFormat))
			{
				DateTime date;
				if (value is DateTime)
				{
					return ((DateTime)value).ToString(dateType.UserDefinedFormat);
				}
				if (DateTime.TryParse(value.ToString(), out date))
				{
					return date.ToString(dateType.UserDefinedFormat);
				}
			}

			ComboBoxCellType comboType = cellType as ComboBoxCellType;
			if (comboType != null && comboType.ItemData != null && comboType.Items != null)
			{
				string code = value.ToString();
				for (int i = 0; i < comboType.ItemData.Length && i < comboType.Items.Length; i++)
				{
					if (comboType.ItemData[i] == code)
					{
						return comboType.Items[i];
					}
				}
			}
			return value.ToString();
		}
	}

	/// <summary>
	/// Cells by [row, column]. A position outside the sheet gives a cell that is not kept, so
	/// reading it gives null and writing it changes nothing.
	/// </summary>
	public class CellCollection
	{
		private readonly CellTable table;

		internal CellCollection(CellTable table)
		{
			this.table = table;
		}

		public Cell this[int row, int column]
		{
			get { return this.table.Get(row, column); }
		}

		public Cell Get(int row, int column)
		{
			return this.table.Get(row, column);
		}
	}

	/// <summary>
	/// Rows x columns of cells, created when first asked for.
	/// </summary>
	internal class CellTable
	{
		private readonly SheetView sheet;
		private readonly List<Cell[]> rows = new List<Cell[]>();
		private int columnCount;

		internal CellTable(SheetView sheet, int rowCount, int columnCount)
		{
			this.sheet = sheet;
			this.columnCount = Math.Max(columnCount, 0);
			this.RowCount = rowCount;
		}

		internal int RowCount
		{
			get { return this.rows.Count; }
			set
			{
				int count = Math.Max(value, 0);
				if (count < this.rows.Count)
				{
					this.rows.RemoveRange(count, this.rows.Count - count);
				}
				while (this.rows.Count < count)
				{
					this.rows.Add(new Cell[this.columnCount]);
				}
			}
		}

		internal int ColumnCount
		{
			get { return this.columnCount; }
			set
			{
				int count = Math.Max(value, 0);
				for (int r = 0; r < this.rows.Count; r++)
				{
					Cell[] row = new Cell[count];
					Array.Copy(this.rows[r], row, Math.Min(count, this.rows[r].Length));
					this.rows[r] = row;
				}
				this.columnCount = count;
			}
		}

		/// <summary>Inserts count empty rows before row "at" (at the end when past it).</summary>
		internal void InsertRows(int at, int count)
		{
			at = Math.Min(Math.Max(at, 0), this.rows.Count);
			for (int i = 0; i < count; i++)
			{
				this.rows.Insert(at, new Cell[this.columnCount]);
			}
		}

		internal Cell Get(int row, int column)
		{
			if (row < 0 || row >= this.rows.Count || column < 0 || column >= this.columnCount)
			{
				return new Cell(null);
			}
			Cell cell = this.rows[row][column];
			if (cell == null)
			{
				cell = new Cell(this.sheet);
				this.rows[row][column] = cell;
			}
			return cell;
		}

		/// <summary>The cell if it was ever created, else null.</summary>
		internal Cell Peek(int row, int column)
		{
			if (row < 0 || row >= this.rows.Count || column < 0 || column >= this.columnCount)
			{
				return null;
			}
			return this.rows[row][column];
		}

		/// <summary>Text of a cell, "" when it was never created.</summary>
		internal string TextAt(int row, int column)
		{
			Cell cell = this.Peek(row, column);
			return cell != null ? cell.Text : "";
		}
	}
}

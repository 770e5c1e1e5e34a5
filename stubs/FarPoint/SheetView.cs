// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using FarPoint.Win.Spread.Model;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// One sheet: the cell values, the column header and row header, column settings,
	/// selection and the settings made on it. A new sheet has no rows, no columns and one
	/// column header row.
	/// </summary>
	public class SheetView
	{
		internal FpSpread Owner;
		internal readonly CellTable DataCells;
		internal readonly CellTable HeaderCells;
		internal readonly CellTable RowHeaderCells;
		internal readonly List<Column> ColumnList = new List<Column>();

		private readonly RowCollection rows;
		private readonly ColumnCollection columns;
		private readonly CellCollection cells;
		private readonly SheetColumnHeader columnHeader;
		private readonly SheetRowHeader rowHeader;
		private readonly SheetModels models;
		private readonly AlternatingRowCollection alternatingRows;
		private Color grayAreaBackColor = Color.Empty;

		public SheetView()
		{
			this.DataCells = new CellTable(this, 0, 0);
			this.HeaderCells = new CellTable(this, 1, 0);
			this.RowHeaderCells = new CellTable(this, 0, 1);
			this.rows = new RowCollection(this);
			this.columns = new ColumnCollection(this);
			this.cells = new CellCollection(this.DataCells);
			this.columnHeader = new SheetColumnHeader(this);
			this.rowHeader = new SheetRowHeader(this);
			this.models = new SheetModels(this);
			this.alternatingRows = new AlternatingRowCollection(this);
		}

		public int RowCount
		{
			get { return this.DataCells.RowCount; }
			set
			{
				this.DataCells.RowCount = value;
				this.RowHeaderCells.RowCount = value;
				this.models.Selection.DropRowsFrom(this.DataCells.RowCount);
				this.Changed();
			}
		}

		public int ColumnCount
		{
			get { return this.DataCells.ColumnCount; }
			set
			{
				this.DataCells.ColumnCount = value;
				this.HeaderCells.ColumnCount = value;
				this.Changed();
			}
		}

		public RowCollection Rows
		{
			get { return this.rows; }
		}

		public ColumnCollection Columns
		{
			get { return this.columns; }
		}

		public CellCollection Cells
		{
			get { return this.cells; }
		}

		public SheetColumnHeader ColumnHeader
		{
			get { return this.columnHeader; }
		}

		public SheetRowHeader RowHeader
		{
			get { return this.rowHeader; }
		}

		public SheetModels Models
		{
			get { return this.models; }
		}

		/// <summary>Back colours repeated down the rows (row r uses [r % Count]).</summary>
		public AlternatingRowCollection AlternatingRows
		{
			get { return this.alternatingRows; }
		}

		/// <summary>Colour of the area below and right of the cells.</summary>
		public Color GrayAreaBackColor
		{
			get { return this.grayAreaBackColor; }
			set
			{
				this.grayAreaBackColor = value;
				this.Changed();
			}
		}

		public OperationMode OperationMode { get; set; }

		public SelectionUnit SelectionUnit { get; set; }

		/// <summary>Number of selections (ranges) on the sheet.</summary>
		public int SelectionCount
		{
			get { return this.models.Selection.Count; }
		}

		/// <summary>
		/// Selects rowCount rows from row (the columns are held only). With OperationMode
		/// SingleSelect the new selection replaces the old one, otherwise it is added. The lead
		/// row becomes row. A row outside the sheet is ignored.
		/// </summary>
		public void AddSelection(int row, int column, int rowCount, int columnCount)
		{
			if (row < 0 || row >= this.RowCount)
			{
				return;
			}
			this.models.Selection.Add(row, column, rowCount, columnCount, this.OperationMode == OperationMode.SingleSelect);
			this.Changed();
		}

		/// <summary>
		/// Replaces the sheet's rows, columns and headers by a delimited text file (Shift_JIS).
		/// rowDelimiter "\r", "\n" or "\r\n" ends a row at any of CR LF, CR or LF; other
		/// delimiters are taken literally. A field in double quotes may hold the delimiters and
		/// "" for a quote. With IncludeHeaders.BothCustomOnly the first row gives the column
		/// header texts and the first field of every row its row header text. isUnformatted and
		/// cellDelimiter are not used: every field is kept as a string value. Blank lines are
		/// skipped.
		/// </summary>
		public void LoadTextFile(string fileName, bool isUnformatted, IncludeHeaders includeHeaders,
			string rowDelimiter, string columnDelimiter, string cellDelimiter)
		{
			string text = File.ReadAllText(fileName, Encoding.GetEncoding("Shift_JIS"));
			List<List<string>> records = DelimitedText.Split(text, rowDelimiter, columnDelimiter);
			bool headers = includeHeaders == IncludeHeaders.BothCustomOnly;
			int firstRecord = headers ? 1 : 0;
			int firstField = headers ? 1 : 0;
			int rowCount = Math.Max(records.Count - firstRecord, 0);
			int columnCount = 0;
			foreach (List<string> record in records)
			{
				columnCount = Math.Max(columnCount, record.Count - firstField);
			}

			this.RowCount = 0;
			this.HeaderCells.RowCount = 0;
			this.HeaderCells.RowCount = 1;
			this.ColumnCount = columnCount;
			this.RowCount = rowCount;
			if (headers && records.Count > 0)
			{
				for (int c = 0; c < records[0].Count - firstField; c++)
				{
					this.HeaderCells.Get(0, c).Value = records[0][c + firstField];
				}
			}
			for (int r = 0; r < rowCount; r++)
			{
				List<string> record = records[r + firstRecord];
				if (headers && record.Count > 0)
				{
					this.RowHeaderCells.Get(r, 0).Value = record[0];
				}
				for (int c = 0; c < record.Count - firstField; c++)
				{
					this.DataCells.Get(r, c).Value = record[c + firstField];
				}
			}
			this.Changed();
		}

		/// <summary>Inserts count empty rows before row "at"; the selection moves with its rows.</summary>
		internal void InsertRows(int at, int count)
		{
			if (count <= 0)
			{
				return;
			}
			at = Math.Min(Math.Max(at, 0), this.RowCount);
			this.DataCells.InsertRows(at, count);
			this.RowHeaderCells.InsertRows(at, count);
			this.models.Selection.ShiftRows(at, count);
			this.Changed();
		}

		/// <summary>Width of column c in pixels (60 when never set).</summary>
		internal int ColumnWidth(int c)
		{
			return c < this.ColumnList.Count ? this.ColumnList[c].Width : Column.DefaultWidth;
		}

		/// <summary>Tells the grid showing this sheet to redraw.</summary>
		internal void Changed()
		{
			if (this.Owner != null)
			{
				this.Owner.SheetChanged(this);
			}
		}
	}

	/// <summary>The sheet's rows: their number, and inserting rows.</summary>
	public class RowCollection
	{
		private readonly SheetView sheet;

		internal RowCollection(SheetView sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>Same as SheetView.RowCount.</summary>
		public int Count
		{
			get { return this.sheet.RowCount; }
			set { this.sheet.RowCount = value; }
		}

		/// <summary>Inserts count empty rows before row (cells, row header texts and labels move down).</summary>
		public void Add(int row, int count)
		{
			this.sheet.InsertRows(row, count);
		}
	}

	/// <summary>Column settings by index; asking for a column past ColumnCount is allowed.</summary>
	public class ColumnCollection
	{
		private readonly SheetView sheet;

		internal ColumnCollection(SheetView sheet)
		{
			this.sheet = sheet;
		}

		public Column this[int index]
		{
			get
			{
				if (index < 0)
				{
					throw new ArgumentOutOfRangeException("index");
				}
				while (this.sheet.ColumnList.Count <= index)
				{
					this.sheet.ColumnList.Add(new Column(this.sheet));
				}
				return this.sheet.ColumnList[index];
			}
		}
	}

	public class Column
	{
		internal const int DefaultWidth = 60;

		private readonly SheetView sheet;
		private int width = DefaultWidth;

		internal Column(SheetView sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>Width in pixels.</summary>
		public int Width
		{
			get { return this.width; }
			set
			{
				this.width = value;
				this.sheet.Changed();
			}
		}

		/// <summary>Held only.</summary>
		public CellVerticalAlignment VerticalAlignment { get; set; }

		/// <summary>Held only: the stand-in grid does not sort.</summary>
		public bool AllowAutoSort { get; set; }
	}

	/// <summary>The column header: its rows of cells above the columns.</summary>
	public class SheetColumnHeader
	{
		private readonly SheetView sheet;
		private readonly CellCollection cells;
		private readonly HeaderColumnCollection columns;

		internal SheetColumnHeader(SheetView sheet)
		{
			this.sheet = sheet;
			this.cells = new CellCollection(sheet.HeaderCells);
			this.columns = new HeaderColumnCollection(sheet);
		}

		/// <summary>Number of header rows (1 for a new sheet).</summary>
		public int RowCount
		{
			get { return this.sheet.HeaderCells.RowCount; }
			set
			{
				this.sheet.HeaderCells.RowCount = value;
				this.sheet.Changed();
			}
		}

		/// <summary>Header cells by [header row, column].</summary>
		public CellCollection Cells
		{
			get { return this.cells; }
		}

		public HeaderColumnCollection Columns
		{
			get { return this.columns; }
		}
	}

	/// <summary>The columns under the column header.</summary>
	public class HeaderColumnCollection
	{
		private readonly SheetView sheet;

		internal HeaderColumnCollection(SheetView sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>Same as SheetView.ColumnCount.</summary>
		public int Count
		{
			get { return this.sheet.ColumnCount; }
		}
	}

	/// <summary>
	/// The row header: one cell per row (column 0). A row shows its header cell's Text when
	/// that is not empty, else its Label, else its 1-based number; rows covered by the RowSpan
	/// of a header cell above show nothing.
	/// </summary>
	public class SheetRowHeader
	{
		private readonly CellCollection cells;
		private readonly HeaderRowCollection rows;

		internal SheetRowHeader(SheetView sheet)
		{
			this.cells = new CellCollection(sheet.RowHeaderCells);
			this.rows = new HeaderRowCollection(sheet);
		}

		/// <summary>Row header cells by [row, 0].</summary>
		public CellCollection Cells
		{
			get { return this.cells; }
		}

		public HeaderRowCollection Rows
		{
			get { return this.rows; }
		}
	}

	public class HeaderRowCollection
	{
		private readonly SheetView sheet;

		internal HeaderRowCollection(SheetView sheet)
		{
			this.sheet = sheet;
		}

		public HeaderRow this[int row]
		{
			get { return new HeaderRow(this.sheet, row); }
		}
	}

	/// <summary>A row as seen from the row header.</summary>
	public class HeaderRow
	{
		private readonly SheetView sheet;
		private readonly int row;

		internal HeaderRow(SheetView sheet, int row)
		{
			this.sheet = sheet;
			this.row = row;
		}

		/// <summary>Label shown in the row header when its cell has no text.</summary>
		public string Label
		{
			get { return this.sheet.RowHeaderCells.Get(this.row, 0).Label; }
			set { this.sheet.RowHeaderCells.Get(this.row, 0).Label = value; }
		}
	}

	/// <summary>Back colours taken in turn by the rows.</summary>
	public class AlternatingRowCollection
	{
		private readonly SheetView sheet;
		private readonly List<AlternatingRow> items = new List<AlternatingRow>();

		internal AlternatingRowCollection(SheetView sheet)
		{
			this.sheet = sheet;
			this.items.Add(new AlternatingRow(sheet));
		}

		/// <summary>Number of colours in the cycle (1 for a new sheet).</summary>
		public int Count
		{
			get { return this.items.Count; }
			set
			{
				int count = Math.Max(value, 1);
				if (count < this.items.Count)
				{
					this.items.RemoveRange(count, this.items.Count - count);
				}
				while (this.items.Count < count)
				{
					this.items.Add(new AlternatingRow(this.sheet));
				}
				this.sheet.Changed();
			}
		}

		public AlternatingRow this[int index]
		{
			get { return this.items[index]; }
		}
	}

	public class AlternatingRow
	{
		private readonly SheetView sheet;
		private Color backColor = Color.Empty;

		internal AlternatingRow(SheetView sheet)
		{
			this.sheet = sheet;
		}

		/// <summary>Back colour of the rows that take this entry; Empty keeps the grid's colour.</summary>
		public Color BackColor
		{
			get { return this.backColor; }
			set
			{
				this.backColor = value;
				this.sheet.Changed();
			}
		}
	}

	/// <summary>The models behind a sheet.</summary>
	public class SheetModels
	{
		private readonly DefaultSheetDataModel data;
		private readonly DefaultSheetStyleModel style;
		private readonly DefaultSheetSelectionModel selection;

		internal SheetModels(SheetView sheet)
		{
			this.data = new DefaultSheetDataModel(sheet);
			this.style = new DefaultSheetStyleModel(sheet);
			this.selection = new DefaultSheetSelectionModel();
		}

		public DefaultSheetDataModel Data
		{
			get { return this.data; }
		}

		public DefaultSheetStyleModel Style
		{
			get { return this.style; }
		}

		public DefaultSheetSelectionModel Selection
		{
			get { return this.selection; }
		}
	}

	/// <summary>The sheets of a grid; the first one is the active sheet.</summary>
	public class SheetViewCollection
	{
		private readonly FpSpread owner;
		private readonly List<SheetView> sheets = new List<SheetView>();

		internal SheetViewCollection(FpSpread owner)
		{
			this.owner = owner;
		}

		public SheetView this[int index]
		{
			get { return this.sheets[index]; }
		}

		public void Add(SheetView sheet)
		{
			if (sheet == null)
			{
				throw new ArgumentNullException("sheet");
			}
			sheet.Owner = this.owner;
			this.sheets.Add(sheet);
			sheet.Changed();
		}

		internal int Count
		{
			get { return this.sheets.Count; }
		}
	}
}

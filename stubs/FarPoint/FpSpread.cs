// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.

using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// The grid control. It shows its active sheet (the first one added) in a read-only
	/// DataGridView: column header texts, row header labels and cell texts. A click on a row
	/// raises CellClick with that row and then, unless cancelled, selects the row (the lead row
	/// of the sheet's selection model). The selection shown is the sheet's, not the inner
	/// grid's own. The inner grid is refilled from the sheet after changes to it (once per
	/// pass of the message loop) and when the control's handle is created.
	/// </summary>
	public class FpSpread : Control
	{
		private readonly DataGridView grid;
		private readonly SheetViewCollection sheets;
		private readonly NamedStyleCollection namedStyles = new NamedStyleCollection();
		private bool refreshPending;

		public FpSpread()
		{
			this.sheets = new SheetViewCollection(this);
			this.grid = new DataGridView();
			this.grid.Dock = DockStyle.Fill;
			this.grid.ReadOnly = true;
			this.grid.AllowUserToAddRows = false;
			this.grid.AllowUserToDeleteRows = false;
			this.grid.AllowUserToResizeRows = false;
			this.grid.AllowUserToOrderColumns = false;
			this.grid.EditMode = DataGridViewEditMode.EditProgrammatically;
			this.grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			this.grid.MultiSelect = false;
			this.grid.StandardTab = true;
			this.grid.RowHeadersWidth = 50;
			this.grid.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.True;
			// The inner grid's own selection is not drawn; the sheet's selection is drawn as
			// row colours (see ShowSelection).
			this.grid.DefaultCellStyle.SelectionBackColor = this.grid.DefaultCellStyle.BackColor;
			this.grid.DefaultCellStyle.SelectionForeColor = this.grid.DefaultCellStyle.ForeColor;
			this.grid.CellMouseClick += new DataGridViewCellMouseEventHandler(this.grid_CellMouseClick);
			this.Controls.Add(this.grid);
		}

		public SheetViewCollection Sheets
		{
			get { return this.sheets; }
		}

		/// <summary>The first sheet, or null before a sheet is added.</summary>
		public SheetView ActiveSheet
		{
			get { return this.sheets.Count > 0 ? this.sheets[0] : null; }
		}

		public NamedStyleCollection NamedStyles
		{
			get { return this.namedStyles; }
		}

		/// <summary>Held only: the inner grid shows scroll bars as needed.</summary>
		public ScrollBarPolicy HorizontalScrollBarPolicy { get; set; }

		public event CellClickEventHandler CellClick;

#pragma warning disable 67	// declared for the callers; this read-only grid never sorts or edits
		public event AutoSortedColumnEventHandler AutoSortedColumn;

		public event ChangeEventHandler Change;
#pragma warning restore 67

		/// <summary>
		/// Writes the active sheet to fileName as tab-separated text (Shift_JIS, CRLF): with
		/// SaveCustomColumnHeaders first one line per column header row, then one line per
		/// sheet row, each with the Text of every column. Tabs and line breaks inside a text
		/// become spaces. The row header is not written.
		/// </summary>
		public void SaveExcel(string fileName, global::FarPoint.Excel.ExcelSaveFlags flags)
		{
			SheetView sheet = this.ActiveSheet;
			using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.GetEncoding("Shift_JIS")))
			{
				if (sheet == null)
				{
					return;
				}
				if ((flags & global::FarPoint.Excel.ExcelSaveFlags.SaveCustomColumnHeaders) != 0)
				{
					for (int r = 0; r < sheet.HeaderCells.RowCount; r++)
					{
						WriteLine(writer, sheet.HeaderCells, r, sheet.ColumnCount);
					}
				}
				for (int r = 0; r < sheet.RowCount; r++)
				{
					WriteLine(writer, sheet.DataCells, r, sheet.ColumnCount);
				}
			}
		}

		private static void WriteLine(StreamWriter writer, CellTable cells, int row, int columnCount)
		{
			StringBuilder line = new StringBuilder();
			for (int c = 0; c < columnCount; c++)
			{
				if (c > 0)
				{
					line.Append('\t');
				}
				line.Append(cells.TextAt(row, c).Replace("\r\n", " ").Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' '));
			}
			line.Append("\r\n");
			writer.Write(line.ToString());
		}

		/// <summary>A sheet changed: refill the inner grid on the next pass of the message loop.</summary>
		internal void SheetChanged(SheetView sheet)
		{
			if (sheet != this.ActiveSheet || this.refreshPending || !this.IsHandleCreated)
			{
				return;
			}
			this.refreshPending = true;
			this.BeginInvoke(new MethodInvoker(this.RefreshGrid));
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.RefreshGrid();
		}

		/// <summary>Fills the inner grid from the active sheet.</summary>
		private void RefreshGrid()
		{
			this.refreshPending = false;
			SheetView sheet = this.ActiveSheet;
			this.grid.Rows.Clear();
			this.grid.Columns.Clear();
			if (sheet == null)
			{
				return;
			}
			if (!sheet.GrayAreaBackColor.IsEmpty)
			{
				this.grid.BackgroundColor = sheet.GrayAreaBackColor;
			}
			for (int c = 0; c < sheet.ColumnCount; c++)
			{
				DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
				column.HeaderText = HeaderText(sheet, c);
				column.SortMode = DataGridViewColumnSortMode.NotSortable;
				column.Width = Math.Max(sheet.ColumnWidth(c), 5);
				this.grid.Columns.Add(column);
			}
			if (sheet.ColumnCount == 0 || sheet.RowCount == 0)
			{
				return;
			}
			this.grid.Rows.Add(sheet.RowCount);
			int coveredTo = 0;	// rows before this are covered by a row header span
			for (int r = 0; r < sheet.RowCount; r++)
			{
				DataGridViewRow row = this.grid.Rows[r];
				Cell header = sheet.RowHeaderCells.Peek(r, 0);
				string label = "";
				if (r >= coveredTo)
				{
					if (header != null && header.Text != "")
					{
						label = header.Text;
					}
					else if (header != null && header.Label != null)
					{
						label = header.Label;
					}
					else
					{
						label = (r + 1).ToString();
					}
					coveredTo = r + (header != null && header.RowSpan > 1 ? header.RowSpan : 1);
				}
				// Indented so that the current-row mark the inner grid draws on the left (Mono
				// ignores header padding and alignment) does not cover the label.
				row.HeaderCell.Value = label == "" ? "" : "   " + label;
				for (int c = 0; c < sheet.ColumnCount; c++)
				{
					row.Cells[c].Value = sheet.DataCells.TextAt(r, c);
				}
			}
			this.ShowSelection(sheet);
		}

		/// <summary>Column header text of column c: the texts of its header rows, one per line.</summary>
		private static string HeaderText(SheetView sheet, int c)
		{
			StringBuilder text = new StringBuilder();
			for (int r = 0; r < sheet.HeaderCells.RowCount; r++)
			{
				string part = sheet.HeaderCells.TextAt(r, c);
				if (part != "")
				{
					if (text.Length > 0)
					{
						text.Append('\n');
					}
					text.Append(part);
				}
			}
			return text.ToString();
		}

		/// <summary>Colours the rows: selected rows in the highlight colour, others by AlternatingRows.</summary>
		private void ShowSelection(SheetView sheet)
		{
			int rows = Math.Min(this.grid.Rows.Count, sheet.RowCount);
			for (int r = 0; r < rows; r++)
			{
				DataGridViewCellStyle style = this.grid.Rows[r].DefaultCellStyle;
				if (sheet.Models.Selection.IsSelected(r))
				{
					style.BackColor = SystemColors.Highlight;
					style.ForeColor = SystemColors.HighlightText;
				}
				else
				{
					style.BackColor = sheet.AlternatingRows[r % sheet.AlternatingRows.Count].BackColor;
					style.ForeColor = Color.Empty;
				}
				style.SelectionBackColor = style.BackColor;
				style.SelectionForeColor = style.ForeColor;
			}
		}

		/// <summary>
		/// A click in the inner grid: on a cell or row header, raise CellClick with the row and
		/// then, unless cancelled, select that row. Clicks on the column header do nothing.
		/// </summary>
		private void grid_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
		{
			SheetView sheet = this.ActiveSheet;
			if (sheet == null || e.RowIndex < 0 || e.RowIndex >= sheet.RowCount)
			{
				return;
			}
			CellClickEventArgs args = new CellClickEventArgs(sheet, e.RowIndex, Math.Max(e.ColumnIndex, 0),
				e.X, e.Y, e.Button, false, e.ColumnIndex < 0);
			if (this.CellClick != null)
			{
				this.CellClick(this, args);
			}
			if (!args.Cancel)
			{
				sheet.Models.Selection.Add(e.RowIndex, 0, 1, sheet.ColumnCount, true);
			}
			this.ShowSelection(sheet);
		}
	}
}

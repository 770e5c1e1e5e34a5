// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.
//
// Each enum names only the values the callers use. Value 0 is left unnamed on purpose and
// means "not set" (the default of a new grid, sheet or cell type).

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// How the sheet takes selections. SingleSelect keeps one selection: AddSelection replaces
	/// it. When not set, AddSelection adds to the ones already there.
	/// </summary>
	public enum OperationMode
	{
		SingleSelect = 1
	}

	/// <summary>
	/// What a selection covers. Held only; a click always selects the whole row here.
	/// </summary>
	public enum SelectionUnit
	{
		Row = 1
	}

	/// <summary>
	/// When the scroll bar shows. Held only; the inner grid shows scroll bars as needed.
	/// </summary>
	public enum ScrollBarPolicy
	{
		AsNeeded = 1
	}

	/// <summary>
	/// Vertical alignment of a column's cells. Held only.
	/// </summary>
	public enum CellVerticalAlignment
	{
		Center = 1
	}

	/// <summary>
	/// Which headers a text file holds. BothCustomOnly: the first line is the column header and
	/// the first field of every line is the row header. When not set, the file holds data only.
	/// </summary>
	public enum IncludeHeaders
	{
		BothCustomOnly = 1
	}
}

namespace FarPoint.Excel
{
	/// <summary>
	/// Options of FpSpread.SaveExcel. SaveCustomColumnHeaders writes the column header rows
	/// first. NoFormulas changes nothing here, since cells hold no formulas.
	/// </summary>
	[System.Flags]
	public enum ExcelSaveFlags
	{
		NoFormulas = 1,
		SaveCustomColumnHeaders = 2
	}
}

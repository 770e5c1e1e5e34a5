// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.
//
// The cell types hold the settings made on them. The stand-in grid is read-only, so they are
// used only to turn a cell's value into its text (see Cell.Text): dates by UserDefinedFormat,
// combo codes by ItemData/Items, buttons by Text.

using FarPoint.Win;

namespace FarPoint.Win.Spread.CellType
{
	/// <summary>
	/// Common base of the cell types, so that a style can hold any of them.
	/// </summary>
	public abstract class CellTypeBase
	{
	}

	/// <summary>ItemData: the cell holds the item's code (ItemData) and shows its text (Items).</summary>
	public enum EditorValue
	{
		ItemData = 1
	}

	/// <summary>UserDefined: dates are shown with UserDefinedFormat.</summary>
	public enum DateTimeFormat
	{
		UserDefined = 1
	}

	/// <summary>AllASCII: only ASCII may be typed. Held only.</summary>
	public enum CharacterSet
	{
		AllASCII = 1
	}

	public class ComboBoxCellType : CellTypeBase
	{
		public bool Editable { get; set; }
		public EditorValue EditorValue { get; set; }
		/// <summary>Texts shown for the codes in ItemData (same order).</summary>
		public string[] Items { get; set; }
		/// <summary>Codes kept in the cell.</summary>
		public string[] ItemData { get; set; }
		public Picture BackgroundImage { get; set; }
	}

	public class DateTimeCellType : CellTypeBase
	{
		public DateTimeFormat DateTimeFormat { get; set; }
		/// <summary>Format string for DateTime.ToString, e.g. "yyyy年MM月dd日".</summary>
		public string UserDefinedFormat { get; set; }
		public bool ReadOnly { get; set; }
		public Picture BackgroundImage { get; set; }
	}

	public class CheckBoxCellType : CellTypeBase
	{
		public Picture BackgroundImage { get; set; }
	}

	public class TextCellType : CellTypeBase
	{
		public bool ReadOnly { get; set; }
		public CharacterSet CharacterSet { get; set; }
		public Picture BackgroundImage { get; set; }
	}

	public class NumberCellType : CellTypeBase
	{
		public bool ReadOnly { get; set; }
		public Picture BackgroundImage { get; set; }
	}

	public class ButtonCellType : CellTypeBase
	{
		/// <summary>Caption, shown in cells that hold no value.</summary>
		public string Text { get; set; }
	}
}

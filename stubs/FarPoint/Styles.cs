// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.

using System;
using System.Collections.Generic;

namespace FarPoint.Win.Spread
{
	/// <summary>
	/// Settings given to a cell through the style model; here only its cell type.
	/// </summary>
	public class StyleInfo
	{
		public global::FarPoint.Win.Spread.CellType.CellTypeBase CellType { get; set; }
	}

	/// <summary>
	/// A style kept under a name in FpSpread.NamedStyles.
	/// </summary>
	public class NamedStyle : StyleInfo
	{
		internal readonly string Name;

		public NamedStyle(string name)
		{
			this.Name = name;
		}
	}

	/// <summary>
	/// The named styles of a grid. A style added under a name already there replaces it.
	/// </summary>
	public class NamedStyleCollection
	{
		private readonly List<NamedStyle> styles = new List<NamedStyle>();

		internal NamedStyleCollection()
		{
		}

		public void Add(NamedStyle style)
		{
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}
			int i = this.IndexOf(style.Name);
			if (i >= 0)
			{
				this.styles[i] = style;
			}
			else
			{
				this.styles.Add(style);
			}
		}

		/// <returns>the style with this name, or null</returns>
		public NamedStyle Find(string name)
		{
			int i = this.IndexOf(name);
			return i >= 0 ? this.styles[i] : null;
		}

		private int IndexOf(string name)
		{
			for (int i = 0; i < this.styles.Count; i++)
			{
				if (this.styles[i].Name == name)
				{
					return i;
				}
			}
			return -1;
		}
	}
}

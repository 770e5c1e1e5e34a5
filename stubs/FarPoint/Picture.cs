// Stand-in for the FarPoint Spread grid (assembly FarPoint), written for this project from the
// way EEControl calls it. Own code, not the vendor's: only the types and members the
// callers use.

using System.Drawing;

namespace FarPoint.Win
{
	/// <summary>
	/// A background picture for a cell type. It only holds the image; the stand-in grid does
	/// not draw it.
	/// </summary>
	public class Picture
	{
		internal readonly Image Image;

		/// <param name="image">the image, or null</param>
		public Picture(Image image)
		{
			this.Image = image;
		}
	}
}

// Stand-in for the PlayStation Mobile SDK's Sce.PlayStation.Core.Imaging.ImageRect: the size of a
// rectangle (the game reads the screen's).

namespace Sce.PlayStation.Core.Imaging
{
	public struct ImageRect
	{
		public int Width;
		public int Height;
	}
}

namespace Skyfish
{
	// A tile's size in pixels
	static class Tile
	{
		public const int Width = 40;
		public const int Height = 32;
	}
}

using System.Linq;

namespace Skyfish
{
	/// <summary>
	/// A level from the lines of a text map, one character a tile: '#' Impassable, '-' Platform,
	/// anything else Passable.
	/// </summary>
	class Level
	{
		private string[] lines;

		public Level(string[] lines)
		{
			this.lines = lines;
			Width = lines.Max(line => line.Length);
		}

		// Width and Height are in tiles.
		public int Width { get; private set; }

		public int Height
		{
			get { return lines.Length; }
		}

		public TileCollision GetCollision(int x, int y)
		{
			// Outside the map is open air.
			if (y < 0 || y >= lines.Length || x < 0 || x >= lines[y].Length)
				return TileCollision.Passable;
			if (lines[y][x] == '#')
				return TileCollision.Impassable;
			if (lines[y][x] == '-')
				return TileCollision.Platform;
			return TileCollision.Passable;
		}
	}
}

/*
 * What a map tile is to the player: Level reads '#' as Impassable, '-' as Platform.
 */
namespace Skyfish
{
	enum TileCollision
	{
		Passable,
		Impassable,
		Platform
	}
}

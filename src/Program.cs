/*
 * Entry point: creates the game, runs its loop, then disposes it.
 */
namespace Skyfish
{
	static class Program
	{
		static void Main()
		{
			using (SkyfishGame game = new SkyfishGame())
			{
				game.Run();
			}
		}
	}
}

using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Xunit;

namespace Skyfish.Tests
{
	public class CollisionTests
	{
		// An Impassable ceiling and ground, and a Platform tile at column 3 of row 2
		private static readonly Level level = new Level(new[]
		{
			"######",
			"......",
			"...-..",
			"......",
			"......",
			"######"
		});

		[Fact]
		public void CheckCollisionHoldsOnImpassableGroundOnly()
		{
			Assert.False(Collision.CheckCollision(level, new Rectangle(80, 40, 30, 20), new Vector2(95, 60)));
			// Feet on the top of row 5
			Assert.True(Collision.CheckCollision(level, new Rectangle(80, 120, 30, 40), new Vector2(95, 160)));
			Assert.False(Collision.CheckCollision(level, new Rectangle(125, 34, 30, 30), new Vector2(140, 64)));
		}

		[Fact]
		public void LineCollisionGivesTheNearestTilesWorldPoint()
		{
			Vector2 collision;
			// The line crosses the Platform before it reaches the ceiling.
			Assert.True(Collision.getLineCollision(new Vector2(60, 140), new Vector2(200, 0), level, out collision));
			Assert.Equal(new Vector2(3 * 40 + 20, 2 * 32 + 32), collision);
			// An end point in the right half of the Platform tile is still in that tile.
			Assert.True(Collision.getLineCollision(new Vector2(150, 140), new Vector2(150, 70), level, out collision));
			Assert.Equal(new Vector2(3 * 40 + 20, 2 * 32 + 32), collision);

			Assert.False(Collision.getLineCollision(new Vector2(60, 140), new Vector2(200, 140), level, out collision));
			Assert.Equal(Vector2.Zero, collision);
		}

		[Fact]
		public void LineVectorsWalkWholePixelsFromTheLeftEnd()
		{
			List<Vector2> expected = new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 1) };
			Assert.Equal(expected, Collision.getLineVectors(new Vector2(0, 0), new Vector2(2, 1)));
			Assert.Equal(expected, Collision.getLineVectors(new Vector2(2, 1), new Vector2(0, 0)));
			Assert.Empty(Collision.getLineVectors(new Vector2(5, 0), new Vector2(5, 10)));
		}

		[Fact]
		public void CurveSpreadsReadingsOverAHundred()
		{
			Curve smooth = Collision.getCurve(new float[] { 1, 2, 3, 4 }, true);
			Assert.Equal(new float[] { 0, 25, 50, 75 }, smooth.Keys.Select(key => key.Position));
			Assert.Equal(new float[] { 1, 2, 3, 4 }, smooth.Keys.Select(key => key.Value));

			// Not smoothing holds the last reading until just before the next key.
			Curve stepped = Collision.getCurve(new float[] { 1, 2 }, false);
			Assert.Equal(3, stepped.Keys.Count);
			Assert.Equal(1, stepped.Evaluate(40));
			Assert.Equal(2, stepped.Evaluate(50));

			Assert.Empty(Collision.getCurve(new float[0], true).Keys);
		}
	}
}

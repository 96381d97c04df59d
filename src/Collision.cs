using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Skyfish
{
	class Collision
	{
		Level level;

		public Collision(Level level)
		{
			this.level = level;
		}

		/// <summary>
		/// Returns true when any tile the rectangle overlaps, or the row under it, is Impassable.
		/// Platform tiles never count.
		/// </summary>
		public static bool CheckCollision(Level level, Rectangle bounds, Vector2 Position)
		{
			bool isColliding = false;

			// Calculate tile position based on the side we are colliding with.
			int leftTile = (int)Math.Floor((float)bounds.Left / Tile.Width);
			// Subtracting 1 stops an edge that sits exactly on a boundary from reaching the next
			// tile. For a tile width w, Right = 2w gives tile 1.
			int rightTile = (int)Math.Ceiling(((float)bounds.Right / Tile.Width)) - 1;
			int topTile = (int)Math.Floor((float)bounds.Top / Tile.Height);
			// No 1 is subtracted here, so the scan also covers the row at or just below the bottom
			// edge.
			int bottomTile = (int)Math.Ceiling(((float)bounds.Bottom / Tile.Height));

			// For each potentially colliding tile,
			for (int y = topTile; y <= bottomTile; ++y)
			{
				for (int x = rightTile; x >= leftTile; --x)
				{
					// If this tile is collidable,
					TileCollision collision = level.GetCollision(x, y);
					if (collision == TileCollision.Impassable)
					{
						isColliding = true;
					}
					// Otherwise, ignore the collision
				}
			}
			return isColliding;
		}

		/// <summary>
		/// Walks one unit at a time from whichever end has the smaller X, rounding each point to
		/// whole pixels. It stops before the larger X, so equal X values give an empty list.
		/// </summary>
		public static List<Vector2> getLineVectors(Vector2 A, Vector2 B)
		{
			List<Vector2> point = new List<Vector2>();
			Vector2 slope = B - A;
			slope.Normalize();
			if (A.X <= B.X)
			{
				for (Vector2 move = A, newPoint = new Vector2((float)Math.Round(move.X), (float)Math.Round(move.Y)); move.X < B.X; move += slope, newPoint = new Vector2((float)Math.Round(move.X), (float)Math.Round(move.Y)))
					point.Add(newPoint);
			}
			else
			{
				// Subtracting the A-to-B direction moves rightward from B toward A.
				for (Vector2 move = B, newPoint = new Vector2((float)Math.Round(move.X), (float)Math.Round(move.Y)); move.X < A.X; move -= slope, newPoint = new Vector2((float)Math.Round(move.X), (float)Math.Round(move.Y)))
					point.Add(newPoint);
			}
			return point;
		}

		// Get the distance between two vectors
		public static float getDistance(Vector2 vec1, Vector2 vec2)
		{
			return (float)Math.Sqrt(Math.Pow(vec2.X - vec1.X, 2) + Math.Pow(vec2.Y - vec1.Y, 2));
		}

		// Set up a Curve curve with limited readings with straight a line
		// Smoothing calculates each point to be exactly in middle (halfway) of last and following point
		// Not smoothing adds a small time point before to give straight edge
		public static Curve getCurve(float[] numArray, bool smooth)
		{
			Curve myCurve = new Curve();
			// Keys are spread over a 0-100 time span. With 4 values, dur = 25 and keys fall at 0,
			// 25, 50 and 75. An empty array gives an empty curve.
			float dur = 100f / numArray.Length;
			for (int i = 0; i < numArray.Length; i++)
			{
				if (!smooth)
				{
					if (i - 1 >= 0)
					{
						// Repeating the previous value 0.01 before each key makes the curve hold
						// flat and then step.
						myCurve.Keys.Add(new CurveKey(i * dur - 0.01f, numArray[i - 1]));
					}
				}
				myCurve.Keys.Add(new CurveKey(i * dur, numArray[i]));
			}
			return myCurve;
		}

		// Return true if increased by movement, return false if increased by movement over destination
		private bool incrementVector(ref Vector2 position, Vector2 dir, Vector2 dest, int amount)
		{
			float check1 = getDistance(position, dest);
			position.X += dir.X * amount;
			position.Y += dir.Y * amount;
			float check2 = getDistance(position, dest);
			if (check2 > check1)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Reports the first Impassable or Platform tile in walk order from point1, so the hit
		/// nearest point1 wins. When nothing is hit, collision stays (0, 0).
		/// </summary>
		public static bool getLineCollision(Vector2 point1, Vector2 point2, Level lev, out Vector2 collision)
		{
			// Check collision of line vs level map
			List<Vector2> tileList = getLineTileList(point1, point2, lev);
			bool isColliding = false;
			collision = new Vector2(0, 0);
			for (int i = 0; i < tileList.Count; i++)
			{
				if (lev.GetCollision((int)tileList[i].X, (int)tileList[i].Y) == TileCollision.Impassable || lev.GetCollision((int)tileList[i].X, (int)tileList[i].Y) == TileCollision.Platform)
				{
					// collision vector is position if needed
					collision = getWorldCoord(tileList[i]);
					isColliding = true;
					break;
				}
			}
			return isColliding;
		}

		public static List<Vector2> getLineTileList(Vector2 point1, Vector2 point2, Level lev)
		{
			// tile will have the tile location of the collision
			List<Vector2> collisionList = new List<Vector2>();
			Vector2 slope = point2 - point1;
			slope.Normalize();
			collisionList = addListPoint(collisionList, getTileCoord(point1, lev));
			bool check = false;
			Vector2 newPoint = point1;
			// Horizontal, vertical or zero-length lines (NaN after Normalize) skip the walk, so
			// only the two end tiles are tested.
			if ((slope.X != 0 && slope.Y != 0) && !float.IsNaN(slope.X) && !float.IsNaN(slope.Y))
			{
				while (!check)
				{
					collisionList = addListPoint(collisionList, getTileCoord(newPoint, lev));
					// Each step advances Tile.Height pixels along the line.
					newPoint = new Vector2(newPoint.X + slope.X * Tile.Height, newPoint.Y + slope.Y * Tile.Height);
					// Stops as soon as either axis passes point2 in its direction of travel.
					check = checkDone(point2, newPoint, slope);
				}
			}
			collisionList = addListPoint(collisionList, getTileCoord(point2, lev));
			return collisionList;
		}

		private static bool checkDone(Vector2 point2, Vector2 pos, Vector2 slope)
		{
			if (slope.X > 0 && pos.X > point2.X)
				return true;
			if (slope.Y > 0 && pos.Y > point2.Y)
				return true;
			if (slope.X < 0 && pos.X < point2.X)
				return true;
			if (slope.Y < 0 && pos.Y < point2.Y)
				return true;
			return false;
		}

		private static List<Vector2> addListPoint(List<Vector2> list, Vector2 vec)
		{
			// Keeps each tile once in first-seen order, which the nearest-hit search depends on.
			if (!list.Contains(vec))
			{
				list.Add(vec);
			}
			return list;
		}

		private static Vector2 getTileCoord(Vector2 point, Level lev)
		{
			int x = (int)Math.Floor(point.X / Tile.Width);
			int y = (int)Math.Floor(point.Y / Tile.Height);
			return new Vector2(x, y);
		}

		public static Vector2 getWorldCoord(Vector2 point)
		{
			Vector2 pos = new Vector2(point.X * Tile.Width, point.Y * Tile.Height);
			// The result is the bottom centre of the tile, not its origin.
			return (pos + new Vector2(Tile.Width / 2, Tile.Height));
		}
	}
}

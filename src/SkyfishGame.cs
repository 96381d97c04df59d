using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Skyfish
{
	/// <summary>
	/// Loads the level, turns the keyboard into the grapple's input, moves the player when the
	/// grapple doesn't, and draws everything as plain rectangles.
	/// </summary>
	class SkyfishGame : Game
	{
		// The player's feet on the floor of Level.txt
		internal static readonly Vector2 start = new Vector2(100, 256);

		private const float GravityAcceleration = 2000.0f;

		private GraphicsDeviceManager graphics;
		private SpriteBatch spriteBatch;
		private Texture2D pixel;
		private Level level;
		private Grapple grapple;
		private Vector2 position = start;
		private Vector2 velocity;
		private Vector2 force;
		private SpriteEffects flip = SpriteEffects.FlipHorizontally;
		private bool grapplePushed;

		public SkyfishGame()
		{
			graphics = new GraphicsDeviceManager(this);
			level = new Level(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Level.txt")));
			graphics.PreferredBackBufferWidth = level.Width * Tile.Width;
			graphics.PreferredBackBufferHeight = level.Height * Tile.Height;
			Window.Title = "Skyfish";
			grapple = new Grapple(350, 600);
			grapple.resetGrapple(position);
		}

		protected override void LoadContent()
		{
			spriteBatch = new SpriteBatch(GraphicsDevice);
			pixel = new Texture2D(GraphicsDevice, 1, 1);
			pixel.SetData(new[] { Color.White });
		}

		protected override void Update(GameTime gameTime)
		{
			KeyboardState keys = Keyboard.GetState();
			Vector2 aim = Vector2.Zero;
			if (keys.IsKeyDown(Keys.Left))
			{
				aim.X -= 1;
				flip = SpriteEffects.None;
			}
			if (keys.IsKeyDown(Keys.Right))
			{
				aim.X += 1;
				flip = SpriteEffects.FlipHorizontally;
			}
			if (keys.IsKeyDown(Keys.Up))
				aim.Y -= 1;
			if (keys.IsKeyDown(Keys.Down))
				aim.Y += 1;
			grapple.playerGrappleStruct.aimVector = aim;
			grapplePushed = keys.IsKeyDown(Keys.Space);

			if (!grapple.DoGrapple(grapplePushed, gameTime, ref position, ref force, ref velocity, level, flip))
				movePlayer(grapple, level, gameTime, ref position, ref velocity, ref force);
			base.Update(gameTime);
		}

		/// <summary>
		/// Gravity and the launch force go into velocity, and velocity into position, until he
		/// stands on Impassable ground. force follows the grapple's launchCurve while LaunchTimer
		/// counts down its second. Below the last row he goes back to the start.
		/// </summary>
		internal static void movePlayer(Grapple grapple, Level level, GameTime gameTime, ref Vector2 position, ref Vector2 velocity, ref Vector2 force)
		{
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
			Vector2 previous = position;
			velocity += (force + new Vector2(0, GravityAcceleration)) * elapsed;
			// At most a tile a frame, so that the first row he meets is the one he lands on.
			velocity.Y = Math.Min(velocity.Y, Tile.Height / elapsed);
			position += velocity * elapsed;
			if (velocity.Y > 0 && Collision.CheckCollision(level, getBounds(position), position))
			{
				// CheckCollision counts the row under his feet, so he stands on top of that row:
				// the one under where he was, when that already held him.
				if (Collision.CheckCollision(level, getBounds(previous), previous))
					position.Y = previous.Y;
				position.Y = (float)Math.Ceiling(position.Y / Tile.Height) * Tile.Height;
				velocity = Vector2.Zero;
			}

			if (grapple.playerGrappleStruct.LaunchTimer > TimeSpan.Zero)
			{
				grapple.playerGrappleStruct.LaunchTimer -= gameTime.ElapsedGameTime;
				// The launch curve spans 0 to 100 over the second.
				float time = 100 * (1 - (float)grapple.playerGrappleStruct.LaunchTimer.TotalSeconds);
				force = new Vector2(grapple.playerGrappleStruct.launchCurve.XCurve.Evaluate(time), grapple.playerGrappleStruct.launchCurve.YCurve.Evaluate(time));
			}
			else
			{
				force = Vector2.Zero;
			}

			if (position.Y > level.Height * Tile.Height)
			{
				position = start;
				velocity = Vector2.Zero;
				grapple.resetGrapple(position);
			}
		}

		// His bounding rectangle, feet at position
		private static Rectangle getBounds(Vector2 position)
		{
			return new Rectangle((int)position.X - 15, (int)position.Y - 40, 30, 40);
		}

		protected override void Draw(GameTime gameTime)
		{
			GraphicsDevice.Clear(Color.CornflowerBlue);
			spriteBatch.Begin();
			for (int y = 0; y < level.Height; y++)
			{
				for (int x = 0; x < level.Width; x++)
				{
					TileCollision collision = level.GetCollision(x, y);
					if (collision != TileCollision.Passable)
						spriteBatch.Draw(pixel, new Rectangle(x * Tile.Width, y * Tile.Height, Tile.Width, Tile.Height), collision == TileCollision.Impassable ? Color.DimGray : Color.SaddleBrown);
				}
			}
			spriteBatch.Draw(pixel, getBounds(position), Color.Orange);
			Vector2 hook = grapple.playerGrappleStruct.position;
			if (grapplePushed)
			{
				foreach (Vector2 point in Collision.getLineVectors(position + new Vector2(0, -35), hook))
					spriteBatch.Draw(pixel, point, Color.Black);
			}
			spriteBatch.Draw(pixel, new Rectangle((int)hook.X - 3, (int)hook.Y - 3, 6, 6), Color.Black);
			spriteBatch.End();
			base.Draw(gameTime);
		}
	}
}

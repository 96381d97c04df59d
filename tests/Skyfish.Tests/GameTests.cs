/*
 * Drives SkyfishGame.movePlayer and Grapple.DoGrapple frame by frame, checking standing, falling
 * through platforms, the release launch and the fall-off reset. xUnit builds a fresh instance per
 * test, so the grapple, position, velocity and force fields start anew, and passing them by ref
 * carries state from frame to frame.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Skyfish.Tests
{
	public class GameTests
	{
		/// <summary>
		/// A fixed step keeps results repeatable; at 1/60 s, 60 frames make the one second that
		/// LaunchTimer counts down.
		/// </summary>
		private static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

		private static readonly Level shipped = new Level(File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Level.txt")));

		private Grapple grapple = new Grapple(350, 600);
		private Vector2 position = SkyfishGame.start;
		private Vector2 velocity;
		private Vector2 force;

		private void move(Level level, int frames)
		{
			for (int i = 0; i < frames; i++)
				SkyfishGame.movePlayer(grapple, level, frame, ref position, ref velocity, ref force);
		}

		[Fact]
		public void PlayerStandsAtTheStartOfTheShippedLevel()
		{
			for (int i = 0; i < 60; i++)
			{
				move(shipped, 1);
				// First frame: velocity.Y is 2000/60 ≈ 33.3, he sinks about 0.56 px, the previous
				// spot already collides, so Y returns to 256 and Ceiling(256/32)*32 keeps it at
				// 256.
				Assert.Equal(SkyfishGame.start, position);
			}
		}

		[Fact]
		public void PlayerFallsThroughAPlatformOntoImpassableGround()
		{
			Level level = new Level(new[] { "....", "-...", "....", "....", "####" });
			position = new Vector2(20, 10);
			move(level, 60);
			// movePlayer lands only on Impassable, so he passes the Platform in row 1 and stands
			// on row 4, whose top is 4 * 32.
			Assert.Equal(new Vector2(20, 4 * 32), position);
			Assert.Equal(Vector2.Zero, velocity);
		}

		[Fact]
		public void ReleaseFlingsThePlayerAlongTheLaunchCurveForASecond()
		{
			grapple.resetGrapple(position);
			for (int i = 0; i < 70; i++)
				grapple.DoGrapple(true, frame, ref position, ref force, ref velocity, shipped, SpriteEffects.FlipHorizontally);
			Assert.Equal(GlobalEnums.GrappleMode.swinging, grapple.playerGrappleStruct.mode);
			grapple.DoGrapple(false, frame, ref position, ref force, ref velocity, shipped, SpriteEffects.FlipHorizontally);
			Vector2 launch = force;
			// Facing right, the release pushes him right.
			Assert.True(launch.X > 0);

			move(shipped, 1);
			// A frame later the force has moved along the launch curve: smaller, but still
			// positive.
			Assert.True(force.X < launch.X && force.X > 0);
			Assert.True(velocity.X > 0);
			move(shipped, 60);
			// After 60 more frames LaunchTimer has run out, so force is cleared.
			Assert.Equal(Vector2.Zero, force);
			float speed = velocity.X;
			move(shipped, 1);
			// With no force, only gravity acts, and it changes Y alone.
			Assert.Equal(speed, velocity.X);
		}

		[Fact]
		public void DropBelowTheLastRowResetsToTheStartWithTheHookAtHim()
		{
			position = new Vector2(300, 100);
			// Relies on there being no Impassable tile under x = 300 in Level.txt, so he falls
			// below the last row within a second.
			move(shipped, 60);
			Assert.Equal(SkyfishGame.start, position);
			Assert.Equal(SkyfishGame.start + new Vector2(0, -25), grapple.playerGrappleStruct.position);
		}
	}
}

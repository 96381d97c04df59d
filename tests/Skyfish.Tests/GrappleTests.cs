/*
 * Checks firing, catching, swinging, releasing and the launch curve against a box level whose
 * ceiling bottom is at y = 32 and ground top at y = 256, which is 8 * 32. fire builds a fresh
 * Grapple, sets the aim and holds Space for up to 60 frames, stopping as soon as the mode leaves
 * idle. position, force and velocity are instance fields passed by ref, so each test starts them
 * fresh and they carry over between calls within it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Skyfish.Tests
{
	public class GrappleTests
	{
		private static readonly GameTime frame = new GameTime(TimeSpan.Zero, TimeSpan.FromSeconds(1 / 60.0));

		// A ceiling in row 0 and ground whose top is at y = 256
		private static readonly Level level = new Level(new[]
		{
			"############",
			"............",
			"............",
			"............",
			"............",
			"............",
			"............",
			"............",
			"############"
		});

		private Vector2 position = new Vector2(100, 256);
		private Vector2 force;
		private Vector2 velocity;

		private Grapple fire(SpriteEffects flip, Vector2 aim)
		{
			Grapple grapple = new Grapple(350, 600);
			grapple.resetGrapple(position);
			grapple.playerGrappleStruct.aimVector = aim;
			// Ending on the catch frame leaves the player where the hook caught.
			for (int i = 0; i < 60 && grapple.playerGrappleStruct.mode == GlobalEnums.GrappleMode.idle; i++)
				grapple.DoGrapple(true, frame, ref position, ref force, ref velocity, level, flip);
			return grapple;
		}

		[Fact]
		public void HookFiresToTheSideFlipGives()
		{
			Grapple left = new Grapple(350, 600);
			left.resetGrapple(position);
			// Nothing is caught on the first frame, so DoGrapple leaves movement to movePlayer.
			Assert.False(left.DoGrapple(true, frame, ref position, ref force, ref velocity, level, SpriteEffects.None));
			// The hook's first step, measured from the point 25 px above his feet.
			Vector2 step = left.playerGrappleStruct.position - (position + new Vector2(0, -25));
			Assert.True(step.X < 0 && step.Y < 0);
			// With no aim and facing left, the hook flies up-left at 45 degrees.
			Assert.Equal(step.X, step.Y, 3);
		}

		[Fact]
		public void HookCatchesTheCeilingSwingsAndReleases()
		{
			Grapple grapple = fire(SpriteEffects.FlipHorizontally, Vector2.Zero);
			Assert.Equal(GlobalEnums.GrappleMode.swinging, grapple.playerGrappleStruct.mode);
			Vector2 hook = grapple.playerGrappleStruct.position;
			// The hook stops at the ceiling's underside, the bottom of row 0.
			Assert.Equal(32, hook.Y);
			Assert.True(hook.X - 100 > 50);

			// The swing keeps him on a circle around the hook, through the rope's starting point.
			float rope = Collision.getDistance(hook, new Vector2(100, 221));
			for (int i = 0; i < 30; i++)
			{
				// While held, DoGrapple moves him itself.
				Assert.True(grapple.DoGrapple(true, frame, ref position, ref force, ref velocity, level, SpriteEffects.FlipHorizontally));
				Assert.InRange(Collision.getDistance(hook, position), rope - 2, rope + 2);
			}
			// Thirty frames of swinging carry him more than 50 px forward.
			Assert.True(position.X > 150);

			Assert.False(grapple.DoGrapple(false, frame, ref position, ref force, ref velocity, level, SpriteEffects.FlipHorizontally));
			Assert.NotEqual(Vector2.Zero, force);
			Assert.Equal(GlobalEnums.GrappleMode.idle, grapple.playerGrappleStruct.mode);
			// On release the hook returns to 25 px above him.
			Assert.Equal(position + new Vector2(0, -25), grapple.playerGrappleStruct.position);

			// Caught at 450 px/s, between 1.41 and 2 times his 247 px from the hook, he swings up past y = 150.
			position = new Vector2(100, 256);
			velocity = new Vector2(450, 0);
			grapple = fire(SpriteEffects.FlipHorizontally, new Vector2(0, -1));
			// Smaller Y is higher on screen.
			float highest = position.Y;
			for (int i = 0; i < 60; i++)
			{
				grapple.DoGrapple(true, frame, ref position, ref force, ref velocity, level, SpriteEffects.FlipHorizontally);
				highest = Math.Min(highest, position.Y);
			}
			Assert.True(highest < 150);
		}

		[Fact]
		public void CeilingStraightAboveIsNotCaught()
		{
			Grapple grapple = fire(SpriteEffects.FlipHorizontally, new Vector2(0, -1));
			Assert.Equal(GlobalEnums.GrappleMode.idle, grapple.playerGrappleStruct.mode);
			// The hook ends above y = 0, outside the map, where Level reports open air.
			Assert.True(grapple.playerGrappleStruct.position.Y < 0);
		}

		[Fact]
		public void LaunchCurveHalvesFourTimesThenStops()
		{
			SwingCurveStruct launch = Grapple.setLaunchCurveStruct(new Vector2(800, 0));
			// Four halvings of 800 and then zeros make 13 keys, spread 100/13 apart over 0 to 100.
			Assert.Equal(new float[] { 800, 400, 200, 100, 0, 0, 0, 0, 0, 0, 0, 0, 0 }, launch.XCurve.Keys.Select(key => key.Value));
			Assert.Equal(400, launch.XCurve.Evaluate(100f / 13));
			// 100 lies past the last key at 1200/13 ≈ 92.3, so the curve reads 0.
			Assert.Equal(0, launch.XCurve.Evaluate(100));
		}
	}
}

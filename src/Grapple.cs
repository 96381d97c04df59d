/*
 * Runs a player grappling hook as a small state machine kept in playerGrappleStruct. While the
 * button is held in idle mode, the hook flies out along a fire vector, and a line test against the
 * level decides whether it latches. Latching precomputes a pendulum path as X and Y curves and
 * switches to swinging, after which the player's position is read straight off those curves each
 * frame. Releasing the button parks the hook above the player and, if it was swinging, hands the
 * last swing velocity out through Force1Vector.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Skyfish
{
	class Grapple
	{
		public GrappleStruct playerGrappleStruct;

		/// <summary>
		/// Divided by the rope length in the pendulum step, so longer ropes swing more slowly.
		/// </summary>
		private const float GravityAcceleration = 2000.0f;

		public Grapple(float ropeLen, float fireSpeed)
		{
			playerGrappleStruct = new GrappleStruct();
			playerGrappleStruct.mode = GlobalEnums.GrappleMode.idle;
			playerGrappleStruct.RopeLength = ropeLen;
			playerGrappleStruct.fireSpeed = fireSpeed;
		}

		/// <summary>
		/// Returns true only on frames where the swinging branch ran; in that branch position is
		/// overwritten from the curves rather than integrated from velocity.
		/// </summary>
		public bool DoGrapple(bool grapplePushed, GameTime gameTime, ref Vector2 position, ref Vector2 Force1Vector, ref Vector2 velocity, Level level, SpriteEffects flip)
		{
			float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
			bool isSwinging = false;
			if (grapplePushed)
			{
				// shooting
				if (playerGrappleStruct.mode == GlobalEnums.GrappleMode.idle)
				{
					// A zero FireVector means no direction has been chosen since the last release,
					// so the direction is fixed once per shot: aimVector if set, otherwise a
					// diagonal picked by the sprite flip.
					if (playerGrappleStruct.FireVector.X == 0 && playerGrappleStruct.FireVector.Y == 0)
					{
						if (playerGrappleStruct.aimVector.X == 0 && playerGrappleStruct.aimVector.Y == 0)
						{
							if (flip == SpriteEffects.FlipHorizontally)
							{
								playerGrappleStruct.FireVector = new Vector2(1.0f, -1.0f);
							}
							else
							{
								playerGrappleStruct.FireVector = new Vector2(-1.0f, -1.0f);
							}
						}
						else
						{
							playerGrappleStruct.FireVector = playerGrappleStruct.aimVector;
						}
					}
					// Shooting, animation increment
					if (Collision.getDistance(position, playerGrappleStruct.position) <= playerGrappleStruct.RopeLength)
					{
						// The fire vector is not normalized, so (1,-1) moves about 1.41 times
						// fireSpeed per second. Adding the player's velocity makes the hook travel
						// with the player.
						playerGrappleStruct.position += (playerGrappleStruct.FireVector * elapsed * playerGrappleStruct.fireSpeed + (velocity * elapsed));
					}

					// This may set mode to swinging; the next check is a separate if, so the swing
					// starts in the same frame.
					GrappleCollision(level, position, velocity);

					isSwinging = false;
				}
				if (playerGrappleStruct.mode == GlobalEnums.GrappleMode.swinging)
				{
					playerGrappleStruct.GrappleTimer += gameTime.ElapsedGameTime;
					// Set launching direction to the latest X/Y vectors of the swing.
					// Vectors are primarily just for player graphics and maneuvers
					// Additionally, convert latest vectors to pixel marker vector on the screen
					float maxTime = playerGrappleStruct.swingCurve.XCurve.Keys[playerGrappleStruct.swingCurve.XCurve.Keys.Count - 1].Position;
					// Taking the timer modulo the last key time (about 20 s) makes the swing loop
					// instead of clamping at the curve's end.
					float newVecX = playerGrappleStruct.swingCurve.XCurve.Evaluate((float)playerGrappleStruct.GrappleTimer.TotalSeconds % maxTime);
					float newVecY = playerGrappleStruct.swingCurve.YCurve.Evaluate((float)playerGrappleStruct.GrappleTimer.TotalSeconds % maxTime);
					// Example: a 3 px step over 1/60 s gives 3 × 60 × 20 = 3600 per axis.
					playerGrappleStruct.launchVector = setSwingVelocity(new Vector2(newVecX, newVecY), position, elapsed);
					playerGrappleStruct.LaunchTimer = TimeSpan.FromSeconds(1);

					playerGrappleStruct.launchCurve = setLaunchCurveStruct(playerGrappleStruct.launchVector);
					position.X = newVecX;
					position.Y = newVecY;
					isSwinging = true;
				}
			}
			else
			{
				if (playerGrappleStruct.mode == GlobalEnums.GrappleMode.swinging)
				{
					playerGrappleStruct.mode = GlobalEnums.GrappleMode.idle;
					Force1Vector = playerGrappleStruct.launchVector;
				}
				// snap it back to the player, fire back into idle
				playerGrappleStruct.position = position + new Vector2(0, -25);
				playerGrappleStruct.FireVector = new Vector2(0, 0);
				isSwinging = false;
			}
			return isSwinging;
		}

		public void resetGrapple(Vector2 position)
		{
			playerGrappleStruct.mode = GlobalEnums.GrappleMode.idle;
			playerGrappleStruct.position = position + new Vector2(0, -25);
			playerGrappleStruct.FireVector = new Vector2(0, 0);
		}


		private SwingCurveStruct setGrappleSwingCurve(Vector2 origin, Vector2 playerPosition, Vector2 initVelocity)
		{
			float origDistance = (float)Math.Sqrt(Math.Pow(origin.X - playerPosition.X, 2) + Math.Pow(origin.Y - playerPosition.Y, 2));
			Vector2 vec = playerPosition - origin;
			vec.Normalize();
			vec = new Vector2(vec.X, vec.Y * -1);
			// Y is negated so that upward is positive; straight below the anchor is then -π/2.
			float origRadians = (float)Math.Atan2(vec.Y, vec.X);
			float initAngularVelocity = getInitVelocity(origDistance, origin, playerPosition, initVelocity);

			float timer = 0;
			float acceleration = 0;
			float velocity = initAngularVelocity;
			float currentRadians = origRadians;

			SwingCurveStruct curveStruct = new SwingCurveStruct();
			curveStruct.XCurve = new Curve();
			curveStruct.YCurve = new Curve();

			curveStruct = addCurvePosition(curveStruct, timer, origin, origDistance, currentRadians);
			// Explicit Euler steps of 0.1 s over 20 s, giving about 200 keys per curve.
			for (float i = timer; i < 20f; i += 0.1f)
			{
				// sin(θ + π/2) equals cos(θ), so acceleration is zero at θ = -π/2 (hanging
				// straight down). Example: length 100 gives a factor of 20.
				acceleration = -(GravityAcceleration / origDistance) * (float)Math.Sin(currentRadians + (float)(Math.PI / 2));
				velocity += acceleration * 0.1f;
				currentRadians += velocity * 0.1f;
				curveStruct = addCurvePosition(curveStruct, i + 0.1f, origin, origDistance, currentRadians);
			}
			return curveStruct;
		}

		private float getInitVelocity(float length, Vector2 origin, Vector2 playerPosition, Vector2 initVelocity)
		{
			float magnitude = (float)Math.Sqrt(initVelocity.X * initVelocity.X + initVelocity.Y * initVelocity.Y);
			// Law of cosines: a chord equal to the speed on a circle of radius length. Speed =
			// length gives 0.5, about 1.047 rad, and speeds toward twice the length approach pi.
			// Speeds above twice the length give NaN, which becomes 0.
			float cosine = (length * length + length * length - magnitude * magnitude) / (2 * length * length);
			// The angle returned here is used directly as the starting angular velocity, and its
			// sign comes only from the X component.
			float x = (float)Math.Acos(cosine);
			if (float.IsNaN(x))
				x = 0;
			if (initVelocity.X < 0)
				x *= -1;
			return x;
		}

		private SwingCurveStruct addCurvePosition(SwingCurveStruct curveStruct, float time, Vector2 origin, float length, float radians)
		{
			Vector2 newPos = getCurvePosition(origin, length, radians);
			curveStruct.XCurve.Keys.Add(new CurveKey(time, newPos.X));
			curveStruct.YCurve.Keys.Add(new CurveKey(time, newPos.Y));
			return curveStruct;
		}

		// Get the x/y location on the swing radians circumference
		private Vector2 getCurvePosition(Vector2 origin, float length, float radians)
		{
			// Y is negated again to map the upward-positive angle back to screen coordinates.
			return new Vector2((float)(origin.X + (length * Math.Cos(radians))), origin.Y + (float)(length * Math.Sin(radians)) * -1);
		}

		// Sets the launching vector for post swing velocity, 20 is a modifier to lazy build in speed
		private Vector2 setSwingVelocity(Vector2 position1, Vector2 position2, float timeDiff)
		{
			return (position1 - position2) * (1 / timeDiff) * 20;
		}

		public static SwingCurveStruct setLaunchCurveStruct(Vector2 launchVector)
		{
			SwingCurveStruct temp = new SwingCurveStruct();
			// Only the first four of 13 samples are nonzero. getCurve spaces keys 100/13 ≈ 7.7
			// apart, so X = 800 decays 800, 400, 200, 100 and reaches 0 at about 31.
			float[] vecHolder = new float[13];
			vecHolder[0] = launchVector.X;
			vecHolder[1] = launchVector.X / 2;
			vecHolder[2] = launchVector.X / 4;
			vecHolder[3] = launchVector.X / 8;
			temp.XCurve = Collision.getCurve(vecHolder, true);
			vecHolder = new float[13];
			vecHolder[0] = launchVector.Y;
			vecHolder[1] = launchVector.Y / 2;
			vecHolder[2] = launchVector.Y / 4;
			vecHolder[3] = launchVector.Y / 8;
			temp.YCurve = Collision.getCurve(vecHolder, true);
			return temp;
		}

		private void GrappleCollision(Level level, Vector2 position, Vector2 velocity)
		{
			// Get the grapple line tile collision
			Vector2 vec;
			// The ray starts 35 px above the player, the same point used as the swing's starting
			// position.
			if (Collision.getLineCollision(position + new Vector2(0, -35), playerGrappleStruct.position, level, out vec))
			{
				// Collision has occured
				if (position.Y - 25 > vec.Y && Math.Abs(position.X - vec.X) > 50)
				{
					playerGrappleStruct.position = vec;
					playerGrappleStruct.mode = GlobalEnums.GrappleMode.swinging;
					playerGrappleStruct.swingCurve = setGrappleSwingCurve(
						playerGrappleStruct.position,
						position + new Vector2(0, -35),
						velocity);
					playerGrappleStruct.GrappleTimer = TimeSpan.FromSeconds(0);
				}
			}
		}
	}
}

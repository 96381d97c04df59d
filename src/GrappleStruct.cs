/*
 * Holds one grapple's state as a value: mode, rope, aim, hook position, timers and curves;
 * movePlayer samples launchCurve while LaunchTimer stays positive.
 */
using System;
using Microsoft.Xna.Framework;

namespace Skyfish
{
	struct GrappleStruct
	{
		public GlobalEnums.GrappleMode mode;
		public float RopeLength;
		public float fireSpeed;
		public Vector2 FireVector;
		public Vector2 aimVector;
		public Vector2 position;
		public Vector2 launchVector;
		public TimeSpan GrappleTimer;
		public TimeSpan LaunchTimer;
		public SwingCurveStruct swingCurve;
		public SwingCurveStruct launchCurve;
	}
}

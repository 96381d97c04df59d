/*
 * One curve per axis, so movePlayer samples both at one time.
 */
using Microsoft.Xna.Framework;

namespace Skyfish
{
	struct SwingCurveStruct
	{
		public Curve XCurve;
		public Curve YCurve;
	}
}

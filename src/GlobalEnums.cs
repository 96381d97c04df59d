/*
 * The grapple's two modes: idle, or swinging from a caught hook.
 */
namespace Skyfish
{
	static class GlobalEnums
	{
		public enum GrappleMode
		{
			idle,
			swinging
		}
	}
}

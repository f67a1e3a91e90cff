// Stand-in for Unity Standard Assets' CrossPlatformInputManager: virtual axes that the host sets from its
// on-screen joystick and fire button.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
	public static class CrossPlatformInputManager
	{
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		public static float GetAxis(string name) => _axes.TryGetValue(name, out float v) ? v : 0;
		public static void SetAxis(string name, float value) => _axes[name] = value;
		public static void Reset() => _axes.Clear();
	}
}

// Stand-in for the Unity engine: the reset of the platform stand-ins' static state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>The static state of 2D physics, sign-in, analytics and remote settings.</summary>
	internal static class PhysicsAndPlatformState
	{
		/// <summary>Back to a fresh start: default gravity and no ignored pairs, a signed-out local user with nothing reported, no analytics settings, no remote-settings listeners. Meant for Engine.Reset.</summary>
		internal static void Reset()
		{
			Physics2D.Reset();
			Social.Reset();
			Analytics.Analytics.Reset();
			RemoteSettings.Reset();
		}
	}
}

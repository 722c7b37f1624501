/*
 * Base class for platforms that keep one subsystem object per subsystem type, assigned by
 * subclasses.
 */
using System.Collections.Generic;

namespace TelteVel {
	public abstract class AGamingPlatformSubsystems {
		public Dictionary<GamingPlatformSubsystemType, IGamingPlatformSystem> Subsystems { get; protected set; }
	}
}

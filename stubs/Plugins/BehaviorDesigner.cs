// Stands in for Behavior Designer: the behaviour tree component and external tree asset, holding only their settings.
using UnityEngine;

namespace BehaviorDesigner.Runtime {
	public class BehaviorTree : Behaviour {
		public Tasks.TaskStatus ExecutionStatus { get; set; }
		public bool StartWhenEnabled { get; set; }
	}

	public class ExternalBehaviorTree : Object {
	}
}

namespace BehaviorDesigner.Runtime.Tasks {
	public enum TaskStatus { Inactive, Failure, Success, Running }
}

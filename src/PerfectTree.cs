using UnityEngine;
using BehaviorDesigner.Runtime;
public class PerfectTree : MonoBehaviour
{

	public ExternalBehaviorTree perfectTree;

	public static PerfectTree Me;
	// Use this for initialization
	void Awake()
	{
		// The last instance to run Awake becomes Me and exposes perfectTree to other code.
		Me = this;
	}

	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}
}

/*
 * Unity component holding a story NPC's state in public fields: behavior tree, attached story
 * event, control flags, and last conversation and task numbers.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;

public class StoryNPC : MonoBehaviour {
	public bool dontSave;
	public BehaviorTree tree;
	public Story.Event AttachedEvent;
	public bool IsClickable;
	public bool ContinueAction;
	public bool ForcedBreak;
	public bool AutoActivate;
	public bool wasActivated;
	public bool ForcedFinish;
	public bool IsDuringConversation;
	public bool IsSelected;
	public bool Passive;
	public int LastConversation;
	public bool TriggerReached;
	public int lastDoneTaskID;
}

/*
 * Defines the story event record: its type, scheduled day and time, and condition lists for
 * starting, activating, leaving and failing. It also holds spawned and despawned actors, goals,
 * conversations, rewards and penalties, the status, and the GameObject the event created, which
 * StoryManager sets.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Story {
	public enum EventTypes { Shoplifter, Robbery, CarThief, RadioThief, Tagger, Fire, Preacher, Find }

	public enum EventStatus { }

	public class Event {
		public EventTypes type;
		public int day;
		public int time;
		public string name;
		public List<string> conditionsStart;
		public List<string> conditionsActivate;
		public List<string> conditionsLeave;
		public List<string> conditionsFail;
		public string actor;
		public List<string> spawns;
		public List<string> goals;
		public List<string> despawns;
		public string action;
		public string marker;
		public List<string> conversations;
		public List<int> aux;
		public List<string> rewards;
		public List<string> penalties;
		public List<string> done;
		public int no;
		public EventStatus status;
		public GameObject component;
	}
}

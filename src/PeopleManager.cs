/*
 * Creates a person as a new GameObject named after the definition, always with an Actor. Passing,
 * spectator and driver components are added for each flag that is set, and the flags can combine.
 */
using UnityEngine;

namespace People {
	public class PeopleManager : MonoBehaviour {
		public GameObject GetPerson(ActorDefinition definition) {
			GameObject GO = new GameObject(definition.name);
			GO.AddComponent<Actor>();
			if (definition.passing) {
				GO.AddComponent<PassingNPC>();
			}
			if (definition.spectator) {
				GO.AddComponent<SpectatorNPC>();
			}
			if (definition.driver) {
				GO.AddComponent<DriverNPC>();
			}
			return GO;
		}
	}
}

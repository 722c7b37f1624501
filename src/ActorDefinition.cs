/// <summary>
/// Names a person and holds the flags PeopleManager.GetPerson reads to choose its NPC components.
/// </summary>
public class ActorDefinition {
	public string name;
	public bool passing;
	public bool spectator;
	public bool driver;
}

/*
 * Plain data for one platform achievement: id and texts, step progress for incremental ones, its
 * kind and whether it is unlocked, revealed or hidden.
 */
namespace TelteVel.Interface {
	public enum AchievementType { Standard, Incremental }

	public enum AchievementState { Unlocked, Revealed, Hidden }

	public class Achievement {
		public string Id { get; set; }
		public string Name { get; set; }
		public string Description { get; set; }
		public int CurrentStep { get; set; }
		public int TotalSteps { get; set; }
		public AchievementType Type { get; set; }
		public AchievementState State { get; set; }
	}
}

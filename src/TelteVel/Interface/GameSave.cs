/*
 * Data for one platform game save: the raw bytes plus a description with title, text, cover image
 * address, timestamp and played time.
 */
namespace TelteVel.Interface {
	public class GameSave {
		public GameSaveDescription SaveDescription { get; set; }
		public byte[] Data { get; set; }
	}

	public class GameSaveDescription {
		public string Title { get; set; }
		public string TextDescription { get; set; }
		public string CoverImageUrl { get; set; }
		public long LastModifiedTimestamp { get; set; }
		public long TotalPlayedTime { get; set; }
	}
}

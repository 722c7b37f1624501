public static class Conversations {

	// Percent of the normal conversation speed (see GameSettings.ConversationSpeed).
	public static int conversationSpeedValue = 100;
}

/// <summary>
/// Enumerates the story kinds that ISocialPlatformM.PublishStory accepts.
/// </summary>
public enum OGStoryType {
	CompleteLevel,
	OvertakeFriend,
    OvertakeFriendAtLevel
}

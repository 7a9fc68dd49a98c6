/// <summary>
/// Announcement record holding a priority, its text content and its announcement type.
/// </summary>
public struct AnnouncementData
{
	public int priority;
	public string content;
	public AnnouncementType type;
}

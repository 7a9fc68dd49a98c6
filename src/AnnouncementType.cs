/// <summary>
/// Announcement kinds numbered from 1: action, roll, update and game announcement.
/// </summary>
public enum AnnouncementType
{
    ActionAnnouncement = 1,
    Roll,
    Update,
    GameAnnouncement,
}

/// <summary>
/// Room sizes: none is 0, followed by 1v1, 2v2 and 3v3.
/// </summary>
public enum JalnoBexRoomType
{
	eJalnoBexRoomType_None = 0,   
	eJalnoBexRoomType_1v1 = 1,
	eJalnoBexRoomType_2v2 = 2,
	eJalnoBexRoomType_3v3 = 3	
}

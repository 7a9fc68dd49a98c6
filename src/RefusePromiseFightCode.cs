/// <summary>
/// Refusal codes from 0 to 3: INTIATIVEREFUSE, ISFIGHTING, UNKNOW and OFFLINE.
/// </summary>
public enum RefusePromiseFightCode
{
	INTIATIVEREFUSE = 0,
	ISFIGHTING = 1,
	UNKNOW = 2,
	OFFLINE = 3
}

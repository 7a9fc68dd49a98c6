/// <summary>
/// Gender values numbered from zero: unknown, male and female.
/// </summary>
public enum Gender
{
	UNKNOW,
	MALE,
	FEMALE
}

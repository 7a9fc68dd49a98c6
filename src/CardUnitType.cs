/// <summary>
/// Unit domains numbered from 1: Air, Land, Hyb and Tower.
/// </summary>
public enum CardUnitType{
	Air = 1,
	Land,
	Hyb,
	Tower
}

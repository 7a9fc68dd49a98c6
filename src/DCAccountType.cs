/// <summary>
/// Account type codes from 0 to 15: anonymous, registered, several named account kinds, and then
/// ten generic types.
/// </summary>
public enum DCAccountType
{
    DC_Anonymous = 0,
    DC_Registered = 1,
    DC_SianWeibo = 2,
    DC_QQ = 3,
    DC_TencentWeibo = 4,
    DC_ND91 = 5,
    DC_Type1 = 6,
    DC_Type2 = 7,
    DC_Type3 = 8,
    DC_Type4 = 9,
    DC_Type5 = 10,
    DC_Type6 = 11,
    DC_Type7 = 12,
    DC_Type8 = 13,
    DC_Type9 = 14,
    DC_Type10 = 15,
}

/// <summary>
/// Supply sizes from Small 1 to Super 4, bracketed by Begin 0 and End 5.
/// </summary>
public enum SupplyType
{
	Unknown = -1,
	Begin = 0, 
	Small, 
	Medium, 
	Large, 
	Super,
    End
};

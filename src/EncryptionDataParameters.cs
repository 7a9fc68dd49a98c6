/// <summary>
/// Byte keys for encryption parameters: mode is 0, and the two secrets are 1 and 2.
/// </summary>
public static class EncryptionDataParameters
{
	public const byte Mode = 0;
	public const byte Secret1 = 1;
	public const byte Secret2 = 2;
}

namespace BrareRa
{
    /// <summary>
    /// How Utils.Encrypt encodes a text: PLAIN is Base64, ENCRYPT is AES.
    /// </summary>
    public enum DataMode
    {
        PLAIN = 1,
        ENCRYPT = 2,
    }

    /// <summary>
    /// The dataMode of a request body: MD5 requests go as PLAIN, RAS (account and payment)
    /// requests as ENCRYPT; the values are those of DataMode.
    /// </summary>
    public enum DataMode_Type
    {
        MD5 = DataMode.PLAIN,
        RAS = DataMode.ENCRYPT,
    }

    public enum ServerAddressType
    {
        localhost,
        formal,
    }
}

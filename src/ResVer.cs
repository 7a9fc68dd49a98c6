using System.Xml.Serialization;

[XmlRoot("data")]
public class AppData
{
    /// <summary>
    /// 应用程序基本信息
    /// Basic information of the application
    /// </summary>
    [XmlElement("info")]
    public AppDataInfo info;
}

public class AppDataInfo
{
    /// <summary>
    /// 应用程序ID
    /// Application ID
    /// </summary>
    [XmlAttribute("appId")]
    public int appId;

    /// <summary>
    /// 应用程序名字
    /// Application name
    /// </summary>
    [XmlAttribute("appName")]
    public string appName;

    /// <summary>
    /// 应用程序版本号
    /// Application version
    /// </summary>
    [XmlAttribute("versionName")]
    public string versionName;

    /// <summary>
    /// 是否使用逻辑
    /// Use the logic
    /// </summary>
    [XmlAttribute("isLogic")]
    public bool isLogic;
}

/// <summary>
/// Shares the root name "data" with AppData, so the serializer type chosen decides how a file is
/// read.
/// </summary>
[XmlRoot("data")]
public class BundleInfoData
{
    /// <summary>
    /// Each item is a direct repeated &lt;item&gt; child of the root, with no wrapping list
    /// element.
    /// </summary>
    [XmlElement("item")]
    public BundleInfoItem[] itemList;
}

public class BundleInfoItem
{
    [XmlAttribute("index")]
    public int index;

    [XmlAttribute("name")]
    public string name;

    /// <summary>
    /// Unsigned, so a negative version or crc in the XML fails deserialization.
    /// </summary>
    [XmlAttribute("version")]
    public uint version;

    [XmlAttribute("crc")]
    public uint crc;
}

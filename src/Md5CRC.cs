/*
 * Computes MD5 digests as lowercase hex, either of a byte array or of a whole file read into
 * memory, with the file overload delegating to the byte overload.
 */
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;

#region MD5CRC
public class Md5CRC
{
  /// <summary>
  /// Each of the 16 digest bytes becomes two lowercase hex digits, giving 32 characters.
  /// </summary>
  public static string Md5HashCode(byte[] data)
  {
    MD5 md5 = new MD5CryptoServiceProvider();
    byte[] md5Data = md5.ComputeHash(data);
    StringBuilder sb = new StringBuilder();
    for (int i = 0; i < md5Data.Length; i++)
    {
      sb.Append(md5Data[i].ToString("x2"));
    }

    return sb.ToString();
  }


  public static string Md5HashCode(string filepath)
  {
    Debug.Log("file path  = " + filepath);
    // A missing file, or a FileNotFoundException while opening, yields an empty string; other IO
    // exceptions propagate.
    if (!File.Exists(filepath))
    {
      Debug.Log("文件不存在 ：" + filepath);
      return string.Empty;
    }
    try
    {
      FileStream file = new FileStream(filepath, FileMode.Open, FileAccess.Read);
      int l = (int)file.Length;
      byte[] datas = new byte[l];
      file.Read(datas, 0, l);
      file.Close();
      return Md5HashCode(datas);
    }
    catch (FileNotFoundException ex)
    {
      Debug.Log("Md5 FileNotFoundException: " + ex.Message);
      return string.Empty;
    }
  }
}

#endregion

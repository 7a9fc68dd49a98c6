/*
 * Extracts a zip archive into a directory with SharpZipLib, creating folders and copying each file
 * entry in 2 KB chunks. It returns the name of the last file at the archive root, or a single
 * space if there is none. Any exception is caught and returned as "1; " followed by its message.
 */
using ICSharpCode.SharpZipLib.Zip;
using UnityEngine;
using System.IO;
public class ZipHelper : MonoBehaviour
{

  public static string unZipFile(string TargetFile, string fileDir)
  {
    string rootFile = " ";
    try
    {
      ZipInputStream s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));
      ZipEntry theEntry;
      string path = fileDir;
      string rootDir = " ";
      // The trailing separator makes the prefix check exact: with fileDir /data/out, entries ../x
      // and ../out2/x resolve to /data/x and /data/out2/x, and both are rejected because neither
      // starts with /data/out/.
      string baseDir = Path.GetFullPath(fileDir + "/");
      if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
      {
        baseDir += Path.DirectorySeparatorChar;
      }
      while ((theEntry = s.GetNextEntry()) != null)
      {
        string entryPath = Path.GetFullPath(fileDir + "/" + theEntry.Name);
        if (!entryPath.StartsWith(baseDir, System.StringComparison.Ordinal))
        {
          throw new IOException("Zip entry is outside the target directory: " + theEntry.Name);
        }

        // On systems using '/', rootDir keeps only the first folder plus a slash, e.g. a/b becomes
        // a/, so only a one-level folder equals dir, and then path stays fileDir/dir.
        rootDir = Path.GetDirectoryName(theEntry.Name);
        if (rootDir.IndexOf("/") >= 0)
        {
          rootDir = rootDir.Substring(0, rootDir.IndexOf("/") + 1);
        }
        string dir = Path.GetDirectoryName(theEntry.Name);
        string fileName = Path.GetFileName(theEntry.Name);
        // GetDirectoryName returns "" for root entries, so this branch runs only for entries
        // inside a folder.
        if (dir != "")
        {
          path = fileDir + "/" + dir;
          if (!Directory.Exists(fileDir + "/" + dir))
          {
            Directory.CreateDirectory(path);
          }

        }
        else if (dir == "" && fileName != "")
        {
          path = fileDir;
          rootFile = fileName;
        }
        else if (dir != " " && fileName != "" && dir.IndexOf("/") > 0)
        {
          path = fileDir + "/" + dir;
        }

        if (dir == rootDir)
        {
          path = fileDir + "/" + rootDir;
        }
        //以下为解压缩zip文件的基本步骤
        //基本思路就是遍历压缩文件里的所有文件，创建一个相同的文件。
        if (fileName != string.Empty)
        {

          FileStream streamWriter = File.Create(path + "/" + fileName);
          int size = 2048;
          byte[] data = new byte[2048];
          while (true)
          {
            // A Read of 0 bytes marks the end of the current entry's data.
            size = s.Read(data, 0, data.Length);
            if (size > 0)
            {
              streamWriter.Write(data, 0, size);
            }
            else
            {
              break;
            }
          }
          streamWriter.Close();
        }
      }
      s.Close();
      return rootFile;
    }

    catch (System.Exception ex)
    {
      return "1; " + ex.Message;
    }
  }

}

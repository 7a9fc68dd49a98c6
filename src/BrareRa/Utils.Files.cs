using System.IO;
using UnityEngine;
using SharpCompress.Compressors.LZMA;
using SharpCompress.Crypto;

namespace BrareRa
{
    /// <summary>
    /// File helpers for BundleManager: folders, the LZMA-packed downloads, CRC checks and the copy
    /// out of StreamingAssets.
    /// </summary>
    public partial class Utils
    {
        #region 文件

        /// <summary>
        /// Makes the folder a file is about to be written to.
        /// </summary>
        public static void CheckFileDirectory(string path)
        {
            string dir = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
        }

        /// <summary>
        /// Unpacks an LZMA SDK ".lzma" file: 5 bytes of coder properties, the unpacked length as
        /// 8 little-endian bytes (-1 when unknown, the stream then ends with an end marker), then
        /// the stream. A broken file is logged and leaves no output behind.
        /// </summary>
        public static void DecompressFileLZMA(string inFile, string outFile)
        {
            try
            {
                using (FileStream input = File.OpenRead(inFile))
                using (FileStream output = File.Create(outFile))
                {
                    byte[] properties = new byte[5];
                    byte[] size = new byte[8];
                    if (input.Read(properties, 0, 5) != 5 || input.Read(size, 0, 8) != 8)
                    {
                        throw new InvalidDataException("not an LZMA file");
                    }
                    long outSize = System.BitConverter.ToInt64(size, 0);

                    using (LzmaStream lzma = new LzmaStream(properties, input, input.Length - input.Position, outSize))
                    {
                        lzma.CopyTo(output);
                    }
                    if (outSize >= 0 && output.Length != outSize)
                    {
                        throw new InvalidDataException("LZMA data ends early");
                    }
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError("Decompress " + inFile + " failed: " + ex.Message);
                if (File.Exists(outFile))
                {
                    File.Delete(outFile);
                }
            }
        }

        /// <summary>
        /// CRC-32 of a file's bytes, compared with the crc of the bundle list.
        /// </summary>
        public static uint CalcCRC(string path)
        {
            using (FileStream input = File.OpenRead(path))
            using (Crc32Stream crc = new Crc32Stream(Stream.Null))
            {
                input.CopyTo(crc);
                return crc.Crc;
            }
        }

        /// <summary>
        /// The file name at the end of a path ('/' or '\'), with or without its extension.
        /// </summary>
        public static string GetNameByPath(string path, bool withExt)
        {
            string name = path.Substring(path.LastIndexOfAny(new char[] { '/', '\\' }) + 1);
            if (!withExt && name.LastIndexOf('.') > 0)
            {
                name = name.Substring(0, name.LastIndexOf('.'));
            }
            return name;
        }

        /// <summary>
        /// Copies a file from StreamingAssets to the same name under persistentDataPath.
        /// </summary>
        public static void CopyAsset(string name)
        {
            string inPath = Application.streamingAssetsPath + "/" + name;
            string outPath = Application.persistentDataPath + "/" + name;

            CheckFileDirectory(outPath);

            if (File.Exists(inPath))
            {
                File.Copy(inPath, outPath, true);
            }
            else
            {
                Debug.LogWarning("Copy " + name + " failed: no " + inPath);
            }
        }

        #endregion
    }
}

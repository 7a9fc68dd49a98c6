/*
 * Builds request URLs by putting a server base address in front of a path. The local address is
 * used when GameUtility.LocalVesrionEnable() returns true; otherwise the stored HTTP_ADDRESS is
 * used. Encrypt and Decrypt are a matched pair selected by mode: PLAIN is Base64 over UTF-8,
 * ENCRYPT goes through AesEncryptor, and any other mode yields an empty string.
 */
using System;
using UnityEngine;

namespace BrareRa
{
    public partial class Utils
    {
        private const ServerAddressType m_serverAddressType = ServerAddressType.formal;
        public static string PHOTON_ADRESS;
        public static string HTTP_ADDRESS;

        public Utils ()
        {

        }

        private static string GetServerAddressString(ServerAddressType type)
        {
            // Only the localhost case also writes PHOTON_ADRESS. The formal case returns
            // HTTP_ADDRESS as stored; if it was never assigned, concatenating null adds nothing,
            // so GenFullUrl returns just the tail.
            switch (type) {
            case ServerAddressType.localhost:
                PHOTON_ADRESS = GameUtility.VersionCode.localPhotonAdress;
                
                return GameUtility.VersionCode.localHttpAdress;
            case ServerAddressType.formal:
                    return HTTP_ADDRESS;
            default:
                return "error";
            }
        }

        #region URL

        public static string GenFullUrl(string tail)
        {
             if (GameUtility.LocalVesrionEnable())
                return GetServerAddressString(ServerAddressType.localhost) + tail;
           
            return GetServerAddressString(ServerAddressType.formal) + tail;
        }


        #endregion

        #region 加解密
        public static string Encrypt(string plainText, int dataMode = (int)DataMode.PLAIN)
        {
            if (dataMode == (int)DataMode.PLAIN)
            {
                // For example, "hi" gives the UTF-8 bytes 0x68 0x69, which encode to "aGk=".
                return System.Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(plainText));
            }
            else if (dataMode == (int)DataMode.ENCRYPT)
            {
                return AesEncryptor.Encrypt(plainText);
            }
            return string.Empty;
        }

        public static string Decrypt(string encryptedText, int dataMode)
        {

            if (dataMode == (int)DataMode.PLAIN)
            {
                // FromBase64String throws a FormatException on text that is not valid Base64, so
                // PLAIN input should be the output of Encrypt in the same mode.
                byte[] data = System.Convert.FromBase64String(encryptedText);
                return System.Text.Encoding.UTF8.GetString(data);
            }
            else if (dataMode == (int)DataMode.ENCRYPT)
            {
                return AesEncryptor.Decrypt(encryptedText);
            }
            return string.Empty;
        }

        #endregion
    }
}

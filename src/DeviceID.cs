/*
 * Returns Unity's SystemInfo.deviceUniqueIdentifier for this device, writing it to the log before
 * returning it.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class DeviceID
{
  [DllImport("__Internal")]
  private static extern string GetVerdorid();
  public static string Get()
  {
    string deviceUUID = string.Empty;
    deviceUUID = SystemInfo.deviceUniqueIdentifier;
    Debug.Log("UUID = " + deviceUUID.ToString());
    return deviceUUID;
  }
}

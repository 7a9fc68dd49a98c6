#if UNITY_EDITOR
#else
using UnityEngine;
using System.Collections.Generic;

public class DCTracking
{
	private const string JAVA_CLASS = "com.dataeye.tracking.DCTracking";
	#if UNITY_ANDROID && !UNITY_EDITOR	
	private static AndroidJavaObject task = new AndroidJavaClass(JAVA_CLASS);
    #endif
	public static void setEffectPoint(string pointId, Dictionary<string, string> dictionary)
	{
		
		if (pointId == null)
		{
			return;
            
		}
		
		#if UNITY_ANDROID && !UNITY_EDITOR
		using (AndroidJavaObject eventParams = DCEvent.dicToMap(dictionary))
		{
			task.CallStatic("setEffectPoint", new object[] {
				pointId,
				eventParams
			});
		}
		#endif
	}
}
#endif

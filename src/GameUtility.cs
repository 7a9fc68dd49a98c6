using BrareRa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameUtility : MonoBehaviour
{
	private bool isBackGroundRun;

	private static GameUtility ist;

	private static VersionCode versionCode = Resources.Load<VersionCode> ("Config/VersionCode");
	private static MatchTip matchTip = Resources.Load<MatchTip>("Config/MatchTip");
    public static Material grayMaterial;
    public static GameUtility GetInstance()
	{
		return ist;
	}

	private void Awake()
	{
		ist = this;
	}

	private void OnGUI()
	{
		if (LocalVesrionEnable ()) {
			GUILayout.Label ("内网版本");
		}
	}

	private void OnDestroy()
	{
		ist = null;

		KFSocketIOManager.getInstance ().Close ();
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		if (focusStatus)
		{
			if (isBackGroundRun)
			{
			}
            DataAnalysisHelper.ApplicationWillEnterForeground();
		}
		else
		{
            DataAnalysisHelper.ApplicationDidEnterBackground();
		}
	}
	#region Delay Time Function
	private IEnumerator DelayTimeCoroutine(float time, Action callback)
	{
		yield return new WaitForSeconds(time);
		callback();
	}

	private IEnumerator DelayTimeCoroutine<T>(float time, Action<T> callback, T arg1)
	{
		yield return new WaitForSeconds(time);
		callback(arg1);
	}

	public void DelayTime(float time, Action callback)
	{
		StartCoroutine(DelayTimeCoroutine(time, callback));
	}

	public void DelayTime<T>(float time, Action<T> callback, T arg1)
	{
		StartCoroutine(DelayTimeCoroutine(time, callback, arg1));
	}
	#endregion

	public static  Transform FindDeepChild(GameObject _target,string _childName)
	{
		Transform _return = null;

		_return = _target.transform.Find(_childName);

		if (_return == null)
		{
			foreach (Transform var in _target.transform) 
			{
				_return = FindDeepChild(var.gameObject, _childName);
				if (_return != null)
					return _return;
			}
		}
	
		return _return;
		
	}
	
	
	public static T FindDeepChild<T>(GameObject _target,string _childName) where T : Component 
	{
		Transform trans = GameUtility.FindDeepChild (_target, _childName);

		if (trans != null) 
		{
			return trans.GetComponent<T>();
		}
		return null;
	}

	public static void DeleteAll(Transform tf)
	{
		List<GameObject> gos = new List<GameObject> ();
		for(int i = 0; i < tf.childCount; i++)
		{
			gos.Add (tf.GetChild (i).gameObject);
		}
		foreach (GameObject go in gos) 
		{
			Destroy (go);
		}

	}

	public static Vector2 GetRectTransformSize(Transform tf)
	{
		RectTransform rectTF = tf.GetComponent<RectTransform> ();
		Vector2 result = new Vector2 ();
		result.x = rectTF.rect.xMax - rectTF.rect.xMin;
		result.y = rectTF.rect.yMax - rectTF.rect.yMin;
		return result;
	}
	// 是否使用内网版
	public static bool LocalVesrionEnable()
	{
		return versionCode.localVersionEnable;
	}

	public static VersionCode VersionCode{

		get
		{ 
			return versionCode;
		}
	}


    public static string GetRandomMatchTip()
    {
        MatchTip matchTip = Resources.Load<MatchTip>("Config/MatchTip");
        return matchTip.Tips[UnityEngine.Random.Range(0, matchTip.Tips.Length)];
    }


	public static string getSocketAdress(){
		if (versionCode.localVersionEnable) {
			return versionCode.localSocketAdress;
		}
		return Utils.HTTP_ADDRESS + "/socket.io/";
	}

	public static MatchTip MatchTip
	{
		get
		{
			return matchTip;
		}
	}

	public static string GetVersionCode(){
		return versionCode.versionCode;
	}

    public static string GetPlatformChannelID()
    {
        string platformChannelId = string.Empty;
#if UNITY_ANDROID
        Debug.Log("获取当前安卓平台");
        AndroidJavaClass jo = new AndroidJavaClass("com.dallero.game.kf.UnityPlayerActivity");   //Unity 5 之后使用这个
        AndroidJavaObject jot = jo.GetStatic<AndroidJavaObject>("currentActivity");
        platformChannelId = jot.Call<string>("GetPlatformChannelID");
        Debug.Log("获取渠道ID = " + platformChannelId);
#endif
        return platformChannelId;
    }

    public static string GetGameId()
    {
        return VersionCode.GameId + string.Empty;
    }
		/// <summary>
		/// 为游戏中的元素调灰色
		/// </summary>
		public static void SetColorGray(GameObject go)
        {
            if (grayMaterial == null)
            {
                grayMaterial =  UIResourceManager.GetInstance().GetUIGrayMaterail();
            }
            UnityEngine.UI.Image[] con_imgs = go.transform.GetComponents<UnityEngine.UI.Image>();
            foreach (UnityEngine.UI.Image con_img in con_imgs)
            {
                con_img.material = grayMaterial;
            }
            UnityEngine.UI.Image[] child_imgs = go.transform.GetComponentsInChildren<UnityEngine.UI.Image>();
            foreach (UnityEngine.UI.Image child_img in child_imgs)
            {
                child_img.material = grayMaterial;
            }
        }
		/// <summary>
		/// 为游戏中的元素取消灰色
		/// </summary>


		public static void SetColorNormal(GameObject go)
        {
            UnityEngine.UI.Image[] con_imgs = go.transform.GetComponents<UnityEngine.UI.Image>();
            foreach (UnityEngine.UI.Image con_img in con_imgs)
            {
                con_img.material = null;
            }
            UnityEngine.UI.Image[] child_imgs = go.transform.GetComponentsInChildren<UnityEngine.UI.Image>();
            foreach (UnityEngine.UI.Image child_img in child_imgs)
            {
                child_img.material = null;
            }
        }




		//获取时间戳
	public static int GetLocalUnixTime()
	{
		int unixTime = 0;

		DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
		unixTime=(int)(DateTime.Now - startTime).TotalSeconds;

		return unixTime;
	}

		/// <summary>
		/// 创建从最小值到最大值中随机count个不重复的值得list
		/// </summary>
		public static List<int> CreateRandomIntList(int min, int max, int count)
		{
			List<int> list = new List<int>();
		    while (list.Count != count && list.Count < max - min)
		    {
            int i = UnityEngine.Random.Range(min, max);
		        if (!list.Contains(i))
		        {
		            list.Add(i);
		        }
		       
		    }

			list.Sort((i1, i2) => i1.CompareTo(i2));
			
			return list;
		}

  
}

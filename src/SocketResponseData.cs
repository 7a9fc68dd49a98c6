/*
 * Unpacks a Hashtable response into code, msg and data, leaving missing keys at defaults; code
 * must be a boxed int, and data stays null unless the value is a Hashtable.
 */
using UnityEngine;
using System.Collections;


public class SocketResponseData 
{
	public SocketStatusCode code{get;internal set;}

	public string msg{get;internal set;}

	public Hashtable data{get;internal set;}

	string m_dataStr;

	public SocketResponseData (Hashtable result)
	{
		if(result.ContainsKey("code")){
            code=(SocketStatusCode)((int)result["code"]);
		}
		if(result.ContainsKey("msg")){
			msg=(string)result["msg"];
		}
		if(result.ContainsKey("data")){
			m_dataStr = result ["data"] as string;
			data = result ["data"] as Hashtable;
		}
	}
}

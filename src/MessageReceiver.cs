/*
 * Unity component that passes SMS get and post response strings unchanged to the static handlers
 * in SMS.
 */
using UnityEngine;


public class MessageReceiver : MonoBehaviour
{
  void Awake()
  {

  }

  public void OnSMSCodeGetResponse(string response)
  {
    SMS.OnSMSCodeGetResponse(response);
  }

  public void OnSMSCodePostResponse(string response)
  {
    SMS.OnSMSCodePostResponse(response);
  }

}

/*
 * A reconnect window with no behaviour of its own beyond UIBaseWindow.
 */
using UnityEngine;
using UnityEngine.UI;


public class ReConnect : UIBaseWindow
{
    // Use thiss for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}

/*
 * Fills a quick-chat panel with six preset expression strings for the player's selected card race
 * and sends the clicked one over the network. OnEnable reads all eighteen strings from Manager and
 * picks the list matching the race. It then binds each child named dialog1, dialog2 and so on to
 * its string and to sendExpression. Update hides the panel once duration seconds have passed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameDialogBroder : MonoBehaviour {

    public float currentTime;
    public float duration = 3.0f; 

    public List<string> fearExpressions = new List<string>();
    public List<string> natureExpressions = new List<string>();
    public List<string> scienceExpressions = new List<string>();
    /// <summary>
    /// Assigned by reference to one of the three lists above, so it shares their contents rather
    /// than holding a copy.
    /// </summary>
    public List<string> currentRaceExpressions = new List<string>();

    List<GameObject> dialogs = new List<GameObject>();
    List<EventTriggerListener> dialogListeners = new List<EventTriggerListener>();

    GameObject dialog6; 

    void OnEnable()
    {
        fearExpressions.Add(Manager.getInstance().FearDialog1);
        fearExpressions.Add(Manager.getInstance().FearDialog2);
        fearExpressions.Add(Manager.getInstance().FearDialog3);
        fearExpressions.Add(Manager.getInstance().FearDialog4);
        fearExpressions.Add(Manager.getInstance().FearDialog5);
        fearExpressions.Add(Manager.getInstance().FearDialog6);
        natureExpressions.Add(Manager.getInstance().NatureDialog1);
        natureExpressions.Add(Manager.getInstance().NatureDialog2);
        natureExpressions.Add(Manager.getInstance().NatureDialog3);
        natureExpressions.Add(Manager.getInstance().NatureDialog4);
        natureExpressions.Add(Manager.getInstance().NatureDialog5);
        natureExpressions.Add(Manager.getInstance().NatureDialog6);
        scienceExpressions.Add(Manager.getInstance().ScienceDialog1);
        scienceExpressions.Add(Manager.getInstance().ScienceDialog2);
        scienceExpressions.Add(Manager.getInstance().ScienceDialog3);
        scienceExpressions.Add(Manager.getInstance().ScienceDialog4);
        scienceExpressions.Add(Manager.getInstance().ScienceDialog5);
        scienceExpressions.Add(Manager.getInstance().ScienceDialog6);

        // The race must be one of the three cases; otherwise the empty initial list stays and the
        // text lookup below has nothing to index.
        switch(GamePlayData.GetInstance().GetSelectCardRaceType()) {
            case CardRaceType.Fear:currentRaceExpressions = fearExpressions;break;
            case CardRaceType.Nature: currentRaceExpressions = natureExpressions; break;
            case CardRaceType.Science: currentRaceExpressions = scienceExpressions; break;
        }

        // Child i is found by name as dialog(i+1). It shows currentRaceExpressions[i], so the
        // panel must not have more children than the list has strings. For example, child 0 is
        // dialog1 and shows the first string.
        for (int i= 0; i < transform.childCount; i++)
        {
            dialogs.Add(transform.FindChild("dialog"+(i+1)).gameObject);
            dialogs[i].transform.FindChild("Text").gameObject.GetComponent<Text>().text = currentRaceExpressions[i];
            dialogListeners.Add(EventTriggerListener.Get(dialogs[i]));
            // pos carries the child index into the click callback, so sendExpression picks the
            // same string that child displays.
            dialogListeners[i].pos = i;
            dialogListeners[i].onClick = sendExpression;
        }
    }

    public void sendExpression(GameObject go,int pos)
    {
        
        // Sends the expression text itself, not its index, together with the local player's team
        // cast to int.
        JalnoBexManager.defaultManager.sendExpression(currentRaceExpressions[pos],(int)Manager.getInstance().playerManager.getSelfPlayer().teamType);
    }


    // Update is called once per frame
    void Update () {
        // currentTime is reset only when the timer fires, so time spent while disabled is not
        // counted.
        currentTime += Time.deltaTime;

        if (currentTime >= duration)
        {
            gameObject.SetActive(false);
            currentTime = 0;
        }
    }
}

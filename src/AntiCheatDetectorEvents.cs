/*
 * Reacts to cheat-detection callbacks. Each of the three specific handlers records which kind of
 * cheat was seen, then passes to one shared handler. On the first detection only, that handler
 * reports over HTTP, flags the match as surrendered and cheated, sets the game winner from the
 * local player's team, and pushes the cheater-detected screen.
 */
using UnityEngine;

public class AntiCheatDetectorEvents : MonoBehaviour
{
	private int cheaterDetected = 0;
	private Manager manager;
	
	private bool m_injectionCheaterDetected;
	private bool m_obscuredCheaterDetected;
	private bool m_speedCheaterDetected;
	
	void Start () {
		
	}
	
	public void OnCheaterDetected()
	{
		cheaterDetected++;
		// The counter keeps rising on later calls, so only the call that brings it to 1 acts, and
		// any further detection of any kind does nothing.
		if(cheaterDetected == 1)
		{
			BrareRa.HttpHelper.sendCheaterDetected();
			Manager.getInstance().isSurrender = true;
			Manager.getInstance().isCheat = true;
            if(Manager.getInstance().playerManager.getSelfPlayer().teamType == TeamType.Player1)
            {
                Manager.getInstance().setGameWinner(TeamType.Player1);
            }
            else
            {
                Manager.getInstance().setGameWinner(TeamType.Player2);
            }
			UIGameController.GetInstance().Push(UIType.ChearerDetected);
		}
	}
	
	public void OnCheaterDetected_Injection()
	{
		m_injectionCheaterDetected = true;
		OnCheaterDetected();
	}
	
	public void OnCheaterDetected_Obscured()
	{
		m_obscuredCheaterDetected = true;		
		OnCheaterDetected();
	}
	
	public void OnCheaterDetected_Speed()
	{
		m_speedCheaterDetected = true;       
		OnCheaterDetected();
	}
}

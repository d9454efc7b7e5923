/*
 * When a Player-tagged collider enters, sets the global-map spawn point from the current bank's
 * exits, records the exit status and leave code 5, invokes OnExit and loads the global map.
 */
using UnityEngine;

public class ExitRoomTrigger : MonoBehaviour 
{
	public System.Action OnExit;


	public BankEnterType exitType;
	
	void OnTriggerEnter2D(Collider2D other)
	{
		LoadGlobalMap(other.gameObject);
		
	}
	void OnTriggerExit2D(Collider2D other)
	{
	}
	void OnTriggerStay2D(Collider2D other)
	{
	}
	void LoadGlobalMap(GameObject pl)
	{
		if(pl.tag=="Player")
		{
			Debug.Log("ExitRoomTrigger ");
			// Bottom and right exits use exit2, while top and left exits use exit1; any other
			// value keeps the previous spawn position.
			switch(exitType)
			{
				case BankEnterType.BOTTOM_ENTER:
					Singleton<GameSettings>.Instance.GlobalMapSpawnPosition = Singleton<GameSettings>.Instance.curBankInfo.exit2;
					break;
				case BankEnterType.TOP_ENTER:
					Singleton<GameSettings>.Instance.GlobalMapSpawnPosition = Singleton<GameSettings>.Instance.curBankInfo.exit1;
				break;
				case BankEnterType.LEFT_ENTER:
					Singleton<GameSettings>.Instance.GlobalMapSpawnPosition = Singleton<GameSettings>.Instance.curBankInfo.exit1;
					break;
				case BankEnterType.RIGHT_ENTER:
					Singleton<GameSettings>.Instance.GlobalMapSpawnPosition = Singleton<GameSettings>.Instance.curBankInfo.exit2;
					break;
			}
			
			Singleton<GameSettings>.Instance.SetGameStatus(RenleTra.GameStatus.EXIT_FROM_BANK);
			// Tells the global map to spawn the hero at the position just chosen.
			Singleton<GameSettings>.Instance.useGlobalMapSpawnPos = true;
			Singleton<GameSettings>.Instance.OnLeaveScene(5);
			if(OnExit != null)
			{
				OnExit();
			}
			StartCoroutine(
				RenleTra.GameManager.instance.LoadLevel(Singleton<GameSettings>.Instance.GlobalParams.globalMapName));
		}
	}
	
}

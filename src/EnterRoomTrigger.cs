/*
 * When a Player-tagged collider enters, stores this trigger's entry side in GameSettings and asks
 * the bank two levels up the hierarchy to load its room at exitPoint.
 */
using UnityEngine;

public class EnterRoomTrigger : MonoBehaviour 
{
	GlobalMapBank _bank;
	public Transform exitPoint;

	public BankEnterType bankEnter = BankEnterType.BOTTOM_ENTER;
	
	void Start () 
	{
		// The bank must sit on the grandparent; if it is missing, entering does nothing.
		_bank = transform.parent.parent.GetComponent<GlobalMapBank>();
		if(_bank == null)
		{
			Debug.Log("EnterRoomTrigger:GlobalMapBank is not found");
		}
	
	}
	void OnTriggerEnter2D(Collider2D other)
	{
		enter(other.gameObject);

	}
	void OnTriggerExit2D(Collider2D other)
	{
	}
	void OnTriggerStay2D(Collider2D other)
	{
	}
	void enter(GameObject pl)
	{
		if(pl.tag=="Player")
		{
			if(_bank != null)
			{
				Singleton<GameSettings>.Instance.bankEnter = bankEnter;
				_bank.LoadRoom(exitPoint.position);
			}
		}
	}

}

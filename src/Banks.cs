/*
 * Shows an arrow and a distance label that point toward one active bank, chosen from this object's
 * active children, and replaces that bank when a random lifetime runs out. Start waits, collects
 * the banks and then lets LateUpdate run. LateUpdate counts the lifetime down and calls
 * SetNextActiveBank, which gets candidates from SearchIndex4, tests them with CheckIndex and flags
 * the winner through ActivateBank. The chosen index is stored in
 * GameSettings.LastGeneratedBankIndex, which CheckIndex and ActiveBankName also read, and the
 * progress counters bankCount and finishedBankCount steer which banks can be picked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class Banks : MonoBehaviour 
{
	public GameObject Arrow;
	public GameObject Player;  // теперь не используется - смотрим RenleTra.GameManager.instance.hero
	public float ArrowToPlayerDistance = 1.0f;
	public float minArrowDistToBank = 5.0f;
	public float minDist = 100.0f;
	public float maxDist = 1000.0f;
	public float textDist = 2.0f;
	
	/// <summary>
	/// Bounds of the random lifetime each picked bank gets; LateUpdate counts it down in
	/// _activeBankTime.
	/// </summary>
	public float MaxActiveTime;
	public float MinActiveTime;
	private float _activeBankTime;
	/// <summary>
	/// Counts every SearchIndex call for the life of this component, so after 1000 calls in total
	/// SearchIndex returns 0 at once.
	/// </summary>
	private int searchCounts;
	/// <summary>
	/// LateUpdate does nothing until Start has finished building _banksLocations.
	/// </summary>
	private bool _canUpdate = false;
	
	private Transform _activeBankLocation;
	
	/// <summary>
	/// Read by SearchIndex4 to redraw recent picks once three banks are finished.
	/// </summary>
	List<int> last_bankLocations = new List<int>();

	private Text toBankDistText;

	/// <summary>
	/// Number of nearest banks SearchIndex4 picks from before three banks are finished;
	/// SetNextActiveBank raises it to 3 after its first rejected candidate.
	/// </summary>
	private int _maxNearest = 2;
	
	private List<GlobalMapBank> _banksLocations = new List<GlobalMapBank>();	

	public float ActiveBankTime
	{
		get
		{
			return _activeBankTime;
		}
	}

	public string ActiveBankName
	{
		get
		{
			int index = Singleton<GameSettings>.Instance.LastGeneratedBankIndex;
			return _banksLocations[index].name;
		}
	}
	
	public float BankDist(int i)
	{
		GlobalMapBank g = _banksLocations[i];

		// The Vector2 conversion drops z, so distances are measured in the XY plane only.
		float dist = Mathf.Abs(Vector2.Distance(g.transform.position, RenleTra.GameManager.instance.hero.transform.position));
		return dist;
	}
	
	private bool NearBank()
	{
		int curStageId = Singleton<GameSettings>.Instance.currentStageId;
		RenleTra.StagesData.Stage currStage = Singleton<GameSettings>.Instance.GlobalParams.stagesData.stages[curStageId];
		return currStage.nearBank;
	}
	


	/// <summary>
	/// Runs as a coroutine: LateUpdate stays idle during the two-second wait, then the HUD label is
	/// fetched and the bank list built.
	/// </summary>
	IEnumerator Start () 
	{
		// ждем полный старт
		_canUpdate = false;
		yield return new WaitForSeconds(2.0f);
		
		// получаем компонент пары текст + картинка
		Transform tr = RenleTra.GameManager.instance.hud.FindPanel("ToBankDistText");
		toBankDistText = tr.GetComponent<Text>();
		
		foreach(Transform t in transform)
		{
			// Only children active at this moment are collected, in hierarchy order, and their
			// list positions are the indexes used by every other method here.
			if(t.gameObject.activeSelf)
			{
				GlobalMapBank g = t.GetComponent<GlobalMapBank>();
				_banksLocations.Add(g);
			}
		}
		
		// Keeps the search range at least 5 wide; for example, minDist 100 and maxDist 90 gives
		// maxDist 105.
		if(maxDist < minDist + 5f)
		{
			maxDist = minDist + 5f;
		}
		
		_canUpdate = true;
	}

	void LateUpdate () 
	{
		if(!_canUpdate)
		{
			return;
		}
		
		if(!RenleTra.GameManager.instance.Inited)
		{
			return;
		}

		if(!Arrow.activeSelf)
		{
			return;
		}
		//если значение не null и компонент не активен, то сделать его активным
		if(toBankDistText != null && !toBankDistText.gameObject.activeSelf) 
		{
			toBankDistText.gameObject.SetActive(true);
		}
		
		
		// The cheat flag is cleared first, so setting it causes exactly one switch.
		if(Singleton<GameSettings>.Instance.cheat_codes.activateNexBank)
		{
			Singleton<GameSettings>.Instance.cheat_codes.activateNexBank = false;
			SetNextActiveBank();
		}
		
		// _activeBankTime starts at 0 and has to drop below zero, so the first pick happens one
		// frame after the countdown starts; every later pick resets the time.
		if(_activeBankTime < 0.0f) 
		{
			if(_banksLocations.Count != 0)
			{
				SetNextActiveBank();
			}
		}
		else
		{
			_activeBankTime -= Time.deltaTime;	
		}

		if(_activeBankLocation != null)
		{

			
			Vector3 cam = Camera.main.transform.position;
			cam.z = 0.0f;
			
			Vector3 bankDir = _activeBankLocation.position - cam;
			
			//Стрелка в сторону активного банка.
			
			float alpha = bankDir.y / (bankDir.magnitude);
			// alpha is the cosine of the angle between bankDir and world up, so Acos gives 0 to
			// 180 degrees; a bank straight to the right gives alpha 0 and betta 90.
			float betta = Mathf.Acos(alpha);
			
			betta *= Mathf.Rad2Deg;
			// Acos cannot tell left from right, so the angle is negated for banks left of the
			// camera; rotating about -forward turns positive angles clockwise, so 90 points right
			// and -90 points left.
			if(_activeBankLocation.position.x < cam.x)
			{
				betta *= -1.0f;
			}
			Arrow.transform.rotation = Quaternion.AngleAxis(betta, -Vector3.forward);

			float distance = Mathf.Abs(Vector2.Distance(_activeBankLocation.transform.position, RenleTra.GameManager.instance.hero.transform.position));
			//Графическое отображение расстояния до места доставки.
			if(toBankDistText != null) 
			{
				// The value is the hero's distance, not the camera's, rounded to whole units by
				// "F0": 123.6 shows as "124 m".
				toBankDistText.text = distance.ToString("F0") + " m";
				
				// The text sits on the same ray as the arrow, textDist units past it toward the bank;
				// with the defaults 1 + 2 = 3 units from the camera.
				Vector3 targetPosition = cam + bankDir.normalized * (ArrowToPlayerDistance + textDist);
				
				// The label is a UI element, so its world point is converted to screen pixels.
				toBankDistText.gameObject.transform.position = Camera.main.WorldToScreenPoint(targetPosition);
			}


			Arrow.transform.position = cam + bankDir.normalized * ArrowToPlayerDistance;
			
			float arrowToBankDistance = Mathf.Abs(Vector2.Distance(_activeBankLocation.transform.position, (Arrow.transform.position)));
			
			//Check distance
			if(arrowToBankDistance < minArrowDistToBank) 
			{
				// A bank closer to the arrow than minArrowDistToBank pushes the arrow back along
				// the same ray; with the arrow 1 unit out, a bank 3 units from the camera and a
				// minimum of 5, the arrow ends up 2 units behind the camera.
				Arrow.transform.position = _activeBankLocation.transform.position - bankDir.normalized * minArrowDistToBank;
			}

		}
	
		//debug
		ShowDebugInfo();
	}
	
	/// <summary>
	/// Keeps a bank's distance and its position in _banksLocations together, so a sorted array
	/// still maps back to list indexes.
	/// </summary>
	public class BankInfo
	{
		public float dist;
		public Transform bank;
		public int bankLocationsIndex;
		public BankInfo(float d, Transform b, int i)
		{
			dist = d;
			bank = b;
			bankLocationsIndex = i;
		}
		
	}
	
	void ShowDebugInfo()
	{
		if(Singleton<GameSettings>.Instance.GlobalParams.showDebugPanel ) 
		{
			RenleTra.GameManager.instance.debugInfo.ShowDebugLine(RenleTra.DebugInfo.DebugInfoType.BANK,"BANK: "+ActiveBankName);
		}
	}

	int SearchIndex2()
	{
		float [] curBankDist = new float[3];
		int [] bankIndex = new int[3];		
		for(int i=0; i<3; i++)
		{
			curBankDist[i]  = 0;
			bankIndex[i] = 0;
			for(int j=0;j<_banksLocations.Count;j++)
			{
				GlobalMapBank g = _banksLocations[j];
				
				float dist = Mathf.Abs(Vector2.Distance(g.transform.position, RenleTra.GameManager.instance.hero.transform.position));
				
				if(dist > curBankDist[i])
				{
					if(i == 0 || dist < curBankDist[i]) 
					{
						curBankDist[i] = dist;
						bankIndex[i] = j;
					}
				}
			}
		}
		return bankIndex[Random.Range(0, curBankDist.Length)];
	}
	
	/// <summary>
	/// Sorts the distances in ascending order and picks one of the farthest startInd, or the
	/// nearest or second nearest while bankCount is under 3; the first bank whose distance is
	/// within 0.1 of the picked value is returned.
	/// </summary>
	int SearchIndex3()
	{
		float [] curBankDist = new float[_banksLocations.Count];
		for(int j=0;j<_banksLocations.Count;j++)
		{
			curBankDist[j] = BankDist(j);
		}
		System.Array.Sort(curBankDist);
		
		int startInd = 3;
		if(Singleton<GameSettings>.Instance.bankCount < 1)
		{
			startInd = 2;
		}
		if(_banksLocations.Count < startInd)
		{
			Debug.LogError("SearchIndex3: count of bans less "+startInd);
		}
		for(int j=0;j<curBankDist.Length;j++)
		{
			Debug.Log(curBankDist[j]); //проверка
		}
		int index = Random.Range(curBankDist.Length - startInd, (curBankDist.Length));
		if(Singleton<GameSettings>.Instance.bankCount < 3)
		{
			index = Random.Range(0, 2);	
		}
		Debug.Log("index " + index);
		
		for(int i=0;i<_banksLocations.Count;i++)
		{
			if(Mathf.Abs(BankDist(i) - curBankDist[index]) < 0.1f){
				Debug.Log("dist " + curBankDist[index]);
				Debug.Log("banksLocation " + _banksLocations[i].name);
				return i;
			}
		}
		
		Debug.LogError("SearchIndex3: sorry, index is not founded.");
		return 0;
	}
	
	int SearchIndex4()
	{
		Debug.Log("SearchIndex4, hero position:" + RenleTra.GameManager.instance.hero.transform.position);
		BankInfo[] banks = new BankInfo[_banksLocations.Count];
		for(int j=0;j<_banksLocations.Count;j++)
		{
			banks[j] = new BankInfo(BankDist(j), _banksLocations[j].transform, j);
		}

		// Sorted nearest first by planar distance to the hero.
		System.Array.Sort(banks, delegate(BankInfo x, BankInfo y) {
			return x.dist.CompareTo(y.dist);
		});

		// Size of the far tail to pick from: with 10 banks and startInd 3, Random.Range(7, 10)
		// picks sorted positions 7 to 9, which are the three farthest; the tail is 2 while
		// bankCount is still 0.
		int startInd = 3;

		if(Singleton<GameSettings>.Instance.bankCount < 1)
		{
			startInd = 2;
		}
		if(_banksLocations.Count < startInd)
		{
			Debug.LogError("SearchIndex3: count of bans less "+startInd);
		}
		for(int j=0;j<banks.Length;j++)
		{
			if(RenleTra.GameManager.instance.showDebugLogs)
			{
				Debug.Log(banks[j].dist + " " + banks[j].bank.name);
			}
		}
		int index = 0;

		bool next = true;

		index = Random.Range(banks.Length - startInd, (banks.Length));
		int tt_count = 0;
		// After three finished banks, a candidate found in last_bankLocations is redrawn, at most
		// 50 times, and then the last draw stands.
		while( next && tt_count<50)
		{
			next = false;
			index = Random.Range(banks.Length - startInd, (banks.Length));
			if(Singleton<GameSettings>.Instance.finishedBankCount >= 3)
			{
				if(last_bankLocations.IndexOf(banks[index].bankLocationsIndex)>=0)
				{
					next = true;
					tt_count++;
				}
			}
		}

		// Before three finished banks, the far pick is replaced by one of the _maxNearest nearest,
		// which is position 0 or 1 with the default of 2.
		if(Singleton<GameSettings>.Instance.finishedBankCount < 3)
		{
			index = Random.Range(0, _maxNearest);	
		}

		// The history keeps the last two picks as list indexes.
		last_bankLocations.Add(banks[index].bankLocationsIndex);
		if(last_bankLocations.Count > 2)
		{
			last_bankLocations.RemoveAt(0);
		}
		Debug.Log("index " + index + "bankLocationsIndex" + banks[index].bankLocationsIndex);
		
		return banks[index].bankLocationsIndex;
	}
	
	/// <summary>
	/// Draws random indexes and calls itself again until a bank lies between minDist and maxDist of
	/// the hero.
	/// </summary>
	int SearchIndex()
	{
		searchCounts++;
		if(searchCounts > 1000)
		{
			Debug.LogWarning("Bank cannot be founded!");
			return 0;
		}
		
		int index = Random.Range(0, _banksLocations.Count);
		float dist = Mathf.Abs(Vector2.Distance(_banksLocations[index].transform.position, RenleTra.GameManager.instance.hero.transform.position));
		if(dist < minDist || dist > maxDist)
		{
			index = SearchIndex();
		}

		return index;
	}
	
	/// <summary>
	/// A candidate passes only if it is farther than minBankDistToSearch and either differs from
	/// the last generated index or the previous status was RESTART_AFTER_DEAD, so the same bank can
	/// come back after a death.
	/// </summary>
	bool CheckIndex(int index)
	{
		if(Singleton<GameSettings>.Instance.PrevGameStatus == RenleTra.GameStatus.RESTART_AFTER_DEAD && BankDist(index) > Singleton<GameSettings>.Instance.GlobalParams.minBankDistToSearch)
		{
			return true;
		}
		if(index != Singleton<GameSettings>.Instance.LastGeneratedBankIndex && BankDist(index) > Singleton<GameSettings>.Instance.GlobalParams.minBankDistToSearch) 
		{
			return true;
		}
		return false;
	}
	
	private void SetNextActiveBank()
	{

		Debug.Log("<color=red>LastGeneratedBankIndex</color> " + Singleton<GameSettings>.Instance.LastGeneratedBankIndex + " " + Singleton<GameSettings>.Instance.PrevGameStatus + " " + Singleton<GameSettings>.Instance.gameStatus);
		int bt_count = 0;
		_activeBankTime = Random.Range(MinActiveTime, MaxActiveTime);
		
			// Reactivating the previous bank first makes _activeBankLocation non-null, which the
			// retry loop below depends on; it is replaced once the new index is chosen.
			_activeBankLocation = ActivateBank(Singleton<GameSettings>.Instance.LastGeneratedBankIndex);
			
			int index = SearchIndex4();
			bt_count++;

		if(_activeBankLocation != null)
		{
			// Each rejection draws again with _maxNearest widened to 3; after 1000 tries the last
			// candidate is used anyway.
			while(!CheckIndex(index))   // цикл до нахождения существующего нового банка
			{
				index = SearchIndex4();
				Debug.Log("Try index:"+index+" Dist: "+BankDist(index));
				bt_count++;
				_maxNearest = 3;
				if(bt_count > 1000)
				{
					Debug.LogWarning("Good Bank cannot be founded!");
					break;
				}
			}
		}
		
		Debug.Log("Bank index:"+index+" Dist: "+BankDist(index));
		
		Singleton<GameSettings>.Instance.LastGeneratedBankIndex = index;
		_activeBankLocation = ActivateBank(index);
		
		Debug.Log("_activeBankLocation :" + _activeBankLocation.name);
		
		// SearchIndex4 reads this counter on the next pick to decide between the nearest banks and
		// the far tail.
		Singleton<GameSettings>.Instance.bankCount++;
		Debug.Log("Bank count:" + Singleton<GameSettings>.Instance.bankCount);
	}
	
	/// <summary>
	/// Leaves IsActive true on the bank at index and false on every other bank; index must be a
	/// valid list position.
	/// </summary>
	Transform ActivateBank(int index)
	{
		for(int i=0;i<_banksLocations.Count;i++)
		{
			
			_banksLocations[i].IsActive = i == index;
		}
		
		return _banksLocations[index].transform;
	}
}

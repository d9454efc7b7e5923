/*
 * A bank entrance on the global map. Awake finds two exit points and the open and closed sprite
 * groups under a horizontal or vertical body child. IsActive switches between those sprite groups.
 * LoadRoom does nothing unless a scene name is set and the bank is active. Otherwise it stores the
 * exit positions, the return spawn point and the dollar amount in the GameSettings singleton, sets
 * the game status, fires the leave-scene event and starts loading the bank scene.
 */
using UnityEngine;
using RenleTra;

public class GlobalMapBank : MonoBehaviour
{
    private bool _isActive = false;

    [SceneName(true)]
    public string SceneName;
    [HideInInspector]
    public Transform ExitPoint;
    [HideInInspector]
    public Transform ExitPoint2;
    public int bank_id= 0;
    [HideInInspector]
    public GameObject closeSprites;
    [HideInInspector]
    public GameObject openSprites;
    /// <summary>
    /// Copied into GameSettings.dollarsInBankomat each time LoadRoom gets past its checks.
    /// </summary>
    public int dollarsCount = 300;

    /// <summary>
    /// True shows the open group and hides the closed one, false does the reverse; a null group is
    /// skipped.
    /// </summary>
    public bool IsActive {
        get{ return _isActive; }
        set{
            _isActive = value;
            if(openSprites != null)
                openSprites.SetActive (value);
            if(closeSprites != null)
                closeSprites.SetActive (!value);
         }
    }
    void Awake(){
        // The horizontal body is looked up first and the vertical one only when it is absent.
        Transform body = transform.FindChild ("horiz_body");
        if (body == null)
            body = transform.FindChild ("vertical_body");
        if (body == null)
            Debug.LogError ("body is not found!");
        Transform enter  = body.FindChild ("enter1");
        if (enter == null)
            Debug.LogError ("enter1 is not found!");
        Transform enter2  = body.FindChild ("enter2");
        if (enter2 == null)
            Debug.LogError ("enter2 is not found!");
        // Each exit point sits one level below its entrance: body/enter1/exit1 and
        // body/enter2/exit2.
        ExitPoint = enter.FindChild ("exit1");
        if (ExitPoint == null)
            Debug.LogError ("exit1 is not found!");
        ExitPoint2 = enter2.FindChild ("exit2");
        if (ExitPoint2 == null)
            Debug.LogError ("exit2 is not found!");

        var close = body.FindChild ("close");
        if (close == null)
            Debug.LogError ("close is not found!");

        closeSprites = close.gameObject;
        var open = body.FindChild ("open");
        if (open == null)
            Debug.LogError ("open is not found!");
        openSprites = open.gameObject;
    }

    /// <summary>
    /// exitPos is where the player will reappear on the global map, flagged for use by
    /// useGlobalMapSpawnPos.
    /// </summary>
    public void LoadRoom(Vector3 exitPos){
        if (string.IsNullOrEmpty (SceneName))
            return;
        if (!_isActive)
            return;
        Debug.Log ("Enter bank");

        // World positions are copied at call time, so later moves of the exits don't change the
        // stored values.
        Singleton<GameSettings>.Instance.curBankInfo.exit1 = ExitPoint.position;
        Singleton<GameSettings>.Instance.curBankInfo.exit2 = ExitPoint2.position;
        Singleton<GameSettings>.Instance.GlobalMapSpawnPosition = exitPos;
        RenleTra.GameManager.instance.SetGameStatus (GameStatus.ENTER_TO_BANK);

        Singleton<GameSettings>.Instance.useGlobalMapSpawnPos = true;
        Singleton<GameSettings>.Instance.dollarsInBankomat = dollarsCount;
        // Every setting is written before this event fires and the scene load starts, so both can
        // read them.
        Singleton<GameSettings>.Instance.OnLeaveScene.Invoke(6);
        StartCoroutine(GameManager.instance.LoadLevel(SceneName));
    }
}

/*
 * Start menu. Begin resets all progress and shows the difficulty choice. Either power button sets
 * the difficulty and starts FTW, which fades out the loading sprite, plays the intro sound, fades
 * out the intro and loads the global map. From the moment FTW starts, Update lets the player skip
 * straight to the map with Escape, Space or Enter. The intro path tells GameSettings it is leaving
 * the scene with 0, and skipping passes 1.
 */
using System;
using System.Collections;
using RenleTra;
using UnityEngine;

public class StartGame : MonoBehaviour
{
    public GameObject BtnStart;
    public GameObject BtnExit;
    public GameObject Power;
    public GameObject Loading;
    public GameObject Intro;
    public float loadingFadeOutTime = 1f;
    public float introFadeOutTime = 2.8f;
    private bool _canSkip;

    public System.Action OnLeaveStartGame = ()=> { Debug.Log("Start Game"); } ; 

    void Start()
    {
    }

    void Update()
    {
        // Keys do nothing until a power is chosen.
        if (!_canSkip)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown("space") || Input.GetKeyDown(KeyCode.KeypadEnter) || Input.GetKeyDown("enter") || Input.GetKeyDown(KeyCode.Return))
        {
            skip();
        }
    }

    public void Begin()
    {
        // A new game: the last one's session, kills, saved-progress load, stage and money go;
        // it starts at the first stage, and the stage panel offers the saved ones.
        GamerController.Session.ResetSession();
        GamerController.Statistics.Reset();
        SavesManager.SoftReset();
        StageManager.Reset();
        Singleton<GameSettings>.Instance.Reset();
        Singleton<GameSettings>.Instance.SetCurrentStageId(0);
        SelectPower();
    }

    void SelectPower()
    {
        BtnStart.SetActive(false);
        BtnExit.SetActive(false);
        Power.SetActive(true);
    }

    /// <summary>
    /// Both power buttons run the same intro sequence; Power01 is the normal game, Power02 the
    /// hardcore one.
    /// </summary>
    public void Power01()
    {
        GamerController.Session.SetDifficulty(GameSettings.EGameDifficulty.NORMAL);
        StartCoroutine(FTW());
    }

    public void Power02()
    {
        GamerController.Session.SetDifficulty(GameSettings.EGameDifficulty.HARDCORE);
        StartCoroutine(FTW());
    }

    IEnumerator FTW()
    {
        _canSkip = true;

        yield return StartCoroutine(CommonFuncs.FadeOutSpriteRender(Loading, loadingFadeOutTime));

        // Needs an AudioSource on this object for the intro sound.
        gameObject.audio.Play();
        // The wait plus the fade always total 12.8 s after the sound starts. With the default 2.8,
        // that is a 10 s wait and then a 2.8 s fade.
        yield return new WaitForSeconds(12.8f - introFadeOutTime);
        yield return StartCoroutine(CommonFuncs.FadeOutSpriteRender(Intro, introFadeOutTime));

        Singleton<GameSettings>.Instance.OnLeaveScene(0);
        Application.LoadLevel(Singleton<GameSettings>.Instance.GlobalParams.globalMapName);
    }

    public void Exit()
    {
        Application.Quit();
    }

    void skip()
    {
        // Loads the same map as the intro, but passes 1 where the finished intro passes 0.
        Singleton<GameSettings>.Instance.OnLeaveScene(1);
        Application.LoadLevel(Singleton<GameSettings>.Instance.GlobalParams.globalMapName);
    }
}

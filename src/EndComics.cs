/*
 * Plays a slide show of this object's child sprites in hierarchy order, shows each one for
 * ShowTime and then fades it out over SlideTime. After the last slide it waits three seconds,
 * reports leave code 9 and loads StartScene through the GameManager. The skip keys report code 10
 * instead and load StartScene directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndComics : MonoBehaviour {
    public GameObject drivingSound;
    public GameObject endingSound;
    public GameObject beep1Sound;
    public GameObject beep2Sound;
    public GameObject beep3Sound;
    public GameObject shotSound;
    public GameObject explodeSound;
    public GameObject aAASound;
    public GameObject finalSound;
    public GameObject silence;
    public float ShowTime = 1.0f;
    public float SlideTime = 1.0f; 
    private List<GameObject> _comics = new List<GameObject> ();
    
    public System.Action OnLeaveComics = () => { Debug.Log ("End Game"); };
    
    void Start () {
        foreach (Transform t in transform) {
            _comics.Add (t.gameObject); 
        }
        drivingSound.audio.Play ();
        StartCoroutine (Show ());
    }
    
    void Update () {
        // Escape and space count only on the frame they go down, while the enter keys use GetKey,
        // so holding one of them triggers a skip on every frame.
        if (Input.GetKeyDown (KeyCode.Escape) || Input.GetKeyDown ("space") || Input.GetKey (KeyCode.KeypadEnter) || Input.GetKey ("enter") || Input.GetKey (KeyCode.Return)) {
            skip ();
        }
    }
    
    IEnumerator Slide (GameObject obj) {
        float startTime = Time.time; 
        float progress = 0.0f;
        
        SpriteRenderer s = obj.GetComponent<SpriteRenderer> ();
        // progress runs from 0 to past 1 over SlideTime; with SlideTime 1, alpha is 0.5 half a
        // second in.
        while (progress <= 1.0f) {
            progress = (Time.time - startTime) / SlideTime; 
            s.color = new Color(s.color.r, s.color.g, s.color.b, Mathf.Lerp (1.0f, 0.0f, progress));
            yield return null;
        }
        // Lerp clamps progress above 1, so this final write always leaves the sprite fully
        // transparent.
        s.color = new Color(s.color.r, s.color.g, s.color.b, Mathf.Lerp (1.0f, 0.0f, progress));
    }
    
    IEnumerator Show () { 
        foreach (GameObject obj in _comics) {
            yield return new WaitForSeconds (ShowTime);
            // Waits for each fade to finish before the next slide's ShowTime starts.
            yield return StartCoroutine (Slide(obj));
        }
        yield return new WaitForSeconds (3.0f);
        Singleton<GameSettings>.Instance.OnLeaveScene (9);
        StartCoroutine (RenleTra.GameManager.instance.LoadLevel ("StartScene"));
    }
    
    /// <summary>
    /// Plays the sound and ends after one frame.
    /// </summary>
    IEnumerator Shot(){
        shotSound.audio.Play ();
        yield return null;
    }
    
    IEnumerator Beep2(){
        beep2Sound.audio.Play ();
        yield return null;
    }
    
    IEnumerator Beep1(){
        beep1Sound.audio.Play ();
        yield return null;
    }
    
    void skip()
    {
        Singleton<GameSettings>.Instance.OnLeaveScene (10);
        Application.LoadLevel ("StartScene");
    }
}

/*
 * Base for a control mode. FixedUpdateRuner runs a step only after Init and between StartMotor and
 * StopMotor, wrapping FixedUpdateRun in BeforeRun and AfterRun. activeEngine is cleared before
 * each step, and if the step sets it, AfterRun plays the engine sound.
 */
using UnityEngine;

namespace RenleTra
{
public class Motor : MonoBehaviour {
	
	//Controller Object
	[HideInInspector]
	public Transform controllerObj;
	
	public float speed;
	[HideInInspector]
	public float angle;
	
	//This will hold your sprite model
	public GameObject sprite;

    public AudioSource egingineSource;
	
	public AudioClip engineSound;

    public AudioSource musicSource;

    public AudioClip musicSound;
	
	[HideInInspector]
	public bool activeEngine;
	
	public void PlayEngine()
	{
        if (egingineSource != null && engineSound != null)
		    egingineSource.PlayClip (engineSound);
    }

    public void PlayMusic()
    {
        if ( musicSource != null && musicSound != null)
        {
            musicSource.clip = musicSound;
            musicSource.loop = true;
            musicSource.Play();
        }
    }

    public void StopMusic()
    {
        if (musicSource != null && musicSound != null)
        {
            StartCoroutine(musicSource.FadeOut(1f, null));
        }
    }
	
	private bool bInit;

    private bool bCanRun = false;
	
	public virtual void Init()
	{
        Debug.Log("Init " + gameObject.name);
        // Falls back to the parent transform as the object to move.
        if (controllerObj == null)
            controllerObj = transform.parent;
		activeEngine = false;
		bInit = true;
	}

    public virtual void StartMotor()
    {
        // Shows this mode's visual object and starts its looping music; StopMotor hides it and
        // fades the music over one second.
        sprite.SetActive(true);
        PlayMusic();
        bCanRun = true;
    }

    public virtual void StopMotor()
    {
        sprite.SetActive(false);
        StopMusic();
        bCanRun = false;
    }

    public virtual void BeforeRun()
    {
        activeEngine = false;
    }

    public virtual void AfterRun()
    {
        if (activeEngine)
            PlayEngine();
    }
	
	public virtual void FixedUpdateRuner()
	{
		if (!bInit) return;
        if (!bCanRun) return;
        BeforeRun();
		FixedUpdateRun();
        AfterRun();
    }
	
	public virtual void FixedUpdateRun()
	{
	}
	
	public virtual void UpdadeRun()
	{
	}

    // Use this for initialization
    void Start ()
    {
		// Hero_Controller also calls Init; calling it again keeps an assigned controllerObj and
		// resets activeEngine.
		Init();
	}
	
}
}

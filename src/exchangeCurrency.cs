/*
 * A bank trigger zone. When a Player-tagged collider enters, it snapshots the hero's dollars,
 * rubles and the dollars in the ATM, then runs exchangeNew. That coroutine steps a HUD bar every
 * 0.3 s. If the player leaves, it hides the panel and puts the snapshot back. If it finishes,
 * ConvertAllSum moves the money in one go, and the GameManager and OnChangeCurrency listeners are
 * told. All balances live in the GameSettings singleton.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using RenleTra;

public class exchangeCurrency : MonoBehaviour
{
    public AudioClip exchangeSound;
    public System.Action OnChangeCurrency; 

    private HeroController hero;
    private bool _near;
    private int _run;
    /// <summary>
    /// Snapshot of the three balances, taken on each entry into the zone.
    /// </summary>
    private float _saveHeroDollars;
    private float _saveHeroRubles;
    private int _saveDollarsInBankomat;

    void  SaveBankData()
    {
        _saveHeroDollars = Singleton<GameSettings>.Instance.heroDollars;
        _saveHeroRubles = Singleton<GameSettings>.Instance.heroRubles;
        _saveDollarsInBankomat = Singleton<GameSettings>.Instance.dollarsInBankomat;
    }

    void  RestoreBankData()
    {
        Singleton<GameSettings>.Instance.heroDollars = _saveHeroDollars;
        Singleton<GameSettings>.Instance.heroRubles = _saveHeroRubles;
        Singleton<GameSettings>.Instance.dollarsInBankomat = _saveDollarsInBankomat;
    }

    void Start()
    {
    }

    void Update()
    {
    }

    void PlaySound(AudioClip clip)
    {
        if (gameObject.audio != null && clip != null)
        {
            // Sets full volume before each play, so an earlier change to the source's volume does
            // not carry over.
            gameObject.audio.volume = 1f;
            gameObject.audio.PlayClip(clip);
        }
    }


    void exchange(GameObject go)
    {
    }

    private void ConvertAllSum()
    {
        // Integer division counts whole chunks, so dollarsForSecond must be nonzero. Say the ATM
        // holds 25 and chunks are 10: that gives 2 repeats, and the leftover 5 is cleared with the
        // rest when the ATM drops to 0.
        int repeats = Singleton<GameSettings>.Instance.dollarsInBankomat / Singleton<GameSettings>.Instance.dollarsForSecond;
        float currentRubles = Singleton<GameSettings>.Instance.heroRubles;
        // The cost of one chunk. At a rate of 60 and chunks of 10, each repeat costs 600, so 2
        // repeats need more than 1200 rubles. Otherwise nothing changes at all, with no partial
        // exchange.
        float needRubles = Singleton<GameSettings>.Instance.exhangeRate * Singleton<GameSettings>.Instance.dollarsForSecond;
        // The hero needs strictly more rubles than the cost of every repeat.
        if (currentRubles - needRubles * repeats > 0)
        {
            Singleton<GameSettings>.Instance.heroDollars += Singleton<GameSettings>.Instance.dollarsForSecond * repeats;
            Singleton<GameSettings>.Instance.heroRubles -= needRubles * repeats;
            Singleton<GameSettings>.Instance.dollarsInBankomat = 0;
        }
    }


    /// <summary>
    /// Exchanges at most one chunk per call. The text turns green whenever the ATM holds dollars,
    /// even if the rubles fall short, and black when it is empty.
    /// </summary>
    private void convertCurrency()
    {
        if (Singleton<GameSettings>.Instance.dollarsInBankomat > 0)
        {
            float currentRubles = Singleton<GameSettings>.Instance.heroRubles;
            float needRubles = Singleton<GameSettings>.Instance.exhangeRate * Singleton<GameSettings>.Instance.dollarsForSecond;
            if (currentRubles - needRubles > 0)
            {
                Singleton<GameSettings>.Instance.heroDollars += Singleton<GameSettings>.Instance.dollarsForSecond;
                Singleton<GameSettings>.Instance.heroRubles -= needRubles;
                Singleton<GameSettings>.Instance.dollarsInBankomat -= Singleton<GameSettings>.Instance.dollarsForSecond;
                PlaySound(exchangeSound);
            }
            changeTextColor(Color.green);

        }
        else
        {
            changeTextColor(Color.black);
        } 
    }

    /// <summary>
    /// Runs one exchange per visit. The _near flag stops a second trigger entry from starting a
    /// parallel run, and _run ends a run that a new visit has replaced.
    /// </summary>
    IEnumerator exchangeNew()
    {       
        if (_near) yield break;
        _near = true;
        int run = ++_run;

        changeTextColor(Color.green);
        GameManager.instance.hud.ShowExchangePanel(true);

        // Counted once when the visit starts. With 0 repeats the panel opens and closes at once,
        // and ConvertAllSum still runs.
        int repeats = Singleton<GameSettings>.Instance.dollarsInBankomat / Singleton<GameSettings>.Instance.dollarsForSecond;
        for (int i = 0; i < repeats; ++i)
        {
            // Checked only at the top of each step, so leaving during the final 0.3 s wait still
            // completes the exchange.
            if (!_near)
            {
                GameManager.instance.hud.ShowExchangePanel(false);
                // Puts back the balances from the entry snapshot, then ends the run without
                // converting.
                RestoreBankData();
                yield break;        
            }
            // Bar progress runs 1/n to n/n. With 3 repeats it shows 1/3, 2/3, then 3/3.
            GameManager.instance.hud.SetEchangeBarValues(GameManager.instance.hero.transform.position, i + 1, repeats);
            PlaySound(exchangeSound);   
            yield return new WaitForSeconds(0.3f);
            // A newer run, begun by leaving and entering again within this step, drives the bar now.
            if (run != _run) yield break;
        }
        // Waits one frame before the panel closes and the money moves.
        yield return new WaitForSeconds(0f);
        GameManager.instance.hud.ShowExchangePanel(false);

        ConvertAllSum();
        changeTextColor(Color.black);
        // Sets the dollar counter's scale back to 1 after the exchange.
        GameManager.instance.hud.dollarCount.transform.localScale = new Vector3(1f, 1f, 1f);
        GameManager.instance.OnChangeCurrency(0.1f);
        if (OnChangeCurrency != null)
        {
            OnChangeCurrency();
        }
    }

    void changeTextColor(Color col)
    {
        GameManager.instance.hud.dollarCount.color = col;
    }

    void StartExchange()
    {
        // Snapshots on every entry, even when exchangeNew then quits at once because a run is
        // still active.
        SaveBankData();
        StartCoroutine(exchangeNew());
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            Debug.Log(gameObject.name + " OnTriggerEnter2D " + other.name);
            StartExchange();
        }


    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Only clears the flag. The running coroutine notices at its next step.
            _near = false;
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
    }


}

/*
 * Drives a Unity UI canvas. Awake looks up text, slider, image and panel children by fixed path
 * names and caches them. Game code then pushes values through setters (health, level and anarchy
 * bars, messages, exchange bar, debug lines) and toggles panels. Menu buttons forward to public
 * Action callbacks that other code assigns. Timed messages run as coroutines that share one
 * message panel, and a counter and a flag decide which coroutine may hide or restore it.
 */
using System.Collections;
using RenleTra;
using UnityEngine;
using UnityEngine.UI;

public class HUD : MonoBehaviour
{
    /// <summary>
    /// Groups the two top-bar texts and sliders. Awake passes hpText as the left text, so both
    /// HudPanel.Show and SetValues write hpText, and whichever runs last is what shows.
    /// </summary>
    public class HudPanel
    {
        public Text leftText;
        public Text rightText;
        public Slider leftSlider;
        public Slider rightSlider;

        public HudPanel(Text lt, Text rt, Slider ls, Slider rs)
        {
            leftText = lt;
            rightText = rt;
            leftSlider = ls;
            rightSlider = rs;
        }

        /// <summary>
        /// Writes all four widgets at once. Unity clamps each slider value to that slider's current
        /// range, which is why callers set maxValue first.
        /// </summary>
        public void Show(string s1, float value1, string s2, float value2)
        {
            leftText.text = s1;
            rightText.text = s2;
            leftSlider.value = value1;
            rightSlider.value = value2;
        }
    }


    public HudPanel hudPanel;
    GameObject canvas;

    public Sprite mp4Sprite;
    public Sprite ak47Sprite;
    public Sprite m4Sprite;

    Image weaponImage;
    Text bulletCount;
    public Text dollarCount;
    Text rublCount;
    Slider healthBarSlider;
    Text gameTime;
    Text liveLevel;
    Text hpText;
    Text[] debugTexts;
    Transform debugPanel;
    Transform msgPanel;
    Text msgText;
    Transform pausePanel;
    Transform diePanel;

    /// <summary>
    /// Показыватель плашки обмена
    /// </summary>
    public Transform exchangePanel;

    /// <summary>
    /// бар обмена
    /// </summary>
    public Slider exchangeSlider;

    public void ShowPausePanel(bool show)
    {
        pausePanel.gameObject.SetActive(show);
    }

    public System.Action OnRevive;
    public System.Action OnContinue;
    public System.Action OnExit;
    public System.Action OnRestart;

    /// <summary>
    /// Each button method calls its Action only if something has subscribed; with no subscriber the
    /// click does nothing.
    /// </summary>
    public void ReviveButton()
    {
        if (null != OnRevive)
            OnRevive();
    }
    public void ContinueButton()
    {
        if(null!=OnContinue)
            OnContinue();
    }

    public void ExitButton()
    {
        if(null!=OnExit)
            OnExit();
    }

    public void RestartButton()
    {
        if (null != OnRestart)
            OnRestart();
    }

    /// <summary>
    /// Debug lines work only after this runs with active true. debugTexts then holds every Text
    /// under DebugPanel in hierarchy order, and that order is the index ShowDebugText uses. If
    /// DebugPanel is missing, nothing happens.
    /// </summary>
    public void InitDebugPanel(bool active)
    {
        debugPanel = canvas.transform.Find("DebugPanel");
        if (null != debugPanel)
        {
            debugPanel.gameObject.SetActive(active);
            if (active)
            {
                debugTexts = debugPanel.GetComponentsInChildren<Text>();
                ClearDebugTexts();
            }
        }
    }

    public void ClearDebugTexts()
    {
        if (null != debugTexts)
        {
            for (int i = 0; i < debugTexts.Length; i += 1)
            {
                debugTexts[i].text = string.Empty;
            }
        }
    }

    /// <summary>
    /// A call made before InitDebugPanel(true), or with an index at or past the number of collected
    /// texts, changes nothing.
    /// </summary>
    public void ShowDebugText(string txt, int index, Color txtColor)
    {
        if (null != debugTexts && index < debugTexts.Length)
        {
            var dt = debugTexts[index];
            dt.color = txtColor;
            dt.text = txt;
        }
    }

    private bool _colorMsgActive;
    private int _popups;  // the latest PopupMsg, which alone hides the shared panel
    /// <summary>
    /// A miss is logged, but null is still returned to the caller.
    /// </summary>
    public Transform FindPanel(string pname)
    {
        var panel = canvas.transform.Find(pname);
        if( panel == null)
            Debug.LogError(pname + "is not founded");
        return panel;
    }

    /// <summary>
    /// Every lookup uses a fixed path under this object, so the component must sit on the canvas
    /// root with matching child names. DiePanel and ExchangePanel start hidden, while PausePanel
    /// keeps its scene state.
    /// </summary>
    void Awake()
    {
        canvas = gameObject;
        weaponImage = canvas.transform.Find("HUDpanel/GunImage").GetComponent<Image>();
        bulletCount = canvas.transform.Find("HUDpanel/bulletCountText").GetComponent<Text>();
        dollarCount = canvas.transform.Find("HUDpanel/dollarCountText").GetComponent<Text>();
        rublCount = canvas.transform.Find("HUDpanel/rublCountText").GetComponent<Text>();
        healthBarSlider = canvas.transform.Find("HealthBar").GetComponent<Slider>();
        gameTime = canvas.transform.Find("HUDpanel/gameTime").GetComponent<Text>();
        liveLevel = canvas.transform.Find("HUDpanel/liveLevel").GetComponent<Text>();
        hpText = canvas.transform.Find("HUDpanel/HPText").GetComponent<Text>();

        msgPanel = FindPanel("MsgPanel");

        msgText = msgPanel.FindChild("Text").GetComponent<Text>();
        if(msgText == null)
            Debug.LogError("MsgText is not founded");
        pausePanel = FindPanel("PausePanel");
        diePanel = FindPanel("DiePanel");
        diePanel.gameObject.SetActive(false);

        exchangePanel = FindPanel("ExchangePanel");
        exchangeSlider = exchangePanel.FindChild("ExchangeBar").GetComponent<Slider>();
        exchangePanel.gameObject.SetActive(false);

        HideMusor();

        //новыe бары
        var leftSlider = canvas.transform.Find("HUDpanel/HeroLevelBar").GetComponent<Slider>();
        var rightSlider = canvas.transform.Find("HUDpanel/AnarchyLevelBar").GetComponent<Slider>();

        var rightText = canvas.transform.Find("HUDpanel/RText").GetComponent<Text>();

        hudPanel = new HudPanel(hpText, rightText, leftSlider, rightSlider);
   }
    /// <summary>
    /// Expects the bar to have a "Frame" child and a "Background" child that contains "Fill
    /// Area/Fill". These three images receive the frame, fill and background colours.
    /// </summary>
    void InitBarColors(Slider bar, Color barColor, Color frameColor, Color backColor)
    {
        var framePanel = bar.transform.FindChild("Frame");
        if( framePanel == null)
            Debug.LogError("Frame cant find in " + bar.name);
        var img = framePanel.GetComponent<Image>();
        img.color = frameColor;

        //fill
        var fillPanel = bar.transform.Find("Background/Fill Area/Fill");
        var fillimg = fillPanel.GetComponent<Image>();
        fillimg.color = barColor;

        var backPanel = bar.transform.FindChild("Background");
        var backimg = backPanel.GetComponent<Image>();
        backimg.color = backColor;
    }

    /// <summary>
    /// Needs Awake to have run first, since hudPanel and healthBarSlider are set there. The hero
    /// level, anarchy, hero HP and mini-boss bars all share one frame colour.
    /// </summary>
    public void InitBarsColors(Color frameColor, Color heroLevelColor, Color heroLevelBackColor, Color anarchyLevelColor,
                                Color anarchyLevelBackColor, Color heroHpBarColor, Color heroHpBarBackColor,
                                Color miniBossHeroHpBarColor, Color miniBossHeroHpBarBackColor)
    {
        InitBarColors(hudPanel.leftSlider, heroLevelColor, frameColor, heroLevelBackColor);
        InitBarColors(hudPanel.rightSlider, anarchyLevelColor, frameColor, anarchyLevelBackColor);
        InitBarColors(healthBarSlider, heroHpBarColor, frameColor, heroHpBarBackColor);

        //miniBossHealthBar
        var miniBossBarPanel = FindPanel("MiniBossHealthBar");
        var miniBossBar = miniBossBarPanel.GetComponent<Slider>();
        InitBarColors(miniBossBar, miniBossHeroHpBarColor, frameColor, miniBossHeroHpBarBackColor);

    }
    /// <summary>
    /// Waits 0.1 seconds after start, then logs the cached weapon image reference.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.1f);
        Debug.Log("weaponImage " + weaponImage);
    }

    /// <summary>
    /// Only one colour message shows at a time; a call made while another is active returns at once
    /// and is dropped, not queued. Width is forced to 350 and height to h, where an h of 0 keeps
    /// the current height.
    /// </summary>
    public IEnumerator PopupColorMsg(string msg, float delay, Color backColor, float h = 0)
    {
        if (_colorMsgActive)
            yield break;
        _colorMsgActive = true;

        if (msgPanel == null)
            yield break;

        RectTransform rt = (RectTransform)msgPanel.transform;
        float saveWidth = rt.rect.width;
        if (h == 0)
            h = rt.rect.height;

        rt.sizeDelta = new Vector2(350, h);
        var img = msgPanel.GetComponent<Image>();
        var saveColor = img.color;
        img.color = backColor;

        msgPanel.gameObject.SetActive(true);
        if (msgText != null)
        {
            msgText.text = msg;
        }
        yield return new WaitForSeconds(delay);

        // After the delay the panel is hidden, its colour is restored and its width is set back to
        // the saved value, while the height stays as it is.
        if (msgPanel != null)
        {
            msgPanel.gameObject.SetActive(false);
            img.color = saveColor;
            rt.sizeDelta = new Vector2(saveWidth, rt.rect.height);
        }
        _colorMsgActive = false;
    }
    public void SetMsgText(string msg)
    {
        if (msgPanel == null)
            return;
        if (msgText != null)
            msgText.text = msg;
    }
    public void SetMsgPos(Vector3 pos)
    {
        if (msgPanel == null)
            return;
        msgPanel.transform.position = pos;
    }
    public void ShowMsg(bool show)
    {
        CommonFuncs.ShowObject(msgPanel.gameObject, show);
    }

    /// <summary>
    /// Example: call A sets _popups to 1, then call B during A's wait sets it to 2. When A wakes, 1
    /// differs from 2, so the panel stays up until B's own delay ends.
    /// </summary>
    public IEnumerator PopupMsg(string msg, float delay)
    {
        SetMsgText(msg);
        int popup = ++_popups;
        msgPanel.gameObject.SetActive(true);
        yield return new WaitForSeconds(delay);
        if (popup == _popups)
            msgPanel.gameObject.SetActive(false);
    }

    public IEnumerator PopupMsg(Vector3 pos, string msg, float delay)
    {
        SetMsgText(msg);
        // Places the panel at the screen point of a world position, as seen by Camera.main.
        msgPanel.gameObject.transform.position = Camera.main.WorldToScreenPoint(pos);
        int popup = ++_popups;
        msgPanel.gameObject.SetActive(true);
        yield return new WaitForSeconds(delay);
        if (popup == _popups)
            msgPanel.gameObject.SetActive(false);
    }

    public void ShowHBBar(bool show)
    {
        CommonFuncs.ShowObject(healthBarSlider.gameObject, show);
    }

    public void ShowExchangePanel(bool show)
    {
        // SetActive is called only when the state actually changes.
        if (exchangePanel.gameObject.activeSelf != show)
            exchangePanel.gameObject.SetActive(show);
    }

    public void ShowDiePanel(bool show)
    {
        if (diePanel.gameObject.activeSelf != show)
            diePanel.gameObject.SetActive(show);
    }


    /// <summary>
    /// Устанавливает значения бара обмена
    /// </summary>
    public void SetEchangeBarValues(Vector3 heroPos, float value, float maxValue)
    {
        // maxValue is updated only when it differs, and before value, so the new value is clamped
        // against the new maximum.
        if (exchangeSlider.maxValue != maxValue)
            exchangeSlider.maxValue = maxValue;
        exchangeSlider.value = value;

            // The panel is placed 2 world units above the hero, then converted to screen
            // coordinates.
            exchangePanel.gameObject.transform.position = Camera.main.WorldToScreenPoint(heroPos + new Vector3(0, 2f, 0));
    }

    public void SetHPBarValues(Vector3 heroPos, float heroHealth, float heroMaxHealth)
    {
        CommonFuncs.SetActorHPBarValues(healthBarSlider, heroPos, heroHealth, heroMaxHealth, height:1);
    }

    public void SetHUDPanelValues(string s1, string s2, int heroExpToLevel, int maxLevelValue, int anarchyLevelValue, int maxAnarchyLevel)
    {
        // Maximums are set before Show writes the values. Otherwise, with an old maximum of 100, a
        // value of 150 against a new maximum of 200 would be clamped to 100.
        hudPanel.leftSlider.maxValue = maxLevelValue;
        hudPanel.rightSlider.maxValue = maxAnarchyLevel;
        hudPanel.Show(s1, heroExpToLevel, s2, anarchyLevelValue);
    }
    public void SetHudValues(float heroHealth, float heroMaxHealth, int heroLevel, int heroExpToLevel, int maxLevelValue,
        int kills, int anarchyLevel, int anarchyLevelValue, int maxAnarchyLevel)
    {
        // Example: level 5 with health 73.5 of 100 gives "Уровень:  5  Жизнь: 73.5/100". {0,2} and
        // {1,3} right-align to widths 2 and 3 but never cut longer values.
        var s1 = string.Format("{3} {0,2}  {4} {1,3}/{2,3}", heroLevel, heroHealth, heroMaxHealth, "Уровень:", "Жизнь:");
        var s2 = string.Format("Жертвы кризиса: {0,6}  Уровень анархии: {1,3}", kills, anarchyLevel);
        SetHUDPanelValues(s1, s2, heroExpToLevel, maxLevelValue, anarchyLevelValue, maxAnarchyLevel);

    }

    /// <summary>
    /// Hides the rouble, time, difficulty, bullet and weapon widgets at start. SetValues still
    /// writes into the hidden texts.
    /// </summary>
    void HideMusor()
    {
        rublCount.gameObject.SetActive(false);
        gameTime.gameObject.SetActive(false);
        liveLevel.gameObject.SetActive(false);
        bulletCount.gameObject.SetActive(false);
        weaponImage.gameObject.SetActive(false);
    }
    public void SetValues(int ibulletCount, float fdollarCount, float rubCount, float heroHealth, float heroMaxHealth, float fgameTime, int iliveLevel)
    {
        rublCount.text = string.Empty + rubCount;
        // The "0" format rounds to a whole number, so 73.6 of 100 shows as "74/100".
        hpText.text = string.Empty + heroHealth.ToString("0") + "/" + heroMaxHealth.ToString("0");

        // Convert.ToInt32 rounds to the nearest second, so 125.6 becomes 126 and shows "02:06".
        // Hours are not printed, so 3725 seconds shows "02:05".
        System.TimeSpan t = System.TimeSpan.FromSeconds(System.Convert.ToInt32(fgameTime));
        string answer = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
        gameTime.text = "Time: " + answer;

        liveLevel.text = string.Format("Difficulty: {0}", iliveLevel);
    }

    void Update()
    {
    }

    public void SetWeaponImage(Sprite img)
    {
        Debug.Log("weaponImage " + weaponImage);
        // overrideSprite changes the displayed sprite without replacing the Image's assigned
        // sprite.
        weaponImage.overrideSprite = img;
    }

    public void updateWeaponImage()
    {


        if (Singleton<GameSettings>.Instance.useNewWeaponHUD)
            return;
    }
}

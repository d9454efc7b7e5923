/*
 * Sets the mouse cursor to the aim texture from the global settings once, in Awake, with the
 * hotspot at the texture's centre and the cursor mode taken from the configured cursor type.
 */
using UnityEngine;
using RenleTra;

/// <summary>
/// Курсор прицела.
/// </summary>
public class AimCursor : MonoBehaviour {
    /// <summary>
    /// Текстура курсора.
    /// </summary>
    public Texture2D cursorTexture;

    /// <summary>
    /// Режим установки курсора.
    /// </summary>
    public enum SetMode {
        NONE = 0,
        ON_AWAKE = 1,
        INIT_AND_HIDE = 2,
        NO_LOCK_HIDE = 3,
        ON_START = 4
    }

    /// <summary>
    /// Как включать курсор (см SetMode)
    /// </summary>
    public SetMode cursorSetMode = SetMode.ON_AWAKE;

    /// <summary>
    /// Точка хотспота курсора (центр текстуры).
    /// </summary>
    private Vector2 cursorHotspot = Vector2.zero;
    public bool ccEnabled = false;

    public CursorMode GetCursorMode() {
        GlobalParams settings = Singleton<GameSettings>.Instance.GlobalParams;

        // FORCE_SOFTWARE maps to ForceSoftware; UNITY_AUTO, MY_AUTO and any other value fall back
        // to Auto, which lets Unity use a hardware cursor where it can.
        switch (settings.cursorType) {
            case GlobalParams.CursorType.FORCE_SOFTWARE: {
                return CursorMode.ForceSoftware;
                }
            case GlobalParams.CursorType.UNITY_AUTO: {
                return CursorMode.Auto;
                }
            case GlobalParams.CursorType.MY_AUTO: {
                return CursorMode.Auto;
                }
        }
        return CursorMode.Auto;
    }

    void Awake () {
        cursorTexture = Singleton<GameSettings>.Instance.GlobalParams.aimCursor;
        // Integer halving puts the hotspot at the centre: a 64×64 texture gives (32, 32), and a
        // width of 33 gives 16.
        cursorHotspot = new Vector2(cursorTexture.width/2, cursorTexture.height/2);
        Cursor.SetCursor(cursorTexture, cursorHotspot, GetCursorMode());
    }
}

using System.Collections;
using Rewired;
using UnityEngine;

/// <summary>
/// Shows and hides the mouse cursor and turns the mouse's Rewired input for player 0 on and off;
/// Settings calls it when the mouse option changes.
/// </summary>
public class MouseCursorController : MonoBehaviour
{
    // ------------------------------------------------------------------------
    // Object setup
    // ------------------------------------------------------------------------
    private static MouseCursorController _mouseController;
    public static MouseCursorController MouseController
    {
        get
        {
            return _mouseController;
        }
    }

    // Seconds of real time before the cursor is hidden
    public float hideDelay = 2f;

    // Rewired player
    private Player player;

    // The pending hide, so showing the mouse can cancel it
    private Coroutine hideCursor;

    private void Awake()
    {
        if (_mouseController != null && _mouseController != this)
        {
            Destroy(this.gameObject);
        }
        else
        {
            _mouseController = this;
        }
        player = ReInput.players.GetPlayer(0);
    }

    // Shows the cursor at once and cancels a pending hide
    public void ShowMouse()
    {
        StopHiding();
        Cursor.visible = true;
    }

    // Hides the cursor after hideDelay seconds; real time, so it also works while the game is paused
    public void WaitToHideCursor()
    {
        StopHiding();
        hideCursor = StartCoroutine(HideCursorAfterTime());
    }

    private IEnumerator HideCursorAfterTime()
    {
        yield return new WaitForSecondsRealtime(hideDelay);
        Cursor.visible = false;
        hideCursor = null;
    }

    private void StopHiding()
    {
        if (hideCursor != null)
        {
            StopCoroutine(hideCursor);
            hideCursor = null;
        }
    }

    // "Mouse controls" are the controls kept on the mouse while the mouse option is off: the mouse
    // is held away from player 0, so it neither aims, clicks nor names buttons in placeholders.
    // Settings enables them when the mouse option turns off
    public void EnableMouseControls()
    {
        player.controllers.hasMouse = false;
    }

    // Lifts the controls when the mouse option turns on: the mouse feeds player 0's input
    public void DisableMouseControls()
    {
        player.controllers.hasMouse = true;
    }
}

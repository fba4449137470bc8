/*
 * Turns arrow-key and WASD presses into four move UnityEvents, plus an event for Space. The OnMove
 * methods are public so that other input sources, such as the touch panel, raise the same events.
 */
using EvlaLio;
using UnityEngine;

namespace EvlaLio.SubGames.Sub2048{
public class InputController2048 : MonoBehaviour
{
    /// <summary>
    /// Set in Awake. If several instances exist, the last one to wake wins, and TouchPanel reads
    /// this field in its Start.
    /// </summary>
    public static InputController2048 Instacne;
    private void Awake() {
        Instacne = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Each direction is checked on its own, so two keys pressed in the same frame fire both
        // moves.
        if (Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {
            OnMoveUp();
        }
        if (Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.S)) {
            OnMoveDown();
        }
        if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)) {
            OnMoveLeft();
        }
        if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)) {
            OnMoveRight();
        }
        if (Input.GetKeyDown(KeyCode.Space)) {
            evt_onSpace.Invoke();
        }
    }

    public UnityEngine.Events.UnityEvent evt_onMoveUp;
    public UnityEngine.Events.UnityEvent evt_onMoveDown;
    public UnityEngine.Events.UnityEvent evt_onMoveLeft;
    public UnityEngine.Events.UnityEvent evt_onMoveRight;
    public UnityEngine.Events.UnityEvent evt_onSpace;
    public void OnMoveUp() {
        evt_onMoveUp?.Invoke();
    }
    public void OnMoveDown() {
        evt_onMoveDown?.Invoke();
    }
    public void OnMoveLeft() {
        evt_onMoveLeft?.Invoke();
    }
    public void OnMoveRight() {
        evt_onMoveRight?.Invoke();
    }
}
}

/*
 * Turns swipe drags into one move per drag on InputController2048 and reports taps through
 * evt_JustClick. OnBeginDrag records the start point and clears isTrigged. Each OnDrag measures
 * the distance from that point, fires one direction once the distance reaches sensitive, and sets
 * isTrigged so nothing more fires until the next drag starts.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace EvlaLio.SubGames.Sub2048 {
public class TouchPanel : MonoBehaviour,IDragHandler,IBeginDragHandler,IEndDragHandler,IPointerClickHandler
{
    public InputController2048 inputController;
    public float sensitive = 50;

    public bool isDraging;
    public bool isPointDown;
    public bool isTrigged;
    public Vector2 delta;

    private Vector2 startPos;

    public UnityEvent evt_JustClick;

    // Start is called before the first frame update
    void Start()
    {
        // The controller is found in order: the inspector value, then the static instance, then a
        // scene search.
        if (!inputController) {
            inputController = InputController2048.Instacne;
        }
        if (!inputController) {
            inputController = FindObjectOfType<InputController2048>();
        }
    }

    private void TriggerInput(Vector2 delta) {
        if (delta.magnitude < sensitive) {
            return;
        }
        // Horizontal wins only when it strictly exceeds the vertical, so ties go vertical.
        // Example: (60, 60) has magnitude 84.9 and gives Up. (30, -40) has magnitude exactly 50,
        // passes the threshold and gives Down.
        if (delta.x >= 0 && delta.x > Mathf.Abs(delta.y)) {
            inputController.OnMoveRight();
        }
        else if (delta.x < 0 && -delta.x > Mathf.Abs(delta.y)) {
            inputController.OnMoveLeft();
        }
        else if (delta.y >= 0) {
            inputController.OnMoveUp();
        }
        else {
            inputController.OnMoveDown();
        }
        isTrigged = true;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        isDraging = true;
        isTrigged = false;
        startPos = eventData.position;
    }

    public void OnDrag(PointerEventData eventData) {
        if (isDraging && !isTrigged) {
            delta = eventData.position - startPos;
            TriggerInput(delta);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        isDraging = false;
    }

    public void OnPointerClick(PointerEventData eventData) {
        // OnEndDrag clears isDraging, so this fires unless a drag that already triggered a move is
        // still in progress.
        if (!isDraging || !isTrigged) {
            evt_JustClick?.Invoke();
        }
    }
}
}

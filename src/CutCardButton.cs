/*
 * Runs a cut mode in which the player picks a card to remove. StartCut checks that the manager
 * allows a cut, then blocks card movement, sets isCutting and shows the panel. While isCutting is
 * set, Update turns the next press into a UI raycast and hands the first hit that has a NumberCard
 * parent to ConfirmCut, which asks the manager to cut it. Any press, whether on a card or not,
 * ends the mode through EndCut, which clears both flags and hides the panel.
 */
using System.Collections.Generic;
using DG.Tweening;
using EvlaLio.Games.YI2048;
using EvlaLio.SubGames.Sub2048;
using UnityEngine;
using UnityEngine.EventSystems;

public class CutCardButton : MonoBehaviour
{
    private GameManager _manager;
    public GameManager manager
    {
        get
        {
            if (!GameManager.instance)
            {
                FindObjectOfType<GameManager>().SingletonInit();
            }
            if (!_manager)
            {
                _manager = GameManager.instance;
            }
            return _manager;
        }
        set
        {
            _manager = value;
        }
    }
    public GameObject cuttingPanel;
    public bool isCutting = false;
    void Start()
    {
        cuttingPanel?.SetActive(false);
    }

    void Update()
    {
        if (isCutting)
        {
            if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
            {
                Vector3 point = Input.mousePosition;
                PointerEventData eventData = new PointerEventData(EventSystem.current);
                eventData.position = new Vector2(point.x, point.y);
                List<RaycastResult> result = new List<RaycastResult>();
                EventSystem.current.RaycastAll(eventData, result);
                Debug.Log("result count" + result.Count);
                foreach (var res in result)
                {
                    var card = res.gameObject.GetComponentInParent<NumberCard>();
                    if (card != null)
                    {
                        ConfirmCut(card);
                        break;
                    }
                }
                // Runs even when no card was hit, so a press on empty space cancels the cut.
                EndCut();
            }
        }
    }

    public async void StartCut()
    {
        if (!manager.GetCanCut())
        {
            return;
        }
        // Flags are set only after this frame ends, so this frame's Update cannot read the press
        // that started the cut as the card choice.
        await new WaitForEndOfFrame();
        manager.gameController.isCardMoving = true;
        Debug.Log("开除员工中,不可移动");
        isCutting = true;
        cuttingPanel?.SetActive(true);
    }
    public void ConfirmCut(MergableCard cutCard)
    {
        manager.Act_Cut(cutCard);

        EndCut();
    }

    public void EndCut()
    {
        isCutting = false;
        manager.gameController.isCardMoving = false;
        Debug.Log("开除员工结束,可移动");
        cuttingPanel?.SetActive(false);
    }



}

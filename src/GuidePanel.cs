/*
 * Runs the first-run tutorial in steps stored in PlayerData.GuideStep. CheckGuide clears old
 * clones, builds the overlay for the current step and shows the panel. Steps 1 and 2 lay a copy of
 * the real button, with its Button components removed, over the original, under a click area.
 * ClickAreaNext then performs that button's action and advances the step. Step 3 moves a finger
 * between two seated cars and ends through AfterUpgradeCar, either when the merge event fires or
 * after 10 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
public class GuidePanel : BasePanel
{
    public static GuidePanel Instance;

    public Transform finger;
    public Transform cloneContainer;
    public TextMeshProUGUI dialogText;
    public RectTransform clickArea;
    public Image BG;
    public GameObject masks;
    public override void Init()
    {
        base.Init();
        Instance = this;
    }

    public override void Show()
    {
        base.Show();
    }

    public override void Hide()
    {
        base.Hide();
        gameObject.SetActive(false);
    }

    public bool CheckGuide()
    {
        // No guide is shown when it is finished, the step is past 3, a game is running or the win
        // panel is open; false tells the caller nothing was shown.
        if (PlayerData.Instance.IsFinishGuide || PlayerData.Instance.GuideStep > 3 || GameController.Instance.isStart || WinPanel.Instance.gameObject.activeSelf)
        {
            return false;
        }
        // Clones from an earlier step are destroyed so only the current step's copy remains.
        for (int i = cloneContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(cloneContainer.GetChild(i).gameObject);
        }
        Debug.Log(PlayerData.Instance.GuideStep);
        switch (PlayerData.Instance.GuideStep)
        {
            case 1:
                FirstEnterGameGuide();
                break;
            case 2:
                BuyCarGuide();
                break;
            case 3:
                UpgradeCarGuide();
                break;
        }

        UIManager.Instance.ShowPanel(PanelType.GuidePanel);

        return true;
    }

    /// <summary>
    /// Copies the target at its world position, scale and rotation, and removes its Button
    /// components so taps on the copy do nothing; the click area is sized and placed over the copy
    /// so ClickAreaNext receives the tap.
    /// </summary>
    GameObject CloneGameObject(Transform t)
    {
        GameObject clone = Instantiate(t.gameObject);
        clone.transform.SetParent(cloneContainer);
        clone.transform.position = t.position;
        clone.transform.localScale = t.localScale;
        clone.transform.eulerAngles = t.eulerAngles;
        Button[] btnArray = clone.GetComponentsInChildren<Button>();
        foreach (var btn in btnArray)
        {
            Destroy(btn);
        }

        clickArea.gameObject.SetActive(true);
        clickArea.sizeDelta = clone.GetComponent<RectTransform>().sizeDelta;
        clickArea.transform.position = clone.transform.position;
        return clone;
    }

    void FirstEnterGameGuide()
    {
        BG.raycastTarget = true;
        dialogText.text = LanguageData.Instance.GetText("ClickGame");
        // The button is found by its full hierarchy path, so this step depends on that path
        // matching the scene exactly.
        GameObject startBtn = GameObject.Find("Canvas/UI/MainPanel/BtnContainer/BtnLevel");
        CloneGameObject(startBtn.transform);

        finger.DOKill();
        // The finger starts 50 right of and 80 below the button, then moves by (-20, 20) and back
        // every 0.5 seconds, looping forever.
        finger.position = startBtn.transform.position + new Vector3(50, -80);
        finger.DOMove(new Vector3(-20, 20), 0.5f).SetRelative().SetLoops(-1, LoopType.Yoyo);
        finger.localEulerAngles = Vector3.zero;

        dialogText.transform.position = startBtn.transform.position + new Vector3(0, -150);
    }

    void BuyCarGuide()
    {
        BG.raycastTarget = true;
        dialogText.text = LanguageData.Instance.GetText("ClickBuyCar");
        GameObject buyBtn = GameObject.Find("Canvas/UI/MainPanel/BottomContainer/BtnBuy");
        CloneGameObject(buyBtn.transform);

        finger.DOKill();
        finger.position = buyBtn.transform.position + new Vector3(50, -80);
        finger.DOMove(new Vector3(-20, 20), 0.5f).SetRelative().SetLoops(-1, LoopType.Yoyo);

        dialogText.transform.position = buyBtn.transform.position + new Vector3(0, 150);
    }

    void UpgradeCarGuide()
    {
        // Listens for the merge event; AfterUpgradeCar removes the listener again.
        EventManager.Add("CombieNewCar", AfterUpgradeCar);
        // The background stops catching raycasts so the player can drag the cars beneath the
        // overlay.
        BG.raycastTarget = false;
        masks.SetActive(true);

        clickArea.gameObject.SetActive(false);

        dialogText.text = LanguageData.Instance.GetText("DragCar");
        dialogText.transform.localPosition = new Vector3(0, -390);

        Vector3 startPos = Vector3.zero;
        Vector3 targetPos = Vector3.zero;
        var list = SeatPanel.Instance.seatItemList;
        // The first seat with a car becomes the start point and the last other occupied seat the
        // target; with only one car seated, the target stays at the origin.
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].hasCar())
            {
                if (startPos == Vector3.zero)
                {
                    startPos = list[i].transform.position + new Vector3(0, -50, 0);
                }
                else
                {
                    targetPos = list[i].transform.position + new Vector3(0, -50, 0);
                }
            }
        }
        finger.localEulerAngles = Vector3.zero;
        finger.DOKill();
        finger.position = startPos;
        finger.DOMove(targetPos, 0.5f).SetLoops(-1, LoopType.Yoyo);

        // Ends the step after 10 seconds even if no merge happens.
        Invoke("AfterUpgradeCar", 10);
    }

    /// <summary>
    /// Both the event and the timer can call this, and the IsFinishGuide check makes the later call
    /// return without acting.
    /// </summary>
    void AfterUpgradeCar()
    {
        EventManager.Remove("CombieNewCar", AfterUpgradeCar);
        //防止10秒出现多次引导
        if (PlayerData.Instance.IsFinishGuide)
        {
            return;
        }
        UIManager.Instance.HideGuidePanel();
        PlayerData.Instance.IsFinishGuide = true;
        PlayerData.Instance.GuideStep = 4;

        CollectInfoEvent.SendEvent(CollectEventType.Guide, "GuideStep", "FirstTimeMergeCar");
    }

    public void ClickAreaNext()
    {
        finger.DOKill();
        // Step 1 opens the level and hides the guide; step 2 buys a car, moves to step 3 and calls
        // CheckGuide at once to show the drag hint.
        switch (PlayerData.Instance.GuideStep)
        {
            case 1:
                MainPanel.Instance.LevelOnClick();
                UIManager.Instance.HideGuidePanel();
                PlayerData.Instance.GuideStep = 2;
                CollectInfoEvent.SendEvent(CollectEventType.Guide, "GuideStep", "StartGame");
                break;
            case 2:
                MainPanel.Instance.CarOnClick();
                PlayerData.Instance.GuideStep = 3;
                CheckGuide();
                CollectInfoEvent.SendEvent(CollectEventType.Guide, "GuideStep", "FirstTimeBuyCar");
                break;
        }

    }
}

/*
 * Shows a tutorial screen before a game. A finger loops back and forth, the start button appears
 * after 3 seconds, and the game starts by itself after 10 seconds if nobody taps. LateUpdate
 * counts down both timers while ismove is set. StartGameOnClick stops the timers, kills all
 * tweens, marks the guide as finished, closes the panel and raises StartGameEvent.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class GamePlayGuidePanel : BasePanel
{
    public static GamePlayGuidePanel Instance;
    public System.Action StartGameEvent;
    public GameObject finger;
    public GameObject startGameBtn;
    public bool ismove;

    public override void Init()
    {
        Instance = this;
        base.Init();
        startGameBtn.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        // The timers reset on each Show, so every display starts counting from the beginning.
        showTime = 3;
        autoStartTime = 10;
        ismove = true;
        finger.transform.DOMove(new Vector3(255, -165, 0), 1).SetLoops(-1, LoopType.Yoyo);
        startGameBtn.SetActive(false);
    }

    public override void Hide()
    {
        base.Hide();
    }

    float showTime = 3;
    float autoStartTime = 10;

    private void LateUpdate()
    {
        if (!ismove) return;
        // Each timer acts once, on the frame it first reaches zero; after that it is no longer
        // above zero and stops counting.
        if (showTime > 0)
        {
            showTime -= Time.deltaTime;
            if (showTime <= 0)
            {
                startGameBtn.SetActive(true);
            }
        }
        if (autoStartTime > 0) 
        {
            autoStartTime -= Time.deltaTime;
            if (autoStartTime <= 0)
            {
                StartGameOnClick();
            }
        }
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGameOnClick()
    {
        // Cleared first so LateUpdate cannot call this method a second time.
        ismove = false;
        // KillAll stops every active tween, not just the finger loop.
        DOTween.KillAll();
        PlayerData.Instance.IsFinishShowPlayGameGuide = true;
        UIManager.Instance.HidePanel();
        if (StartGameEvent != null)
        {
            StartGameEvent();
        }

        CollectInfoEvent.SendEvent(CollectEventType.Guide, "GuideStep", "CloseTipPanel");
    }
}

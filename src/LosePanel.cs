/*
 * Shows the stage-failed screen. Show fills in the level label, plays the lose sound and sends
 * LoseStart, and Hide sends LoseEnd. The home button opens the main panel and then recycles the
 * game.
 */
using TMPro;
using UnityEngine;

public class LosePanel : BasePanel
{
    public TextMeshProUGUI lvNameTxt;

    public override void Init()
    {
        base.Init();
    }

    public void SetData()
    {
        int level = SingletonBase<PlayerData>.Instance.GameLevel;
        // The localized "Level" text is used as a format string, with the current game level as
        // its first argument.
        lvNameTxt.text = string.Format(SingletonBase<LanguageData>.Instance.GetText("Level"), level);

        CollectInfoEvent.SendEvent(CollectEventType.FailStage, new string[] { "GameLevel", SingletonBase<PlayerData>.Instance.GameLevel.ToString() });

        // A player who has not finished the guide also sends a guide-step event on failing.
        if (!SingletonBase<PlayerData>.Instance.IsFinishGuide)
        {
            CollectInfoEvent.SendEvent(CollectEventType.Guide, new string[] { "GuideStep", "FinishGuideStage"});
        }
    }

    public override void Show()
    {
        base.Show();

        SetData();
        AudioManager.Instance.PlaySound(SoundName.Lose01);
        MonoSingletonBase<AdManager>.Instance.SendPointType(AdPointType.LoseStart);
    }

    public override void Hide()
    {
        base.Hide();
        MonoSingletonBase<AdManager>.Instance.SendPointType(AdPointType.LoseEnd);
    }

    public void HomeOnclick()
    {
        MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.MainPanel);
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        GameController.Instance.Recycle();
    }
}

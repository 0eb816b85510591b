/*
 * Shows one mission row and works out its state from mission config and player progress. Init
 * binds the row to a mission id and to a per-id event, so the row refreshes itself when that event
 * fires. SetData fills in the name, description, icon, capped progress, state buttons and reward.
 * The pages read the stored state for sorting and red-point checks. ItemClick uses the same state
 * to allow one claim, which credits coins or jewels, saves and refreshes the mission panel.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MissionItem : MonoBehaviour
{
    public Image iconImg;
    public Image awardImg;
    public TextMeshProUGUI nameTxt;
    public TextMeshProUGUI descTxt;
    public TextMeshProUGUI progressTxt;
    public TextMeshProUGUI awardCountTxt;

    public Transform btnTransform;
    public Transform coinTransform;
    public Transform jewelTransform;
    public Image progressSlider;

    public int id;

    public MissionState missionState = MissionState.UnFinish;

    public void Init(int missionId)
    {
        // The row refreshes whenever the event named after its id fires; a row given a new id
        // stops listening for its old one.
        EventManager.Remove("MissionCheck" + this.id, MissionCountChange);
        this.id = missionId;
        EventManager.Add("MissionCheck" + missionId, MissionCountChange);

        SetData();
    }

    void OnDestroy()
    {
        EventManager.Remove("MissionCheck" + this.id, MissionCountChange);
    }

    void MissionCountChange()
    {
        SetData();
    }

    public void SetData()
    {
        //任务名字
        string key = SingletonBase<MissionData>.Instance.Get_task_name(this.id);
        string missionName = SingletonBase<LanguageData>.Instance.GetValue(key);
        this.nameTxt.text = missionName;

        int[] completeCondition = SingletonBase<MissionData>.Instance.Get_complete_condition(this.id);
        // Element 1 of the condition is the target count; element 0 is used only as the
        // description's second format argument.
        int needCount = completeCondition[1];
        int completeCount = completeCondition[0];

        //任务描述
        string desc = SingletonBase<LanguageData>.Instance.GetValue(SingletonBase<MissionData>.Instance.Get_task_desc(this.id));
        this.descTxt.text = string.Format(desc, needCount, completeCount);

        //任务icon
        string path = SingletonBase<MissionData>.Instance.Get_mission_icon(this.id);
        Sprite sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, path);
        this.iconImg.sprite = sprite;
        this.iconImg.SetNativeSize();

        //任务进度
        int playerMissionCount = SingletonBase<PlayerData>.Instance.GetMissionFinishCount(this.id);
        // Finishing is decided before the count is capped for display, so 7 done out of 5 is
        // finished, shows 5/5 and fills the bar.
        bool isFinish = playerMissionCount >= needCount;
        playerMissionCount = playerMissionCount > needCount ? needCount : playerMissionCount;
        this.progressTxt.text = playerMissionCount + "/" + needCount;

        //任务进度条
        this.progressSlider.fillAmount = Mathf.Clamp01((float)playerMissionCount / needCount);

        //任务完成状态
        if(!isFinish)
        {
            // An unfinished mission is UnFinish whatever its claimed flag; a finished one is
            // HasGet once claimed, else CanGet.
            this.missionState = MissionState.UnFinish;
        }
        else if(SingletonBase<PlayerData>.Instance.GetMissionFinishState(this.id))
        {
            this.missionState = MissionState.HasGet;
        }
        else
        {
            this.missionState= MissionState.CanGet;
            // The red-point event fires on every refresh that finds a claimable reward, not only
            // when the row first becomes CanGet.
            EventManager.Trigger("MissionRedPoint");
        }

        // Button children are matched to states by integer value: only the child whose index
        // equals (int)missionState stays active.
        for (int i = 0; i < btnTransform.childCount; i++)
        {
            if(i == (int)this.missionState)
            {
                btnTransform.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                btnTransform.GetChild(i).gameObject.SetActive(false);
            }
        }

        //任务奖励
        int[] configAward = SingletonBase<MissionData>.Instance.Get_comm_award(this.id);
        int awardType = configAward[0];
        string awardCount = Util.Format(configAward[1]);
        // Any award type other than Coin is shown under the jewel display.
        bool isCoin = awardType == (int)AwardItemType.Coin;
        coinTransform.gameObject.SetActive(isCoin);
        jewelTransform.gameObject.SetActive(!isCoin);
        if (isCoin)
        {
            this.coinTransform.GetComponentInChildren<TextMeshProUGUI>(true).text = awardCount;
        }
        else
        {
            this.jewelTransform.GetComponentInChildren<TextMeshProUGUI>(true).text = awardCount;
        }
    }

    public void ItemClick()
    {
        // Claims are accepted only in CanGet. The claimed flag is set before crediting, so the
        // next SetData yields HasGet.
        if (this.missionState != MissionState.CanGet)
        {
            return;
        }

        // The info bar is optional; without it the reward is still credited and only the fly
        // animation is skipped.
        InfoBar infoBar = MissionPanel.Instance.transform.GetComponentInChildren<InfoBar>();

        SingletonBase<PlayerData>.Instance.SetMissionFinishState(this.id, true);
        int[] configAward = SingletonBase<MissionData>.Instance.Get_comm_award(this.id);
        int awardType = configAward[0];
        int awardCount = configAward[1];
        if (awardType == (int)AwardItemType.Coin)
        {
            SingletonBase<PlayerData>.Instance.Coin += awardCount;
            if(infoBar != null)
            {
                 infoBar.PlayGetCoinAnimation(btnTransform.position);
            }
        }
        else
        {
            SingletonBase<PlayerData>.Instance.Jewel += awardCount;
            if (infoBar != null)
            {
                infoBar.PlayGetJewelAnimation(btnTransform.position);
            }
        }

        AudioManager.Instance.PlaySound(SoundName.GetAward);

        // Progress is saved after the flag and currency change, then the panel refresh
        // re-evaluates this row and the others.
        SingletonBase<PlayerData>.Instance.SaveData();

        MissionPanel.Instance.RefreshData();
        EventManager.Trigger("MissionRedPoint");
        CollectInfoEvent.SendEvent(CollectEventType.Mission, "MissionId", this.id.ToString());
    }
}

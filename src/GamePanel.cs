/*
 * Drives the in-race HUD. It shows rank, kill count and level, moves the player and leader markers
 * along a progress bar, and keeps a crown on whoever leads GameController's ranking. It also runs
 * a 3-2-1 countdown that calls a supplied callback when it ends. Other code reaches the HUD
 * through the static Instance set in Init.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Collections;
using DG.Tweening;

public class GamePanel : BasePanel
{
    public static GamePanel Instance;

    public TextMeshProUGUI rankText;
    public TextMeshProUGUI killText;
    public TextMeshProUGUI levelText;
    public Image numberImg;
    public GameObject newGradeTip;

    public Transform playerTran;
    public Transform firstTran;
    public Transform killTran;
    private Transform firstFollowerTran;

    int MaxTimeSecond = 3;
    int curLeftTime;
    bool isUpdateDownTime;

    System.Action downTimeCallback;

    int frameIndex;
    public override void Init()
    {
        Instance = this;
        base.Init();
    }

    public override void Show()
    {
        base.Show();
        newGradeTip.SetActive(false);
        killText.text = "x0";
        levelText.text = PlayerData.Instance.GameLevel.ToString();
    }

    public void ShowKill(int killCount)
    {
        killText.text = "x" + killCount;
        // Pops the kill icon to 1.3 and back; the null check guards the second tween in case the
        // transform is gone by then.
        killTran.DOScale(1.3f, 0.17f).OnComplete(() => {
            if (killTran != null)
            {
                killTran.DOScale(1f, 0.17f);
            }
        });
    }

    public void SetRankText(int playerRank, bool scale)
    {
        // The rank number is wrapped in a rich-text size tag so it shows larger than the text
        // around it.
        rankText.text = "第 <size=50>" + playerRank + "</size> 名";
        if (scale)
        {
            rankText.transform.DOScale(1.5f, 0.1f).OnComplete(() =>
            {
                rankText.transform.DOScale(1f, 0.15f);
            });
        }
    }

    public void SetPlayerProgress(float progress)
    { 
        // Maps progress 0..1 onto x from -170 to 170; for example, 0.5 gives 0, the middle of the
        // bar.
        float x = 340 * progress - 170;
        playerTran.localPosition = new Vector3(x, 17, 0);
    }

    public void SetFirstProgress(float progress)
    {
        float x = 340 * progress - 170;
        firstTran.localPosition = new Vector3(x, 13, 0);
        SetCrown();
    }

    void SetCrown()
    {
        // The crown moves only when the leader changes: the old holder's crown is switched off
        // before the new leader's is switched on, so one crown shows at a time.
        if (GameController.Instance.NPCAndPlayerRankList != null && GameController.Instance.NPCAndPlayerRankList.Count > 0) 
        {
            if (firstFollowerTran != GameController.Instance.NPCAndPlayerRankList[0].PlayerTransform)
            {
                if (firstFollowerTran != null)
                {
                    firstFollowerTran.GetComponent<CrownController>().SetActive(false);
                }
                firstFollowerTran = GameController.Instance.NPCAndPlayerRankList[0].PlayerTransform;
                firstFollowerTran.GetComponent<CrownController>().SetActive(true);
            }
        }
    }

    public void StartDownTime(Action callback)
    {
        // The countdown starts again from MaxTimeSecond, and the running coroutine is stopped by
        // name first so two countdowns never overlap.
        curLeftTime = MaxTimeSecond;
        numberImg.gameObject.SetActive(true);
        downTimeCallback = callback;

        StopCoroutine("IEDownTime");
        StartCoroutine("IEDownTime");
    }

    IEnumerator IEDownTime()
    { 
        // Shows sprites reborn_3, reborn_2 and reborn_1 with a pop each, 0.5 seconds apart, so the
        // callback runs about 1.5 seconds after the start.
        while(curLeftTime > 0)
        {
            AudioManager.Instance.PlaySound(SoundName.Start01);
            string id = "reborn_" + curLeftTime;
            numberImg.sprite = AtlasManager.Instance.GetSprite(AtlasType.UIAtlas, id);
            Sequence s = DOTween.Sequence();
            s.Append(numberImg.transform.DOScale(new Vector3(1.4f, 1.4f, 1.4f), 0.1f));
            s.Append(numberImg.transform.DOScale(Vector3.one, 0.4f));
            curLeftTime--;
            yield return new WaitForSeconds(0.5f);
        }
        EndDownTime();
    }

    void EndDownTime()
    {
        numberImg.gameObject.SetActive(false);
        if (downTimeCallback != null)
        {
            downTimeCallback();
            // The callback is cleared after it runs, so it fires once per countdown.
            downTimeCallback = null;
        }
    }


}

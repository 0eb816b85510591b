/*
 * Shows two kinds of short-lived UI messages: a floating text tip and a hint card built from
 * HintData entries by id. The tip rises 300 units over 2 seconds from the centre, then hides. The
 * hint card's text, image and three lines slide in with staggered delays, and after 3 seconds the
 * card collapses vertically. Awake publishes the panel through the static Instance. A hint id can
 * be stored with MarkShowHintId and shown later by CheckShowHint.
 */
using System.Globalization;
using System.Linq;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TipsPanel : BasePanel
{

    public static TipsPanel Instance;
    public Transform tipsItemTransform;
    public TextMeshProUGUI tipsTxt;

    public Transform hintTransform;
    public Transform lineTran1;
    public Transform lineTran2;
    public Transform lineTran3;
    public TextMeshProUGUI hintText;
    public Image hintImg;

    private bool isShow;
    
    
    private void Awake()
    {
        Instance = this;
        tipsItemTransform.gameObject.SetActive(false);
        isShow = false;
    }


    public void ShowTips(string tipsStr)
    {
        // While a tip is still rising, new tips are dropped, not queued; isShow is cleared only in
        // the tween's completion callback.
        if (isShow)
        {
            return;
        }
        isShow = true;
        tipsItemTransform.DOKill();
        tipsItemTransform.localPosition = Vector3.zero;
        tipsItemTransform.gameObject.SetActive(true);
        tipsTxt.text = tipsStr;
        tipsItemTransform.DOLocalMove(new Vector3(0, 300, 0), 2f).OnComplete(() =>
        {
            tipsItemTransform.gameObject.SetActive(false);
            isShow = false;
        });
    }

    private int showId = -1;
    public void CheckShowHint()
    {
        // Only ids above zero are shown, so the default -1 means nothing is marked. The mark is
        // cleared after every check, so one mark yields at most one hint.
        if (showId>0)
        {
            ShowHintTips(showId);
        }

        showId = -1;
    }

    public void MarkShowHintId(int id)
    {
        showId = id;
    }
    

    public void ShowHintTips(int id)
    {
        // Stops an earlier hint's sequence so it cannot flatten this one early.
        hintTransform.DOKill();
        hintTransform.gameObject.SetActive(true);
        // Needed because the previous hint's sequence leaves the card with a Y scale of 0.
        hintTransform.localScale = Vector3.one;
        //表格数据 
        string hintPic = SingletonBase<HintData>.Instance.Get_icon(id);
        Sprite sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.UIAtlas, hintPic);
        hintImg.sprite = sprite;
        hintImg.SetNativeSize();
        // The invariant culture makes "0.8" parse the same in any locale; text that is not a
        // number throws.
        float scale = float.Parse(SingletonBase<HintData>.Instance.Get_scale(id), CultureInfo.InvariantCulture);
        hintImg.transform.localScale = new Vector3(scale,scale,scale);

        string hintStr = SingletonBase<HintData>.Instance.Get_text(id);
        string hint = SingletonBase<LanguageData>.Instance.GetText(hintStr);
        hintText.text = hint;

        lineTran1.localPosition = new Vector3(-526, 49, 0);
        lineTran1.DOLocalMove(new Vector3(-200f, 49, 0), 0.2f).SetEase(Ease.OutCubic).SetDelay(0.3f);

        lineTran2.localPosition = new Vector3(-526, -68, 0);
        lineTran2.DOLocalMove(new Vector3(-200f, -68, 0), 0.2f).SetEase(Ease.OutCubic).SetDelay(0.4f);

        lineTran3.localPosition = new Vector3(525, -2, 0);
        lineTran3.DOLocalMove(new Vector3(195f, -2, 0), 0.2f).SetEase(Ease.OutCubic).SetDelay(0.5f);

        hintText.transform.localPosition = new Vector3(-418, -5, 0);
        hintText.transform.DOLocalMove(new Vector3(-139, -5, 0), 0.2f).SetEase(Ease.OutCubic).SetDelay(0.1f);

        hintImg.transform.localPosition = new Vector3(416, 0, 0);
        hintImg.transform.DOLocalMove(new Vector3(156, 0, 0), 0.2f).SetEase(Ease.OutCubic).SetDelay(0.2f);

        Sequence sequence = DOTween.Sequence();
        // Targeting hintTransform lets DOKill on it stop this sequence. The card stays active at
        // zero height; it is not deactivated.
        sequence.SetTarget(hintTransform);
        sequence.AppendInterval(3f);
        sequence.Append(hintTransform.DOScaleY(0f, 0.4f));
    }
    
}

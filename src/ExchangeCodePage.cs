/*
 * Redeems an exchange code typed by the player. SureOnClick rejects empty input, then
 * ExchangeEvent strips dashes and spaces, lowercases the text, requires only a-z and 0-9 and a
 * length of 14, and asks ExchangeCodeTool whether the code is valid and whether the player already
 * claimed one of its type. On success it clears the input, closes itself, opens the reward page,
 * records the code and saves.
 */
using TMPro;

public class ExchangeCodePage : BasePage
{
    public TMP_InputField inputText;

    public ExchangeCodeRewardPage rewardPage;
    
    public override void Init()
    {
        base.Init();
        rewardPage.Init();
    }

    public override void Show()
    {
        base.Show();
        rewardPage.Hide();
    }
    
    public void CancelOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        Hide();
    }
    public void SureOnClick()
    {
        AudioManager.Instance.PlaySound(SoundName.umenucl01);
        if (string.IsNullOrEmpty(inputText.text))
        {
            TipsPanel.Instance.ShowTips("兑换码不能为空");
            return;
        }
        ExchangeEvent();
    }

    bool CheckInputWordIsOK(char word)
    {
        if (word >= 'a' && word <= 'z')
        {
            return true;
        }
        if (word >= '0' && word <= '9')
        {
            return true;
        }
        return false;
    }
    
    void ExchangeEvent()
    {
        string text = inputText.text;
        //去除-
        text = text.Replace("-", "");
        //去除空格
        text = text.Replace(" ", "");
        //小写处理
        text = text.ToLower();
        //校验是否存在非法字符
        for (int i = 0; i < text.Length; i++)
        {
            if (!CheckInputWordIsOK(text[i]))
            {
                TipsPanel.Instance.ShowTips("兑换码错误");
                return;
            }
        }

        bool result = false, hasGetCode = true;
        // Example: "ABCD-EFGH-IJKL-MN" becomes "abcdefghijklmn", which has 14 characters and goes
        // on to the code checks.
        if (text.Length == 14)
        {
            result = ExchangeCodeTool.CheckExchangeCode(text);
            hasGetCode = ExchangeCodeTool.CheckPlayerHasGetOneTypeCode(text);
        }
        else
        {
            TipsPanel.Instance.ShowTips("兑换码错误");
            return;
        }

        // An invalid code and an already claimed type show the same expired tip.
        if (!result || hasGetCode)
        {
            TipsPanel.Instance.ShowTips("兑换码已失效");
            return;
        }
        
        inputText.text = "";
        Hide();
        rewardPage.Show();
        PlayerData.Instance.AddExchangeCode(text);
        PlayerData.Instance.SaveData();
    }
}

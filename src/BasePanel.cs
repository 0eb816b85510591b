using UnityEngine;

/// <summary>
/// 界面基类。UIManager 加载后调用一次 Init；Show 打开界面，Hide 关闭界面。
/// </summary>
public class BasePanel : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}

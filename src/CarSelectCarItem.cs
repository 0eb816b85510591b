/*
 * One entry in the car selection strip. SetData gives both the normal image and the darkened image
 * the car's sprite, and sets the text to "lv" plus the id. It shows the lock overlay and the dark
 * image when the id is above the player's maxCarId. CarSelectPanel creates the entries and calls
 * RefreshData to check the lock again. It also calls SetSelect, which scales the chosen entry to
 * full size and the others to 0.7.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CarSelectCarItem : MonoBehaviour
{
    public int carId = 1;//车id
    public Image carImg;
    public Image blackCarImg;
    public TextMeshProUGUI lvTxt;
    public GameObject lockGO;
    public Transform contentTransform;

    public void SetData(int id)
    {
        carId = id;
        //车
        Sprite sprite = MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.CarAtlas, carId.ToString());
        carImg.sprite = sprite;
        carImg.SetNativeSize();
        blackCarImg.sprite = sprite;
        blackCarImg.SetNativeSize();
        //文本
        lvTxt.text = "lv" + carId;
        //是否解锁
        PlayerInfoParam playerInfo = SingletonBase<PlayerData>.Instance.GetPlayerInfo();

        // Example: with maxCarId 3, car 4 is locked and car 3 is not.
        bool isLock = carId > playerInfo.maxCarId;
        SetLock(isLock);
    }


    #region  锁

    private bool isLock = false;
    private void SetLock(bool isLock)
    {
        this.isLock = isLock;
        lockGO.SetActive(isLock);
        blackCarImg.gameObject.SetActive(isLock);
    }
    /// <summary>
    /// 界面重新显示时刷新数据
    /// </summary>
    public void RefreshData()
    {
        SetData(carId);
    }

    #endregion

    #region select
    public bool isSelect = false;//是否选中了这辆车
    public void SetSelect(bool isSelect)
    {
        this.isSelect = isSelect;
        if (isSelect)
        {
            //还原大小
            contentTransform.localScale = Vector3.one;
        }
        else
        {
            contentTransform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
    }
    #endregion
}

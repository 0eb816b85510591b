/*
 * Shows a box on a parking seat with a DragonBones armature. Init stores the seat index and box
 * type, plays the appear animation once, switches to idle after 2 s, and schedules the box to open
 * by itself after 15 s for Rich boxes or 10 s otherwise. Opening is always handed to
 * SeatPanel.OpenBox with the stored seat and type.
 */
using DragonBones;
using UnityEngine;

public class BoxItem : MonoBehaviour
{
    public UnityArmatureComponent boxArmature;
    private int seatIndex;
    private CarBoxType boxType;

    public void Init(int seatIndex, CarBoxType boxType)
    {
        this.seatIndex = seatIndex;
        this.boxType = boxType;
        boxArmature.armatureName = "xiangzi";

        boxArmature.animation.Play("chuxian", 1);
        // Invoke looks methods up by their string name, so renaming Idle or OpenBox stops these
        // timers without a compile error.
        Invoke("Idle", 2f);
        if (boxType == CarBoxType.Rich)
        {
            Invoke("OpenBox", 15f);
        }
        else
        {
            Invoke("OpenBox", 10f);
        }
    }

    private void Idle()
    {
        boxArmature.animation.Play("idle",-1);
    }

    private void OpenBox()
    {
        SeatPanel.Instance.OpenBox(seatIndex, transform, boxType);
    }

    /// <summary>
    /// 点击车箱
    /// </summary>
    public void OpenOnClick()
    {
        // Cancelling the pending timer first keeps the scheduled OpenBox from running a second
        // time after a click.
        CancelInvoke("OpenBox");
        OpenBox();
        if (boxType == CarBoxType.Rich)
        {
            MonoSingletonBase<UIManager>.Instance.ShowPanel(PanelType.RichBoxPanel);
        }
        else
        {
            MonoSingletonBase<SceneParticleController>.Instance.PlayParticle("UI_Upgrade01", transform.position, 2f);
        }
    }
}

/*
 * Shows a car sprite from the car atlas, keyed by car id, at its native size, and gives it a short
 * sideways nudge that snaps back to its slot.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CarItem : MonoBehaviour
{
    public Image carImage;

    public void Init(SeatParam seatParam)
    {
        carImage.sprite =
            MonoSingletonBase<AtlasManager>.Instance.GetSprite(AtlasType.CarAtlas, seatParam.carId.ToString());

        carImage.SetNativeSize();
    }

    public void SetPosition(Vector2 pos)
    {
        transform.localPosition = pos;
    }

    public void MoveLeft(Vector2 pos)
    {
        transform.localPosition = pos;
        // Both tweens run on the X axis: the first moves 150 units left in 0.15 s, the second
        // starts after a 0.15 s delay and returns to pos.x, so the whole nudge takes 0.3 s.
        transform.DOLocalMoveX(pos.x - 150, 0.15f);
        transform.DOLocalMoveX(pos.x, 0.15f).SetDelay(0.15f);
    }

    public void MoveRight(Vector2 pos)
    {
        transform.localPosition = pos;
        // Same 0.3 s nudge as MoveLeft, but 150 units to the right.
        transform.DOLocalMoveX(pos.x + 150, 0.15f);
        transform.DOLocalMoveX(pos.x, 0.15f).SetDelay(0.15f);
    }
}

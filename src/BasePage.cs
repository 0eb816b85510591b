/*
 * Base for pages whose Show and Hide toggle the GameObject's active state. Init and PageUpdate are
 * empty hooks for subclasses.
 */
using UnityEngine;

public class BasePage : MonoBehaviour
{
    public virtual void Init()
    {

    }

    public virtual void Show() 
    {
        this.gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public virtual void PageUpdate(float dt)
    {

    }
}

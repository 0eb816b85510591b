using UnityEngine;

public class AnimatorEventManager : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
    /// <summary>
    /// Animation event handler that tells ShowCarPanel its show animation has finished.
    /// </summary>
    void ShowEnd()
    {
       ShowCarPanel.Instance.ActorShowEnd();
    }
	 
}

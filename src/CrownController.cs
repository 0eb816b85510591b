/*
 * Holds a crown object and toggles it. SetCrownGO must be called before SetActive, which uses the
 * stored object.
 */
using UnityEngine;

public class CrownController : MonoBehaviour {

    private GameObject crownGO;

    public void SetCrownGO(GameObject go)
    {
        crownGO = go;
    }

    public GameObject GetCrownGO()
    {
        return crownGO;
    }

    public void SetActive(bool isActive)
    {
        crownGO.SetActive(isActive);
    }
}

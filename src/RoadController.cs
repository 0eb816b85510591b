/*
 * Builds and drives the level's road. Init picks road data by player level, loads the road prefab
 * under this object and adds a tube mesh, generated from the prefab's spline, as the tagged road
 * surface. StartGame runs two coroutines, one spawning stones and one offering speed-ups. Recycle
 * rebuilds the road through Init.
 */
using System.Collections;
using System.Collections.Generic;
using Dreamteck.Splines;
using UnityEngine;

//汽车行驶的公路
public class RoadController : MonoBehaviour
{
    public static RoadController Instance;
    SplineComputer splineComputer;
    List<StoneStructData> stoneList;
    private int missCount;
    private void Awake()
    {
        Instance = this;
    }
    GameObject roadGO;
    public void Init()
    {
        int level = PlayerData.Instance.GameLevel;
        // Levels above 10 reuse a random layout: the integer Random.Range excludes 11, so level 15
        // maps to one of 1 through 10.
        if (level > 10)
        {
            level = Random.Range(1, 11);
        }
        string roadName = RoadData.Instance.GetRoadName(level);
        string matName = RoadData.Instance.GetMaterialName(level);
        stoneList = RoadData.Instance.GetStoneDataList(level);

        roadGO = ResourcesManager.Instance.LoadRoad(roadName);
        roadGO.transform.SetParent(transform);
        roadGO.transform.localPosition = Vector3.zero;
        roadGO.transform.localEulerAngles = Vector3.zero;
        roadGO.transform.localScale = Vector3.one;
        splineComputer = roadGO.GetComponent<SplineComputer>();

        // This object is a child of roadGO, so Recycle's Destroy of roadGO removes the tube and
        // its collider too.
        GameObject go = new GameObject();
        go.transform.SetParent(roadGO.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localEulerAngles = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.tag = "Road";

        go.AddComponent<MeshCollider>();
        TubeGenerator tube = go.AddComponent<TubeGenerator>();
        tube.computer = splineComputer;
        tube.flipFaces = true;
        tube.integrity = 180;
        tube.uvMode = MeshGenerator.UVMode.UniformClip;

        MeshRenderer renderer = go.GetComponent<MeshRenderer>();
        renderer.material = ResourcesManager.Instance.LoadRoadMaterial(matName);
        renderer.receiveShadows = false;
        renderer.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        StartCoroutine(IECreateStone());
        StartCoroutine(IECreateSpeedUp());
        PropController.Instance.CreateGameEnd();
    }

    public void Recycle()
    {
        if (roadGO != null)
        {
            // roadGO is null before the first Init. Destroy takes effect at the end of the frame,
            // so the old road briefly coexists with the new one.
            Destroy(roadGO);
        }
        Init();
    }
    public SplineComputer GetSplineComputer()
    {
        return splineComputer;
    }

    IEnumerator IECreateStone()
    {
        // Every position of every entry produces one CreateStone call with that entry's percent,
        // and the calls are spaced one end-of-frame apart.
        for (int i = 0; i < stoneList.Count; i++)
        {
            StoneStructData itemData = stoneList[i];
            for (int j = 0; j < itemData.posTypeArr.Length; j++)
            {
                PropController.Instance.CreateStone(itemData.posTypeArr[j], itemData.percent);
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Allows at most one miss in a row. After a false result missCount is 1, so the next call
    /// returns true; otherwise it is a coin flip. For example: false, then a forced true, then
    /// random again.
    /// </summary>
    bool GaiLv()
    {
        //上一次上车了
        if (missCount == 1)
        {
            missCount = 0;
            return true;
        }
        //这次上车了
        if (Random.Range(0, 2) == 0)
        {
            missCount = 0;
            return true;
        }
        //这次没上车
        else
        {
            missCount = 1;
            return false;
        }
    }

    IEnumerator IECreateSpeedUp()
    {
        // The first offer comes at once. Once isStart turns false, the loop ends at the next
        // check, up to eight seconds later, without another spawn.
        while (GameController.Instance.isStart)
        {
            if (GaiLv())
            {
                PropController.Instance.CreateSpeedUp();
            }
            yield return new WaitForSeconds(8f);
        }
    }


}

/*
 * Loads prefabs, materials and textures from Resources. UI panels, items, characters and UI cars
 * are loaded and instantiated fresh on each call. Cars, road pieces, road materials and road
 * textures go through dictionaries keyed by the name's hash code, so each of those assets is read
 * from Resources once. Init chains three coroutines that preload every car, then every road piece,
 * then every road texture listed in the data tables. Each coroutine pauses 0.05 s after each newly
 * cached asset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ResourcesManager : MonoSingletonBase<ResourcesManager> 
{
    private string roadMaterialPath = "RoadMaterial/";
    private string roadTexturePath = "RoadTexture/";
    private string roadPath = "Road/";
    private string carPath = "Car/";

    //材质缓存
    private Dictionary<int,Material> roadMaterialDict = new Dictionary<int,Material>();
    //贴图缓存
    private Dictionary<int, Texture> roadTextureDict = new Dictionary<int, Texture>();
    //路块缓存
    private Dictionary<int, GameObject> roadDict = new Dictionary<int, GameObject>();
     //车辆缓存
    private Dictionary<int, GameObject> carDict = new Dictionary<int, GameObject>();

	public override void Init()
	{
        // The nesting sets the order: road loading starts only after the car pass finishes, and
        // textures load only after roads.
        StartCoroutine(LoadAllCar(()=>{
             StartCoroutine(LoadAllRoad(()=>{
                StartCoroutine(LoadAllRoadTexture());
            }));
        }));
	}
    //界面相关
    public GameObject LoadUIPanel(string name)
    {
        string path = "UI/Panel/"+name;
         return Load(path, name);
    } 
    public GameObject LoadUIItem(string name)
    {
        string path = "UI/Item/" + name;
        return Load(path, name);
    }
    public GameObject LoadAoteman(string name)
    {
        string path = "AoteMan/" + name;
        return Load(path, name);
    }
    public GameObject LoadUICar(string name)
    {
         string path = "Car/" + name;
         return Load(path, name);
    }
    public GameObject Load(string path,string name)
    {
        GameObject g = Resources.Load<GameObject>(path);
        if (g == null)
        {
            Debug.LogError(path + " load fail");
            return null;
        }
        // Returns a new clone named after the asset rather than the asset itself.
        GameObject g2 = GameObject.Instantiate(g);
        g2.name = name;
        return g2;
    }

    //车辆相关
    public void RecycleCar(GameObject g)
    {
        // LoadCar hands out clones, so destroying one leaves the cached prefab in carDict intact.
        GameObject.Destroy(g);
    }

    public GameObject LoadCar(string name)
    {
        int key = name.GetHashCode();
        GameObject g;
        if (!carDict.TryGetValue(key, out g))
        {
            g = Resources.Load<GameObject>(carPath + name);
            // A failed load stores null under the key. Later calls for the same name then skip
            // Resources and go straight to the error below.
            carDict[key] = g;
        }
        if (g == null)
        {
            Debug.LogError("车不存在:" + name);
            return null;
        }
        // Every call returns a fresh instance of the cached prefab.
        return GameObject.Instantiate(g);
    }

      //路段相关
    /// <summary>
    /// 路段材质
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Material LoadRoadMaterial(string name)
    {
        int key = name.GetHashCode();
        Material g;
        if (!roadMaterialDict.TryGetValue(key, out g))
        {
            g = Resources.Load<Material>(roadMaterialPath+name);
            roadMaterialDict[key] = g;
        }
        if (g == null)
        {
            Debug.LogError("材质不存在:" + name);
            return null;
        }
        // Materials and textures come back as the cached asset itself, so changing one affects
        // every user.
        return g;
    }

    /// <summary>
    /// 路段贴图
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public Texture LoadRoadTexture(string name)
    {
        int key = name.GetHashCode();
        Texture g;
        if (!roadTextureDict.TryGetValue(key, out g))
        {
            g = Resources.Load<Texture>(roadTexturePath + name);
            roadTextureDict[key] = g;
        }
        if (g == null)
        {
            Debug.LogError("贴图不存在:" + name);
            return null;
        }
        return g;
    }

    public GameObject LoadRoad(string name)
    {
        int key = name.GetHashCode();
        GameObject g;
        if (!roadDict.TryGetValue(key, out g))
        {
            g = Resources.Load<GameObject>(roadPath + name);
            roadDict[key] = g;
        }
        if (g == null)
        {
             Debug.LogError("路块不存在:" + name);
            return null;
        }
        return GameObject.Instantiate(g);
    }

    IEnumerator LoadAllRoadTexture(UnityAction LoadCallBack = null)
    {
        List<string> ids = SceneColorData.Instance.GetIDList();
        for (int i = 0; i < ids.Count; i++)
        {
            string name = SceneColorData.Instance.getTexture(ids[i]);
            int key = name.GetHashCode();
            // Names already cached by LoadRoadTexture are skipped. Names that fail here are logged
            // and not added, so a later LoadRoadTexture call tries them again.
            if (!roadTextureDict.ContainsKey(key))
            {
                Texture g = Resources.Load<Texture>(roadTexturePath + name);
                if (g == null)
                {
                    Debug.LogError("路段贴图丢失："+name);
                }
                else
                {
                    roadTextureDict.Add(key, g);
                    // The wait happens only after a newly added texture, so skipped or missing
                    // entries cost no time. 100 new textures take at least 5 s.
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }
        if(LoadCallBack!=null)
        LoadCallBack();
        yield return null;
    }

    IEnumerator LoadAllRoad(UnityAction LoadCallBack = null)
    {
        List<string> ids = GridResData.Instance.GetIDList();
        for (int i = 0; i < ids.Count; i++)
        {
            string name = GridResData.Instance.GetGridResName(ids[i]);
              // Rows whose resource name is "undefined" are skipped without loading.
              if(name.CompareTo("undefined")!=0){
                int key = name.GetHashCode();
                if (!roadDict.ContainsKey(key))
                {
                    GameObject g = Resources.Load<GameObject>(roadPath + name);
                    if (g == null)
                    {
                        Debug.LogError("路段丢失："+name);
                    }
                    else
                    {
                        roadDict.Add(key, g);
                        yield return new WaitForSeconds(0.05f);
                    }
                }
            }
        }
        if(LoadCallBack!=null)
        LoadCallBack();
        yield return null;
    }

    IEnumerator LoadAllCar(UnityAction LoadCallBack = null)
    {
        List<string> ids = CarData.Instance.GetIDList();
        for (int i = 0; i < ids.Count; i++)
        {
            string name = CarData.Instance.GetName(ids[i]);
            int key = name.GetHashCode();
            if (!carDict.ContainsKey(key))
            {
                GameObject g = Resources.Load<GameObject>(carPath + name);

                if (g == null)
                {
                    Debug.LogError("路段丢失：" + name);
                }
                else
                {
                    carDict.Add(key, g);
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }
        // Init passes the road loader as this callback, so this call starts the second stage.
        if (LoadCallBack != null)
            LoadCallBack();
        yield return null;
    }
}

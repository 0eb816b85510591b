/*
 * Loads each sprite atlas from Resources the first time it is asked for and caches it by
 * AtlasType. Init loads both atlases ahead of time, so later GetSprite calls read from the cache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

/// <summary>
/// 图集管理：Resources/Atlas 下的 UIAtlas 和 CarAtlas，CarAtlas 中的图片名是车辆 id。
/// </summary>
public class AtlasManager : MonoSingletonBase<AtlasManager>
{
    private Dictionary<AtlasType, SpriteAtlas> atlasDict = new Dictionary<AtlasType, SpriteAtlas>();

    public override void Init()
    {
        GetAtlas(AtlasType.UIAtlas);
        GetAtlas(AtlasType.CarAtlas);
    }

    public Sprite GetSprite(AtlasType atlasType, string spriteName)
    {
        return GetAtlas(atlasType).GetSprite(spriteName);
    }

    private SpriteAtlas GetAtlas(AtlasType atlasType)
    {
        SpriteAtlas atlas;
        if (!atlasDict.TryGetValue(atlasType, out atlas))
        {
            atlas = Resources.Load<SpriteAtlas>("Atlas/" + atlasType);
            // The result is stored even when Resources.Load finds nothing, so each type is loaded
            // at most once.
            atlasDict[atlasType] = atlas;
        }
        return atlas;
    }
}

/// <summary>
/// 图集，名字即 Resources/Atlas 下的 SpriteAtlas 名。
/// </summary>
public enum AtlasType
{
    UIAtlas,
    CarAtlas
}

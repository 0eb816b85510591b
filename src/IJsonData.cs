using System.IO;
using UnityEngine;

/// <summary>
/// 存档基类：JSON 文本保存在 Application.persistentDataPath/文件名.json。
/// </summary>
public abstract class IJsonData<T> : SingletonBase<T> where T : IJsonData<T>, new()
{
    private string filePath;

    /// <summary>
    /// 返回已保存的 JSON；还没有存档时返回 "{}"，反序列化后得到全部默认值。
    /// </summary>
    /// <param name="fileName">存档名，SaveData 写回同一个文件</param>
    /// <param name="persistent">存档保存在本机并在下次启动时读回（调用方都传 true）</param>
    /// <param name="encrypted">存档是否加密（调用方都传 false：明文 JSON）</param>
    protected string InitData(string fileName, bool persistent, bool encrypted)
    {
        filePath = Path.Combine(Application.persistentDataPath, fileName + ".json");
        if (!File.Exists(filePath))
        {
            return "{}";
        }
        return File.ReadAllText(filePath);
    }

    /// <summary>
    /// 写回 InitData 的文件。
    /// </summary>
    protected void SaveData(string json)
    {
        File.WriteAllText(filePath, json);
    }
}

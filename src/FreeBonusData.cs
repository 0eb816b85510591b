/*
 * Reads a free bonus row's time, weight, description, hint image and hint text by row id. The
 * numeric columns go through GetPropertyToInt and the rest come back as raw text.
 */
using UnityEngine;

public class FreeBonusData : ICSVData<FreeBonusData>
{
    public FreeBonusData()
    {
        InitData("FreeBonusData");
    }
    
    public int GetTime(int id)
    {
        return GetPropertyToInt("time", id);
    }
    
    public int GetWeight(int id)
    {
        return GetPropertyToInt("weight", id);
    }
    
    public string GetDesc(int id)
    {
        return GetProperty("desc", id);
    }
    
    public string GetHintImage(int id)
    {
        return GetProperty("hintImage", id);
    }
    
    public string GetHintText(int id)
    {
        return GetProperty("hintText", id);
    }
    
}

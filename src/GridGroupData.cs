/*
 * Reads a grid group's block ids from columns block1 to block15 of the GridGroupData table.
 */
using UnityEngine;

public class GridGroupData : ICSVData<GridGroupData>
{
    public GridGroupData()
    {
        InitData("GridGroupData");
    }
    /// <summary>
    /// Takes the leading run of filled cells. With block1 to block4 set and block5 empty, _end
    /// becomes 4 and four ints come back. Cells after the first gap are ignored, and fifteen filled
    /// cells give fifteen.
    /// </summary>
    public int[] GetBlockArr(int id) {
        int _end = 15;
        for (int i = 0; i < 15; i++) {
            if (GetProperty("block" + (i + 1), id) == "" || GetProperty("block" + (i + 1), id) == null) {
                _end = i;
                break;
            }
        }
        int[] data = new int[_end];
        for (int i = 0; i < _end; i++) {
            data[i] = int.Parse(GetProperty("block" + (i + 1), id));
        }
        return data;
    }

}

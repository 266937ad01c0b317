/*
 * Places the active Box slots in centred rows and picks empty or filled slots for callers. Awake
 * hides every box, so RefreshLayout only positions boxes that something activated beforehand. Each
 * query works only on boxes that are active at call time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LayoutBox : MonoBehaviour
{
    public List<Box> boxes;

    float w = 170;
    float h = 150;
    int maxCol;
    int maxRow;
    int row;
    int col;
    float x;
    float y;

    private void Awake()
    {
        foreach (var item in boxes)
        {
            item.gameObject.SetActive(false);
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        RefreshLayout();
    }
    public void RefreshLayout()
    {
        var activeBoxes = boxes.Where(item => item.gameObject.activeSelf).ToList();
        if (activeBoxes.Count == 0)
        {
            return;
        }
        // Columns are count/3 rounded up and rows count/columns rounded up; 7 boxes give 3 columns
        // and 3 rows.
        maxCol = (activeBoxes.Count / 3) + (activeBoxes.Count % 3 == 0 ? 0 : 1);
        maxRow = (activeBoxes.Count / maxCol) + (activeBoxes.Count % maxCol == 0 ? 0 : 1);

        for (int i = 0; i < activeBoxes.Count; i++)
        {
            row = i / maxCol;
            col = i % maxCol;
            // Each row is centred on x = 0 using its own box count; for a full row of 3 x is -170,
            // 0 and 170, and the lone box in 7's last row sits at 0.
            x = col * w - 0.5f * w * (row == maxRow - 1 && activeBoxes.Count % maxCol != 0 ? (activeBoxes.Count % maxCol) : maxCol) + 0.5f * w;
            y = -row * h;
            activeBoxes[i].transform.localPosition = new Vector2(x, y);
        }
    }
    /// <summary>
    /// 获取一个空的格子
    /// </summary>
    /// <returns></returns>
    public Box GetEmptyBox()
    {
        var activeBoxes = boxes.Where(item => item.gameObject.activeSelf).ToList();
        var emptyBoxs = activeBoxes.Where(box => box.IsEmpty()).ToList();
        if (emptyBoxs.Count == 0)
        {
            return null;
        }
        // Random empty slot, but index 0 until the SynthesisPlane guide is done, so the tutorial
        // stays predictable; null when none are empty.
        int randomBox = Random.Range(0, emptyBoxs.Count);
        if (!AppData.Instance.completeGuids.Contains(Constants.GuideId.SynthesisPlane))
        {
            randomBox = 0;
        }
        return emptyBoxs[randomBox];
    }
    /// <summary>
    /// 获取已有飞机的格子
    /// </summary>
    /// <returns></returns>
    public List<Box> GetNotEmptyBox()
    {
        var activeBoxes = boxes.Where(item => item.gameObject.activeSelf).ToList();
        var filledBoxes = activeBoxes.Where(box => box.IsNotEmpty()).ToList();
        // Returns null rather than an empty list when no slot holds a plane.
        if (filledBoxes.Count == 0)
        {
            return null;
        }
        return filledBoxes;
    }
}

/*
 * Builds and owns the board. Init creates a Consts.Row by Consts.Col matrix of Grid tiles laid out
 * around the world origin, plus a four-cell-wide frame of border tiles, and must run before any
 * other call. SetTheme reskins every tile and border. ShowActiveGrids reveals a rectangle and
 * records the item-holding tiles in activeGridList, which ResetGrids, GetItemNumber and
 * GetCoinGrids then read. GetMovableGrids walks from a cell in one direction over non-blocked
 * tiles.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GridManager : Singleton<GridManager>
{
    public GameObject gridObject;
    [SerializeField]
    public List<List<Grid>> gridList;
    /// <summary>
    /// Holds only the item-holding tiles from the last ShowActiveGrids, in row-major order.
    /// </summary>
    public List<Grid> activeGridList;
    private List<GameObject> borderList;

    private int row = Consts.Row;
    private int col = Consts.Col;

    private float pivot = 0f;
    private float cellSize;
    private float offsetX;
    private float offsetZ;

    private float padding;

    public void Init()
    {
        padding = 0f;
        cellSize = 1f;
        // Half the board width minus half a cell, so column 0 sits at -offsetX and the last column
        // at +offsetX; with 7 columns and cellSize 1, offsetX = 3.
        offsetX = (cellSize * col / 2f) - cellSize / 2f + padding;
        offsetZ = (cellSize * row / 2f) - cellSize / 2f + padding;

        borderList = new List<GameObject>();
        gridList = new List<List<Grid>>();
        //图形生成
        for (int i = 0; i < row; i++)
        {
            List<Grid> gridline = new List<Grid>();
            for (int j = 0; j < col; j++)
            {
                GameObject temp = Instantiate(Resources.Load(Consts.Path_Prefab + "Grid")) as GameObject;
                // z is negated so row indices grow toward -z; with padding 0 the spacing is one
                // unit.
                Vector3 vector = new Vector3(j + (padding * j), 0f, -(i + (padding * i)));
                // Set before SetParent, whose default keeps this world position.
                temp.transform.localPosition = new Vector3(vector.x - offsetX, 0, vector.z + offsetZ);

                temp.transform.SetParent(transform);
                Grid grid = temp.GetComponent<Grid>();
                grid.Init(i, j);
                gridline.Add(grid);
                // Every tile starts with its block visible.
                temp.transform.Find("block").gameObject.SetActive(true);
            }
            gridList.Add(gridline);
        }
        CreateBorder();
    }

    public List<Grid> GetGridInRow(int r)
    {
        return gridList[r];
    }

    public Grid GetGrid(int r, int c)
    {
        // Out-of-range cells log and return null, so callers that use the result directly must
        // pass in-range coordinates.
        if (r < 0 || r >= row || c < 0 || c >= col)
        {
            Debug.Log("This grid is empty");
            return null;
        }
        else
        {
            return gridList[r][c];
        }
    }

    public void SetTheme(string itemID)
    {
        // One delay is drawn for the whole board, so every tile changes theme at the same moment.
        float tempDelay = Random.Range(0.01f, 0.2f);
        for (int i = 0; i < row; i++)
        {
            for (int j = 0; j < col; j++)
            {
                SetSingleGridTheme(tempDelay, i, j, itemID);
            }
        }

        for (int i = 0; i < borderList.Count; i++)
        {
            // Border tiles get the same outer_ theme material as the tile blocks.
            borderList[i].transform.Find("mesh").GetComponent<Renderer>().material = Resources.Load(Consts.Path_Material + "outer_" + itemID, typeof(Material)) as Material;
        }
    }

    private void SetSingleGridTheme(float delay, int r, int c, string itemID)
    {
        GetGrid(r, c).SetTheme(delay, itemID);
    }

    /*
     * 游戏开始时展示灯光亮起，小球亮起
     */
    public float ShowActiveGrids(int minRow, int maxRow, int minCol, int maxCol)
    {
        // Bounds are inclusive; the list is replaced, so later resets and counts see only the
        // tiles from this call.
        activeGridList = new List<Grid>();
        for (int i = minRow; i <= maxRow; i++)
        {
            for (int j = minCol; j <= maxCol; j++)
            {
                Grid grid = GetGrid(i, j);
                grid.ShowGrid();
                if (grid.IsContainsItem == true)
                {
                    activeGridList.Add(grid);
                }
            }
        }

        Debug.Log("Total actived grid" + activeGridList.Count);

        // Items pop in outward from the middle index in two runs. With 7 items, half = 3 and
        // dur ≈ 0.067. Indices 3, 2, 1, 0 get delays from 0.067 to 0.267, and indices 4, 5, 6 get
        // 0.067 to 0.2.
        int half = activeGridList.Count / 2;
        float tProgress = 0.2f;
        int count = 0;
        float dur = half > 0 ? tProgress / half : tProgress;
        for (int i = half; i >= 0; i--)
        {
            count++;
            activeGridList[i].ShowObject(count * dur);
        }

        count = 0;
        for (int i = half + 1; i < activeGridList.Count; i++)
        {
            count++;
            activeGridList[i].ShowObject(count * dur);
        }


        // Returns tProgress, 0.2, while the first run's delays reach (half+1)*dur.
        return tProgress;
    }

    /// <summary>
    /// Collects consecutive non-blocked tiles from (r, c) in dir, excluding the start cell and
    /// stopping at the first block or edge; returns null only for an unlisted direction. From row 3
    /// going Up with row 1 blocked, it returns row 2 only.
    /// </summary>
    public List<Grid> GetMovableGrids(Direction dir, int r, int c)
    {
        List<Grid> grids = new List<Grid>();
        switch (dir)
        {
            case Direction.Up:
                while (r > 0 && GetGrid(r - 1, c).IsBlock == false)
                {
                    grids.Add(GetGrid(r - 1, c));
                    r -= 1;
                }
                return grids;
            case Direction.Down:
                while (r < row - 1 && GetGrid(r + 1, c).IsBlock == false)
                {
                    grids.Add(GetGrid(r + 1, c));
                    r += 1;
                }
                return grids;
            case Direction.Left:
                while (c > 0 && GetGrid(r, c - 1).IsBlock == false)
                {
                    grids.Add(GetGrid(r, c - 1));
                    c -= 1;
                }
                return grids;
            case Direction.Right:
                while (c < col - 1 && GetGrid(r, c + 1).IsBlock == false)
                {
                    grids.Add(GetGrid(r, c + 1));
                    c += 1;
                }
                return grids;
        }
        return null;
    }

    public float ResetGrids()
    {
        // Returns count*0.01 plus one resetGridDur; 10 tiles with 0.2 give 0.3.
        float temp = (activeGridList.Count * 0.01f + activeGridList[0].ResetGridDur);
        for (int i = 0; i < activeGridList.Count; i++)
        {
            // Staggers each tile's Reset by 0.01 per index.
            activeGridList[i].Reset(i * 0.01f);
        }
        return temp;
    }

    public int GetItemNumber()
    {
        // Counts non-blocked, non-start active tiles; IsContainsItem is not read, so collected
        // tiles still count.
        int num = 0;

        for (int i = 0; i < activeGridList.Count; i++)
        {
            if (activeGridList[i].IsBlock == false)
            {
                if (activeGridList[i].IsStartPoint == false)
                {
                    num++;
                }
            }
        }
        return num;
    }

    //获取可以生成金币的格子
    public List<Grid> GetCoinGrids()
    {
        // Unlike GetItemNumber, start-point tiles are included.
        List<Grid> temp = new List<Grid>();
        for (int i = 0; i < activeGridList.Count; i++)
        {
            if (activeGridList[i].IsBlock == false)
            {
                temp.Add(activeGridList[i]);
            }
        }
        return temp;
    }

    /// <summary>
    /// Fills a frame four cells wide: full-width rows above, including the corners, rows below the
    /// board, then columns on the left and right spanning the board and the band below.
    /// </summary>
    private void CreateBorder()
    {
        //上
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < col + 8; j++)
            {
                GameObject temp = Instantiate(Resources.Load(Consts.Path_Prefab + "Border")) as GameObject;
                Vector3 vector = new Vector3(j + (padding * j), 0f, -(i + (padding * i)));
                // Shifted 4 left and 4 up so the top band starts at the outer top-left corner.
                temp.transform.localPosition = new Vector3(vector.x - offsetX - 4, 0, vector.z + offsetZ + 4);
                // Border tiles are never parented, so they keep the positions set here and are
                // reached only through borderList.
                borderList.Add(temp);
            }
        }

        for (int i = row; i < row + 4; i++)
        {
            for (int j = 0; j < col; j++)
            {
                GameObject temp = Instantiate(Resources.Load(Consts.Path_Prefab + "Border")) as GameObject;
                Vector3 vector = new Vector3(j + (padding * j), 0f, -(i + (padding * i)));
                temp.transform.localPosition = new Vector3(vector.x - offsetX, 0, vector.z + offsetZ);
                borderList.Add(temp);
            }
        }

        for (int i = 0; i < row + 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                GameObject temp = Instantiate(Resources.Load(Consts.Path_Prefab + "Border")) as GameObject;
                Vector3 vector = new Vector3(j + (padding * j), 0f, -(i + (padding * i)));
                temp.transform.localPosition = new Vector3(vector.x - offsetX - 4, 0, vector.z + offsetZ);
                borderList.Add(temp);
            }
        }

        for (int i = 0; i < row + 4; i++)
        {
            for (int j = col; j < col + 4; j++)
            {
                GameObject temp = Instantiate(Resources.Load(Consts.Path_Prefab + "Border")) as GameObject;
                Vector3 vector = new Vector3(j + (padding * j), 0f, -(i + (padding * i)));
                temp.transform.localPosition = new Vector3(vector.x - offsetX, 0, vector.z + offsetZ);
                borderList.Add(temp);
            }
        }
    }
}

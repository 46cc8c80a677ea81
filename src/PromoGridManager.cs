/*
 * Builds and serves the promo board. Init lays out 8 rows by 100 columns of Grid prefabs centred
 * on this object and fills row 4 with items. GetGrid is the bounds-checked lookup the other
 * methods build on; GetMovableGrids walks from a cell to the last free one, and SetTheme sweeps a
 * theme over the board with growing delays. ShowActiveGrids fills activeGridList, which
 * ResetGrids, GetItemNumber and GetCoinGrids then read.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class PromoGridManager : Singleton<PromoGridManager> 
{
	int row = 8;
	int col = 100;
	float cellSize;
	float offsetX;
	float offsetZ;
	float pivot;
	float padding;
	public GameObject gridObject;

	[SerializeField]
	public List<List<Grid>> gridList;
	public List<Grid> activeGridList;

	public void Init()
	{	
		padding = 0f;
		cellSize = 1;
		// The offsets centre the board: offsetX = 100/2 − 0.5 = 49.5 and offsetZ = 8/2 − 0.5 =
		// 3.5. So columns run from x −49.5 to 49.5, and rows run from z 3.5 (row 0) down to −3.5
		// (row 7).
		offsetX = (cellSize * col / 2f - cellSize / 2f) + padding;
		offsetZ = (cellSize * row / 2f - cellSize / 2f) + padding;
		gridList = new List<List<Grid>>();
		for(int i = 0;i < row;i++)
		{
			List<Grid> grids = new List<Grid>();
			for(int j = 0;j < col;j++)
			{
				GameObject temp = Instantiate(Resources.Load(Consts.Path_Prefab + "Grid")) as GameObject;
				Vector3 pivot = new Vector3(j + padding * j,0,- ( i + padding * i));
				temp.transform.localPosition = new Vector3(pivot.x - offsetX, 0, pivot.z + offsetZ);
				// With worldPositionStays false, the position just set is kept as a local one,
				// relative to this object.
				temp.transform.SetParent(transform, false);
				Grid grid = temp.GetComponent<Grid>();
				grid.Init(i,j);
				grids.Add(grid);
				// Row 4 gets a shown item, rotated −90° on Y, in every column except the last one,
				// 99.
				if(i == 4 && j != 99)
				{
					grid.ShowObject(0);
					grid.transform.eulerAngles = new Vector3(0,-90,0);
				}

				temp.transform.Find("block").gameObject.SetActive(true);
			}
			gridList.Add(grids);
		}
	}

	public List<Grid> GetGridInRow(int r)
	{
		return gridList[r];
	}

	public Grid GetGrid(int r, int c)
	{
		if(r < 0 || r >= row || c < 0 || c >= col)
		{
			Debug.Log("This grid is empty");
			return null;
		}
		else
		{
			return gridList[r][c];

		}
	}

	/// <summary>
	/// Runs four sweeps; each restarts its delay at 0 and adds 0.01 s per cell. With 8 rows, the
	/// middle two start at row 7, where i &gt; 7 is already false, so they touch no cells. The
	/// first sweep covers rows 0–7 and columns 0–4, with delays 0.01–0.40 s; the last covers rows
	/// 0–7 and columns 99 down to 5.
	/// </summary>
	public void SetTheme(string itemID)
	{
		float delay = 0;
		for(int i = 0;i <= 7 ;i++)
		{
			for(int j = 0;j <= 4; j ++)
			{
				delay += 0.01f;
				SetSingleGridTheme(delay,i,j,itemID);
				
			}
		}
		
		delay = 0;
		for(int i = row - 1; i > 7 ; i -- )
		{
			for(int j = col - 1; j > 4; j -- )
			{
				delay += 0.01f;
				SetSingleGridTheme(delay,i,j,itemID);

			}
		}
		
		delay = 0;
		for(int i = row - 1; i > 7 ; i -- )
		{
			for(int j = 0;j <= 4;j++)
			{
				delay += 0.01f;
				SetSingleGridTheme(delay,i,j,itemID);

			}
		}
		
		delay = 0;
		for(int i = 0;i <= 7 ;i++)
		{
			for(int j = col -1; j > 4; j -- )
			{
				delay += 0.01f;
				SetSingleGridTheme(delay,i,j,itemID);

			}
		}
	}

	private void SetSingleGridTheme(float delay,int r,int c,string itemID)
	{
		Grid grid = GetGrid(r,c);
		grid.SetTheme(delay,itemID);
	}

	#region show  game
	public float ShowActiveGrids(int minRow,int maxRow,int minCol, int maxCol)
	{
		activeGridList = new List<Grid>();
		for(int r = minRow;r <=  maxRow;r++)
		{
			for(int c = minCol;c <= maxCol;c++)
			{
				Grid grid = GetGrid(r,c);
				grid.ShowGrid();
				activeGridList.Add(grid);
			}
		}
		
		// ShowObject is called outward from the middle index. For 5 cells, half = 2 and per =
		// 0.35: indices 2, 1 and 0 get 0.35, 0.7 and 1.05, while indices 3 and 4 get 0.35 and 0.7.
		var half = activeGridList.Count / 2;
		var dur = 0.7f;
		var count = 0;
		var per = dur / half;
		for(int i = half;i >= 0;i -- )
		{
			count ++;
			activeGridList[i].ShowObject(count * per);
		}
		count = 0;
		for(int i = half + 1; i < activeGridList.Count;i++)
		{
			count ++;
			activeGridList[i].ShowObject(count * per);
		}
		return dur;
	}

	/// <summary>
	/// Collects cells from (r,c) in dir until the next cell is a block or off the board, where
	/// GetGrid returns null.
	/// </summary>
	public List<Grid> GetMovableGrids(Direction dir,int r,
	int c)
	{
		var list = new List<Grid>();
		switch (dir)
		{
			case Direction.Up :
				while(GetGrid(r - 1,c) != null && !GetGrid(r - 1,c).IsBlock)
				{
					list.Add(GetGrid(r - 1 , c));
					r --;
				}
				return list;
			case Direction.Down :
				while(GetGrid(r + 1,c) != null && !GetGrid(r + 1,c).IsBlock)
				{
					list.Add(GetGrid(r + 1 , c));
					r ++;
				}
				return list;
			case Direction.Left :
				while(GetGrid(r ,c - 1) != null && !GetGrid(r ,c - 1).IsBlock)
				{
					list.Add(GetGrid(r  , c - 1));
					c --;
				}
				return list;
			case Direction.Right:
				while(GetGrid(r , c + 1) != null && !GetGrid(r , c + 1).IsBlock)
				{
					list.Add(GetGrid(r  , c + 1));
					c ++;
				}
				return list;

		}
		// Reached only for a Direction value outside the four cases.
		return null;
	}

	public float ResetGrids()
	{
		// Needs activeGridList filled by ShowActiveGrids with at least one cell. Resets start 0.01
		// s apart; for 40 cells with a ResetGridDur of 0.3, the returned time is 0.4 + 0.3 = 0.7
		// s.
		var dur = activeGridList.Count * 0.01f + activeGridList[0].ResetGridDur;
		for(int i = 0;i < activeGridList.Count;i++)
		{
			activeGridList[i].Reset(i * 0.01f);
		}
		return dur;
	}

	public int GetItemNumber()
	{
		var val = 0;
		for(int i = 0;i < this.activeGridList.Count;i++)
		{
			// The start cell is left out of the count, but GetCoinGrids below includes it.
			if(!activeGridList[i].IsBlock && !activeGridList[i].IsStartPoint)
			{
				val ++;
			}
		}
		return val;
	}

	public List<Grid> GetCoinGrids()
	{
		var list = new List<Grid>();
		for(int i = 0;i < this.activeGridList.Count;i ++)
		{
			if(!activeGridList[i].IsBlock)
			{
				list.Add(activeGridList[i]);
			}
		}
		return list;
	}

	#endregion
}

/*
 * Runs the level loop. It loads a level asset from the current level number, marks blocked and
 * item cells on the GridManager, picks a theme from the saved collection, places the player and
 * sends level and progress updates to the UI. Each "GetItem" event counts one item, and reaching
 * the level's total calls LevelClear, which advances the level, saves coins and opens the win
 * page. NextLevel and ResetLevel wait for the grid reset before calling InitLevel again. Init must
 * run first to load saved progress and set totalLevel.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;

public class LevelManager : Singleton<LevelManager>
	{
		public Player player;
		public int totalLevel;
		public int totalItems;
		public int currentItems;
		private bool allLevelClear;

		private LevelMode levelMode;
		CameraScaling cameraScaling;

		private void OnEnable()
		{
			// Subscribes on enable, so GetItem runs once for each "GetItem" event.
			EventManager.StartListening("GetItem", GetItem);
		}

        // Use this for initialization
		public void Init(int testLevel = -1)
		{
			DataManager.Level = Saver.GetLevel();
			DataManager.Coin = Saver.GetCoin();

            transform.Find("GridManager").GetComponent<GridManager>().Init();

			Resources.Load(Consts.Path_Data_LevelOverview + "LevelOverview");
			totalLevel = 61;
			Debug.Log("Total Level: " + totalLevel);

			// Once the saved level passes totalLevel, allLevelClear makes InitData pick random
			// levels.
			if (Saver.GetLevel() > totalLevel)
			{
				allLevelClear = true;
			}


		}


		/// <summary>
		/// Returns the level asset for DataManager.Level. Level 0 is treated as 1, and after all
		/// levels are cleared a random level from 1 to totalLevel is used.
		/// </summary>
		LevelDataBase InitData()
		{
			int level = DataManager.Level;

			if (level == 0)
			{
				level = 1;
				DataManager.Level = 1;
			}

			if (allLevelClear)
			{
				level = UnityEngine.Random.Range(0, totalLevel) + 1;
				Debug.Log(level);
			}

			string levelNumber;
			// Pads the number to three digits: 7 gives "007" and 42 gives "042". A level of 100
			// would give "0100".
			if (level > 9)
			{
				levelNumber = "0" + level;
			}
			else
			{
				levelNumber = "00" + level;
			}

			return Resources.Load(Consts.Path_Data_Level + "Level" + levelNumber) as LevelDataBase;
		}

		public void InitLevel()
		{
			Saver.SaveLevel(DataManager.Level);
			Game.Instance.UmengStartLevel(DataManager.Level);
			

			LevelDataBase data = InitData();
			levelMode = data.levelMode;
			Debug.Log(data);
			ResetCamera(data.CameraScale);

			// After the scan, minRow/minCol hold the lowest blocked row/column and maxRow/maxCol
			// the highest.
			int minRow = Consts.Row;
			int maxRow = 0;

			int minCol = Consts.Col;
			int maxCol = 0;

			// Map is indexed [column, row]. Each blocked cell (value 1) becomes a block, loses its
			// item and widens the bounding box of blocked cells.
			for (int r = 0; r < Consts.Row; r++)
			{
				for (int c = 0; c < Consts.Col; c++)
				{
					if (data.Map[c, r] == 1)
					{
						if (r < minRow)
						{
							minRow = r;
						}
						if (r > maxRow)
						{
							maxRow = r;
						}
						if (c < minCol)
						{
							minCol = c;
						}
						if (c > maxCol)
						{
							maxCol = c;
						}

						Grid grid = GridManager.Instance.GetGrid(r, c);
						grid.IsBlock = true;
						grid.HideItem();
					}
				}
			}

			//Init Grid
			for (int r = minRow; r <= maxRow; r++)
			{
				for (int c = minCol; c <= maxCol; c++)
				{
					// Inside the bounding box, each open cell (value 0) is set to hold an item. If
					// the map has no blocked cells, minRow stays at Consts.Row above maxRow 0, and
					// this loop does nothing.
					Grid grid = GridManager.Instance.GetGrid(r, c);
					if (data.Map[c, r] == 0)
					{
						grid.IsContainsItem = true;
						grid.IsBlock = false;
					}
				}
			}

			totalItems = 0;
			currentItems = 0;

			// time is the duration of the grid reveal and is passed on to player.Show.
			float time = GridManager.Instance.ShowActiveGrids(minRow, maxRow,minCol,maxCol);

			//choose theme randomly
			Dictionary<int, string> collections = Saver.GetItem();
			List<string> themeList = new List<string>();
			List<ItemDataBase> itemList = Game.Instance.itemList;

			// Only item indices found in the saved collection become theme candidates. themeList
			// must hold at least one entry for the random pick below.
			for (int i = 0; i < itemList.Count;i++)
			{
				if(collections.ContainsKey(i))
				{
					themeList.Add(collections[i]);
				}
			}

			string theme = themeList[Random.Range(0, themeList.Count)];
			// A forced theme overrides the random pick for one level and is then cleared.
			if (DataManager.forceItem != null)
			{
				theme = DataManager.forceItem;
				DataManager.forceItem = null;
			}

			// Gold levels use the "coin" theme and tell listeners that a bonus level is on.
			if(data.levelMode == LevelMode.Gold)
			{
				GridManager.Instance.SetTheme("coin");
					EventManager.TriggerEvent("OnBonusLevel");
			}
			else
			{
				GridManager.Instance.SetTheme(theme);
				EventManager.TriggerEvent("OffBonusLevel");
			}

			player.Init(data.StartCol, data.StartRow);
			Grid startPoint = GridManager.Instance.GetGrid(data.StartCol, data.StartRow);
			startPoint.IsStartPoint = true;
            startPoint.HideItem();
			player.Show(time);
			// totalItems is read only after the start cell's item has been hidden.
			totalItems = GridManager.Instance.GetItemNumber();

			EvtArgs args = new EvtArgs
			{
				Level = DataManager.Level,
				CurrentItems = currentItems,
				TotalItems = totalItems,
			};

			UI.Instance.EventHandler("E_UpdateLevel", args);
			UI.Instance.EventHandler("E_UpdateProgress", args);
			UI.Instance.EventHandler("E_OnInGamePage", null);

		}

		public void GetItem()
        {
			currentItems++;

			EvtArgs args = new EvtArgs();
			args.CurrentItems = currentItems;
			args.TotalItems = totalItems;
			UI.Instance.EventHandler("E_UpdateProgress", args);

			// Uses exact equality, so the clear fires on the item that brings the count to
			// totalItems.
			if (currentItems == totalItems)
			{
				LevelClear();
			}
		}

		private void LevelClear()
		{
			Game.Instance.UmengFinishLevel(DataManager.Level);
			Sound.Instance.PlayEffect("win");

			// Advances the level. Past totalLevel, later InitData calls pick random levels.
			DataManager.Level++;
			if (DataManager.Level > totalLevel)
			{
				allLevelClear = true;
				Debug.Log("--- Clear All Level --- ");
			}

			VFXManager.Instance.PlayVFX("win",player.transform);
			player.Hide();

			EvtArgs args = new EvtArgs
			{
				TotalItems = totalItems,
			};

			// Gold levels report five times the item count, so 20 items show as 100.
			if (levelMode == LevelMode.Gold)
			{
				args.TotalItems *= 5;
			}

			UI.Instance.EventHandler("E_OnWinPage", args);

			GridManager.Instance.ResetGrids();

			Debug.Log("Save Coin: " + DataManager.Coin);
			Saver.SaveCoin(DataManager.Coin);
			UI.Instance.EventHandler("E_WinPageEndCollectCoin", null);
		}

		public void NextLevel()
		{
			// Waits for the reset duration returned by ResetGrids before building the next level.
			float delayTime = GridManager.Instance.ResetGrids();
			DOVirtual.DelayedCall(delayTime, () =>
			{
			InitLevel();
		});
		}

		public void ResetLevel()
		{
			// Waits one second, then resets the grid and waits for that duration. InitLevel then
			// reloads the same level, because DataManager.Level is unchanged.
			DOVirtual.DelayedCall(1f, () =>
			{
				float delayTime = GridManager.Instance.ResetGrids();
				DOVirtual.DelayedCall(delayTime, () =>
				{
				InitLevel();
			});
			});
		}


		/// <summary>
		/// Maps the scale setting to a field of view of 56, 68 or 78 and tweens the main camera
		/// over one second. No tween runs when the setting equals the last one applied, and
		/// cameraScaling starts at the enum's default value.
		/// </summary>
		private void ResetCamera(CameraScaling cs)
		{
			float targetValue = 0;
			float t = 1f;

			switch (cs)
			{
				case CameraScaling.Min:
					targetValue = 56f;
					break;
				case CameraScaling.Medium:
					targetValue = 68f;
					break;
				case CameraScaling.Max:
					targetValue = 78f;
					break;
			}

			if (cameraScaling == cs)
				return;

			Camera.main.DOFieldOfView(targetValue, t).SetEase(Ease.InOutSine);
			cameraScaling = cs;
		}

	}

/*
 * Plays the level loop through the host and checks the board rules behind it. The scenario tests
 * cover the start page and board size, a swipe that collects items and moves the progress, the win
 * payout and next level, and a gold level. The rule tests call GridManager directly.
 * EveryLevelCanBeCleared loads each level in turn and hands its item cells to Solve. Solve runs a
 * breadth-first search over (row, column, collected-items bitmask), moving only along
 * GetMovableGrids slides, and fails the level if the mask can never fill.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 1 to 3 through the host's scene, and the board rules they rest on.
public class LevelFlowTests : HostTest
{
    [Fact]
    public void StartShowsTheStartPageAndBuildsTheBoard()
    {
        Start();
        // A fresh host shows the start button, hides the prepare page and builds a Row by Col
        // board.
        Assert.True(Shown("StartPage/btn_start"));
        Assert.False(Shown("PreparePage"));
        Assert.Equal(Consts.Row, GridManager.Instance.gridList.Count);
        Assert.All(GridManager.Instance.gridList, row => Assert.Equal(Consts.Col, row.Count));
    }

    [Fact]
    public void ASwipeCollectsTheItemsAndTheProgressFollows()
    {
        Start();
        Run("click StartPage/btn_start", "wait 1");
        // Level 1 has four items, and a single right swipe collects them all and leaves the player
        // at column 5.
        Assert.Equal("0/4", Text("InGamePage/Progress/text"));
        Run("swipe right", "wait 0.5");
        Assert.Equal("4/4", Text("InGamePage/Progress/text"));
        Assert.Equal(5, Player.Instance.col);
    }

    [Fact]
    public void WinPaysTheCoinsAndNextLevelLoadsLevelTwo()
    {
        Start();
        Run("click StartPage/btn_start", "wait 1", "swipe right", "wait 0.5");
        Assert.True(Shown("WinPage"));
        // The win page shows "+ 4" at once, but the coins reach DataManager, the save and the
        // global text only after the 3-second wait.
        Assert.Equal("+ 4", Text("WinPage/Coins/text"));
        Run("wait 3");
        Assert.Equal(4, DataManager.Coin);
        Assert.Equal(4, Saver.GetCoin());
        Assert.Equal("4", Text("GlobalPage/Coin/text"));

        Run("click WinPage/btn_next_level", "wait 1");
        // Next level saves level 2 and shows the prepare page, which the next swipe hides.
        Assert.Equal(2, Saver.GetLevel());
        Assert.Equal("LEVEL 2", Text("InGamePage/Level/current"));
        Assert.True(Shown("PreparePage"));
        Run("swipe right", "wait 0.5");
        Assert.False(Shown("PreparePage"));
    }

    [Fact]
    public void AGoldLevelPaysFiveCoinsAnItem()
    {
        Save("{\"Level\":5,\"FirstTime\":false}");
        Start();
        Run("click StartPage/btn_start", "wait 1");
        Assert.True(Shown("InGamePage/vfx"));
        // On level 5 each item shows "+5", so four items pay 4 × 5 = 20; the floating number is
        // gone by the end.
        Run("swipe down", "wait 0.3");
        Assert.Equal("+5", Text("GlobalPage/FloatingNum(Clone)"));
        Run("wait 1", "swipe left", "wait 1", "swipe right", "wait 3");
        Assert.Equal("+ 20", Text("WinPage/Coins/text"));
        Assert.Equal(20, Saver.GetCoin());
        Assert.Null(Host.Find("GlobalPage/FloatingNum(Clone)"));
    }

    [Fact]
    public void MovableGridsStopBeforeAWallAndAtTheEdge()
    {
        Start();
        GridManager grids = GridManager.Instance;
        // From (0,0) on the fresh board, a right slide covers Col - 1 cells, while up (top edge)
        // and left from (3,0) give nothing.
        Assert.Equal(Consts.Col - 1, grids.GetMovableGrids(Direction.Right, 0, 0).Count);
        Assert.Empty(grids.GetMovableGrids(Direction.Up, 0, 0));
        Assert.Empty(grids.GetMovableGrids(Direction.Left, 3, 0));

        Run("click StartPage/btn_start");
        // Once level 1 loads, a right slide from (5,1) covers columns 2 to 5 and stops there.
        List<Grid> path = grids.GetMovableGrids(Direction.Right, 5, 1);
        Assert.Equal(new[] { 2, 3, 4, 5 }, path.Select(g => g.Col));
        Assert.Empty(grids.GetMovableGrids(Direction.Up, 5, 1));
    }

    [Fact]
    public void EveryLevelCanBeCleared()
    {
        Start();
        GridManager grids = GridManager.Instance;
        LevelManager levels = LevelManager.Instance;
        for (int level = 1; level <= levels.totalLevel; level++)
        {
            // The level is set before InitLevel so each pass builds that level, and ResetGrids
            // clears the board before the next pass.
            DataManager.Level = level;
            levels.InitLevel();
            // Item cells are active cells that are neither blocks nor the start point, and their
            // count must match totalItems.
            List<Grid> items = grids.activeGridList.Where(g => !g.IsBlock && !g.IsStartPoint).ToList();
            Assert.Equal(levels.totalItems, items.Count);
            Assert.True(Solve(grids, items, Player.Instance.row, Player.Instance.col), "level " + level);
            grids.ResetGrids();
        }
    }

    // Breadth-first over (cell, items collected), moving only by GetMovableGrids.
    static bool Solve(GridManager grids, List<Grid> items, int row, int col)
    {
        // There is one bit per item; four items give all = 0b1111 = 15.
        ulong all = (1UL << items.Count) - 1;
        // A state is a cell together with the collected set, so a cell can be visited again once
        // more items have been collected.
        var seen = new HashSet<(int, int, ulong)> { (row, col, 0) };
        var queue = new Queue<(int, int, ulong)>(seen);
        while (queue.Count > 0)
        {
            var (r, c, mask) = queue.Dequeue();
            if (mask == all)
            {
                return true;
            }
            foreach (Direction d in new[] { Direction.Up, Direction.Down, Direction.Left, Direction.Right })
            {
                // One move is a whole slide, and an empty path means that direction is blocked.
                List<Grid> path = grids.GetMovableGrids(d, r, c);
                if (path.Count == 0)
                {
                    continue;
                }
                ulong next = mask;
                foreach (Grid g in path)
                {
                    // Cells in the path that are items set their bit; other cells give -1 and add
                    // nothing.
                    int i = items.IndexOf(g);
                    next |= i >= 0 ? 1UL << i : 0;
                }
                // The new state sits at the slide's last cell, and Add returns false when that
                // state was already queued.
                if (seen.Add((path[^1].Row, path[^1].Col, next)))
                {
                    queue.Enqueue((path[^1].Row, path[^1].Col, next));
                }
            }
        }
        // The queue ran out before every bit was set, so some item cannot be reached.
        return false;
    }
}

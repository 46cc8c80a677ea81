/*
 * Drives a running host scene with text commands (keys, clicks, waits, sends) and checks component
 * behaviour: promo board movement, button scaling, scrolling backgrounds, shop models, effects,
 * HUD, the collider checker and a few public scene calls. Each test starts a fresh host through
 * HostTest.Start. It then reads results from singletons, scene objects found by path, Saver and
 * the captured Output text. The waits matter, because animations, fades and timed removals only
 * show up after time has advanced.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 12 and 13: the promo scene and the components.
public class ComponentTests : HostTest
{
    [Fact]
    public void PromoMStopsAtTheBoardsEdge()
    {
        // Start appends the save folder after this argument, so the host gets "--promo --save
        // <dir>".
        Start("--promo");
        Run("wait 1");
        // Row 4 of the promo board holds 100 cells, and cell (4,5) begins with a visible item.
        Assert.Equal(100, PromoGridManager.Instance.GetGridInRow(4).Count);
        Assert.True(PromoGridManager.Instance.GetGrid(4, 5).item.gameObject.activeSelf);
        // After M and one second, the asserts pin the promo player at (7,0), with cell (6,0)
        // emptied and seven movable cells upward from there.
        Run("key M", "wait 1");
        Assert.Equal((7, 0), (PromoPlayer.Instance.row, PromoPlayer.Instance.col));
        Assert.False(PromoGridManager.Instance.GetGrid(6, 0).IsContainsItem);
        Assert.Equal(7, PromoGridManager.Instance.GetMovableGrids(Direction.Up, 7, 0).Count);
        // Any logged exception during the move fails the test, even if the positions match.
        Assert.DoesNotContain("Exception", Output.ToString());
    }

    [Fact]
    public void ButtonsFeelThePressAndTheBackgroundsScroll()
    {
        Start();
        Run("wait 1");
        Transform start = Host.Find("StartPage/btn_start");
        // The start button has already grown past 1.01 after one second, with no input, so its
        // idle animation runs on its own.
        Assert.True(start.localScale.x > 1.01f);
        Run("click StartPage/policy");
        Assert.Contains("open url: https://info.example/page", Output.ToString());
        // Right after the click the policy button is pressed below scale 1, and one second later
        // it has settled at 0.9 to three decimals.
        Assert.True(Host.Find("StartPage/policy").localScale.x < 1);
        Run("wait 1");
        Assert.Equal(0.9f, Host.Find("StartPage/policy").localScale.x, 3);
        // Both backgrounds scroll at minus one unit per second of Time.time: the camera background
        // along y on its renderer material, and the start page image along x.
        Assert.Equal(-Time.time, Host.Find("Main Camera/bg").GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, 3);
        Assert.Equal(-Time.time, Host.Find("StartPage/bg").GetComponent<Image>().material.GetTextureOffset("_MainTex").x, 3);
    }

    [Fact]
    public void ShopModelsTurnAndFollowTheTab()
    {
        // The save is written before Start so the host reads FirstTime as false.
        Save("{\"FirstTime\":false}");
        Start();
        Run("click StartPage/btn_start", "wait 1", "click PreparePage/btn_shop", "click ShopPage/Tabs/tab_1", "wait 1");
        Transform model = Host.Find("ItemCamera/Cameras/cam2/Container/item");
        // With tab_1 chosen, cam2 shows the "grape" mesh, turned to between 25 and 35 degrees in y
        // after one second.
        Assert.Equal("grape", model.GetComponent<MeshFilter>().mesh.name);
        Assert.InRange(model.localEulerAngles.y, 25, 35);
        // UpdateItem with argument 4 swaps the item camera's mesh for one named "4".
        Run("send ItemCamera UpdateItem 4");
        Assert.Equal("4", Host.Find("ItemCamera/item").GetComponent<MeshFilter>().mesh.name);
    }

    [Fact]
    public void EffectsAndTheHudComeAndGo()
    {
        Start();
        Run("send Game PlayVFX win Player", "send Game PlayUIVFX coin Player Canvas 5");
        // One world effect under VFXManager plus one coin clone under Canvas makes the expected 2.
        Assert.Equal(2, VFXManager.Instance.transform.childCount + Host.Find("Canvas").Cast<Transform>().Count(t => t.name == "coin_vfx(Clone)"));
        Run("wait 1.1");
        // VFXManager still holds one child at 1.1 seconds and none by 3.1 seconds.
        Assert.Equal(1, VFXManager.Instance.transform.childCount);
        Run("wait 2");
        Assert.Equal(0, VFXManager.Instance.transform.childCount);

        Run("send HUD UpdateHealth 30 120", "send HUD FloatingNumber 7");
        // 30 of 120 health gives a fill of 30 / 120 = 0.25.
        Assert.Equal(0.25f, Host.Find("HUD/fill").GetComponent<Image>().fillAmount);
        // The floating number is added as the HUD's third child, and after 0.6 seconds the HUD is
        // back to two children.
        Assert.Equal("7", Host.Find("HUD").GetChild(2).GetComponent<Text>().text);
        Run("wait 0.6");
        Assert.Equal(2, Host.Find("HUD").childCount);

        Run("send Canvas GameOver", "wait 0.6");
        // GameOver fades the mask to full alpha within 0.6 seconds.
        Assert.Equal(1, UI.Instance.mask.color.a);
        // Each "x,y" argument becomes a Vector3 with z 0, and the line drawn between the two
        // points is printed to Output.
        Run("send HUD DrawLineBetweenTowPoints 1,2 3,4");
        Assert.Contains("line: (1.0, 2.0, 0.0) to (3.0, 4.0, 0.0)", Output.ToString());
    }

    [Fact]
    public void ColliderCheckerAnswersOnlyThePlayer()
    {
        Start();
        // Three sends: default checker type, then AttackChecker, then the target untagged; only
        // the first two produce a line.
        Run("send ColliderChecker OnTriggerStay2D Target");
        Host.Find("ColliderChecker").GetComponent<ColliderChecker>().checkerType = CheckerType.AttackChecker;
        Run("send ColliderChecker OnTriggerStay2D Target");
        Host.Find("Target").gameObject.tag = "Untagged";
        Run("send ColliderChecker OnTriggerStay2D Target");
        // Lines are trimmed so trailing whitespace such as '\r' does not break the comparison.
        Assert.Equal(new[] { "ColliderChecker: view", "ColliderChecker: attack" },
            Output.ToString().Split('\n').Where(l => l.StartsWith("ColliderChecker")).Select(l => l.Trim()));
    }

    [Fact]
    public void TheScenesOtherPublicCallsWork()
    {
        Save("{\"FirstTime\":false}");
        Start();
        Run("click StartPage/btn_start", "wait 1", "click PreparePage/btn_shop", "wait 1");
        // The in-memory and saved coins are both set to 500, so the unlock reads and stores the
        // same amount.
        DataManager.Coin = 500;
        Saver.SaveCoin(500);
        // UnlockByOrder stores "candy" under key 1 and costs 100, which leaves 400.
        Run("send Canvas/ShopPage UnlockByOrder", "wait 1");
        Assert.Equal("candy", Saver.GetItem()[1]);
        Assert.Equal(400, Saver.GetCoin());

        Run("click ShopPage/Mainboard/btn_close", "click PreparePage/btn_home", "wait 1", "send Canvas/HomePage Refresh 3 7");
        Assert.Equal("3/7", Text("HomePage/Bar/text"));

        // With 450 in memory and 400 saved, ShowNextLevelButton writes 450 to the save and scales
        // the button to 1 within a second.
        DataManager.Coin = 450;
        Run("send Canvas/WinPage ShowNextLevelButton", "wait 1");
        Assert.Equal(450, Saver.GetCoin());
        Assert.Equal(1, Host.Find("WinPage/btn_next_level").localScale.x, 3);
    }
}

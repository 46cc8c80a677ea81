/*
 * Checks Saver reads and writes and DataManager's price rules. Each test gets its own fresh folder
 * as Application.persistentDataPath, and Dispose deletes it. The assembly attribute turns off
 * parallel runs for all tests, since these tests and the host tests share static state such as
 * persistentDataPath, Engine.Output and DataManager fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Saves and prices, on an empty save folder of each test's own.
public class SaverTests : IDisposable
{
    public SaverTests()
    {
        // The folder is set in the constructor, so it is fresh for each test.
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "savertest-" + Guid.NewGuid());
    }

    public void Dispose()
    {
        if (Directory.Exists(Application.persistentDataPath))
        {
            Directory.Delete(Application.persistentDataPath, true);
        }
    }

    [Fact]
    public void EmptySaveGivesDefaults()
    {
        Assert.Equal(1, Saver.GetLevel());
        Assert.Equal(0, Saver.GetCoin());
        Assert.Empty(Saver.GetItem());
        Assert.Empty(Saver.GetHouse());
        Assert.True(Saver.GetSoundState());
        Assert.True(Saver.GetFirstShare());
        Assert.False(Saver.GetIsGetGift());
        // These are the values Saver returns when no save file exists yet.
        Assert.Equal("1514736000", Saver.GetUpdateTime());
    }

    [Fact]
    public void SavedValuesReadBackFromTheFile()
    {
        Saver.SaveLevel(7);
        Saver.SaveCoin(250);
        Saver.SaveItem(new Dictionary<int, string> { { 0, "fruit" }, { 12, "cake" } });
        Saver.SaveHouse(new List<int> { 100, 3 });
        Saver.SaveSoundState(false);
        // SetFirstShare(1) makes GetFirstShare read back false.
        Saver.SetFirstShare(1);

        // Saving writes SaveFile.es3 directly under persistentDataPath.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "SaveFile.es3")));
        Assert.Equal(7, Saver.GetLevel());
        Assert.Equal(250, Saver.GetCoin());
        Assert.Equal("cake", Saver.GetItem()[12]);
        Assert.Equal(new List<int> { 100, 3 }, Saver.GetHouse());
        Assert.False(Saver.GetSoundState());
        Assert.False(Saver.GetFirstShare());
    }

    [Fact]
    public void FirstTimeLoginIsTrueOnceOnly()
    {
        // The first call reports true and records the login, so the second reports false.
        Assert.True(Saver.IsFirstTimeLogin());
        Assert.False(Saver.IsFirstTimeLogin());
    }

    [Theory]
    [InlineData(3725, "01:02:05")]
    [InlineData(86399, "23:59:59")]
    public void TimeCycleFormatsSeconds(long seconds, string text)
    {
        // 3725 seconds is 1 h 2 min 5 s, giving "01:02:05"; 86399 is the last second of a day,
        // giving "23:59:59".
        Assert.Equal(text, Saver.TimeCycle(seconds));
    }

    [Fact]
    public void ShopPriceGrowsByThreeHundredAnItem()
    {
        Saver.SaveItem(new Dictionary<int, string> { { 0, "fruit" } });
        // One owned item costs 100 and four cost 1000, which fits 100 + 300 × (count − 1).
        Assert.Equal(100, DataManager.GetPrice());
        Saver.SaveItem(new Dictionary<int, string> { { 0, "a" }, { 1, "b" }, { 2, "c" }, { 3, "d" } });
        Assert.Equal(1000, DataManager.GetPrice());
    }

    [Fact]
    public void HousePriceFollowsHousesAndLastProgress()
    {
        Saver.SaveHouse(new List<int> { 0 });
        // One house at 0 prices at 500, and houses [100, 100, 2] price at 1100.
        Assert.Equal(500, DataManager.GetHousePrice());
        Saver.SaveHouse(new List<int> { 100, 100, 2 });
        Assert.Equal(1100, DataManager.GetHousePrice());
    }
}

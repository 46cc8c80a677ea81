/*
 * Keeps shared static game state and prices purchases from the saved item dictionary and house
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DataManager
{
    public static string forceItem;
    public static int Level;
    public static int Coin;
    public static Dictionary<int, string> Items = new Dictionary<int, string>();

    public static int GetPrice() {
        // With three saved items, the price is (3-1)*300+100 = 700.
        return (Saver.GetItem().Count - 1) * 300 + 100;
    }

    public static int GetHousePrice()
    {
        var houseList = Saver.GetHouse();
        return houseList.Count * 200 + houseList[houseList.Count - 1] * 100 + 300;
    }
}

/*
 * Runs the house-upgrade screen from a static list in which each entry holds one house's progress,
 * loaded and saved through Saver. Show loads the list and makes its last entry current, Init
 * displays that house through HomeManager, and Refresh sets the arrows, upgrade button and bar.
 * Upgrade spends coins to add one step, and when a house reaches its item count Refresh marks it
 * 100 and appends an entry for the next house.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;
using DG.Tweening;
using Sirenix.OdinInspector;
using System.Linq;

public class HomePage : BaseUI
{

    /// <summary>
    /// Index is the house, value is the number of upgrades bought there, replaced by 100 once that
    /// house is complete.
    /// </summary>
    public static List<int> House;
    private Transform btn_upgrade;
    private Transform btn_back;
    private Transform btn_next;
    private TextMeshProUGUI text_coin;
    private TextMeshProUGUI text_bar;
    private Image bar;
    private int house_id;
    private int house_progress;
    private int max_progress;
    
    private Transform btn_left;
    private Transform btn_right;
    /// <summary>
    /// Houses are indexed 0 to 3, and Refresh never appends an entry beyond index 3.
    /// </summary>
    private int max_house = 4;

    public void Start()
    {
        btn_upgrade = this.transform.Find("Buttons/btn_upgrade");
        btn_left = this.transform.Find("btn_left");
        btn_right = this.transform.Find("btn_right");
        btn_next = this.transform.Find("Buttons/btn_next");
        btn_upgrade.gameObject.SetActive(true);

        text_coin = btn_upgrade.Find("text").GetComponent<TextMeshProUGUI>();
        btn_back = this.transform.Find("Buttons/btn_back");
        text_bar = this.transform.Find("Bar/text").GetComponent<TextMeshProUGUI>();
        bar = this.transform.Find("Bar/fill").GetComponent<Image>();
        this.gameObject.SetActive(false);
    }

    public void Show()
    {
        FadeInCanvasGroup(0.3f);
       

        House = Saver.GetHouse();
        // On first use the list is empty, so house 0 starts at zero and that entry is saved at
        // once.
        if (House.Count <= 0){
            house_id = 0;
            house_progress = 0;
            House.Add(house_progress);
            Saver.SaveHouse(House);
        }else{
            // Otherwise the newest house, the last entry, becomes current with its saved progress.
            house_id = House.Count - 1;
            house_progress = House[house_id];
        }
        
        Init();

    }

    private void Init()
    {
        Singleton<HomeManager>.Instance.Show(house_id, House[house_id]);
        // Read after HomeManager.Show so the count belongs to the house just displayed.
        max_progress = Singleton<HomeManager>.Instance.GetHouseItemNum();
        house_progress = House[house_id];

        this.Refresh();
    }

    public void Hide()
    {
        FadeOutCanvasGroup(0.3f);
    }

    public void OnRight()
    {
        Singleton<HomeManager>.Instance.HideHouse();
        house_id++;
        // Init repeats this Show call with the same house and progress.
        Singleton<HomeManager>.Instance.Show(house_id, House[house_id]);
        this.Init();
    }

    public void OnLeft()
    {
        Singleton<HomeManager>.Instance.HideHouse();
        house_id--;
        Singleton<HomeManager>.Instance.Show(house_id, House[house_id]);
        this.Init();
    }

    public void OnNext()
    {
        this.OnRight();
    }

    public void Upgrade()
    {
        int price = DataManager.GetHousePrice();
        
        if(DataManager.Coin >= price ) {
            DataManager.Coin -= price;

            Saver.SaveCoin(DataManager.Coin);
            EventManager.TriggerEvent("E_UpdateGolbalCoin");
            Singleton<Game>.Instance.LogHouseUseCoin(price);
            Saver.SaveHouseUpgradeCount(Saver.GetHouseUpgradeCount() + 1);
            // HomeManager receives the progress before the increment, so the first upgrade of a
            // house passes 0.
            Singleton<HomeManager>.Instance.Upgrade(house_progress);

            this.house_progress++;

            House[house_id] = house_progress ;
            Saver.SaveHouse(House);
            this.Refresh();
            Singleton<Sound>.Instance.PlayEffect("unlock");
        }else{
            Debug.Log("Not Enough Coin");
            EventManager.TriggerEvent("E_NotEnoughMoney");
        }
    }

    public void Refresh()
    {
        btn_next.gameObject.SetActive(false);
        btn_left.gameObject.SetActive(false);
        btn_right.gameObject.SetActive(false);
        btn_upgrade.gameObject.SetActive(true);


        if (house_id != 0){
            btn_left.gameObject.SetActive(true);
        }
        // The right arrow appears only when a later house already exists in House and the current
        // one is not index 3.
        if (house_id != max_house-1 && house_id < House.Count-1){
            btn_right.gameObject.SetActive(true);
        }


        // When progress equals the item count, say 5 of 5, the house is stored as 100 so later
        // refreshes of it take the completed branch.
        if (house_progress == max_progress)
        {
            house_progress = 100;
            House[house_id]= 100;
            Saver.SaveHouse(House);

            // Houses 0 to 2 open the next house by appending a zero entry, and btn_next then moves
            // to it through OnRight.
            if (house_id < max_house-1)
            {
                House.Add(0);
                Saver.SaveHouse(House);
                btn_next.gameObject.SetActive(true);
            }

        }

        if(house_progress == 100){
            btn_upgrade.gameObject.SetActive(false);
            text_bar.text = "100%";
            bar.fillAmount = 1 ;
        }else{
            text_coin.text = DataManager.GetHousePrice().ToString();
            text_bar.text = house_progress.ToString() + "/" + max_progress.ToString();
            bar.fillAmount = (float)house_progress / max_progress ;
        }

    }

    /// <summary>
    /// Sets only the bar and its text from the caller's values, leaving buttons and House
    /// untouched.
    /// </summary>
    public void Refresh(int progress,int max)
    {
        text_bar.text = progress.ToString() + "/" + max.ToString();
        bar.fillAmount = (float)progress / max ;
    }
    
    public void Back()
    {
        Hide();
        Singleton<UI>.Instance.CloseHome();
    }


}

/*
 * Pre-level page that shows shop and home buttons (hidden on first login) and a pip on the shop
 * button, and hides itself when the player moves or the next level is requested. Start subscribes
 * it to the "PlayerMove" and "CheckShopButtonPip" events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;



public class PreparePage : BaseUI
{
    private Transform btn_shop;
    private Transform btn_home;

    private void Start()
    {
        this.gameObject.SetActive(false);
        btn_shop = this.transform.Find("btn_shop");
        btn_home = this.transform.Find("btn_home");

        EventManager.StartListening("PlayerMove", PlayerMove);
        EventManager.StartListening("CheckShopButtonPip",CheckPip);
    }

    public void Show()
    {
        this.FadeInCanvasGroup(0.3f);
        // Arms PlayerMove again, so the first move of this level hides the page.
        Singleton<Player>.Instance.MoveCounter = 0;

        this.CheckPip();
        btn_shop.gameObject.SetActive(true);
        btn_home.gameObject.SetActive(true);
        // Both buttons were just enabled, so only a first-login player loses them.
        if (Saver.IsFirstTimeLogin())
        {
            btn_shop.gameObject.SetActive(false);
            btn_home.gameObject.SetActive(false);
        }
        // From level 30 the Tips object is hidden, and nothing here turns it back on.
        if(DataManager.Level >= 30) {
            this.transform.Find("Tips").gameObject.SetActive(false);
        }

    }

    public void Hide()
    {
        this.FadeOutCanvasGroup(0.3f);
    }

    public void OnNextLevel()
    {
        Singleton<LevelManager>.Instance.NextLevel();
        this.Hide();
    }

	public void PlayerMove(){
		this.Hide();
	}

    public void OnHome()
    {
        Singleton<UI>.Instance.OpenHome();
    }

    private void CheckPip()
    {
        Dictionary<int,string> ownedItems = Saver.GetItem();
        Debug.Log(ownedItems.Count);
        Debug.Log(Singleton<Game>.Instance.itemList.Count);
        // Once the saved items number at least Game.itemList's count, the pip stays off whatever
        // the coins.
        if (ownedItems.Count >= Singleton<Game>.Instance.itemList.Count)
        {
            btn_shop.Find("pip").gameObject.SetActive(false);
            return;
        }
        
        int playerCoin = Saver.GetCoin();
        int itemPrice = DataManager.GetPrice();
        // Otherwise the pip shows exactly when saved coins cover the next item's price.
        if (playerCoin >= itemPrice)
        {
            btn_shop.Find("pip").gameObject.SetActive(true);
        }
        else
        {
            btn_shop.Find("pip").gameObject.SetActive(false);
        }
    }
}

/*
 * Runs a two-tab shop of nine slots per tab, mapping item id to slot as id minus page times 9.
 * Show animates the board in, reveals owned slots and opens the tab matching how many items are
 * owned. UnlockRandom flashes a highlight across the current tab's unowned slots, then Unlock
 * charges the price, saves the item, reveals its slot and refreshes the price, the buy button and
 * the shop pip. Owned items are reread from Saver on each call, and Init must run before Show
 * because only Init assigns the board transforms.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Linq;

public class ShopPage : BaseUI
{   
    private Transform selectedSlot;
    /// <summary>
    /// Filled by Init in container order, so a list index equals a slot index.
    /// </summary>
    private List<Transform> slotList;
    private Transform container;
    private Transform mainboard;
    private Transform slot_flash;
    private TextMeshProUGUI price_text;
    private Transform btn_buy;

    public GameObject btn_ad;
    public GameObject ads;
    
    /// <summary>
    /// Tab index, 0 or 1, which offsets ids by 9 per page.
    /// </summary>
    private int currentPage;
    /// <summary>
    /// Id under the flash highlight, which Flash excludes from its next pick so the highlight
    /// always moves.
    /// </summary>
    private int currentID;

    private void Start()
    {
        
    }

    public void Init()
    {
        mainboard = this.transform.Find("Mainboard");
        container = this.transform.Find("Mainboard/Container");
        slot_flash = mainboard.Find("slot_flash");
        price_text = this.transform.Find("Mainboard/btns/btn_buy/Price/text").GetComponent<TextMeshProUGUI>();
        btn_buy = this.transform.Find("Mainboard/btns/btn_buy");
        slotList = new List<Transform>();
        foreach (Transform slot in container)
        {
            slotList.Add(slot);
        }
    }

    public void Show()
    {   
        // English shows the ads object and logs an exposure, while other languages hide it and, on
        // Android, hide btn_ad until Update sees a video available.
        if (Singleton<Localization>.Instance.language == Language.English)
        {
            Singleton<Game>.Instance.ADExposureFreeCoin();

            ads.SetActive(true);
        }else
        {
            ads.SetActive(false);
            if (Application.platform == RuntimePlatform.Android)
            {
                btn_ad.SetActive(false);
                Saver.CallJavaScripts("CheckHasAwardAds", "free");
            }
        }
        

        this.FadeInCanvasGroup(0.3f);
        btn_buy.localScale = Vector2.zero;
        foreach (Transform child in container)
        {
            child.localScale = Vector2.zero;
            child.Find("select").gameObject.SetActive(false);
        }
        // The board starts 1200 units above center and the buy button and slots at zero scale, so
        // the tweens below bring them in.
        mainboard.localPosition = new Vector2(0, 1200);

        Sequence sq = DOTween.Sequence();
        sq.Append(mainboard.DOLocalMoveY(0, 0.3f).SetEase(Ease.OutBack));
        sq.Append(btn_buy.DOScale(Vector2.one, 0.25f).SetEase(Ease.OutBack).SetDelay(0.15f));

        foreach (Transform child in container)
        {
            // A random 0.25 to 0.35 second delay per slot staggers the pop-in.
            child.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack).SetDelay(UnityEngine.Random.Range(0.25f, 0.35f));
        }

        Singleton<ItemCamera>.Instance.Show();
        this.gameObject.SetActive(true);
        this.CheckPrice();
        Dictionary<int, string> ownedItems = Saver.GetItem();
        for (int i = 0; i < container.childCount; i++)
        {
            if (ownedItems.ContainsKey(i))
            {
                Debug.Log("own:" + i);

                container.GetChild(i).Find("item").gameObject.SetActive(true);
                container.GetChild(i).Find("question").gameObject.SetActive(false);
            }
        }

        // Fewer than 9 owned opens tab 0 and otherwise tab 1, so 12 owned opens tab 1 with its
        // first 3 slots revealed.
        if(ownedItems.Count < 9) {
            OnTab(0);
        }else{
            OnTab(1);
        }

        this.CheckAllDone();

    }

    public void Hide()
    {

        DOVirtual.DelayedCall(0.3f, () =>
        {
            Singleton<ItemCamera>.Instance.Hide();
        });
        this.FadeOutCanvasGroup(0.3f);
        
    }

    private void Select()
    {

    }

    private void DeSelect()
    {

    }

    public void UnlockByOrder()
    {
        Dictionary<int, string> ownedItems = Saver.GetItem();
        int unlockCount = ownedItems.Count;

        // The id taken equals the owned count, so 4 owned unlocks id 4 and ids go in order.
        Unlock(unlockCount, false);
    }

    public void Unlock(int id, bool isFree = false)
    {
        Singleton<Game>.Instance.LogUnlock(id);
        
        // Free unlocks skip the charge, and UseCoin prices the item before it is added to the
        // saved items.
        if (!isFree)
        {
            this.UseCoin();
        }

        
        Singleton<Sound>.Instance.PlayEffect("unlock");

        // Restores the buy and close buttons that UnlockRandom hid during the flash.
        btn_buy.gameObject.SetActive(true);
        mainboard.Find("btn_close").gameObject.SetActive(true);
        ItemDataBase item = Singleton<Game>.Instance.itemList[id];
        Dictionary<int, string> items = Saver.GetItem();
        // Dictionary.Add throws if this id is already among the saved items.
        items.Add(item.ID, item.Name);
        Debug.Log(DataManager.Items.Count);

        // The slot comes from currentPage, so the id has to belong to the open tab.
        int slotID = this.GetSlotID(id);
        container.GetChild(slotID).Find("item").gameObject.SetActive(true);
        container.GetChild(slotID).Find("question").gameObject.SetActive(false);

        Saver.SaveItem(items);

        CheckPrice();
        CheckAllDone();

        GetNewItem(id);
        EventManager.TriggerEvent("CheckShopButtonPip");

        DataManager.forceItem = item.Name;
        
    }

    public void UnlockRandom()
    {
        btn_buy.gameObject.SetActive(false);
        mainboard.Find("btn_close").gameObject.SetActive(false);
        List<ItemDataBase> itemList = Singleton<Game>.Instance.itemList;
        Dictionary<int,string> items = new Dictionary<int,string>();

        Dictionary<int, string> ownedItems = Saver.GetItem();
        foreach (ItemDataBase item in itemList)
        {
            if (!ownedItems.ContainsKey(item.ID))
            {
                items.Add(item.ID, item.name);
            }
        }
        
        // The remaining item ids of the current page's slots.
        List<int> remainingID = new List<int>();
        // Slot i on page p is id i + p*9, so slot 2 on page 1 is id 11.
        for (int i = 0; i < container.childCount; i++)
        {
            if (items.ContainsKey(i + currentPage * 9))
            {
                remainingID.Add(i + currentPage * 9);
            }
        }

        if(remainingID.Count > 1){
            Flash(remainingID, 10);
        }else{
            // With one candidate, Range(0, 0) returns 0, so that id unlocks without a flash.
            Unlock(remainingID[UnityEngine.Random.Range(0, remainingID.Count - 1)]);
            
        }
        
    }

    private void Flash(List<int> remainingID,int flashTimes)
    {
        slot_flash.gameObject.SetActive(true);
        List<int> temp = new List<int>();
        foreach(int id in remainingID){
            temp.Add(id);
        }
        // Dropping the highlighted id forces each step onto a different slot, and with two
        // candidates the highlight alternates.
        temp.Remove(currentID);

        int id2 = temp[UnityEngine.Random.Range(0, temp.Count)];
        currentID = id2;
        slot_flash.transform.localPosition = slotList[GetSlotID(id2)].transform.localPosition;

        // Starting from 10 there are ten picks: the first nine play select and wait 0.2 seconds,
        // and the tenth waits 0.5 seconds, hides the highlight and unlocks the id it landed on.
        if (--flashTimes <= 0)
        {

            DOVirtual.DelayedCall(0.5f, () =>
            {
                slot_flash.gameObject.SetActive(false);
                Unlock(currentID);
            });

        }
        else
        {
            Singleton<Sound>.Instance.PlayEffect("select");
            DOVirtual.DelayedCall(0.2f, () =>
            {
                Flash(remainingID, flashTimes);
            });
        
        }
    }

    private int GetSlotID(int id){
        return id - currentPage*9;
    }

    private void GetNewItem(int id)
    {
        
        int slotID = this.GetSlotID(id) ;
        // From() grows the item from zero back to its current scale.
        slotList[slotID].Find("item").DOScale(Vector2.zero, 0.4f).From().SetEase(Ease.OutBack);
        slotList[slotID].Find("select").gameObject.SetActive(true);
    }

    private void CheckPrice()
    {
        int price = DataManager.GetPrice();
        price_text.text = price.ToString();
        int playerCoin = Saver.GetCoin();
        Debug.Log("Coin: " + playerCoin);
        // When coins fall short the button is disabled and shows LUnlockNeed plus the shortfall,
        // so a price of 500 with 320 coins shows 180.
        if (playerCoin < price)
        {
            btn_buy.GetComponent<Button>().interactable = false;
            btn_buy.transform.Find("text").GetComponent<TextMeshProUGUI>().text = Singleton<Localization>.Instance.LUnlockNeed + (price - playerCoin).ToString();
        }
        else
        {
            btn_buy.GetComponent<Button>().interactable = true;
            btn_buy.transform.Find("text").GetComponent<TextMeshProUGUI>().text = Singleton<Localization>.Instance.LGet;
        }
    }


    private void CheckAllDone()
    {
        int unlockCount = Saver.GetItem().Count;
        // Page 0 counts as done at 9 owned, page 1 at 18.
        if (unlockCount >= 9 * (currentPage + 1))
        {
            Debug.Log("All done");
            btn_buy.gameObject.SetActive(false);
        }
    }

    private void CheckIsCurrentTab()
    {
        // The buy button stays on only on the tab matching progress: tab 0 under 9 owned, tab 1
        // from 9 on.
        if(Saver.GetItem().Count < 9) {
            if(currentPage != 0) {
                btn_buy.gameObject.SetActive(false);
            }
        }else {
            if(currentPage != 1) {
                btn_buy.gameObject.SetActive(false);
            }
        }
    }

    private void UseCoin()
    {
        int price = DataManager.GetPrice();
        int playerCoin = Saver.GetCoin();
        // The new balance is saved, copied into DataManager.Coin and announced, so the global coin
        // display updates.
        playerCoin = playerCoin - price;
        Saver.SaveCoin(playerCoin);
        DataManager.Coin = playerCoin;
        EventManager.TriggerEvent("E_UpdateGolbalCoin");

        Singleton<Game>.Instance.LogConsumeCoin(price);
    }

#region  TAB
    public void OnTab(int tabID)
    {
        btn_buy.gameObject.SetActive(true);
        currentPage = tabID;
        Singleton<ItemCamera>.Instance.UpdateItems(tabID);

        Dictionary<int, string> ownedItems = Saver.GetItem();

        // With 12 owned, tab 0 gets 12 and reveals all nine slots while tab 1 gets 3, and on tab 1
        // any count below 9 gives zero or less, hiding every slot.
        int showCount = ownedItems.Count - 9*tabID;
        for (int i = 0; i < container.childCount; i++)
        {
            if (i < showCount)
            {
                container.GetChild(i).Find("item").gameObject.SetActive(true);
                container.GetChild(i).Find("question").gameObject.SetActive(false);
            }
            else
            {
                container.GetChild(i).Find("item").gameObject.SetActive(false);
                container.GetChild(i).Find("question").gameObject.SetActive(true);
            }
        }

        //Tab Change
        Transform tabs = this.transform.Find("Tabs");
        Transform currentTab = tabs.Find("tab_" + tabID);

        foreach (Transform tab in tabs)
        {
            Image image = tab.GetComponent<Image>();
            // Every tab is reset to a light tint and a height of 160, then the chosen tab turns
            // white and grows to 180.
            Color32 color = new Color32(200, 220, 255, 255);
            image.color = color;

            RectTransform rt = tab.GetComponent<RectTransform>();
            rt.sizeDelta = new Vector2(144, 160);

        }

        currentTab.GetComponent<Image>().color = Color.white;
        currentTab.GetComponent<RectTransform>().DOSizeDelta(new Vector2(144, 180), 0.2f);

        foreach (Transform slot in container)
        {
            slot.Find("select").gameObject.SetActive(false);
            slot.localScale = Vector2.zero;
            Sequence s = DOTween.Sequence();

            s.Append(slot.DOScale(Vector2.one, 0.2f).SetEase(Ease.OutBack).SetDelay(UnityEngine.Random.Range(0f, 0.2f)));
        }
       
        this.CheckAllDone();
        this.CheckIsCurrentTab();
    }
#endregion

    public void OnVideoAD()
    {
        // Chinese asks the host page for a video tagged FreeAdName.Shop, and other languages use
        // Game's own free-coin video.
        if (Singleton<Localization>.Instance.language == Language.Chinese)
        {
            Singleton<UI>.Instance.freeAdName = FreeAdName.Shop;
            Saver.CallJavaScripts("ShowVideo", "free");
        }
        else
        {
            Singleton<Game>.Instance.ShowVideoADFreeCoin();
        }

    }

    private void  Update() {
        if(Singleton<Localization>.Instance.language == Language.English)
        {
            return;
        }

        if (Singleton<UI>.Instance.IsShowFreeAd)
        {
            if (Singleton<UI>.Instance.IsVideoAvailable)
            {
                btn_ad.SetActive(true);
            }
            else
            {
                btn_ad.SetActive(false);
            }

        }
    }

    public void OnFinishVideoAD()
    {
        this.CheckPrice();
        this.FreeCoinFeedback();
    }
    
    private void FreeCoinFeedback()
    {
        Singleton<VFXManager>.Instance.PlayUIMovingVFX("coin_moving", Singleton<UI>.Instance.globalPage.coinImage, btn_ad.transform, 100);

        // CheckPrice runs again 2 seconds later, besides the immediate call in OnFinishVideoAD.
        DOVirtual.DelayedCall(2f, () =>
        {
            this.CheckPrice();
        });
        
        StartCoroutine(Singleton<UI>.Instance.CloseBtnEffect(btn_ad.transform));
        Singleton<Game>.Instance.LogADFreeCoins(100);
    }


}

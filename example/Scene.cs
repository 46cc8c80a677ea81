/*
 * Creates the game scene or the promo scene in code. Each build opens the load, registers prefabs
 * in Resources under their paths, creates root objects with their components, then fills inspector
 * fields and adds onClick listeners. Node is the base of the helpers: it makes any missing part of
 * a path, so later calls with the same path reuse the objects already made, and Add, Label, Btn,
 * Hide and Page all place things through it. In the game scene, Localization's references are
 * looked up only after the pages that hold them exist. The caller ends the load with
 * Engine.EndLoad.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds what the game's scene and prefabs would hold in Unity: the objects, their components, children
/// and inspector references, and each button's onClick. Art is the stand-in's blank placeholder.
/// </summary>
public static class Scene
{
    /// <summary>The object at path under root, made with its missing parents.</summary>
    static Transform Node(Transform root, string path)
    {
        // Walks the path one segment at a time from root and creates a RectTransform object for
        // each segment that is missing. E.g. after "Coin/image", the path "Coin/text" reuses Coin
        // and adds only text.
        Transform t = root;
        foreach (string part in path.Split('/'))
        {
            Transform next = t.Find(part);
            if (next == null)
            {
                next = new GameObject(part, typeof(RectTransform)).transform;
                // false keeps the new object's local position, rotation and scale rather than its
                // world ones.
                next.SetParent(t, false);
            }
            t = next;
        }
        return t;
    }

    static T Add<T>(Transform root, string path) where T : Component
    {
        // Each call adds a new component, so the same type added twice to a path gives two
        // components.
        return Node(root, path).gameObject.AddComponent<T>();
    }

    static TextMeshProUGUI Label(Transform root, string path, string text)
    {
        TextMeshProUGUI label = Add<TextMeshProUGUI>(root, path);
        label.text = text;
        return label;
    }

    static Button Btn(Transform root, string path, UnityAction onClick)
    {
        // Image, Button and ButtonAnimation sit on one object, which is where Host.Click looks for
        // Button and ButtonAnimation.
        GameObject go = Node(root, path).gameObject;
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        go.AddComponent<ButtonAnimation>();
        button.onClick.AddListener(onClick);
        return button;
    }

    static void Hide(Transform root, params string[] paths)
    {
        foreach (string path in paths)
        {
            // A path that does not exist yet is created and then deactivated.
            Node(root, path).gameObject.SetActive(false);
        }
    }

    static T Page<T>(Transform canvas) where T : Component
    {
        // The page object is named after its type, e.g. Canvas/StartPage, and gets a CanvasGroup.
        T page = Add<T>(canvas, typeof(T).Name);
        page.gameObject.AddComponent<CanvasGroup>();
        return page;
    }

    static GameObject Root(string name, params Type[] components)
    {
        // A new object with no parent is a root, which Host.Find and Show look up by name.
        return new GameObject(name, components);
    }

    /// <summary>The managers that every scene's scripts call, on the root Game, and the camera.</summary>
    static GameObject Managers()
    {
        GameObject cam = Root("Main Camera", typeof(Camera));
        // The MainCamera tag is the one Camera.main looks for.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -20);
        cam.GetComponent<Camera>().fieldOfView = 56;
        Add<Renderer>(cam.transform, "bg").gameObject.AddComponent<ScrollingUV>();

        // The managers share the root "Game"; BuildGame adds its further scripts to the object
        // returned here.
        return Root("Game", typeof(EventManager), typeof(Sound), typeof(VFXManager));
    }

    static void RegisterPrefabs()
    {
        GameObject grid = Root("Grid", typeof(Grid));
        // The grid's mesh starts inactive; Host's board shows such a cell as a space.
        Add<Renderer>(grid.transform, "mesh").gameObject.SetActive(false);
        Add<MeshFilter>(grid.transform, "Item/item").gameObject.AddComponent<Renderer>();
        Add<Renderer>(grid.transform, "block");
        Node(grid.transform, "deco").gameObject.SetActive(false);
        grid.GetComponent<Grid>().IsContainsItem = true;
        // Registered as "Prefabs/Grid" from Consts.Path_Prefab plus the name.
        Resources.RegisterPrefab(Consts.Path_Prefab + "Grid", grid);

        GameObject border = Root("Border");
        Add<Renderer>(border.transform, "mesh");
        Resources.RegisterPrefab(Consts.Path_Prefab + "Border", border);

        Resources.RegisterPrefab(Consts.Path_Prefab + "FloatingNum", Root("FloatingNum", typeof(RectTransform), typeof(TextMeshProUGUI)));
        Resources.RegisterPrefab("UI/hud_damage", Root("hud_damage", typeof(RectTransform), typeof(Text)));

        GameObject coins = Root("coin_moving_vfx", typeof(RectTransform));
        // The coin effect gets six Image children: five numbered coins and a last one.
        foreach (string icon in new[] { "coin0", "coin1", "coin2", "coin3", "coin4", "last_coin" })
        {
            Add<Image>(coins.transform, icon);
        }
        Resources.RegisterPrefab(Consts.Path_Vfx + "coin_moving_vfx", coins);
    }

    /// <summary>The game's scene. Call Engine.EndLoad after any change the caller makes to it.</summary>
    public static void BuildGame(Language language)
    {
        // The load opens before the prefabs and objects are made.
        Engine.BeginLoad();
        RegisterPrefabs();
        GameObject game = Managers();
        Game gameScript = game.AddComponent<Game>();
        // Loads 18 items from "Data/Item/Item00" to "Data/Item/Item17"; "00" pads to two digits,
        // so 5 becomes "Item05".
        gameScript.itemList = Enumerable.Range(0, 18).Select(i => Resources.Load<ItemDataBase>("Data/Item/Item" + i.ToString("00"))).ToList();
        game.AddComponent<Timer>();
        game.AddComponent<AliyunLog>();
        game.AddComponent<SwipeManager>();
        Localization loc = game.AddComponent<Localization>();
        // The language comes from Host's --lang option.
        loc.language = language;
        loc.CH = new TMP_FontAsset { name = "CH" };
        loc.logoCH = new Sprite { name = "logoCH" };

        Root("SDKInteractive", typeof(SDKInteractive));

        GameObject player = Root("Player", typeof(Player));
        Add<Animator>(player.transform, "mesh");
        GameObject levels = Root("LevelManager", typeof(LevelManager));
        // LevelManager gets the Player component made just above.
        levels.GetComponent<LevelManager>().player = player.GetComponent<Player>();
        Add<GridManager>(levels.transform, "GridManager");

        GameObject home = Root("HomeManager", typeof(HomeManager));
        // Houses 0 to 3 get 3 + h upgrade slots, i.e. 3, 4, 5 and 6, 18 in all. Each house is
        // hidden, and then the whole Render.
        for (int h = 0; h < 4; h++)
        {
            for (int i = 0; i < 3 + h; i++)
            {
                Node(home.transform, "Render/house" + h + "/Upgrade/item" + i);
            }
            Hide(home.transform, "Render/house" + h);
        }
        Hide(home.transform, "Render");

        GameObject itemCamera = Root("ItemCamera", typeof(ItemCamera));
        itemCamera.GetComponent<ItemCamera>().item = Add<MeshFilter>(itemCamera.transform, "item").transform;
        // Nine cameras, each with an item that spins about the y axis at speed 30, all hidden
        // under Cameras.
        for (int i = 0; i < 9; i++)
        {
            Add<Camera>(itemCamera.transform, "Cameras/cam" + i);
            SelfRotation spin = Add<SelfRotation>(itemCamera.transform, "Cameras/cam" + i + "/Container/item");
            spin.gameObject.AddComponent<MeshFilter>();
            spin.rotate = new Vector3(0, 1, 0);
            spin.speed = 30;
        }
        Hide(itemCamera.transform, "Cameras");

        GameObject canvas = Root("Canvas", typeof(RectTransform), typeof(Canvas), typeof(UI));
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
        Transform c = canvas.transform;
        UI ui = canvas.GetComponent<UI>();
        ui.mask = Add<Image>(c, "mask");
        // The mask starts fully transparent, with alpha 0.
        ui.mask.color = new Color(0, 0, 0, 0);
        Add<Image>(c, "LOGO");
        Hide(c, "LOGO");

        // Added with Add rather than Page, so GlobalPage gets no CanvasGroup.
        GlobalPage global = ui.globalPage = Add<GlobalPage>(c, "GlobalPage");
        Add<Image>(global.transform, "Coin/image");
        global.coin = Label(global.transform, "Coin/text", "0");

        StartPage start = ui.startPage = Page<StartPage>(c);
        Add<Image>(start.transform, "bg");
        Add<Image>(start.transform, "logo");
        Btn(start.transform, "btn_start", ui.StartGame);
        Label(start.transform, "btn_start/text", "PLAY");
        Btn(start.transform, "policy", start.OpenPolicyPage);
        Label(start.transform, "policy/text", "Privacy Policy");

        PreparePage prepare = ui.preparePage = Page<PreparePage>(c);
        Btn(prepare.transform, "btn_shop", ui.OpenShop);
        Node(prepare.transform, "btn_shop/pip");
        Btn(prepare.transform, "btn_home", prepare.OnHome);
        Label(prepare.transform, "btn_home/text", "GARDEN");
        Label(prepare.transform, "Tips/text", "SWIPE TO START");

        InGamePage inGame = ui.inGamePage = Page<InGamePage>(c);
        Transform t = inGame.transform;
        Add<HorizontalLayoutGroup>(t, "Level");
        ui.currentLevelText = Label(t, "Level/current", "LEVEL 1");
        ui.nextLevelText = Label(t, "Level/next", "2");
        ui.progressBar = Add<Image>(t, "Progress/fill");
        ui.progressText = Label(t, "Progress/text", "0/0");
        Btn(t, "btn_pause", inGame.PauseGame);
        Btn(t, "btn_freeCion", inGame.OnClickFreeAD);
        Label(t, "vfx/text", "BONUS LEVEL");
        Add<CanvasGroup>(t, "PanelPause");
        Label(t, "PanelPause/Mainboard/title", "SETTINGS");
        Btn(t, "PanelPause/Mainboard/btn_resume", inGame.ResumeGame);
        Btn(t, "PanelPause/Mainboard/btn_restart", inGame.Restart);
        // The listener needs the button's own transform, so the button is made with an empty
        // listener and the real one is added once the transform exists; a click runs both.
        Transform sound = Btn(t, "PanelPause/Mainboard/btn_sound", () => { }).transform;
        sound.GetComponent<Button>().onClick.AddListener(() => inGame.OnSound(sound));
        Add<Image>(sound, "image");
        // These start inactive, so Show leaves them out and Click refuses them until the game
        // shows them.
        Hide(t, "vfx", "PanelPause", "btn_freeCion");

        WinPage win = ui.winPage = Page<WinPage>(c);
        t = win.transform;
        Label(t, "banner/text", "LEVEL COMPLETED");
        Add<Image>(t, "Coins/image");
        Label(t, "Coins/text", "+ 0");
        Btn(t, "btn_collect", win.OnCollect);
        Label(t, "btn_collect/text", "CLAIM");
        Label(t, "btn_collect/Container/text", "x0");
        Btn(t, "btn_collect_ad", win.OnCollectAD);
        Label(t, "btn_collect_ad/text", "CLAIM");
        Label(t, "btn_collect_ad/Container/text", "x0");
        Btn(t, "btn_next_level", win.NextLevel);
        Label(t, "btn_next_level/text", "NEXT");
        win.ads = Add<Image>(t, "ads").gameObject;
        Btn(t, "Guonei/Container/btn_setting", win.OnClickPause);
        Btn(t, "Guonei/Container/btn_gift", win.OnGift);
        Btn(t, "Guonei/Container/btn_rate", win.OnRate);
        Btn(t, "Guonei/Container/btn_share", win.OnShare);
        Btn(t, "Guonei/Container/btn_freeCion", win.OnClickFreeVideo);
        Label(t, "Guonei/Popup/Mainboard/title", "");
        Label(t, "Guonei/Popup/Mainboard/text", "");
        Label(t, "Guonei/Popup/Mainboard/countdown", "");
        // This button has only an empty listener here.
        Btn(t, "Guonei/Popup/Mainboard/btn_ok", () => { });
        Label(t, "Guonei/Popup/Mainboard/btn_ok/text", "");
        Btn(t, "Guonei/Popup/Mainboard/btn_close", win.OnClosePopup);
        Transform winSound = Btn(t, "Guonei/PanelPause/Mainboard/btn_sound", () => { }).transform;
        winSound.GetComponent<Button>().onClick.AddListener(() => win.OnClickSound(winSound));
        Add<Image>(winSound, "image");
        Btn(t, "Guonei/PanelPause/Mainboard/btn_aboutUs", win.OnClickAboutUs);
        Btn(t, "Guonei/PanelPause/Mainboard/btn_close", win.OnClickSettingClose);
        Label(t, "Guonei/PanelAboutUs/Mainboard/txt_version", "");
        Btn(t, "Guonei/PanelAboutUs/Mainboard/btn_qq", win.SkipQQChat);
        Btn(t, "Guonei/PanelAboutUs/Mainboard/btn_close", win.OnClickAboutUsClose);
        // The popup and panels start hidden, and so does the second free-coin button.
        Hide(t, "Guonei/Container/btn_freeCion", "Guonei/Popup", "Guonei/PanelPause", "Guonei/PanelAboutUs");

        ShopPage shop = ui.shopPage = Page<ShopPage>(c);
        t = shop.transform;
        // Nine empty slots, each with item, question and select children.
        for (int i = 0; i < 9; i++)
        {
            string slot = "Mainboard/Container/slot" + i;
            Node(t, slot + "/item");
            Node(t, slot + "/question");
            Node(t, slot + "/select");
        }
        Node(t, "Mainboard/slot_flash").gameObject.SetActive(false);
        Btn(t, "Mainboard/btns/btn_buy", shop.UnlockRandom);
        Label(t, "Mainboard/btns/btn_buy/Price/text", "");
        Label(t, "Mainboard/btns/btn_buy/text", "");
        Btn(t, "Mainboard/btn_close", ui.CloseShop);
        Label(t, "Mainboard/title", "UNLOCK");
        // Each lambda passes its own tab index.
        Btn(t, "Tabs/tab_0", () => shop.OnTab(0));
        Btn(t, "Tabs/tab_1", () => shop.OnTab(1));
        // ads and btn_ad call the same OnVideoAD; btn_ad starts hidden.
        shop.ads = Btn(t, "ads", shop.OnVideoAD).gameObject;
        Label(t, "ads/text", "FREE 100");
        shop.btn_ad = Btn(t, "btn_ad", shop.OnVideoAD).gameObject;
        Label(t, "btn_ad/text", "免费金币");
        Hide(t, "btn_ad");
        // The whole shop page starts inactive, so Show lists none of it at first.
        shop.gameObject.SetActive(false);

        HomePage homePage = ui.homePage = Page<HomePage>(c);
        t = homePage.transform;
        Btn(t, "Buttons/btn_upgrade", homePage.Upgrade);
        Label(t, "Buttons/btn_upgrade/text", "");
        Btn(t, "Buttons/btn_next", homePage.OnNext);
        Btn(t, "Buttons/btn_back", homePage.Back);
        Btn(t, "btn_left", homePage.OnLeft);
        Btn(t, "btn_right", homePage.OnRight);
        Add<Image>(t, "Bar/fill");
        Label(t, "Bar/text", "");

        // These paths must match the labels made above; a changed path makes Find return null and
        // GetComponent throw NullReferenceException.
        loc.levelComplete = win.transform.Find("banner/text").GetComponent<TextMeshProUGUI>();
        loc.setting = inGame.transform.Find("PanelPause/Mainboard/title").GetComponent<TextMeshProUGUI>();
        loc.garden = prepare.transform.Find("btn_home/text").GetComponent<TextMeshProUGUI>();
        loc.claim = win.transform.Find("btn_collect/text").GetComponent<TextMeshProUGUI>();
        loc.claimBonus = win.transform.Find("btn_collect_ad/text").GetComponent<TextMeshProUGUI>();
        loc.unlock = shop.transform.Find("Mainboard/title").GetComponent<TextMeshProUGUI>();
        // The object in currentLevelText came from Label as a TextMeshProUGUI, so the cast
        // succeeds.
        loc.level = (TextMeshProUGUI)ui.currentLevelText;
        loc.swipe = prepare.transform.Find("Tips/text").GetComponent<TextMeshProUGUI>();
        loc.logo = start.transform.Find("logo").GetComponent<Image>();
        loc.policy = start.transform.Find("policy").gameObject;
        loc.bonuseLevel = inGame.transform.Find("vfx/text").GetComponent<TextMeshProUGUI>();

        // Components that the scene has no place for get an object of their own.
        GameObject hud = Root("HUD", typeof(HUD), typeof(Utilities));
        hud.GetComponent<HUD>().health = Add<Text>(hud.transform, "health");
        hud.GetComponent<HUD>().fill = Add<Image>(hud.transform, "fill");
        ColliderChecker checker = Root("ColliderChecker", typeof(ColliderChecker)).GetComponent<ColliderChecker>();
        // The events are created here with listeners that only log.
        checker.OnViewEvent = new UnityEvent();
        checker.OnViewEvent.AddListener(() => Debug.Log("ColliderChecker: view"));
        checker.OnAttackEvent = new UnityEvent();
        checker.OnAttackEvent.AddListener(() => Debug.Log("ColliderChecker: attack"));
        // A root with a Collider2D, tagged "Player".
        Root("Target", typeof(Collider2D)).tag = "Player";
    }

    /// <summary>The promo scene: the long board, its creature and the managers they call.</summary>
    public static void BuildPromo()
    {
        // The same opening as BuildGame: load, prefabs, then camera and managers.
        Engine.BeginLoad();
        RegisterPrefabs();
        Managers();
        // Unity does not order Start between objects; the level starts before its player here.
        GameObject level = Root("PromoLevel", typeof(PromoLevel));
        GameObject player = Root("Player", typeof(PromoPlayer));
        Add<Animator>(player.transform, "mesh");
        // PromoLevel gets the PromoPlayer made just above, and its grid manager sits under it as
        // "GridManager", as in the game scene.
        level.GetComponent<PromoLevel>().player = player.GetComponent<PromoPlayer>();
        Add<PromoGridManager>(level.transform, "GridManager");
    }
}

/*
 * Keeps the coin counter in the global UI. Init shows the saved coin total and subscribes to two
 * events; after that, Refresh redraws the total from DataManager and Shake jiggles the Coin child.
 * ShowFloatingCoin spawns a short-lived "+value" label over a world point.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class GlobalPage : MonoBehaviour
{   
    public TMP_Text coin;

    public Transform coinImage;

    public void Init()
    {
        coin.text = Saver.GetCoin().ToString();
        coinImage = transform.Find("Coin/image");

        EventManager.StartListening("E_UpdateGolbalCoin",Refresh);
        EventManager.StartListening("E_NotEnoughMoney",Shake);
    }

    void Shake()
    {
        transform.Find("Coin").DOShakePosition(0.4f, 10, 30, 90, false, false);
    }

    public void Refresh()
    {
        coin.text = DataManager.Coin.ToString();

    }

    /// <summary>
    /// Maps a world point to an offset from the canvas centre: the viewport value (0 to 1) times
    /// the canvas size, minus half that size. With a 1080-wide canvas, viewport x 0.75 gives 810 −
    /// 540 = 270.
    /// </summary>
    public void ShowFloatingCoin(Vector3 position,Canvas c,int value)
    {
        //转化为Canvas的坐标
      RectTransform CanvasRect = c.GetComponent<RectTransform>();
      //世界坐标转到视口坐标
      Vector2 ViewportPosition = Camera.main.WorldToViewportPoint(position);
      //视口坐标转换为Canvas坐标
      Vector2 WorldObject_ScreenPosition = new Vector2(
      ((ViewportPosition.x*CanvasRect.sizeDelta.x)-(CanvasRect.sizeDelta.x*0.5f)),
      ((ViewportPosition.y*CanvasRect.sizeDelta.y)-(CanvasRect.sizeDelta.y*0.5f)));

        var go = Instantiate(Resources.Load(Consts.Path_Prefab + "FloatingNum")) as GameObject;
       
        go.transform.SetParent(transform);

        var rect = go.transform.GetComponent<RectTransform>();
        rect.anchoredPosition  = WorldObject_ScreenPosition;
        go.transform.localScale = Vector2.zero;
        rect.DOAnchorPosY(rect.anchoredPosition.y + 50,1);
        
        // The scale-up (0.5 s) and then the fade (0.5 s) end at 1 s, the same time as the rise and
        // the Destroy below.
        var s = DOTween.Sequence();
        s.Append(go.transform.DOScale(Vector2.one,0.5f).SetEase(Ease.InBack));
        s.Append(go.GetComponent<TMP_Text>().DOFade(0,0.5f));
        go.GetComponent<TMP_Text>().text = "+" + value.ToString();

        Destroy(go,1);

    }
}

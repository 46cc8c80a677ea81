/*
 * Scrolls the texture of the child Image named bg sideways each frame by elapsed time, and fades
 * the page out over 0.3 s when hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartPage : BaseUI
{
    public void Hide()
    {
        FadeOutCanvasGroup(0.3f);
    }
    
    private Image rend;
    
    float scrollSpeed = -1;
    
    private void Start()
    {
        rend = transform.Find("bg").GetComponent<Image>();
    }
    
    private void Update()
    {
        float offset = Time.time * scrollSpeed;
        rend.material.SetTextureOffset("_MainTex", new Vector2(offset, 0));
    }
}

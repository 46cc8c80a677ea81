/*
 * Scrolls the renderer's main texture downward by one texture unit per second, shifting its offset
 * every frame.
 */
using UnityEngine;

public class ScrollingUV : MonoBehaviour
{
    Vector2 scroll = Vector2.zero;

    Renderer render;

    private void Start()
    {
        render = GetComponent<Renderer>();
    }

    // Update is called once per frame
    private void Update()
    {
        scroll += new Vector2(0f, -1) * Time.deltaTime;
        render.material.SetTextureOffset("_MainTex", scroll);
    }
}

/*
 * Drives one board tile: its block, item, start-point, active and decoration flags, and the tweens
 * that theme, show, collect and reset it. Init must run first, because every other method uses the
 * child transforms it looks up by name. SetTheme swaps the item mesh at once and, after a delay,
 * the materials, and it may add a decoration to an inactive tile. ShowObject pops the item in.
 * OnRemoveItem collects it, lights the tile, plays effects and raises the GetItem event, plus a
 * coin reward in gold mode. Reset tweens the block back and clears the flags.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Grid : MonoBehaviour
{
    /// <summary>
    /// Theme id from SetTheme, appended to the resource paths for the item mesh and the materials.
    /// </summary>
    private string itemID = "";

    [SerializeField]
    private int row;

    [SerializeField]
    private int col;
    private bool isBlock;

    [SerializeField]
    private bool isContainsItem;
    private bool isActive;
    private bool isContainsDeco;

    [SerializeField]
    private bool isStartPoint;

    /// <summary>
    /// Length of each of Reset's two block tweens; GridManager.ResetGrids reads it to work out how
    /// long a reset lasts.
    /// </summary>
    private float resetGridDur = 0.2f;

    public Sprite grid00;
    public Sprite grid01;

    private Renderer mesh;
    public Transform item;
    private MeshFilter item_mesh;
    public Transform block;
    private Renderer render_block;
    public Transform deco;
    /// <summary>
    /// Gold when the theme id is coin; OnRemoveItem then also grants a coin reward.
    /// </summary>
    private LevelMode levelMode;

    public int Row
    {
        get => row;
        set => row = value;
    }

    public int Col
    {
        get => col;
        set => col = value;
    }

    public bool IsBlock
    {
        get => isBlock;
        set => isBlock = value;
    }

    public bool IsContainsItem
    {
        get => isContainsItem;
        set => isContainsItem = value;
    }

    public bool IsActive
    {
        get => isActive;
        set => isActive = value;
    }

    public bool IsContainsDeco
    {
        get => isContainsDeco;
        set => isContainsDeco = value;
    }


    public bool IsStartPoint
    {
        get => isStartPoint;
        set => isStartPoint = value;
    }

    public float ResetGridDur
    {
        get => resetGridDur;
        set => resetGridDur = value;
    }

    /// <summary>
    /// Caches child transforms by name; the item stays hidden until ShowObject enables it.
    /// </summary>
    public void Init(int r, int c)
    {
        row = r;
        col = c;
        mesh = transform.Find("mesh").GetComponent<Renderer>();
        item = transform.Find("Item/item");
        item.gameObject.SetActive(false);
        item_mesh = item.GetComponent<MeshFilter>();
        block = transform.Find("block");
        render_block = block.GetComponent<Renderer>();
        deco = transform.Find("deco");
    }

    public void SetTheme(float delay, string _itemID)
    {
        if (_itemID == "coin")
        {
            levelMode = LevelMode.Gold;
        }
        else
        {
            levelMode = LevelMode.Normal;
        }
        itemID = _itemID;
        string path = Consts.Path_Item_Model + itemID;
        item.GetComponent<MeshFilter>().mesh = Resources.Load(path, typeof(Mesh)) as Mesh;
        if (isContainsDeco == true)
        {
            isContainsDeco = false;
            ClearDeco();
        }
        // The bump, the block material and either the active tile's material or a possible
        // decoration all wait for the delay; the item mesh above changes at once.
        DOVirtual.DelayedCall(delay, () =>
        {
            OnBump();
            block.GetComponent<Renderer>().material = Resources.Load(Consts.Path_Material + "outer_" + itemID, typeof(Material)) as Material;
            if (isActive == true)
            {
                SetMat(itemID);
            }
            else
            {
                // Random.value above 0.85 gives roughly one inactive tile in seven a decoration,
                // and never in coin mode.
                if (Random.value > 0.85f && _itemID != "coin")
                {
                    SetDeco(itemID);
                }
            }
        });
    }

    private void SetMat(string id)
    {
        mesh.material = Resources.Load(Consts.Path_Material + "c_" + itemID, typeof(Material)) as Material;
        // Start-point tiles get the lit material variant straight away.
        if (isStartPoint == true)
        {
            LightGrid();
        }
    }

    private void SetDeco(string id)
    {
        // Kills ClearDeco's shrink, whose end would hide this decoration.
        DOTween.Kill(deco);
        isContainsDeco = true;
        // Starts from zero so the OutBack tween grows it in; when that ends, an endless yoyo
        // squash loop runs until ClearDeco or SetDeco kills it.
        deco.localScale = Vector3.zero;
        deco.DOScale(new Vector3(1.05f, 0.95f, 1.05f), 0.5f)
        .SetEase(Ease.OutBack).OnComplete(() =>
        {
            deco.DOScale(new Vector3(0.95f, 1.05f, 0.95f), 1.5f).SetLoops(-1, LoopType.Yoyo);
        });
        transform.Find("deco").gameObject.SetActive(true);
    }

    private void ClearDeco()
    {
        // Kills every deco tween, including the endless yoyo, before shrinking; the object is
        // disabled only when the shrink completes.
        DOTween.Kill(deco);
        deco.DOScale(Vector3.zero, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            deco.gameObject.SetActive(false);
        });
    }

    public void ShowGrid()
    {
        // Marking the tile active makes later SetTheme calls give it the c_ material instead of a
        // chance of decoration.
        isActive = true;
        transform.gameObject.SetActive(true);
        transform.Find("mesh").gameObject.SetActive(true);
        transform.localScale = new Vector3(1, 1, 1);
    }

    public void ShowObject(float delay = 0f)
    {
        // Only non-blocked tiles already flagged as holding an item show it: the block shrinks
        // away and the item scales in after the delay.
        if (isBlock == false)
        {
            if (isContainsItem == true)
            {
                HideBlock(delay);
                item.localEulerAngles = Vector3.zero;

                item.gameObject.SetActive(true);
                IsContainsItem = true;
                item.localScale = Vector3.one;
                // From() makes the tween run from zero up to the scale of one set just above.
                item.DOScale(Vector3.zero, 0.2f).From().SetEase(Ease.OutBack).SetDelay(delay);
                // This endless rocking is stopped by DOTween.Kill(item) in OnRemoveItem.
                item.DOLocalRotate(new Vector3(0, 0, -10f), 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            }
        }
    }

    public void ShowBorder()
    {
        transform.Find("block").gameObject.SetActive(true);
        transform.Find("Item").gameObject.SetActive(false);
    }

    public void HideItem()
    {
        item.gameObject.SetActive(false);
    }

    private void HideBlock(float delay = 0f)
    {
        block.DOScale(Vector3.zero, 0.2f).SetDelay(delay).OnComplete(() =>
        {
            block.gameObject.SetActive(false);
        });
    }

    public void LightGrid()
    {
        mesh.material = Resources.Load(Consts.Path_Material + "c_" + itemID + "_on", typeof(Material)) as Material;
    }

    public void OnRemoveItem()
    {
        if (IsContainsItem == true)
        {
            // Start-point tiles and already emptied tiles are skipped, so a tile gives its effects
            // and GetItem event at most once until IsContainsItem is set again.
            if (isStartPoint == false)
            {
                LightGrid();
                IsContainsItem = false;
                item.gameObject.SetActive(false);
                Singleton<VFXManager>.Instance.PlayVFX(itemID, transform);
                // Integer Random.Range excludes the upper bound, so one of hit_00 to hit_03 plays.
                Singleton<Sound>.Instance.PlayEffect("hit_0" + Random.Range(0, 4));
                DOTween.Kill(item);
                // Resets the rotation left by the stopped rocking, so the next ShowObject starts
                // level.
                item.localEulerAngles = Vector3.zero;
                if (levelMode == LevelMode.Gold)
                {
                    Singleton<Sound>.Instance.PlayEffect("coin");
                    EvtArgs evt = new EvtArgs();
                    // Each item in gold mode is worth 5 coins, sent with the item's world
                    // position.
                    evt.CoinValue = 5;
                    evt.CoinPosition = item.transform.position;
                    Singleton<UI>.Instance.EventHandler("E_CollectCoin", evt);
                }
                EventManager.TriggerEvent("GetItem");
            }
        }
    }

    public void OnBump(float duration = 0.05f)
    {
        // Raises the mesh to 0.3 and drops it back; the second tween is delayed by duration so
        // they run in sequence, taking 0.1 in total at the default.
        mesh.transform.DOLocalMoveY(0.3f, duration).SetEase(Ease.OutSine);
        mesh.transform.DOLocalMoveY(0f, duration).SetEase(Ease.InSine).SetDelay(duration);
    }

    public void Reset(float delay)
    {
        // Block shrinks after the delay, then the item is hidden and the block re-enabled, then it
        // grows back over a second resetGridDur; delay 0.03 with 0.2 finishes at 0.43.
        block.DOScale(Vector3.zero, resetGridDur).SetDelay(delay).OnComplete(() =>
        {
            item.gameObject.SetActive(false);
            block.gameObject.SetActive(true);
        });
        block.DOScale(Vector3.one, resetGridDur).SetDelay(delay + resetGridDur);

        // Flags clear at once, before the tweens finish.
        isBlock = true;
        isActive = false;
        isStartPoint = false;
        isContainsItem = false;
    }
}

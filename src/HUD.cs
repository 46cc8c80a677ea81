/*
 * Shows a health number and fill bar, and spawns damage numbers under this object that rise and
 * grow in from zero scale, each destroyed when its rise tween completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class HUD : MonoBehaviour
{
    public Text health;
    public Image fill;

    public void Init()
    {

    }

    public void UpdateHealth(int currentHP, int maxHP)
    {
        this.health.text = currentHP.ToString();
        // The cast keeps the ratio fractional: 30 of 120 gives 0.25, where integer division would
        // give 0.
        this.fill.fillAmount = (float)currentHP / maxHP;
    }

    public void FloatingNumber(int damageAmount)
    {
        GameObject hud_damageNum = Instantiate(Resources.Load("UI/hud_damage", typeof(GameObject))) as GameObject;
        hud_damageNum.GetComponent<Text>().text = damageAmount.ToString();
        hud_damageNum.transform.SetParent(this.transform);
        hud_damageNum.transform.localPosition = new Vector2(0,0);
        // Rises 2 local units over 0.5 seconds, and the completion callback is the only place the
        // spawned number is removed.
        hud_damageNum.transform.DOLocalMoveY(2f, 0.5f).SetEase(Ease.OutSine).OnComplete(()=>this.EndFloatingText(hud_damageNum));
        hud_damageNum.transform.DOScale(new Vector2(0, 0), 0.3f).From().SetEase(Ease.OutBack);
    }

    private void EndFloatingText(GameObject go)
    {
        Destroy(go);
    }

}

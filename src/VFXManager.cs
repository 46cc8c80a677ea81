/*
 * Spawns effect prefabs loaded from Resources by id plus "_vfx", parents them under this manager
 * or a UI canvas, and destroys them after a fixed time. PlayUIMovingVFX also flies each child coin
 * of the prefab to a target with staggered DOTween moves and credits coins to the save as each one
 * lands.
 */
using DG.Tweening;
using UnityEngine;

public class VFXManager : Singleton<VFXManager>
{
    public void PlayVFX(string id, Transform target)
    {
        // The "win" effect spawns at the target and lasts three seconds. Any other id is moved to
        // the target and lasts one second.
        if (id == "win")
        {
            GameObject vfx = (Instantiate(Resources.Load(Consts.Path_Vfx + id + "_vfx"), target.position, Quaternion.identity)) as GameObject;
            vfx.transform.SetParent(transform);
            Destroy(vfx,3f);
            return;
        }

        GameObject vfx2 = (Instantiate(Resources.Load(Consts.Path_Vfx + id + "_vfx"), Vector3.zero, Quaternion.identity)) as GameObject;
        vfx2.transform.SetParent(transform);
        vfx2.transform.position = target.position;

        Destroy(vfx2, 1f);
    }

    public void PlayUIVFX(string id, Transform target,Transform uiCanvas,float offsetX = 0, float offSetY = 0,float offSetZ = 0)
    {
        GameObject vfx = Instantiate(Resources.Load(Consts.Path_Vfx + id + "_vfx"), Vector3.zero, Quaternion.identity) as GameObject;
        vfx.transform.SetParent(uiCanvas);
        // The position is the target's local position plus the offsets, set in the canvas's local
        // space.
        vfx.transform.localPosition = new Vector3(target.localPosition.x + offsetX, target.localPosition.y + offSetY,target.localPosition.z + offSetZ);
        Destroy(vfx, 1f);
    }

    public void PlayUIMovingVFX(string id,Transform target,Transform uiCanvas,int amount)
    {
        GameObject vfx = (Instantiate(Resources.Load(Consts.Path_Vfx + id + "_vfx"), Vector3.zero, Quaternion.identity)) as GameObject;
        vfx.transform.SetParent(uiCanvas);
        vfx.transform.localPosition = Vector2.zero;

        float delay = 0f;
        Vector2 pos = target.transform.position;
        Transform coinHolder = vfx.transform;

        // The amount is split across all children but one. For example, 23 coins over 5 children
        // gives lastCoinValue 23 % 4 = 3 and coinValue (23 - 3) / 4 = 5. A prefab with only one
        // child divides by zero here.
        int lastCoinValue = amount % (coinHolder.childCount - 1);
        int coinValue = (amount - lastCoinValue) / (coinHolder.childCount - 1);

        for (int i = 0; i < coinHolder.childCount; i++)
        {
            Transform icon = coinHolder.GetChild(i);
            icon.gameObject.SetActive(true);
            // Each coin starts 0.1 s after the one before it.
            delay += 0.1f;
            icon.DOMove(pos, 1).SetEase(Ease.InSine).SetDelay(delay).OnComplete(() =>
            {
                icon.gameObject.SetActive(false);
                icon.localPosition = Vector2.zero;
                // Only the child named last_coin credits the remainder, and every other child
                // credits coinValue. Each landing saves the coin total and announces it.
                if(icon.name == "last_coin")
                {
                    Debug.Log("last_coin = " + lastCoinValue);
                    Saver.UpdateCoin(lastCoinValue);
                }
                else
                {
                    Saver.UpdateCoin(coinValue);
                }

                Saver.SaveCoin(DataManager.Coin);
                EventManager.TriggerEvent("E_UpdateGolbalCoin");
                Sound.Instance.PlayEffect("coin");
            });

            // The scale pulses up to 2 and back to 1 over one second while the coin is in flight.
            icon.DOScale(new Vector2(2, 2), 0.5f);
            icon.DOScale( Vector2.one, 0.5f).SetDelay(0.5f);
        }

        Destroy(vfx, 3f);
    }
}

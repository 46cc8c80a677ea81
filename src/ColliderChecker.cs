/*
 * Fires one of two Unity events set in the Inspector while an object tagged "Player" stays inside
 * this object's 2D trigger. checkerType decides whether the view event or the attack event fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderChecker : MonoBehaviour
{
    public CheckerType checkerType;
    public UnityEvent OnViewEvent;
    public UnityEvent OnAttackEvent;

    /// <summary>
    /// This callback runs on every physics step for as long as the overlap lasts. Listeners are
    /// invoked again and again, not once on entry.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            switch (checkerType)
            {
                case CheckerType.ViewChecker:
                    {
                        if (OnViewEvent != null)
                        {
                            OnViewEvent.Invoke();
                        }
                        break;
                    }                

                case CheckerType.AttackChecker:
                    {
                        if (OnAttackEvent != null)
                        {
                            OnAttackEvent.Invoke();
                        }
                        break;
                    }
            }
           
        }
    }
}

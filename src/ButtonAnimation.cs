/*
 * Scales a button on press and release, and loops an idle pulse only on the object named
 * btn_start. Each press, disable or new idle loop first kills running scale tweens and the idle
 * sequence, so old tweens never fight new ones.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ButtonAnimation : EventTrigger
{
	private Sequence seqIdle;

	private void OnEnable()
	{
		// Only this name gets the idle loop; other buttons stay still until pressed.
		if (gameObject.name == "btn_start") {
			PlayIdleAnimation ();
		}
	}

	private void OnDisable()
	{
		transform.localScale = Vector2.one;
		ClearAnimation ();
	}

	private void PlayIdleAnimation()
	{
		ClearAnimation();

		seqIdle = DOTween.Sequence(); 

		// One cycle grows to 1.1 over 1 second and shrinks back over 1 second, so a full pulse
		// takes 2 seconds and -1 repeats it forever.
		seqIdle.Append(transform.DOScale(new Vector2(1.1f, 1.1f), 1f).SetEase(Ease.OutSine));
		seqIdle.Append(transform.DOScale(new Vector2(1f, 1f), 1f).SetEase(Ease.InSine));
		seqIdle.SetLoops(-1, LoopType.Restart);
	}

	public override void OnPointerDown(PointerEventData data)
	{
		Singleton<Sound>.Instance.PlayEffect("click");

		ClearAnimation();

		// The scale resets before shrinking, so a press during the pulse always starts from 1,
		// giving a 1 to 0.9 shrink in 0.08 seconds.
		transform.localScale = Vector2.one;

		transform.DOScale(new Vector2(0.9f, 0.9f), 0.08f);

	}

	public override void OnPointerExit(PointerEventData data)
	{
		transform.DOScale(new Vector2(1f, 1f), 0.1f);
	}

	public override void OnPointerClick(PointerEventData data)
	{
	}

    public void ClearAnimation()
    {
        // This kills tweens targeting the transform, such as the press and exit scales; the
        // sequence has no such target, so it is killed separately.
        DOTween.Kill(transform);
        seqIdle.Kill();
    }
}

/*
 * A test copy of the player for the promo board. It reads PromoGridManager and moves only Down, on
 * the M key, while in Wait. Move takes the free run below the piece, and EndMove tweens through it
 * at 0.1 s per cell, clearing and bumping each cell, then returns to Wait. Show turns input on
 * once its pop-in ends.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MonsterLove.StateMachine;

public class PromoPlayer : Singleton<PromoPlayer>
{
    public int row;
    public int col;
    [SerializeField]
    private List<Grid> moviableGrid;
    private Transform mesh;
    private Animator animator;

    private int moveCounter;
    public int MoveCounter{get{return moveCounter;}set{moveCounter = value;}}
    private bool isPause;
    public enum States
    {
        NonActive,
        Wait,
        Moving,
        Pause
    }
    public States state;
	public StateMachine<States> fsm;

    public void Init(int r, int c)
    {
        row = r;
        col = c;
        var grid = PromoGridManager.Instance.GetGrid(r,c);
        transform.position = grid.transform.position;
    }

    protected override void Awake()
    {
        base.Awake();
        // Awake, so that PromoLevel.Start finds the mesh whatever the Start order. Starts
        // NonActive, so the M key does nothing until Show's pop-in completes.
        fsm = StateMachine<States>.Initialize(this); 
        fsm.ChangeState(States.NonActive);

        mesh = transform.Find("mesh");
        mesh.gameObject.SetActive(false);
        animator = mesh.GetComponent<Animator>();
        PlayAnimation("idle");
    }

    #region fsm
    void Wait_Enter()
    {
         
    }

    void Wait_Update()
    {   
        //test
        if (Input.GetKeyDown(KeyCode.M))
        {
            Move(Direction.Down);
        }
    }

    #endregion
    private void Move(Direction dir)
    {
        // From PromoLevel's start at (4,0), Down walks rows 5, 6 and 7 while they are not blocks
        // and stops before row 8, which is off the board.
        moviableGrid = PromoGridManager.Instance.GetMovableGrids(dir,row,col);
        if(moviableGrid.Count <=  0)
        {
            // Only a blocked move calls Face; a successful move keeps the mesh's current rotation.
            Face(dir);
            PlayAnimation("hit");
            return;
        }
        fsm.ChangeState(States.Moving);

        PlayAnimation("move");
        transform.DOMove(moviableGrid[0].transform.position,0.1f).SetEase(Ease.Linear).OnComplete(EndMove);
        // Counts moves but, unlike Player, triggers no event.
        moveCounter ++;
    }

    private void EndMove()
    {
        Grid grid = moviableGrid[0];
        grid.OnRemoveItem();
        grid.OnBump();

        row = grid.Row;
        col = grid.Col;
        moviableGrid.Remove(grid);

        if (moviableGrid.Count <= 0)
        {
            // Sets Wait whatever the current state is, so a Pause or NonActive set during a slide
            // ends here.
            fsm.ChangeState(States.Wait);
            PlayAnimation("hit");
            return;
        }
        else
        {
            transform.DOMove(moviableGrid[0].transform.position,0.1f).SetEase(Ease.Linear).OnComplete(EndMove);
        }
    }

    public void Pause()
    {
        fsm.ChangeState(States.Pause);
    }

    /// <summary>
    /// Always goes to Wait, even when a slide was paused midway.
    /// </summary>
    public void Resume()
    {
        fsm.ChangeState(States.Wait);
    }

    private void PlayAnimation(string id)
    {
        if(id == "idle")
        {
            animator.SetTrigger("OnIdle");
            return;
        }
        if(id == "eat")
        {
        }

        if(id == "move")
        {
            animator.SetTrigger("OnMove");
            return;
        }

        if(id == "hit")
        {
            animator.SetTrigger("OnHit");

        }
    }

    public void Hide()
    {
        // Kills the tweens targeting the mesh, which include Show's scale tween, so that tween's
        // completion cannot set Wait after the hide.
        DOTween.Kill(mesh);
        mesh.gameObject.SetActive(false);
        fsm.ChangeState(States.NonActive);
        mesh.DOScale(Vector3.zero,0.2f).SetEase(Ease.InBack);
    }

    public void Show(float delay = 0)
    {
        mesh.localScale = Vector3.zero;
        mesh.localEulerAngles = Vector3.zero;

        DOVirtual.DelayedCall(delay,()=>{
            mesh.gameObject.SetActive(true);
        });
        mesh.DOScale(Vector3.one,0.35f).SetEase(Ease.InBack).SetDelay(delay).OnComplete(()=>{
            fsm.ChangeState(States.Wait);
        });
    }

    /// <summary>
    /// Rotates the mesh about Y: Down 0°, Left 90°, Right −90°, Up −180°.
    /// </summary>
    private void Face(Direction dir)
    {
        switch(dir)
        {
            case Direction.Left:
                mesh.localEulerAngles = new Vector3(0,90,0);

                break;
            
            case Direction.Right:
                mesh.localEulerAngles = new Vector3(0,-90,0);

                break;
            
            case Direction.Up:
                mesh.localEulerAngles = new Vector3(0,-180,0);

                break;
            
            case Direction.Down:
                mesh.localEulerAngles = new Vector3(0,0,0);

                break;
        }
    }
}

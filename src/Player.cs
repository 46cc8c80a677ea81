/*
 * Drives the main-game player piece on GridManager's board through a MonsterLove state machine. In
 * Wait, each frame reads a swipe and calls Move, which asks GridManager for the run of free cells
 * in that direction. EndMove handles each arrival and chains the next tween until the run is used
 * up, then returns to Wait. Show pops the mesh in and is what first turns input on; Hide, Pause
 * and Resume switch states from outside.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using MonsterLove.StateMachine;

public class Player : Singleton<Player>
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
    /// <summary>
    /// Wait_Update only runs while the state is Wait, because the state machine calls the methods
    /// named after the current state; Moving, Pause and NonActive have none here, so swipes are
    /// ignored in them.
    /// </summary>
    public enum States
    {
        NonActive,
        Wait,
        Moving,
        Pause
    }
    public States state;
	public StateMachine<States> fsm;


    /// <summary>
    /// Only places the piece on the cell's world position and leaves the state alone, so input
    /// stays off until Show completes.
    /// </summary>
    public void Init(int r, int c)
    {
        row = r;
        col = c;
        Grid grid = GridManager.Instance.GetGrid(r,c);
        transform.position = grid.transform.position;
    }

    void Start()
    {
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
        if (SwipeManager.IsSwipingLeft())
        {
            Move(Direction.Left);
        }

        else if (SwipeManager.IsSwipingRight())
        {
            Move(Direction.Right);
        }
        else if (SwipeManager.IsSwipingUp())
        {
            Move(Direction.Up);
        }
        else if (SwipeManager.IsSwipingDown())
        {
            Move(Direction.Down);
        }
    }

    #endregion
    private void Move(Direction dir)
    {
        // Kept in a field because EndMove consumes it from the front, one cell per arrival.
        moviableGrid = GridManager.Instance.GetMovableGrids(dir,row,col);
        // A blocked swipe only turns the piece and plays the hit animation; the state stays Wait,
        // so the next swipe is read at once.
        if(moviableGrid.Count <=  0)
        {
            Debug.Log("can't move");
            Face(dir);
            PlayAnimation("hit");
            return;
        }
        fsm.ChangeState(States.Moving);
        Face(dir);

        PlayAnimation("move");
        // The first hop lasts 0.015 s and every later hop 0.1 s, as set in EndMove.
        transform.DOMove(moviableGrid[0].transform.position,0.015f).SetEase(Ease.Linear).OnComplete(EndMove);

        // PlayerMove fires only while the counter is 0; this class never resets the counter, which
        // can only be changed through MoveCounter.
        if(moveCounter == 0)
        {
            EventManager.TriggerEvent("PlayerMove");
        }
        moveCounter ++;
    }

    private void EndMove()
    {
        // Each arrived cell has its item removed and is bumped before row and col are moved to it.
        Grid grid = moviableGrid[0];
        grid.OnRemoveItem();
        grid.OnBump();

        row = grid.Row;
        col = grid.Col;
        moviableGrid.Remove(grid);

        if (moviableGrid.Count <= 0)
        {
            // A pause or a hide during the slide keeps its state.
            if (fsm.State == States.Moving)
            {
                fsm.ChangeState(States.Wait);
            }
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

    public void Resume()
    {
        // A slide paused midway goes on as a move, so no swipe starts a second one.
        fsm.ChangeState(moviableGrid != null && moviableGrid.Count > 0 ? States.Moving : States.Wait);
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
        DOTween.Kill(mesh);
        mesh.gameObject.SetActive(false);
        fsm.ChangeState(States.NonActive);
        mesh.DOScale(Vector3.zero,0.2f).SetEase(Ease.InBack);
    }

    /// <summary>
    /// The mesh is enabled and scaled in after the same delay; only the end of the scale tween sets
    /// Wait, so input starts 0.35 s after the delay.
    /// </summary>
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

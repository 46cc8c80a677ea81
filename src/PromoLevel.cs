using UnityEngine;
using DG.Tweening;

public class PromoLevel : MonoBehaviour 
{	
    public PromoPlayer player;

	// Use this for initialization
	void Start () 
	{	
		// The grid must be built before Init and GetGrid read it. The start cell's item is hidden
		// so it is not counted as collectable.
		transform.Find("GridManager").GetComponent<PromoGridManager>().Init();
		player.Init(4,0);
		var startGrid = PromoGridManager.Instance.GetGrid(4,0);
		startGrid.IsStartPoint = true;
		startGrid.HideItem();
		player.Show();
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
}

/*
 * Swaps meshes on 3D preview objects loaded from Resources, by id for the single item or by item
 * name for the grid, and toggles the Cameras child whose first nine children each hold a
 * Container/item mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemCamera : Singleton<ItemCamera>
{
    public Transform item;


    public void UpdateItem(int id)
    {
        string itemPath = Consts.Path_Item_Model + id;
        item.GetComponent<MeshFilter>().mesh = Resources.Load(itemPath, typeof(Mesh)) as Mesh;
    }

    public void UpdateItems(int page)
    {
        List<ItemDataBase> itemList = Singleton<Game>.Instance.itemList;
        Transform cams = this.transform.Find("Cameras");
        // Page p loads items p*9 to p*9+8 of Game.itemList, so page 1 reads indices 9 to 17 and
        // needs at least 18 items.
        for (int i = 0; i < 9; i++)
        {
            ItemDataBase item = itemList[page*9+i];
            string itemPath = Consts.Path_Item_Model + item.Name  ;
            cams.GetChild(i).Find("Container/item").GetComponent<MeshFilter>().mesh = Resources.Load(itemPath, typeof(Mesh)) as Mesh;
        }
    }

    public void Show(){
        this.transform.Find("Cameras").gameObject.SetActive(true);
    }

    public void Hide(){
        this.transform.Find("Cameras").gameObject.SetActive(false);
    }

}

/*
 * Inspector-edited level asset: icon, name, start cell, camera scaling, mode and an integer grid
 * map drawn as a table.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.U2D;

public class LevelDataBase : SerializedScriptableObject
{
	[HorizontalGroup("Split", 55, LabelWidth = 70), HideLabel, PreviewField(55)]
	public Texture Icon;

	[VerticalGroup("Split/Meta")]
	public string Name;
	[VerticalGroup("Split/Meta")]
	public int StartRow;
	[VerticalGroup("Split/Meta")]
	public int StartCol;
	[VerticalGroup("Split/Meta")]
	public CameraScaling CameraScale;
    [VerticalGroup("Split/Meta")]
    public LevelMode levelMode;

    [Title("Level")]
	[HideLabel, HorizontalGroup("Level", 400, LabelWidth = 600), TableMatrix(HorizontalTitle = "Row", VerticalTitle = "Col", DrawElementMethod = "DrawEnumElement", ResizableColumns = false, RowHeight=30)]
	public int[,] Map = new int[Consts.Col, Consts.Row];
}

/*
 * Inspector-edited item asset: an icon shown as a 55-pixel preview beside its ID, name and value.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using UnityEngine.U2D;

public class ItemDataBase : SerializedScriptableObject
{
	[HorizontalGroup("Split", 55, LabelWidth = 70), HideLabel, PreviewField(55)]
	public Texture Icon;
	[VerticalGroup("Split/Info")]
	public int ID;
    [VerticalGroup("Split/Info")]
    public string Name;
	[VerticalGroup("Split/Info")]
	public int Value;
}

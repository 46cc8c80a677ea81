using UnityEngine;

/// <summary>
/// The arguments of UI.EventHandler's events; each event reads only its own fields.
/// </summary>
public class EvtArgs
{
    public int CurrentItems;
    public int TotalItems;
    public int Level;
    public int CoinValue;
    public Vector3 CoinPosition;
    public int CurrentAmount;
    public int MaxAmount;
    // A string from the Android side, as SDKInteractive passes it on.
    public string date;
}

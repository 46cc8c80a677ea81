// Stand-in for Odin Inspector (Sirenix): its inspector attributes, which only the editor reads, and the
// serialized and global-config asset bases.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    /// <summary>
    /// This is a plain ScriptableObject here, without Odin's own serialization of fields Unity
    /// cannot save, such as dictionaries.
    /// </summary>
    public class SerializedScriptableObject : ScriptableObject
    {
    }

    public class HorizontalGroupAttribute : Attribute
    {
        public HorizontalGroupAttribute(string group, float width = 0)
        {
        }

        public float LabelWidth { get; set; }
    }

    public class VerticalGroupAttribute : Attribute
    {
        public VerticalGroupAttribute(string group)
        {
        }
    }

    public class HideLabelAttribute : Attribute
    {
    }

    public class PreviewFieldAttribute : Attribute
    {
        public PreviewFieldAttribute(float height)
        {
        }
    }

    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title)
        {
        }
    }

    public class TableMatrixAttribute : Attribute
    {
        public string HorizontalTitle { get; set; }
        public string VerticalTitle { get; set; }
        public string DrawElementMethod { get; set; }
        public bool ResizableColumns { get; set; }
        public int RowHeight { get; set; }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public bool Expanded { get; set; }
    }

    public class ReadOnlyAttribute : Attribute
    {
    }
}

namespace Sirenix.Utilities
{
    public class GlobalConfigAttribute : Attribute
    {
        public GlobalConfigAttribute(string assetPath)
        {
        }

        public bool UseAsset { get; set; }
    }

    public class GlobalConfig<T> : ScriptableObject where T : GlobalConfig<T>
    {
    }
}

// Stand-in for Odin Inspector's Sirenix.OdinInspector attributes: inspector hints that do nothing here.
using System;

namespace Sirenix.OdinInspector
{
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(string name)
        {
        }
    }

    public class ListDrawerSettingsAttribute : Attribute
    {
        public int NumberOfItemsPerPage { get; set; }
    }

    public class ReadOnlyAttribute : Attribute
    {
    }

    public class ShowInInspectorAttribute : Attribute
    {
    }
}

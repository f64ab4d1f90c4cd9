// Stand-in for Sirenix Odin Inspector: only the [Button] attribute, which marks editor buttons and does nothing here.
using System;

namespace Sirenix.OdinInspector
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
    }
}

// Stand-in for JetBrains.Annotations (CanBeNull, UsedImplicitly only): the NuGet package also declares NotNullAttribute, which clashes with UnityEngine.NotNull at 12 [NotNull] sites (CS0104).
using System;

namespace JetBrains.Annotations
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class UsedImplicitlyAttribute : Attribute
    {
    }
}

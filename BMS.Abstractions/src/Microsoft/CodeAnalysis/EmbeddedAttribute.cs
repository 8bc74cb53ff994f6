using System;

#pragma warning disable IDE0130
namespace Microsoft.CodeAnalysis
#pragma warning restore IDE0130
{
    /// <summary>
    /// Declared here so the compiler can use it without depending on another assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute { }
}

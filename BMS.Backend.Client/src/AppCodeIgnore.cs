using System.Diagnostics.CodeAnalysis;

[assembly: SuppressMessage("Style", "IDE0007:Use implicit type", Justification = "Don't bother me with var")]

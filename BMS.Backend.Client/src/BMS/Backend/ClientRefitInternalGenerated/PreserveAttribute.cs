/*
 * Declares a marker attribute with no logic of its own. It can be applied to most member and type
 * kinds, is hidden from editor completion and is excluded from code coverage.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace BMS.Backend.ClientRefitInternalGenerated
{
    [ExcludeFromCodeCoverage]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate | AttributeTargets.Enum |
                    AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.Interface | AttributeTargets.Method |
                    AttributeTargets.Property | AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : System.Attribute
    {
        /// <summary>
        /// Plain public fields set in attribute syntax. Nothing in this class reads them.
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
};

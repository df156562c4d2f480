using System;

namespace NUtility.Shared
{
    /// <summary>
    /// Thrown where a switch meets an enum value it does not handle.
    /// </summary>
    public class EnumValueException : Exception
    {
        public EnumValueException() : base("Unexpected enum value!")
        {
        }
    }
}

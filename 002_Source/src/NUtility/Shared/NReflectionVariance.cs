/*
 * Holds a type name and two values, A and B, in readonly public fields that are all set once by
 * the constructor.
 */
#region


#endregion

namespace NUtility.Shared
{
    public class NReflectionVariance
    {
        public readonly string TypeName;
        public readonly object ValueA;
        public readonly object ValueB;

        public NReflectionVariance(string typeName, object valueA, object valueB)
        {
            TypeName = typeName;
            ValueA = valueA;
            ValueB = valueB;
        }
    }
}

/*
 * Holds a type name and one value in readonly public fields set once by the constructor.
 */
#region


#endregion

namespace NUtility.Shared
{
    public class NReflectionValue
    {
        public readonly string TypeName;
        public readonly object Value;

        public NReflectionValue(string typeName, object value)
        {
            TypeName = typeName;
            Value = value;
        }
    }
}

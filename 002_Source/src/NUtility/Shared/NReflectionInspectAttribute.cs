/*
 * Empty attribute, applicable to classes and properties, that carries no data.
 */
using System;

namespace NUtility.Shared
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class NReflectionInspect : Attribute
    {

    }
}

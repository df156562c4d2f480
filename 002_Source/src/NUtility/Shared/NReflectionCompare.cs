/*
 * Empty attribute, applicable only to properties, that carries no data.
 */
using System;

namespace NUtility.Shared
{
    [AttributeUsage(AttributeTargets.Property)]
    public class NReflectionCompare : Attribute
    {

    }
}

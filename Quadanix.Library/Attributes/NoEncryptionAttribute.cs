/*
 * Marker attribute with no members, allowed once on a class, method or parameter.
 */
using System;

namespace Quadanix.Library.Attributes
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method | AttributeTargets.Parameter, AllowMultiple = false)]
    public class NoEncryptionAttribute : Attribute
    {
    }
}

/*
 * Declares a marker attribute with no data that may be placed only on properties.
 */
using System;

namespace BlankApp.Attribute;
[AttributeUsage(AttributeTargets.Property)]
public class DoNotCopyAttribute : System.Attribute
{
    public DoNotCopyAttribute()
    {
    }
}

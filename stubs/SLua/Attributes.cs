// Stand-in for SLua's binding attributes: they mark the classes SLua generates Lua bindings for.
using System;

namespace SLua
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public class CustomLuaClassAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomSingletonLuaClassAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class CustomExLuaClassAttribute : Attribute
    {
    }
}

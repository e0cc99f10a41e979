using System;
using UnityEngine;
using SLua;

[SLua.CustomLuaClassAttribute]
[DisallowMultipleComponent]
/// <summary>
/// 控件数据
/// </summary>
public class ComponentData : MonoBehaviour
{
    /// <summary>
    /// 显示的文本
    /// </summary>
    public string Text = "";

    /// <summary>
    /// 数据标签
    /// </summary>
    public int Tag = 0;

    /// <summary>
    /// 数据名字,策划填写什么就是什么
    /// </summary>
    public string Name = "";

    /// <summary>
    /// 数据的Id
    /// </summary>
    public int Id = 0;

    /// <summary>
    /// 颜色标签
    /// </summary>
    public Color color = Color.white;

    /// <summary>
    /// 功能性颜色
    /// </summary>
    public Color eColor = Color.white;

    /// <summary>
    /// 数据
    /// </summary>
    public int Value;

    public bool bParam = false;

    public bool bGray = false;

    /// <summary>
    /// 字符串参数
    /// </summary>
    public string[] Params;

    /// <summary>
    /// 获取组件化数据
    /// </summary>
    /// <param name="go">Go.</param>
    public static ComponentData Get(GameObject go)
    {
        // Returns the existing component or adds one; DisallowMultipleComponent keeps it to one
        // per object.
        ComponentData data = go.GetComponent<ComponentData>();
        return data != null ? data : go.AddComponent<ComponentData>();
    }

    /// <summary>
    /// 根据索引获取字符串参数。非法的索引会返回空串
    /// </summary>
    /// <returns>The character parameter.</returns>
    /// <param name="index">Index.</param>
    public string GetParam(int index)
    {
        // Negative indexes and indexes past the end return an empty string instead of throwing.
        if (index < 0 || index >= Params.Length)
        {
            return "";
        }
        return Params[index];
    }
}

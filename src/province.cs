/*
 * Province record holding a string id and a string name.
 */
using UnityEngine;
using Debugger = Debuger;
public struct province
{
    public string id;// 省份编号
    public string name;// 省份名字
}

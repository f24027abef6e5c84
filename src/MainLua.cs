/*
 * Boots the Lua side from the base package: makes sure the "Game" object has a LuaManager, runs
 * base's main.lua, takes the table named "base" and calls its EventRegister function, then
 * initialises LuaWaitSeconds. init_base_package is true only when every step succeeded.
 */
using UnityEngine;
using LuaInterface;

public class MainLua
{
    public static bool init_base_package = false;

    //加载base
    public static void LoadBasePkg()
    {
        
        GameObject gameManager = GameObject.Find("Game");
        LuaManager luaManager = gameManager.GetComponent<LuaManager>();
        if (luaManager == null)
            gameManager.AddComponent<LuaManager>();
        
        Debug.LogWarning("[LoadbasePkg]");
        // Reset before loading so any early return leaves it false.
        init_base_package = false;
        string pkg_name = "base";
        string script = Load.ForceLoadLua(pkg_name, "main.lua");
        if (string.IsNullOrEmpty(script) || script == string.Empty)
        {
            Debug.LogError("load the base package error");
            return;
        }

        Manager.GameLua.DoString(script, "LuaState.cs");
        // The script must define a table named like the package, here "base".
        LuaTable main_table = Manager.GameLua.GetTable(pkg_name, true);
        if (main_table == null)
        {
            Debug.LogError(pkg_name + " EMPTY!!!");
            return;
        }

        LuaFunction registration_func = (LuaFunction)main_table["EventRegister"] as LuaFunction;
        if (registration_func == null)
        {
            Debug.LogError("pkg main format wrong.");
            return;
        }

        //call registration.
        registration_func.Call();
        LuaWaitSeconds.Init(Manager.GameLua);
        
        init_base_package = true;
        Debug.LogWarning("init base success");
    }

    //加载所有
    public static void LoadAllPkg()
    {
        
    }
}

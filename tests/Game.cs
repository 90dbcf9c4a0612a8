using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: a clean engine and fresh game statics for every test.</summary>
static class Game
{
    public static void Reset()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Host.Reset();
        UnityEngine.Random.InitState(0);        // a test that needs one outcome seeds its own
        // The game keeps much state in statics: clear them and run every static initializer of
        // the game again (reflection won't run a type initializer twice, so it is called from
        // emitted code).
        foreach (System.Type type in typeof(Setup).Assembly.GetTypes())
        {
            if (type.IsGenericTypeDefinition) continue;
            foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
            if (type.TypeInitializer == null) continue;
            var rerun = new DynamicMethod("rerun", null, null, type.Module, true);
            ILGenerator il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, type.TypeInitializer);
            il.Emit(OpCodes.Ret);
            rerun.Invoke(null, null);
        }
    }

    /// <summary>Loads the example's scenes, boots and waits for the menu (Landing).</summary>
    public static void BootToMenu()
    {
        Player.Load();
        Host.Boot();
        Player.Wait(1.5f);
    }

    /// <summary>The sword trails that Setup keeps under the object tagged DontDestroy.</summary>
    public static List<SlashKit> Trails()
    {
        var kits = new List<SlashKit>();
        foreach (Transform t in GameObject.FindGameObjectWithTag("DontDestroy").transform)
            if (t.GetComponent<SlashKit>() != null) kits.Add(t.GetComponent<SlashKit>());
        return kits;
    }
}

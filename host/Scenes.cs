// The scenes of the build, in build order, each built in code with what the game's scripts look
// up (there are no scene files); art and audio are blank placeholders.
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("title", Title);
        Engine.RegisterScene("main", MainScene);
        Engine.RegisterScene("charSelectv2", CharSelect);
        Engine.RegisterScene("survival", Survival);
    }

    /// <summary>A new object under parent (a root when null) at a local position.</summary>
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>The camera tagged MainCamera, orthographic as in every scene of the game.</summary>
    static Camera MainCamera(float size = 8f)
    {
        GameObject go = Obj("Main Camera", null, 0, 0, -10);
        go.tag = "MainCamera";
        Camera cam = go.AddComponent<Camera>();
        cam.orthographic = true;
        cam.orthographicSize = size;
        return cam;
    }

    /// <summary>What every scene carries so that it can also start first: the persistent
    /// GameManager (with its arcade and stripe cover children) and the touch input.</summary>
    static void Persistent()
    {
        GameObject manager = Obj("GameManager");
        GameManager gm = manager.AddComponent<GameManager>();
        manager.AddComponent<Screenshot>();
        GameObject arcade = Obj("ArcadeMode", manager.transform);
        gm.arcade = arcade.AddComponent<ArcadeMode>();
        Obj("Blocks", arcade.transform);
        Obj("ArcadeWinScreen", arcade.transform).SetActive(false);
        gm.arcade.blockPrefab = Engine.CreatePrefab("ArcadeBlock");
        gm.arcade.Lives = Obj("Lives", arcade.transform);
        gm.stripeCover = Obj("StripeCover", manager.transform).AddComponent<StripeCover>();
        GameObject input = Obj("VoInput");
        input.AddComponent<VoInput>().dontDestroy = true;
    }
}

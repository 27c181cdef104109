// The host's scene for game 3: its view, the game's objects and inspector values.
using UnityEngine;
using static SceneKit;

public static partial class Scene
{
    static ViewBase BuildGame3()
    {
        var view = View<InGame3View>("InGame3View");
        return view;
    }
}

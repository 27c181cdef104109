/*
 * Hooks that a screen overrides: Initialize, GrabObjects and StartView in order on entry,
 * UpdateView each frame, and DestroyView on leaving.
 */
using UnityEngine;

/// <summary>
/// 画面の基底クラス。ViewManagerから呼ばれる
/// </summary>
public class ViewBase : MonoBehaviour
{
    public virtual void Initialize() { }

    public virtual void GrabObjects() { }

    public virtual void StartView() { }

    public virtual void UpdateView() { }

    public virtual void DestroyView() { }
}

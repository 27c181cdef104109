/*
 * Each subclass stores itself as the static Instance when it wakes. A later instance replaces the
 * earlier one.
 */
using UnityEngine;

/// <summary>
/// シングルトンのMonoBehaviour基底クラスです.
/// </summary>
public class SingletonBehaviourBase<T> : MonoBehaviour where T : SingletonBehaviourBase<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }
}

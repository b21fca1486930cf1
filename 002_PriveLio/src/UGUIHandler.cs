/*
 * Abstract base for UI components that must implement DoDataExchange.
 */
using UnityEngine;
using PriveLio;

public abstract class UGUIHandler : CachedMonoBehaviour
{
    public abstract void DoDataExchange();
}

/*
 * Loads the scene named "Loading" as soon as this object starts.
 */
using UnityEngine;

public class EmptySceneHandler : MonoBehaviour
{
    void Awake()
    {
    }

    void Start()
    {
        Application.LoadLevel("Loading");
    }
}

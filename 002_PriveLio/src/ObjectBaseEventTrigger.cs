using UnityEngine;

// Base of the event triggers on board objects (DotEvent, LineEvent); T is the object's type.
public abstract class ObjectBaseEventTrigger<T> : MonoBehaviour where T : RecycledPrefab
{
}

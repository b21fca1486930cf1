/*
 * Exposes a Rigidbody2D rotation in degrees as Angle, reading rotation directly and writing
 * through MoveRotation, which applies the change at the next physics step.
 */
using UnityEngine;

public class RigidbodyPropertyWrapper : CachedMonoBehaviour
{
    #region Serialize fields

    public Rigidbody2D body;

    #endregion

    #region Properties

    public float Angle
    {
        get
        {
            return body.rotation;
        }

        set
        {
            body.MoveRotation(value);
        }
    }

    #endregion
}

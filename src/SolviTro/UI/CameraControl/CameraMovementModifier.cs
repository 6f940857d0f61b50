using UnityEngine;

namespace SolviTro.UI.CameraControl
{
    /// <summary>
    /// An offset that CameraMovement adds to the camera's position each frame.
    /// </summary>
    public interface CameraMovementModifier
    {
        Vector3 deltaMovement { get; }
    }
}

using Cinemachine;
using UnityEngine;

/// <summary>
/// Vertical look for the first-person camera. Yaw comes from the follow target, which
/// playerController turns; this extension pitches the camera from the mouse's vertical delta.
/// </summary>
public class CinemachinePOVextension : CinemachineExtension
{
    public float verticalSpeed;
    private float pitch;

    protected override void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime)
    {
        if (stage == CinemachineCore.Stage.Aim)
        {
            // Mouse up looks up, a negative pitch in the engine's angles; kept between straight up
            // and straight down.
            pitch = Mathf.Clamp(pitch - InputManager.Instance.GetMouseDelta().y * verticalSpeed * deltaTime, -90f, 90f);
            state.RawOrientation = state.RawOrientation * Quaternion.Euler(pitch, 0, 0);
        }
    }
}

// Plain stand-in for the Cinemachine package, not the real one: the virtual camera puts the engine's
// main camera at its follow target through its extensions; noise profiles are held, not rendered.
using System;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public static class CinemachineCore
    {
        public enum Stage { Body, Aim, Noise, Finalize }
    }

    public struct CameraState
    {
        public Vector3 RawPosition;
        public Quaternion RawOrientation;
    }

    public class NoiseSettings : UnityEngine.Object { }

    public class CinemachineBasicMultiChannelPerlin : MonoBehaviour
    {
        public NoiseSettings m_NoiseProfile;
    }

    public abstract class CinemachineExtension : MonoBehaviour
    {
        protected abstract void PostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime);

        public void InvokePostPipelineStageCallback(CinemachineVirtualCameraBase vcam, CinemachineCore.Stage stage, ref CameraState state, float deltaTime) =>
            PostPipelineStageCallback(vcam, stage, ref state, deltaTime);
    }

    public class CinemachineVirtualCameraBase : MonoBehaviour { }

    public class CinemachineVirtualCamera : CinemachineVirtualCameraBase
    {
        public Transform Follow;

        public T GetCinemachineComponent<T>() where T : MonoBehaviour => GetComponent<T>();

        // Builds the state from the follow target, hands it to each extension at each stage, and puts
        // the main camera there (the brain's part).
        private void LateUpdate()
        {
            var state = new CameraState { RawPosition = Follow.position, RawOrientation = Follow.rotation };
            foreach (var stage in Enum.GetValues<CinemachineCore.Stage>())
            {
                foreach (var extension in gameObject.components.OfType<CinemachineExtension>())
                {
                    extension.InvokePostPipelineStageCallback(this, stage, ref state, Time.deltaTime);
                }
            }
            var camera = Camera.main.transform;
            camera.position = state.RawPosition;
            camera.rotation = state.RawOrientation;
        }
    }
}

/*
 * Eases a battle camera toward its target in each LateUpdate. When both override transforms are
 * set, it moves toward the override position and look-at point. Otherwise it moves toward an orbit
 * spot around OrbitTarget and looks at LookAtTarget. Each Lerp uses Time.deltaTime times a speed,
 * so every frame closes a fraction of the remaining gap rather than a fixed distance. The field of
 * view eases toward TargetFOV the same way in either mode.
 */
using NUtility.Shared;
using UnityEngine;

public class DireBattleCamera : MonoBehaviour
{
    public Transform LookAtTarget;
    public Transform OrbitTarget;
    public Transform OverrideTarget;
    public Transform OverrideLookAt;

    public float OrbitYOffset;

    public float DefaultOrbitDistance = 7.5f;
    public float DefaultOrbitHeight = 4;
    public float MoveSpeed = 3;
    public float LookAtSpeed = 3;
    public float FovSpeed = 3;
    public float TargetFOV = 60;
    public Vector3 LookAtOffset = new Vector3(0, -0.5f, 0);

    public float OrbitYOffsetMod = -15;
    public float OrbitDistanceScale = 1;
    public float OrbitDistanceScaleMin = 0.3f;
    public float OrbitDistanceScaleMax = 2;
    public float OrbitHeightScale = 1;
    public float OrbitHeightScaleMin = 0.1f;
    public float OrbitHeightScaleMax = 2;

    private Camera _camera;
    /// <summary>
    /// Smoothed aim point kept between frames. It starts at the origin, so the first frames swing
    /// toward the target from there.
    /// </summary>
    private Vector3 _lastLookAt;
    private float _lastFov;

    private void Awake()
    {
        _camera = GetComponent<Camera>();
        _lastFov = _camera.fieldOfView;
    }

    private void LateUpdate()
    {
        if (OverrideTarget != null && OverrideLookAt != null)
        {
            transform.position = Vector3.Lerp(transform.position, OverrideTarget.position, Time.deltaTime * MoveSpeed);
            _lastLookAt = Vector3.Lerp(_lastLookAt, OverrideLookAt.position, Time.deltaTime * LookAtSpeed);
            transform.LookAt(_lastLookAt);

        }
        else if (LookAtTarget != null && OrbitTarget != null)
        {
            // The scales are clamped in place, so out-of-range values set from outside are
            // overwritten.
            if (OrbitDistanceScale < OrbitDistanceScaleMin) OrbitDistanceScale = OrbitDistanceScaleMin;
            else if (OrbitDistanceScale > OrbitDistanceScaleMax) OrbitDistanceScale = OrbitDistanceScaleMax;
            if (OrbitHeightScale < OrbitHeightScaleMin) OrbitHeightScale = OrbitHeightScaleMin;
            else if (OrbitHeightScale > OrbitHeightScaleMax) OrbitHeightScale = OrbitHeightScaleMax;

            Quaternion q = Quaternion.Euler(0, OrbitYOffset + OrbitYOffsetMod, 0);
            Vector3 direction = q * Vector3.forward;

            // Example: with a combined yaw of 0, direction is forward. With distance 7.5 and scale
            // 1, the camera goal sits 7.5 units behind OrbitTarget on z and 4 units above it.
            Vector3 a = OrbitTarget.position - (direction * (DefaultOrbitDistance * OrbitDistanceScale));
            a.y = OrbitTarget.position.y + (DefaultOrbitHeight * OrbitHeightScale);
            transform.position = Vector3.Lerp(transform.position, a, Time.deltaTime * MoveSpeed);

            _lastLookAt = Vector3.Lerp(_lastLookAt, LookAtTarget.position + LookAtOffset, Time.deltaTime * LookAtSpeed);
            transform.LookAt(_lastLookAt);
        }

        if (!NFloat.NearEquals(TargetFOV, _lastFov))
        {
            _lastFov = Mathf.Lerp(_lastFov, TargetFOV, Time.deltaTime * FovSpeed);
            _camera.fieldOfView = _lastFov;
        }
    }
}

/*
 * Keeps the camera out of scenery by sphere-casting backwards from its parent pivot each frame and
 * pulling the camera in along its starting direction to just short of the first solid hit. When
 * nothing is hit, it damps the camera back out. Start must run first, because it records the
 * starting offset and cast length that every frame relies on.
 */
using System;
using UnityEngine;

public class CameraCollider : MonoBehaviour
{
    // Radius minimum avec la scène pour la caméra
    [SerializeField] private float minRadius = 0.4f; // 40% du radius de base
    private float baseRadius = 3f;
    private const float zoomInstant = 0;
    [SerializeField] private float zoomDuration = 0.1f;
    [SerializeField] private float unzoomDuration = 0.2f;
    [HideInInspector] public bool transparenceOn = false;
    Vector3 camVelocity = Vector3.zero;
    Vector3 initDirection;
    float initMagnitude;

    float distance;
    [SerializeField] LayerMask collisionMask;
    RaycastHit[] hits;
    Ray ray = new Ray();
    float sphereRadius;
    Vector3 origin;
    float clampDistance;

    float timeUsed;

    void Start()
    {
        initDirection = transform.localPosition.normalized;
        initMagnitude = transform.localPosition.magnitude;
        // Assumes the camera starts behind the pivot on negative local z, so a starting z of -3
        // gives baseRadius 3 and clampDistance 2.4.
        baseRadius = -transform.localPosition.z;
        clampDistance = 0.8f * baseRadius;
        sphereRadius = GetComponent<SphereCollider>().radius;
    }

    private float maxNear = 0.3f;
    private float baseNear = 0.1f;

    void Update()
    {
        CameraController camCon = GetComponentInParent<CameraController>();
        Vector3 disp = camCon.Follow.right * camCon.LookAt.localPosition.x * 0.9f;
        // The origin is shifted sideways by 90% of the look target's x offset and back by one
        // sphere radius, so the cast follows an off-centre framing.
        ray.origin = transform.parent.position - disp - transform.forward * sphereRadius;
        ray.direction = -transform.forward;

        bool hasGameObject = false;
        distance = baseRadius;
        RaycastHit endHit = new RaycastHit();
        // Hits only layers outside collisionMask and skips triggers; SphereCastAll does not order
        // its results, hence the sort so the loop takes the nearest hit.
        hits = Physics.SphereCastAll(ray, sphereRadius, initMagnitude - sphereRadius, ~collisionMask, QueryTriggerInteraction.Ignore);
        Array.Sort(hits, (x, y) => {
            return x.distance.CompareTo(y.distance);
        });

        for (int i = 0; i < hits.Length; ++i)
        {
            if (hits[i].transform.GetComponent<Cinemachine.CinemachineVirtualCamera>() != null)
                continue;

            endHit = hits[i];
            // Stops 5% short of the hit, kept between minRadius and baseRadius: a hit at 2 gives
            // 1.9, and a hit at 0.2 gives 0.4.
            distance = Mathf.Clamp(endHit.distance * 0.95f, minRadius, baseRadius);
            hasGameObject = true;
            break;
        }

        if (hasGameObject)
        {
            // True only when the minRadius floor holds the camera past the hit: a hit at 0.2 gives
            // 0.4 - 0.1 > 0.2, so the near plane widens to 0.3.
            if (distance - baseNear > endHit.distance)
                GetComponent<Cinemachine.CinemachineVirtualCamera>().m_Lens.NearClipPlane = maxNear;
            else
                GetComponent<Cinemachine.CinemachineVirtualCamera>().m_Lens.NearClipPlane = baseNear;
        }

        if (hasGameObject)
        {
            Transform target = GetComponentInParent<CameraController>().Follow;

            // Far from the pivot, the smooth time eases toward 0 while running and toward
            // unzoomDuration otherwise. Pulled in close, it drops to 0 only when running roughly
            // the way the camera faces.
            if (distance > clampDistance)
            {
                if (target.GetComponent<PlayerController>().isRunning == true)
                    timeUsed = SmoothStep.Lerp(timeUsed, zoomInstant, 5f);
                else
                    timeUsed = SmoothStep.Lerp(timeUsed, unzoomDuration, 5f);
            }
            else
            {
                float dotProduct = Vector3.Dot(target.forward, transform.forward);
                if (dotProduct > 0.2f && target.GetComponent<PlayerController>().isRunning == true)
                    timeUsed = zoomInstant;
                else
                    timeUsed = zoomDuration;
            }
        }
        else
        {
            timeUsed = unzoomDuration;
        }
        
        // camVelocity must persist between frames for the damping to carry on, and a smooth time
        // of 0 moves the camera there with next to no lag.
        transform.localPosition = Vector3.SmoothDamp(transform.localPosition, initDirection * distance, ref camVelocity, timeUsed);
    }
}

/*
 * Moves a child platform along the waypoints of a Cinemachine smooth path on this object, either
 * in straight lines between waypoints (Direct) or along the curve through the child dolly cart
 * (Curved), looping (Repeating) or going back and forth (Returner). Each frame Update calls
 * LerpTime, which counts down any pause or else advances lerpTime and handles arrivals, pauses and
 * turning; MovePlatform then places the platform. In Direct mode lerpTime is the 0 to 1 fraction
 * of the segment from fromIndex to toIndex; in Curved mode it is the cart's position along the
 * path.
 */
using Cinemachine;
using UnityEngine;

public class MovingPlatform : MonoBehaviour
{
    // Enum
    private enum MoveType
    {
        Repeating,
        Returner
    }

    private enum Movement
    {
        Direct,
        Curved
    }

    // Exposed fields
    [SerializeField] private Movement movement;
    [SerializeField] private MoveType type;

    [SerializeField] private float timeForOneRound = 1;
    /// <summary>
    /// End pause, used at both ends by a Returner and at the end of each loop by Repeating Curved;
    /// stayTimeAtOtherPosition is the pause at every other waypoint, and Repeating Direct uses it
    /// at every waypoint.
    /// </summary>
    [SerializeField] private float stayTimeAtLastAndFirstPosition = 1;
    [SerializeField] private float stayTimeAtOtherPosition;

    // Private fields
    private CinemachineDollyCart platformCarrier;
    private CinemachineSmoothPath platformCurvePath; // For curve movement
    private float lerpTime;
    /// <summary>
    /// Seconds of pause left; while positive, LerpTime only counts it down, so lerpTime and the
    /// platform stay put.
    /// </summary>
    private float stayTime;
    /// <summary>
    /// fromIndex and toIndex are the Direct segment ends, atIndex is the next waypoint at which
    /// Curved mode pauses, and length is the waypoint count used for wrapping and, in Curved mode,
    /// the path end position.
    /// </summary>
    private int fromIndex, toIndex = 1, atIndex, length;
    /// <summary>
    /// False while moving toward higher waypoints, true while heading back; only a Returner sets it
    /// true.
    /// </summary>
    private bool phase;
    /// <summary>
    /// Replaced in Start; for Returner Curved its sign flips at each end so the cart runs the path
    /// backwards.
    /// </summary>
    private float speed = 0.2f;
    private bool canStart = false;

    void Start()
    {
        platformCarrier = GetComponentInChildren<CinemachineDollyCart>();
        platformCurvePath = GetComponent<CinemachineSmoothPath>();
        if (platformCurvePath != null)
        {
            if (type == MoveType.Repeating)
            {
                platformCurvePath.m_Looped = true;
            }
            else
            {
                platformCurvePath.m_Looped = false;
            }
        }
        
        lerpTime = 0;
        fromIndex = 0;
        toIndex = fromIndex + 1;
        atIndex = 0;
        phase = false;
        // Movement starts on the first Update; StopPlatform and LaunchPlatform only pause and
        // resume it afterwards.
        canStart = true;
        if (timeForOneRound > 0 && platformCurvePath != null)
        {
            length = platformCurvePath.m_Waypoints.Length;
            // A non-looped path ends at position waypoints minus one, so Returner Curved uses that
            // as its end; a looped path ends at the waypoint count.
            if (type == MoveType.Returner && movement == Movement.Curved) 
                length--;
            // Direct example: 4 waypoints and timeForOneRound 8 give speed 0.5, so each segment
            // takes 2 s and a Repeating loop of four segments, the last back to waypoint 0, takes
            // 8 s.
            speed = length / timeForOneRound;
            // Curved mode adds deltaTime times speed to lerpTime twice per frame, so the halving
            // keeps a Repeating Curved loop at timeForOneRound: 4 waypoints and 8 s give speed
            // 0.25, the position grows 0.5 per second and reaches 4 after 8 s.
            if (type == MoveType.Repeating && movement == Movement.Curved)
                speed *= 0.5f;
        }
        else
        {
            // Without a path or with a non-positive time, speed and length stay 0, so lerpTime
            // does not advance.
            speed = 0;
        }

        if (atIndex >= length)
            atIndex = 0;
        
        // Direct mode sets the carrier position itself in MovePlatform, so the dolly cart is
        // switched off to stop it moving the carrier too.
        if(movement == Movement.Direct && platformCarrier != null)
            platformCarrier.enabled = false;
    }

    void Update()
    {
        if (canStart)
        {
            LerpTime();
            if (platformCarrier != null)
            {
                MovePlatform();
            }
        }
    }

    private void LerpTime()
    {
        if (stayTime <= 0)
        {
            lerpTime += Time.deltaTime * speed;
            if (movement == Movement.Direct)
            {
                if (lerpTime >= 1)
                {
                    // Returner Direct with 3 waypoints: 0 to 1, then 1 to 2; arriving at 2 makes
                    // toIndex 3, out of range, so it is set back to the previous waypoint 1, phase
                    // turns true and the end pause applies; then 2 to 1, 1 to 0, and at 0 toIndex
                    // -1 is likewise set back to 1.
                    if (type == MoveType.Returner)
                    {
                        int temp = fromIndex;
                        fromIndex = toIndex;

                        if (phase)
                        {
                            toIndex--;

                            if (toIndex < 0)
                            {
                                stayTime = stayTimeAtLastAndFirstPosition;
                                toIndex = temp;
                                phase = false;
                            }
                            else
                            {
                                stayTime = stayTimeAtOtherPosition;
                            }
                        }
                        else
                        {
                            toIndex++;

                            if (toIndex >= length)
                            {
                                stayTime = stayTimeAtLastAndFirstPosition;
                                toIndex = temp;
                                phase = true;
                            }
                            else
                            {
                                stayTime = stayTimeAtOtherPosition;
                            }
                        }
                    }
                    else if (type == MoveType.Repeating)
                    {
                        // Repeating Direct pauses at every waypoint and wraps toIndex to 0 after
                        // the last, so the final segment leads back to waypoint 0.
                        stayTime = stayTimeAtOtherPosition;
                        fromIndex = toIndex;
                        toIndex++;
                        if (toIndex >= length)
                        {
                            toIndex = 0;
                        }
                    }

                    // Resetting to 0 rather than subtracting 1 drops any overshoot past the
                    // waypoint.
                    lerpTime = 0;
                }
            }
            else if (movement == Movement.Curved)
            {
                lerpTime += Time.deltaTime * speed;
                if (type == MoveType.Repeating)
                {
                    // Pauses whenever the integer part of lerpTime reaches atIndex, that is each
                    // time the cart passes a waypoint; with atIndex starting at 0 the first pause
                    // comes on the first moving frame.
                    if (atIndex == (int) lerpTime)
                    {
                        stayTime = stayTimeAtOtherPosition;
                        atIndex++;
                        if (atIndex > length)
                        {
                            atIndex = 0;
                        }
                    }
                }
                else
                {
                    // Returner Curved pauses only at inner waypoints, as the 0.01 margins keep the
                    // ends out. With 4 waypoints (length 3), going forward it pauses as lerpTime
                    // passes 1 and 2; at the end atIndex becomes 1, so going back it pauses as
                    // lerpTime falls below 2 (integer part 1) and then below 1 (atIndex 0).
                    if (lerpTime > 0.01f && lerpTime < length - 0.01f && atIndex == (int) lerpTime)
                    {
                        stayTime = stayTimeAtOtherPosition;
                        if(!phase)
                            atIndex++;
                        else
                            atIndex--;
                    }
                }

                // At the start a Returner turns round: speed becomes positive again and atIndex is
                // 1 because waypoint 0 is the end it has just paused at.
                if (lerpTime <= 0)
                {
                    lerpTime = 0;
                    if (type == MoveType.Returner)
                    {
                        stayTime = stayTimeAtLastAndFirstPosition;
                        lerpTime = 0;
                        speed *= -1;
                        phase = false;
                        atIndex = 1;
                    }
                }
                else if (lerpTime >= length)
                {
                    stayTime = stayTimeAtLastAndFirstPosition;
                    if (type == MoveType.Returner)
                    {
                        lerpTime = length;
                        speed *= -1;
                        phase = true;
                        atIndex = length - 2;
                    }
                    else if (type == MoveType.Repeating)
                    {
                        lerpTime = 0;
                        atIndex = 1;
                    }
                }

                if (platformCarrier != null)
                {
                    platformCarrier.m_Position = lerpTime;
                }
            }
        }
        else
        {
            stayTime -= Time.deltaTime;
        }
    }

    private void MovePlatform()
    {
        if (movement == Movement.Direct)
        {
            // Direct mode lerps between the two segment waypoints; in Curved mode the dolly cart
            // moves the carrier from m_Position. The branches below treat an index equal to the
            // waypoint count as waypoint 0.
            if (toIndex < platformCurvePath.m_Waypoints.Length && fromIndex < platformCurvePath.m_Waypoints.Length)
            {
                Vector3 from = platformCurvePath.m_Waypoints[fromIndex].position;
                Vector3 to = platformCurvePath.m_Waypoints[toIndex].position;
                platformCarrier.transform.position = Vector3.Lerp(from, to, lerpTime);
            }
            else if (toIndex == platformCurvePath.m_Waypoints.Length)
            {
                Vector3 from = platformCurvePath.m_Waypoints[fromIndex].position;
                Vector3 to = platformCurvePath.m_Waypoints[0].position;
                platformCarrier.transform.position = Vector3.Lerp(from, to, lerpTime);
            }
            else if (fromIndex == platformCurvePath.m_Waypoints.Length)
            {
                Vector3 from = platformCurvePath.m_Waypoints[0].position;
                Vector3 to = platformCurvePath.m_Waypoints[toIndex].position;
                platformCarrier.transform.position = Vector3.Lerp(from, to, lerpTime);
            }
        }

        // Runs in both modes and puts the carrier's local rotation back to identity every frame.
        platformCarrier.transform.localRotation = Quaternion.identity;
    }

    /// <summary>
    /// Only gates Update; progress, pauses and direction are kept while stopped.
    /// </summary>
    public void LaunchPlatform()
    {
        canStart = true;
    }

    public void StopPlatform()
    {
        canStart = false;
    }
}

/*
 * Builds moving platforms from a Cinemachine smooth path, a MovingPlatform and a dolly-cart child,
 * then runs frames and checks where and how long the cart pauses. It also checks how PlatformHook
 * parents riders, how DisableOnReload changes waypoints on a later load, and how
 * DisappearingPlatform cycles renderers and colliders. Platform() builds the objects inside
 * Host.Build and returns the carrier. Pauses() samples 60 frames a second to turn movement into a
 * list of stops, and Waits() compares the stop lengths with a tolerance of 0.04 s.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;
using static SceneTools;

/// <summary>Moving platforms on their paths, PlatformHook, DisableOnReload and disappearing platforms.</summary>
public class PlatformTests : GameTest
{
    /// <summary>
    /// Values for MovingPlatform's private movement and type fields: movement 0 is direct and 1
    /// curved; type 0 is repeating and 1 returner.
    /// </summary>
    const int Direct = 0, Curved = 1, Repeating = 0, Returner = 1;

    /// <summary>A MovingPlatform on its smooth path, its dolly cart child "Carrier" (path units) carrying PlatformHook.</summary>
    static Transform Platform(int movement, int type, float round, float ends, float others, params float[] xs)
    {
        Transform carrier = null;
        // carrier is assigned inside the callback, so it stays null until Host.Build runs it.
        Host.Build(() =>
        {
            GameObject go = new GameObject("MovingPlatform");
            CinemachineSmoothPath path = go.AddComponent<CinemachineSmoothPath>();
            // All waypoints lie on the x axis, so the x of a stop tells which waypoint it is at.
            path.m_Waypoints = xs.Select(x => new CinemachineSmoothPath.Waypoint { position = new Vector3(x, 0f, 0f) }).ToArray();
            MovingPlatform mp = go.AddComponent<MovingPlatform>();
            // Private fields are set by name through SceneTools.Set, so these strings must match
            // the component's field names.
            Set(mp, "movement", movement);
            Set(mp, "type", type);
            Set(mp, "timeForOneRound", round);
            Set(mp, "stayTimeAtLastAndFirstPosition", ends);
            Set(mp, "stayTimeAtOtherPosition", others);
            CinemachineDollyCart cart = Child<CinemachineDollyCart>(go, "Carrier");
            cart.m_Path = path;
            // With PathUnits a cart position of 1.0 is the second waypoint, whatever the distance
            // between points.
            cart.m_PositionUnits = CinemachinePathBase.PositionUnits.PathUnits;
            BoxCollider box = cart.gameObject.AddComponent<BoxCollider>();
            // Box centre -0.5 and height 1 put its top level with the cart, spanning y from -1 to
            // 0, so a rider placed at y -0.1 overlaps it.
            box.size = new Vector3(4f, 1f, 4f);
            box.center = new Vector3(0f, -0.5f, 0f);
            cart.gameObject.AddComponent<PlatformHook>();
            carrier = cart.transform;
        });
        return carrier;
    }

    /// <summary>Runs frames and lists where (x, to the unit) and how long the carrier stood still.</summary>
    static List<(float x, float time)> Pauses(Transform carrier, float seconds)
    {
        var pauses = new List<(float, float)>();
        float last = carrier.position.x, still = 0f;
        // 60 frames per simulated second: 5.7 s gives 342 frames.
        for (int i = 0; i < seconds * 60f; i++)
        {
            Host.Frame();
            // A move under 1e-4 counts as standing still and adds one frame's 1/60 s.
            if (Mathf.Abs(carrier.position.x - last) < 1e-4f) still += 1f / 60f;
            else
            {
                // A stop is recorded when movement resumes and only if it lasted longer than 0.05
                // s, so one- or two-frame halts are ignored; x is rounded to the nearest unit, and
                // a pause still running when time ends is not recorded.
                if (still > 0.05f) pauses.Add((Mathf.Round(last), still));
                still = 0f;
            }
            last = carrier.position.x;
        }
        return pauses;
    }

    static void Waits(List<(float x, float time)> pauses, params float[] times)
    {
        // Checks the first times.Length pauses, each within ±0.04 s, about two frames at 60 per
        // second.
        for (int i = 0; i < times.Length; i++) Assert.InRange(pauses[i].time, times[i] - 0.04f, times[i] + 0.04f);
    }

    [Fact]
    public void DirectReturnerWaitsAtEachWaypointAndStopsOnDemand()
    {
        // Waypoints 0, 10 and 20, a 3 s round, a 0.5 s wait at the ends and 0.25 s at the middle.
        Transform carrier = Platform(Direct, Returner, 3f, 0.5f, 0.25f, 0f, 10f, 20f);
        var pauses = Pauses(carrier, 5.7f);
        // The first recorded stop is at 10, so the platform leaves waypoint 0 without an initial
        // wait.
        Assert.Equal(new float[] { 10f, 20f, 10f, 0f }, pauses.Select(p => p.x));
        Waits(pauses, 0.25f, 0.5f, 0.25f, 0.5f);

        MovingPlatform platform = carrier.GetComponentInParent<MovingPlatform>();
        // StopPlatform has to hold the carrier still for 30 frames, and LaunchPlatform must get it
        // moving again within 2.
        platform.StopPlatform();
        Vector3 at = carrier.position;
        Host.Frames(30);
        Assert.Equal(at, carrier.position);
        platform.LaunchPlatform();
        Host.Frames(2);
        Assert.NotEqual(at, carrier.position);
        NoExceptions();
    }

    [Fact]
    public void CurvedReturnerWaitsAtEveryMiddleWaypointBothWays()
    {
        // Curved: the cart is placed at path units, one unit a second here.
        Transform carrier = Platform(Curved, Returner, 6f, 0.3f, 0.2f, 0f, 10f, 20f, 30f);
        var pauses = Pauses(carrier, 12f);
        // The first trip also stops just after leaving waypoint 0.
        Assert.Equal(new float[] { 0f, 10f, 20f, 30f, 20f, 10f, 0f, 10f, 20f, 30f }, pauses.Select(p => p.x));
        // Middle waypoints get 0.2 s and the ends 0.3 s in both directions; the first 0.2 s stop
        // is the one just past waypoint 0.
        Waits(pauses, 0.2f, 0.2f, 0.2f, 0.3f, 0.2f, 0.2f, 0.3f, 0.2f, 0.2f, 0.3f);
        NoExceptions();
    }

    [Fact]
    public void RepeatingPlatformsLoopFromTheLastWaypointToTheFirst()
    {
        Transform direct = Platform(Direct, Repeating, 3f, 0.25f, 0.25f, 0f, 10f, 20f);
        // A repeating direct platform goes from 20 straight back to 0 and then on to 10, rather
        // than reversing through 10.
        Assert.Equal(new float[] { 10f, 20f, 0f, 10f }, Pauses(direct, 5.2f).Select(p => p.x));

        NoExceptions();
        Host.Reset();
        Transform curved = Platform(Curved, Repeating, 3f, 0.25f, 0.25f, 0f, 10f, 20f);
        // The curved loop also stops just past 0 first, then cycles 10, 20, 0; Platform() never
        // sets m_Looped, so the platform itself makes the path loop.
        Assert.Equal(new float[] { 0f, 10f, 20f, 0f, 10f, 20f }, Pauses(curved, 7.4f).Select(p => p.x));
        Assert.True(curved.GetComponentInParent<CinemachineSmoothPath>().m_Looped);
        NoExceptions();
    }

    [Fact]
    public void PlatformHookCarriesTheHeroAndLetsBothHeroesGo()
    {
        StartLevel();
        Transform carrier = Platform(Direct, Returner, 2f, 0.5f, 0f, 20f, 30f);
        GameObject mage = GameObject.Find("Mage"), warrior = GameObject.Find("Warrior");
        Host.Frames(1);
        // At y -0.1 the mage is inside the carrier's box, which is what lets PlatformHook parent
        // it.
        mage.transform.position = new Vector3(20f, -0.1f, 0f);
        Host.Frames(2);
        Assert.Same(carrier, mage.transform.parent);
        // A sleep threshold of -1 keeps the rider's rigidbody awake while it is carried.
        Assert.Equal(-1f, mage.GetComponent<Rigidbody>().sleepThreshold);
        float offset = mage.transform.position.x - carrier.position.x;
        Host.Frames(30);
        // The offset from the carrier holds to three decimals over 30 frames while x passes 24, so
        // the mage travels with the platform.
        Assert.Equal(offset, mage.transform.position.x - carrier.position.x, 3);
        Assert.True(mage.transform.position.x > 24f);

        // The switch puts the warrior where the mage stood, on the platform.
        Host.HoldKey(KeyCode.Tab);
        Host.Frames(2);
        Host.ReleaseKey(KeyCode.Tab);
        Assert.True(warrior.GetComponent<PlayerController>().IsActif);
        Assert.Same(carrier, warrior.transform.parent);

        // Moving the warrior 10 units away in z ends the contact, and afterwards neither hero has
        // the carrier as parent.
        warrior.transform.position = new Vector3(0f, 0f, 10f);
        Host.Frames(2);
        Assert.Null(warrior.transform.parent);
        Assert.Null(mage.transform.parent);
        NoExceptions();
    }

    [Fact]
    public void PlatformHookLetsOneRiderGoWhileAnotherStillTouchesTwice()
    {
        StartLevel();
        Transform carrier = Platform(Direct, Returner, 2f, 60f, 0f, 20f, 30f);
        Rigidbody twice = Heroes.Crate(new Vector3(21f, 0.5f, 0f));
        twice.gameObject.AddComponent<BoxCollider>();   // a second contact with the platform
        Rigidbody once = Heroes.Crate(new Vector3(19f, 0.5f, 0f));
        Host.Frames(2);
        Assert.True(twice.transform.parent == carrier && once.transform.parent == carrier);
        once.transform.position = new Vector3(19f, 0.5f, 10f);
        Host.Frames(2);
        // Riders are released one at a time: the crate that moved away loses its parent, while the
        // one still touching through its extra collider keeps it.
        Assert.Null(once.transform.parent);
        Assert.Same(carrier, twice.transform.parent);
        NoExceptions();
    }

    [Fact]
    public void DisableOnReloadZeroesTheFirstWaypointsOnLaterLoads()
    {
        // The registered builder makes a fresh path with waypoints at 1, 2 and 3 times Vector3.one
        // on each load.
        Host.RegisterScene("Assets/_Scene/Test.unity", () =>
        {
            GameObject root = new GameObject("Platforms");
            root.AddComponent<DisableOnReload>();
            Child<CinemachineSmoothPath>(root, "Path").m_Waypoints = new[] { Vector3.one, 2f * Vector3.one, 3f * Vector3.one }
                .Select(p => new CinemachineSmoothPath.Waypoint { position = p }).ToArray();
        });
        Host.LoadScene(0);
        Host.Frames(1);
        Assert.Equal(Vector3.one, Object.FindObjectOfType<CinemachineSmoothPath>().m_Waypoints[0].position);
        // Calling DisableNeeded(true) before the second load is what makes that load zero the
        // first two waypoints and leave the third alone.
        Object.FindObjectOfType<DisableOnReload>().DisableNeeded(true);

        Host.LoadScene(0);
        Host.Frames(1);
        CinemachineSmoothPath.Waypoint[] points = Object.FindObjectOfType<CinemachineSmoothPath>().m_Waypoints;
        Assert.Equal(Vector3.zero, points[0].position);
        Assert.Equal(Vector3.zero, points[1].position);
        Assert.Equal(3f * Vector3.one, points[2].position);
        NoExceptions();
    }

    /// <summary>
    /// Builds count unit boxes 5 units apart, each with a renderer, and a DisappearingPlatform
    /// whose private fields are set by name to drive them.
    /// </summary>
    static GameObject[] Disappearing(int type, float restart, float offset, int count)
    {
        GameObject[] platforms = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            platforms[i] = LevelTests.Box("Platform" + i, new Vector3(i * 5f, 0f, 0f), Vector3.one, false);
            platforms[i].AddComponent<MeshRenderer>().sharedMaterial = BlankMaterial();
        }
        DisappearingPlatform dp = new GameObject("Disappearing").AddComponent<DisappearingPlatform>();
        Set(dp, "disappearType", type);
        Set(dp, "timeTillRestarting", restart);
        Set(dp, "offset", offset);
        Set(dp, "platforms", platforms);
        return platforms;
    }

    static bool Solid(GameObject p) { return p.GetComponent<BoxCollider>().enabled; }

    [Fact]
    public void InstantPlatformsAppearInTurnAndRestart()
    {
        GameObject[] p = Disappearing(0, 3f, 0f, 3);
        // Lists renderer states and then collider states, R or C when enabled and - when not, so
        // three platforms give six characters.
        string Shown() => string.Concat(p.Select(x => x.GetComponent<MeshRenderer>().enabled ? "R" : "-").Concat(p.Select(x => Solid(x) ? "C" : "-")));
        Host.Frames(1);
        // After one frame only platform 1 is shown and solid; each later second moves on to the
        // next, wrapping from 2 back to 0 over the 3 s cycle.
        Assert.Equal("-R--C-", Shown());
        Host.Seconds(1.05f);
        Assert.Equal("--R--C", Shown());
        Host.Seconds(1f);
        Assert.Equal("R--C--", Shown());
        Host.Seconds(1f);
        Assert.Equal("-R--C-", Shown());
        NoExceptions();
    }

    [Fact]
    public void GradialPlatformsFadeInTurnWithTheirColliders()
    {
        // Two gradual platforms with a 2 s restart and an offset of 0.2.
        GameObject[] p = Disappearing(1, 2f, 0.2f, 2);
        float Alpha(int i) => p[i].GetComponent<MeshRenderer>().material.color.a;
        Host.Seconds(0.5f);
        // At 0.5 s platform 1 is at about 0.6 alpha and solid, while platform 0 is at 0.2 with its
        // collider off.
        Assert.Equal(0.6f, Alpha(1), 1);
        Assert.Equal(0.2f, Alpha(0), 3);
        Assert.True(Solid(p[1]));
        Assert.False(Solid(p[0]));

        // At 1.5 s both are solid; by 1.8 s platform 1 has lost its collider while platform 0 has
        // faded up to about 0.84.
        Host.Seconds(1f);
        Assert.True(Solid(p[0]));
        Assert.True(Solid(p[1]));
        Host.Seconds(0.3f);
        Assert.False(Solid(p[1]));
        Assert.Equal(0.84f, Alpha(0), 1);
        NoExceptions();
    }
}

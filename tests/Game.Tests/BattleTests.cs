/*
 * Drives the battle scene with keys, axes, mouse presses and waits, and checks who leads, how
 * heroes move, which targets and AI states they take, how spells land and how the camera turns.
 * The helpers find objects by name, read private fields such as _curTarget through Play.Field,
 * read a SimpleStateMachine's current state id and teleport characters by setting their position.
 * State checks cast AiState or StateType values to int, because CurStateId is compared as a
 * number.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BattleTests
{
    readonly Play play = new Play("battle");

    static GameObject Find(string name) { return Play.Find(name); }
    static CharStatus Stat(string name) { return Find(name).GetComponent<CharStatus>(); }
    /// <summary>
    /// Splits at the first slash: the part before it names a root object and the rest is a
    /// transform path below that root, as in "HUD 1/HUD BG Leader"; the result is only that
    /// object's own activeSelf.
    /// </summary>
    static bool Shown(string path) { return Find(path.Split('/')[0]).transform.Find(path.Substring(path.IndexOf('/') + 1)).gameObject.activeSelf; }
    static BattleController Battle { get { return Find("Battle").GetComponent<BattleController>(); } }
    static Transform CameraTarget { get { return Camera.main.GetComponent<CameraSmoothFollow>().target; } }
    static int State(string name) { return Find(name).GetComponent<Talsaren.State.SimpleStateMachine>().CurStateId; }
    static CharStatus Target(string name) { return Play.Field<CharStatus>(Find(name).GetComponent<CharBase>(), "_curTarget"); }
    /// <summary>
    /// Sets y to 0 and moves the character at once, with no walk, so the next wait already finds it
    /// in place.
    /// </summary>
    static void Place(string name, float x, float z) { Find(name).transform.position = new Vector3(x, 0, z); }

    [Fact]
    public void StartShowsBannerHidesSpareHudAndLeadsWithTheFirstHero()
    {
        play.Do("wait 0.5");
        Assert.True(Find("Mission Start").activeSelf);
        Assert.False(Find("HUD 4").activeSelf);
        Assert.True(Shown("HUD 1/HUD BG Leader"));
        Assert.True(Shown("ArcDraconus/Active Party"));
        Assert.Equal("ArcDraconus", CameraTarget.name);
        play.Do("wait 0.85");
        Assert.False(Find("Mission Start").activeSelf);
    }

    [Fact]
    public void LeadSwitchesByKeysButtonsAndDpad()
    {
        var leads = new List<string>();
        foreach (var input in new[] { "key Alpha2", "key Q", "key JoystickButton4", "key JoystickButton5", "axis D-Pad Horizontal -1", "axis D-Pad Vertical 1" })
        {
            // Sets the D-pad horizontal axis back to 0 after every input, so a value set in one
            // round is not read again in the next.
            play.Do(input, "wait 0.05", "axis D-Pad Horizontal 0");
            leads.Add(CameraTarget.name);
        }
        Assert.Equal(new[] { "Lancer", "Medica", "Lancer", "Medica", "ArcDraconus", "Lancer" }, leads);
        Assert.True(Shown("HUD 2/HUD BG Leader"));
        Assert.False(Shown("HUD 1/HUD BG Leader"));
        Assert.True(Shown("Lancer/Active Party"));
        Assert.False(Shown("ArcDraconus/Active Party"));
        Assert.Equal(Find("Lancer").transform, Play.Field<Transform>(Find("Medica").GetComponent<HeroController>(), "_followChar"));
        Assert.Equal(Find("Lancer").transform.Find("Follow Points/Point 2"), Play.Field<Transform>(Find("Medica").GetComponent<HeroController>(), "_followPos"));
    }

    [Fact]
    public void DeadHeroIsRefusedAndTheLeadIndexFollowsDeaths()
    {
        play.Do("key Alpha3", "wait 0.05");
        Stat("Lancer").ReceiveHit(100);
        Assert.Contains("This guy is dead", play.Do("key Alpha2", "wait 0.05"));
        Assert.Equal("Medica", CameraTarget.name);
        Stat("ArcDraconus").ReceiveHit(100);
        play.Do("wait 0.05", "key Q", "wait 0.05");
        // With Lancer and ArcDraconus dead, Q leaves the lead on Medica, the only hero left in the
        // list; the dead hero's object is gone half a second later.
        Assert.Equal(new[] { "Medica" }, Battle.heroes.ConvertAll(h => h.name));
        play.Do("wait 0.5");
        Assert.Null(Find("ArcDraconus"));
        Assert.Equal("Medica", CameraTarget.name);
    }

    [Fact]
    public void CycleAfterTheDeathOfAnEarlierHeroStartsFromTheLead()
    {
        play.Do("key Alpha3", "wait 0.05");
        // The expected leads fit the lead's index following deaths: with ArcDraconus gone the list
        // is Lancer, Medica, so Medica moves from 2 to 1 and Q wraps to Lancer at 0; once Lancer
        // dies too, key 1 picks Medica at index 0.
        Stat("ArcDraconus").ReceiveHit(100);
        play.Do("wait 0.05", "key Q", "wait 0.05");
        Assert.Equal("Lancer", CameraTarget.name);
        Stat("Lancer").ReceiveHit(100);
        play.Do("wait 0.05", "key Alpha1", "wait 0.05");
        Assert.Equal("Medica", CameraTarget.name);
        Assert.True(Shown("Medica/Active Party"));
    }

    [Fact]
    public void CompanionsFollowTheLeadAndStepAsideWhenItRunsIntoThem()
    {
        // One second of forward input is expected to bring ArcDraconus to a z of about 6, about 6
        // units per second; the followers then stay within 3.01 of their follow points.
        play.Do("axis Vertical 1", "wait 1", "axis Vertical 0", "wait 2");
        Assert.InRange(Find("ArcDraconus").transform.position.z, 5.9f, 6.1f);
        foreach (var (hero, point) in new[] { ("Lancer", "Point 1"), ("Medica", "Point 2") })
            Assert.True(Vector3.Distance(Find(hero).transform.position, Find("ArcDraconus").transform.Find("Follow Points/" + point).position) <= 3.01f);

        var lancer = Find("Lancer").transform.position;
        // The sign of Lancer's x offset from the lead sets the horizontal direction toward Lancer,
        // and backward input is added, so the lead runs into Lancer, which must then move more
        // than half a unit.
        var x = lancer.x - Find("ArcDraconus").transform.position.x;
        play.Do("axis Horizontal " + (x < 0 ? -1 : 1), "axis Vertical -1", "wait 0.6", "axis Horizontal 0", "axis Vertical 0", "wait 0.6");
        Assert.True(Vector3.Distance(Find("Lancer").transform.position, lancer) > 0.5f);
    }

    [Fact]
    public void MouseModeWalksToThePressStopsOnGHoldsOnHAndResumesOnPress()
    {
        play.Do("key Space", "mouse 640 552", "press", "wait 0.05", "release", "wait 2");
        var arc = Find("ArcDraconus").transform;
        Assert.InRange(arc.position.z, 4, 6);
        var stop = arc.position;
        play.Do("wait 0.5");
        Assert.Equal(stop, arc.position);

        // G is expected to stop a walk already under way; H holds the hero with its Hold Sign
        // shown until the next press, which hides the sign and moves the hero again.
        play.Do("mouse 640 600", "press", "wait 0.05", "release", "wait 0.3", "key G", "wait 0.5");
        stop = arc.position;
        play.Do("wait 0.5");
        Assert.Equal(stop, arc.position);

        play.Do("mouse 640 600", "press", "wait 0.05", "release", "wait 0.3", "key H", "wait 0.1");
        Assert.True(Shown("ArcDraconus/Sprite/Hold Sign"));
        stop = arc.position;
        play.Do("wait 0.5");
        Assert.Equal(stop, arc.position);
        play.Do("press", "wait 0.05", "release", "wait 0.3");
        Assert.False(Shown("ArcDraconus/Sprite/Hold Sign"));
        Assert.NotEqual(stop, arc.position);
    }

    [Fact]
    public void ButtonModeMovesTheLeadAtItsSpeedTurnedByTheCameraYaw()
    {
        // The expected x of 3 fits the trigger turning the camera 90 degrees in 1.8 seconds, at
        // the 50 degrees per second seen in the camera test, so that forward input moves along +x
        // at about 6 units per second for 0.5 seconds.
        play.Do("axis Trigger 1", "wait 1.8", "axis Trigger 0", "wait 2");
        play.Do("axis Vertical 1", "wait 0.5", "axis Vertical 0", "wait 0.1");
        var arc = Find("ArcDraconus").transform.position;
        Assert.InRange(arc.x, 2.9f, 3.1f);
        Assert.InRange(arc.z, -0.1f, 0.1f);
    }

    [Fact]
    public void HeroesAndMonstersFightTillEveryMonsterIsDead()
    {
        var arc = Find("ArcDraconus").GetComponent<Animator>() ?? Find("ArcDraconus").GetComponentInChildren<Animator>();
        var attackNos = new HashSet<int>();
        var texts = new HashSet<string>();
        play.Do("axis Vertical 1", "wait 1.5", "axis Vertical 0");
        // Runs for up to 1200 frames, about 20 seconds, and stops early once the enemy list is
        // empty, collecting every AttackNo value and every floating text under Container.
        for (var i = 0; i < 60 * 20 && Battle.enemies.Count > 0; i++)
        {
            play.Do("wait 0.0167");
            attackNos.Add(arc.GetInteger("AttackNo"));
            foreach (Transform t in Find("Container").transform) texts.Add(t.GetComponent<TextMesh>().text);
        }
        Assert.Empty(Battle.enemies);
        Assert.Equal(new HashSet<int> { 0, 1 }, attackNos);
        Assert.Contains("4", texts);
        play.Do("wait 1.5");
        Assert.Equal(0, Find("Container").transform.childCount);
    }

    [Fact]
    public void SightIsBlockedByTheRockAndTheNearestVisibleIsChosen()
    {
        // From (-5.5, 12) the rock is expected to leave the Goblin as the target; with the rock
        // off and the Goblin moved to (0, 16), a hero at the same spot is expected to choose the
        // Wolf.
        Place("ArcDraconus", -5.5f, 12);
        play.Do("wait 0.05");
        Assert.Equal("Goblin", Target("ArcDraconus").name);
        Find("Rock").SetActive(false);
        Place("Lancer", -5.5f, 12);
        Place("Goblin", 0, 16);
        play.Do("wait 0.05");
        Assert.Equal("Wolf", Target("Lancer").name);
    }

    [Fact]
    public void TargetInReachIsStruckAndOneFurtherIsChased()
    {
        Place("ArcDraconus", 0, 14.9f);
        play.Do("wait 0.05");
        Assert.Equal((int)AiState.Attack, State("ArcDraconus"));
        Place("Lancer", 5, 13);
        play.Do("wait 0.05");
        Assert.Equal((int)AiState.Chase, State("Lancer"));
    }

    [Fact]
    public void DeadMonsterLeavesTheListsFadesAndIsDestroyed()
    {
        // 24 damage equals the Goblin's maximum health seen in the heal test, so it dies: it
        // leaves the enemy list, its sprite is partly faded at 0.15 seconds and it is destroyed by
        // 0.4.
        Stat("Goblin").ReceiveHit(24);
        play.Do("wait 0.05");
        Assert.DoesNotContain(Find("Goblin"), Battle.enemies);
        Assert.NotNull(Find("Die Effect(Clone)"));
        play.Do("wait 0.1");
        Assert.InRange(Find("Goblin").GetComponentInChildren<SpriteRenderer>().color.a, 0.4f, 0.7f);
        play.Do("wait 0.25");
        Assert.Null(Find("Goblin"));
        Stat("Lancer").ReceiveHit(40);
        play.Do("wait 0.05");
        Assert.DoesNotContain(Find("Lancer"), Battle.heroes);
    }

    [Fact]
    public void HoldAllStopsChasingAndShowsTheSign()
    {
        // T puts every hero on hold with its sign shown; Lancer is expected to stay idle at (0, 0,
        // 10) and, two seconds later, to be attacking from that same point without having moved.
        play.Do("key T", "wait 0.05");
        Assert.True(Shown("Lancer/Sprite/Hold Sign") && Shown("Medica/Sprite/Hold Sign") && Shown("ArcDraconus/Sprite/Hold Sign"));
        Place("Lancer", 0, 10);
        play.Do("wait 1");
        Assert.Equal(new Vector3(0, 0, 10), Find("Lancer").transform.position);
        Assert.Equal((int)AiState.Idle, State("Lancer"));
        play.Do("wait 2");
        Assert.Equal(new Vector3(0, 0, 10), Find("Lancer").transform.position);
        Assert.Equal((int)AiState.Attack, State("Lancer"));
    }

    [Fact]
    public void SpellClosesToCastRangeCastsAndLandsItsEffect()
    {
        // Z orders the spell; the hero first chases into cast range, then within 1.5 seconds logs
        // burn and takes at least 8 health from the Goblin, and the fireball effect is gone 0.8
        // seconds later.
        play.Do("axis Vertical 1", "wait 1", "axis Vertical 0", "key Z", "wait 0.1");
        Assert.Equal((int)Talsaren.State.StateType.Chase, State("ArcDraconus"));
        var log = play.Do("wait 1.5");
        Assert.Contains("burn", log);
        Assert.True(Stat("Goblin").CurrentHealth <= 16);
        Assert.NotNull(Find("Fireball Effect(Clone)"));
        play.Do("wait 0.8");
        Assert.Null(Find("Fireball Effect(Clone)"));
    }

    [Fact]
    public void ASpellChaseCutShortLeavesTheNextChaseAtMeleeRange()
    {
        // Walking away cuts the spell's chase short; the next approach is expected to end in a
        // plain attack with no burn, so the chase range has gone back to melee reach.
        play.Do("axis Vertical 1", "wait 0.8", "axis Vertical 0", "key Z", "wait 0.1");
        Assert.Equal((int)Talsaren.State.StateType.Chase, State("ArcDraconus"));
        play.Do("axis Vertical -1", "wait 0.3", "axis Vertical 0", "wait 0.5");
        Assert.DoesNotContain("burn", play.Do("axis Vertical 1", "wait 0.9", "axis Vertical 0", "wait 3"));
        Assert.Equal((int)AiState.Attack, State("ArcDraconus"));
    }

    [Fact]
    public void SpellOrderWaitsWhileAnAttackPlaysAndNeedsMana()
    {
        Place("ArcDraconus", 0, 14.9f);
        // A spell ordered while an attack plays waits as the single entry in the private action
        // queue and is cast within 1.5 seconds.
        play.Do("wait 0.1", "key Z", "wait 0.05");
        Assert.Equal((int)AiState.Attack, State("ArcDraconus"));
        Assert.Single(Play.Field<Queue<CharAction>>(Find("ArcDraconus").GetComponent<CharBase>(), "_actionQueue"));
        Assert.Contains("burn", play.Do("wait 1.5"));

        Place("Medica", 5, 16);
        play.Do("key Alpha3", "wait 0.05");
        Stat("Medica").GetType().GetField("_curMana", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(Stat("Medica"), 3);
        play.Do("key Z", "wait 0.05");
        Assert.NotEqual((int)Talsaren.State.StateType.Magic, State("Medica"));
    }

    [Fact]
    public void MedicaHealsOncePerCastAndStopsAtTheMaximum()
    {
        // The Goblin is hit for 8, from 24 to 16; one cast is expected to heal it by 5 to 21, and
        // a second cast to stop at the maximum of 24 instead of reaching 26.
        Place("Medica", 0, 11);
        play.Do("key Alpha3", "wait 0.05");
        Stat("Goblin").ReceiveHit(8);
        play.Do("key Z", "wait 0.05");
        Assert.Equal((int)Talsaren.State.StateType.Magic, State("Medica"));
        play.Do("wait 0.8");
        Assert.Equal(21, Stat("Goblin").CurrentHealth);
        play.Do("key Z", "wait 0.85");
        Assert.Equal(24, Stat("Goblin").CurrentHealth);
    }

    [Fact]
    public void CameraTurnsOnTriggerAndSpritesNamesAndDirectionFollowIt()
    {
        play.Do("axis Trigger 1", "wait 1", "axis Trigger 0", "wait 2");
        var cam = Camera.main.transform;
        Assert.InRange(cam.eulerAngles.y, 49.5f, 50.5f);
        var arc = Find("ArcDraconus").transform;
        Assert.True(Vector3.Distance(arc.Find("Sprite").forward, cam.forward) < 1e-3f);
        var name = arc.Find("Name").position - arc.position;
        var yaw = cam.eulerAngles.y * Mathf.Deg2Rad;
        // Expects the Name child at the offset (0.6, 0, -0.04) turned by the camera yaw about the
        // y axis: x is 0.6 cos - 0.04 sin and z is -0.6 sin - 0.04 cos.
        Assert.True(Vector3.Distance(name, new Vector3(0.6f * Mathf.Cos(yaw) - 0.04f * Mathf.Sin(yaw), 0, -0.6f * Mathf.Sin(yaw) - 0.04f * Mathf.Cos(yaw))) < 1e-3f);
        // Yaw 0 plus the camera angle 310 plus 45 is 355: direction 3.
        Assert.Equal(3, arc.GetComponentInChildren<Animator>().GetInteger("Direction"));
    }
}

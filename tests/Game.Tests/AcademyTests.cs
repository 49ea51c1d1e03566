/*
 * Drives the academy scene through a Play host with scripted commands such as waits, clicks, mouse
 * moves and presses, then checks the resulting UI texts, object states and camera position. The
 * helpers look objects up by name, read their Text components, compare the main camera's position
 * with an expected point, and turn a world point into a mouse command in screen pixels. OpenParty
 * chains the board, tab and Accept clicks with short waits between them, so later steps find the
 * party list already open.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AcademyTests
{
    /// <summary>
    /// xUnit builds a new instance of the class for every test, so each test gets its own Play.
    /// </summary>
    readonly Play play = new Play("academy");

    static GameObject Find(string name) { return Play.Find(name); }
    static string Text(string name) { return Find(name).GetComponent<Text>().text; }
    static Transform Camera { get { return UnityEngine.Camera.main.transform; } }
    /// <summary>
    /// Returns, in sibling order, the text of the named child under each direct child of root; a
    /// row without that child makes the lookup throw instead of being skipped.
    /// </summary>
    static string[] Texts(Transform root, string child) { return root.Cast<Transform>().Select(t => t.Find(child).GetComponent<Text>().text).ToArray(); }
    static void At(Vector3 expected) { Assert.True(Vector3.Distance(expected, Camera.position) < 1e-3f, Camera.position.ToString()); }
    static string Mouse(Vector3 world) { var p = UnityEngine.Camera.main.WorldToScreenPoint(world); return "mouse " + p.x + " " + p.y; }

    void OpenParty(string tab = "Hunt Tab")
    {
        play.Do("click Quest Board", "wait 0.05", "click " + tab, "wait 0.05", "click Accept", "wait 0.05");
    }

    [Fact]
    public void AWeekPassesEveryTenSecondsWhileIdle()
    {
        // At 9.9 seconds the first week is still shown and by 10.1 the second is, so a week turns
        // at ten seconds; with the Quest Board open, another 10.2 seconds still leave it at 2.
        play.Do("wait 9.9");
        Assert.Equal("1", Text("Week"));
        play.Do("wait 0.2");
        Assert.Equal("2", Text("Week"));
        play.Do("click Quest Board", "wait 10.2");
        Assert.Equal("2", Text("Week"));
    }

    [Fact]
    public void CalendarTurnsMonthsAndYears()
    {
        var ui = Find("Academy UI").GetComponent<AcademyUIController>();
        // The expected strings fit week = weeks mod 4 + 1, month = (weeks / 4) mod 12 + 1 and year
        // = weeks / 48, with month and year zero-padded; for 53 weeks that gives 2, 02 and 01.
        foreach (var (weeks, shown) in new[] { (3, "4 01 00"), (4, "1 02 00"), (47, "4 12 00"), (48, "1 01 01"), (53, "2 02 01") })
        {
            ui.UpdateTime(weeks);
            Assert.Equal(shown, Text("Week") + " " + Text("Month") + " " + Text("Year"));
        }
    }

    [Fact]
    public void StudentsSpawnWalkToFreeSpotsAndArePutAwayWithoutOne()
    {
        play.Do("wait 0.55");
        Assert.True(Find("Aria").activeSelf);
        Assert.True(Vector3.Distance(new Vector3(0, 0, -18), Find("Aria").transform.position) < 0.2f);
        play.Do("wait 2");
        Assert.Equal(new[] { true, true, true, false, false }, new[] { "Aria", "Bram", "Cora", "Dane", "Elin" }.Select(n => Find(n).activeSelf));
        var spots = Find("Academy").GetComponent<AcademyController>().DestinationNodes;
        Assert.All(spots, s => Assert.True(s.IsOccupied));
        var arrived = 0;
        // 720 steps of 0.0167 seconds cover about 12 seconds at 60 frames a second; arrived counts
        // the frames in which some spot holds one of the three students at exactly its position.
        for (var i = 0; i < 60 * 12; i++)
        {
            play.Do("wait 0.0167");
            arrived += spots.Count(s => new[] { "Aria", "Bram", "Cora" }.Any(n => Find(n).transform.position == s.transform.position)) > 0 ? 1 : 0;
        }
        Assert.True(arrived > 0);
        Assert.Contains(new[] { "Aria", "Bram", "Cora" }, n => spots.All(s => Find(n).transform.position != s.transform.position));
    }

    [Fact]
    public void HoverShowsTheLabelAndAClickSelectsAndTheCameraFollows()
    {
        play.Do(Mouse(new Vector3(8, 1, -6)), "wait 0.05");
        Assert.True(Find("Hover Label").activeSelf);
        Assert.Equal("Great Hall (Lv. 3)", Text("Hover Label"));
        play.Do("press", "wait 0.05", "release", "wait 2");
        Assert.Equal("Great Hall (Lv. 3)", Text("Selected Label"));
        Assert.False(Find("Character Panel").activeSelf);
        Assert.InRange(Camera.position.x, 7.5f, 8.5f);

        var spots = Find("Academy").GetComponent<AcademyController>().DestinationNodes;
        GameObject student = null;
        // Polls for up to 600 frames, about 10 seconds, until a student stands exactly on a spot;
        // if none does, student stays null and the next line throws.
        for (var i = 0; student == null && i < 600; i++)
        {
            play.Do("wait 0.0167");
            student = new[] { "Aria", "Bram", "Cora" }.Select(Find).FirstOrDefault(s => spots.Any(n => n.transform.position == s.transform.position));
        }
        play.Do(Mouse(student.transform.position + Vector3.up * 0.5f), "press", "wait 0.02", "release", "wait 0.05");
        Assert.Equal(student.name + " (Lv. " + student.GetComponent<AcademyObject>().Level + ")", Text("Selected Label"));
        Assert.True(Find("Character Panel").activeSelf);
        Assert.Equal(student.name, Find("Character Detail").transform.GetChild(1).GetComponent<Text>().text);

        play.Do("mouse 20 700", "press", "wait 0.05", "release", "wait 0.05");
        Assert.Equal("", Text("Selected Label"));
        Assert.False(Find("Character Panel").activeSelf);
    }

    [Fact]
    public void DraggingMovesTheCameraWithinItsBoundsAndSelectsNothing()
    {
        play.Do("mouse 822 467", "press", "wait 0.05", "mouse 1000 467", "wait 0.05", "mouse 822 467", "wait 0.05", "release", "wait 0.05");
        Assert.Equal("", Text("Selected Label"));
        At(new Vector3(0, 15, -30));
        // The expected moves fit 64 pixels per unit in x and 36 in z, opposite to the drag: a drag
        // of +320 and -144 pixels takes the camera from x 0, z -30 to x -5, z -26.
        play.Do("mouse 640 360", "press", "wait 0.05", "mouse 960 216", "wait 0.05");
        At(new Vector3(-5, 15, -26));
        play.Do("mouse 1280 0", "wait 0.05", "mouse 0 720", "wait 0.05", "mouse 1280 0", "wait 0.05", "release", "wait 0.05");
        At(new Vector3(-8, 15, -20));
        // Moves are clamped: the expected corners fit x from -8 to 8 and z from -38 to -20, so
        // this drag of -1280 and +720 pixels, worth +20 and -20 units, stops at (8, 15, -38).
        play.Do("mouse 1280 0", "press", "wait 0.05", "mouse 0 720", "wait 0.05", "release");
        At(new Vector3(8, 15, -38));
    }

    [Fact]
    public void QuestBoardListsHuntsAndErrandsWithTheirDetails()
    {
        play.Do("click Quest Board", "wait 0.05");
        var list = Find("Quest List").transform.GetChild(0);
        Assert.Equal(new[] { "3 Weeks", "1 Weeks" }, Texts(list, "Duration"));
        Assert.Equal("1000", Find("Quest Detail").transform.Find("Fame").GetComponent<Text>().text);
        play.Do("click Quest Row(Clone) 2", "wait 0.05");
        Assert.Equal("Demo Quest 2", Find("Quest Detail").transform.Find("Name").GetComponent<Text>().text);
        Assert.Equal("130", Find("Quest Detail").transform.Find("Exp").GetComponent<Text>().text);
        play.Do("click Errand Tab", "wait 0.05");
        Assert.Equal(new[] { "Demo Errand Quest" }, Texts(list, "Name"));
        Assert.False(Find("Hunt Tab").GetComponent<Toggle>().isOn);

        // Emptying the errand list and switching tabs away and back rebuilds the list with no
        // rows; the log must hold no error, and Accept stays hidden until the hunt tab lists
        // quests again.
        Find("Academy").GetComponent<AcademyController>().ErrandQuests.Clear();
        Assert.DoesNotContain("error", play.Do("click Hunt Tab", "wait 0.05", "click Errand Tab", "wait 0.05"));
        Assert.Equal(0, list.childCount);
        Assert.False(Find("Accept").activeSelf);
        play.Do("click Hunt Tab", "wait 0.05");
        Assert.True(Find("Accept").activeSelf);
    }

    [Fact]
    public void PartyListsStudentsAndTakesUpToFour()
    {
        OpenParty();
        var rows = Find("Student List").transform.GetChild(0);
        Assert.Equal(new[] { "Aria", "Bram", "Cora", "Dane", "Elin" }, Texts(rows, "Name"));
        Assert.Equal("Aria", Find("Student Detail").transform.Find("Name").GetComponent<Text>().text);
        play.Do("click Student Row(Clone) 3", "wait 0.05");
        Assert.Equal("24", Find("Student Detail").transform.Find("Health").GetComponent<Text>().text);
        Assert.False(Find("Embark").activeSelf);
        // The three ticks go in with no wait between them and all are expected to count; a fourth
        // tick makes 4, and clicking Tick 1 a second time drops the count to 3, so a repeated
        // click undoes a tick.
        play.Do("click Tick 1", "click Tick 2", "click Tick 3", "wait 0.1");
        Assert.True(Find("Embark").activeSelf);
        Assert.True(rows.GetChild(4).Find("Tick").gameObject.activeSelf);
        play.Do("click Tick 5", "wait 0.05");
        Assert.Equal("4", Text("Selected Count"));
        Assert.False(rows.GetChild(3).Find("Tick").gameObject.activeSelf);
        play.Do("click Tick 1", "wait 0.05");
        Assert.Equal("3", Text("Selected Count"));
        Assert.True(rows.GetChild(3).Find("Tick").gameObject.activeSelf);
    }

    [Fact]
    public void DispatchingAHuntMovesTheCalendarAndAnErrandRunsItsWeeks()
    {
        play.Do("wait 3");
        OpenParty();
        play.Do("click Tick 2", "click Tick 3", "wait 0.05", "click Embark", "wait 0.05");
        var confirm = Find("Confirm Panel").transform;
        Assert.Equal("Demo Quest 1", confirm.GetChild(1).GetComponent<Text>().text);
        Assert.Equal("Hunting Quest", confirm.GetChild(2).GetComponent<Text>().text);
        Assert.Equal(new[] { true, true, false, false }, Find("Portraits").transform.Cast<Transform>().Select(t => t.gameObject.activeSelf));
        Assert.Equal("Bram", Find("Portrait 1").GetComponent<Image>().sprite.name);
        Assert.Contains("Dispatch!", play.Do("click Dispatch", "wait 0.05"));
        // Dispatching the 3-week hunt moves the calendar from week 1 to week 4 at once.
        Assert.Equal("4", Text("Week"));
        Assert.False(Find("Party Panel").activeSelf);

        OpenParty("Errand Tab");
        play.Do("click Tick 1", "wait 0.05", "click Embark", "wait 0.05", "click Dispatch", "wait 0.05", "click Quest Board", "wait 0.05", "click Errand Tab", "wait 0.05");
        Assert.Equal("[Ongoing] Demo Errand Quest", Texts(Find("Quest List").transform.GetChild(0), "Name")[0]);
        Assert.False(Find("Accept").activeSelf);
        play.Do("click Close", "wait 0.05");
        Assert.False(Find("Quest Panel").activeSelf);
        // With the panel closed, the errand's completion is expected during the second ten-second
        // week and reported once: not within 10.1 seconds, then within the next 10, and not again
        // in the 10.1 after.
        Assert.DoesNotContain("completed", play.Do("wait 10.1"));
        Assert.Contains("errand quest Demo Errand Quest completed!", play.Do("wait 10"));
        Assert.DoesNotContain("completed", play.Do("wait 10.1"));
    }

    [Fact]
    public void GizmosDrawEveryNodeLink()
    {
        // Eight gizmo lines are expected, and the two asserted ones show a single link drawn from
        // each of its ends.
        var lines = play.Do("gizmos").Trim().Split('\n');
        Assert.Equal(8, lines.Length);
        Assert.Contains("gizmo line (0.00, 0.00, -12.00) -> (6.00, 0.00, -9.00)", lines);
        Assert.Contains("gizmo line (6.00, 0.00, -9.00) -> (0.00, 0.00, -12.00)", lines);
    }
}

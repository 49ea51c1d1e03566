// The academy scene, as the editor's scene file holds it: the camera above and behind the
// grounds, an EventSystem, the academy with its node graph and students, two buildings, and the
// academy UI with every object its controller reads.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public partial class Host
{
    static void BuildAcademy()
    {
        var camera = Camera("Main Camera", 0, 15, -30, 40);
        camera.tag = "MainCamera";
        Add<AcademyCamera>(camera);

        Add<EventSystem>(Make("EventSystem"));

        var academyGo = Make("Academy");
        var academy = Add<AcademyController>(academyGo);
        var nodes = Make("Nodes", academyGo.transform);
        var gate = Node("Gate", nodes, 0, -18);
        var crossing = Node("Crossing", nodes, 0, -12);
        var library = Node("Library Steps", nodes, -6, -9);
        var hall = Node("Hall Steps", nodes, 6, -9);
        var garden = Node("Garden", nodes, 0, -5);
        Link(gate, crossing);
        Link(crossing, library, hall, garden);
        academy.EntryNodes = new[] { gate };
        academy.DestinationNodes = new[] { library, hall, garden };
        academy.CharactersRoot = Make("Students", academyGo.transform).transform;
        var names = new[] { "Aria", "Bram", "Cora", "Dane", "Elin" };
        for (var i = 0; i < names.Length; i++)
        {
            var student = Make(names[i], academy.CharactersRoot, active: false);
            var character = Add<AcademyCharacter>(student);
            character.Name = names[i];
            character.Level = i + 1;
            var stat = Add<CharStatus>(student);
            Set(stat, "_health", 20 + 2 * i);
            Set(stat, "_mana", 10 + 3 * i);
            Set(stat, "_attackPower", 3 + i);
            Set(stat, "_magicPower", 5 - i);
            Set(stat, "_moveSpeed", 4f + i / 2f);
            Set(Add<SphereCollider>(student), "center", new Vector3(0, 0.5f, 0));
            var sprite = Make("Sprite", student.transform);
            Add<SpriteRenderer>(sprite).sprite = new Sprite(names[i], 48, 64);
            Add<Animator>(sprite).runtimeAnimatorController = Controller(State("Idle", 1), State("Walk", 0.6f, "IsMove"));
        }

        Building("Library", -8, -6, 2);
        Building("Great Hall", 8, -6, 3);

        BuildAcademyUI(academy);
    }

    static Node Node(string name, GameObject parent, float x, float z)
    {
        return Add<Node>(Make(name, parent.transform, x, 0, z));
    }

    static void Link(Node node, params Node[] others)
    {
        node.Neighbors = node.Neighbors == null ? others : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Concat(node.Neighbors, others));
        foreach (var other in others)
            other.Neighbors = other.Neighbors == null ? new[] { node } : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(other.Neighbors, node));
    }

    static void Building(string name, float x, float z, int level)
    {
        var go = Make(name, null, x, 0, z);
        var building = Add<AcademyBuilding>(go);
        building.Name = name;
        building.Level = level;
        Set(Add<SphereCollider>(go), "center", new Vector3(0, 1, 0)).radius = 2;
    }

    static void BuildAcademyUI(AcademyController academy)
    {
        var uiGo = Make("Academy UI", rect: true);
        var ui = Add<AcademyUIController>(uiGo);
        var root = uiGo.transform;

        Button(root, "Quest Board", academy.OnQuestButtonClicked);
        ui.HoveredObjectText = UIText(root, "Hover Label", "");
        ui.SelectedObjectText = UIText(root, "Selected Label", "");
        var calendar = Make("Calendar", root, rect: true).transform;
        ui.WeekText = UIText(calendar, "Week", "1");
        ui.MonthText = UIText(calendar, "Month", "01");
        ui.YearText = UIText(calendar, "Year", "00");
        var characterPanel = Make("Character Panel", root, active: false, rect: true).transform;
        ui.CharacterDetailRoot = Detail(characterPanel, "Character Detail");

        // Quest board.
        var questPanel = Make("Quest Panel", root, active: false, rect: true);
        ui.QuestPanel = questPanel;
        ui.HuntTabButton = Tab(questPanel.transform, "Hunt Tab", 0);
        ui.ErrandTabButton = Tab(questPanel.transform, "Errand Tab", 1);
        ui.QuestButtonRoot = List(questPanel.transform, "Quest List");
        ui.QuestDetailRoot = Make("Quest Detail", questPanel.transform, rect: true).transform;
        Make("Background", ui.QuestDetailRoot, rect: true);
        foreach (var field in new[] { "Name", "Description", "Gold", "Exp", "Fame" }) UIText(ui.QuestDetailRoot, field, "");
        ui.AcceptQuestButton = Button(questPanel.transform, "Accept", academy.OnAcceptQuestButtonClicked);
        Button(questPanel.transform, "Close", academy.OnCloseQuestButtonClicked);

        var questRow = Row("Quest Row");
        foreach (var field in new[] { "Name", "By", "Duration" }) UIText(questRow.transform, field, "");
        ui.QuestButtonPrefab = Prefab(questRow, false);

        // Party selection.
        var partyPanel = Make("Party Panel", root, active: false, rect: true);
        ui.SelectQuestPartyPanel = partyPanel;
        ui.PartyButtonRoot = List(partyPanel.transform, "Student List");
        ui.PartyCharacterDetailRoot = Detail(partyPanel.transform, "Student Detail");
        ui.SelectedCountText = UIText(partyPanel.transform, "Selected Count", "0");
        ui.EmbarkButton = Button(partyPanel.transform, "Embark", academy.OnEmbarkButtonClicked);
        Button(partyPanel.transform, "Close", academy.OnCloseQuestButtonClicked);

        var studentRow = Row("Student Row");
        Add<Image>(Make("Portrait", studentRow.transform, rect: true));
        foreach (var field in new[] { "Name", "Level", "Class", "Attack", "Speed", "Mana" }) UIText(studentRow.transform, field, "");
        Add<Toggle>(Make("Tick", studentRow.transform, rect: true)).onValueChanged.AddListener(isOn => ui.OnPartyMemberChanged());
        ui.StudentButtonPrefab = Prefab(studentRow, false);

        // Quest confirmation.
        var confirmPanel = Make("Confirm Panel", root, active: false, rect: true);
        ui.ConfirmQuestPanel = confirmPanel;
        Make("Background", confirmPanel.transform, rect: true);
        UIText(confirmPanel.transform, "Quest Name", "");
        UIText(confirmPanel.transform, "Quest Kind", "");
        ui.ConfirmPortraitsRoot = Make("Portraits", confirmPanel.transform, rect: true).transform;
        for (var i = 1; i <= 4; i++) Add<Image>(Make("Portrait " + i, ui.ConfirmPortraitsRoot, rect: true));
        Button(confirmPanel.transform, "Dispatch", academy.OnDispatchButtonClicked);
        Button(confirmPanel.transform, "Close", academy.OnCloseQuestButtonClicked);
    }

    static Text UIText(Transform parent, string name, string text)
    {
        var t = Add<Text>(Make(name, parent, rect: true));
        t.text = text;
        return t;
    }

    static Button Button(Transform parent, string name, UnityEngine.Events.UnityAction onClick)
    {
        var button = Add<Button>(Make(name, parent, rect: true));
        button.onClick.AddListener(onClick);
        return button;
    }

    static ToggleGroupButton Tab(Transform parent, string name, int index)
    {
        var go = Make(name, parent, rect: true);
        Add<Toggle>(go);
        var tab = Add<ToggleGroupButton>(go);
        tab.IndexInGroup = index;
        return tab;
    }

    static Transform List(Transform parent, string name)
    {
        var scroll = Make(name, parent, rect: true);
        Add<ScrollRect>(scroll);
        return Make("Content", scroll.transform, rect: true).transform;
    }

    /// <summary>A character detail block: a background, then name, class, weapon, armor, skill,
    /// trait, health, attack, speed, attack, mana, magic and level.</summary>
    static Transform Detail(Transform parent, string name)
    {
        var detail = Make(name, parent, rect: true).transform;
        Add<Image>(Make("Background", detail, rect: true));
        foreach (var field in new[] { "Name", "Class", "Weapon", "Armor", "Skill", "Trait", "Health", "Attack", "Speed", "Power", "Mana", "Magic", "Level" })
            UIText(detail, field, "");
        return detail;
    }

    static GameObject Row(string name)
    {
        var row = Make(name, rect: true);
        Add<Toggle>(row);
        Add<ToggleGroupButton>(row);
        Add<Image>(Make("Background", row.transform, rect: true));
        return row;
    }
}

/*
 * Drives the academy screen's UI: a hover label, a detail panel for the selected object, a quest
 * board with hunt and errand tabs, a student picker that stops offering picks once four are
 * chosen, a confirm panel and a week/month/year calendar. Quests and characters are read from the
 * AcademyController singleton fetched in Start, so methods that read them need Start to have run
 * first. Lists are rebuilt by destroying and re-instantiating button prefabs, and each button
 * reports clicks back by its index. Panels are filled by fixed child positions, so the prefab
 * hierarchies must keep that order.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AcademyUIController : Talsaren.Singleton<AcademyUIController>
{
	public GameObject QuestButtonPrefab;
	public GameObject StudentButtonPrefab;
	public Transform CharacterDetailRoot;
	
	// Quest data
	public ToggleGroupButton HuntTabButton;
	public ToggleGroupButton ErrandTabButton;
	public int SelectedQuestMode;
	public int SelectedQuestIdx;
	public GameObject QuestPanel;
	public Transform QuestButtonRoot;
	public Transform QuestDetailRoot;
	public Button AcceptQuestButton;

	// Select student data
	public GameObject SelectQuestPartyPanel;
	public Transform PartyButtonRoot;
	public Transform PartyCharacterDetailRoot;
	public Button EmbarkButton;
	public Text SelectedCountText;
	
	// Confirm quest data
	public GameObject ConfirmQuestPanel;
	public Transform ConfirmPortraitsRoot;
	
	public Text HoveredObjectText, SelectedObjectText;
	
	public Text WeekText, MonthText, YearText;

	/// <summary>
	/// Resolves the quest last picked: SelectedQuestMode 0 reads HuntQuests and any other value
	/// reads ErrandQuests, both indexed by SelectedQuestIdx, which OnQuestDetailChanged sets.
	/// </summary>
	private QuestData _selectedQuest { get { return SelectedQuestMode == 0 ? _ac.HuntQuests[SelectedQuestIdx] : _ac.ErrandQuests[SelectedQuestIdx]; } }
	/// <summary>
	/// Positions of the checked student buttons, rebuilt by OnPartyMemberChanged and cleared
	/// whenever the student list is redrawn; only this class can assign a new list.
	/// </summary>
	public List<int> SelectedPartyIdxs { get; private set; }
	private AcademyController _ac;
	
	private void Start()
	{
		// The list and the AcademyController reference are created here, so nothing may draw lists
		// or read the party before Start.
		SelectedPartyIdxs = new List<int>();
		_ac = Talsaren.Singleton<AcademyController>.Instance;
		
		// Events
		HuntTabButton.OnValueChanged.AddListener(OnQuestTabChanged);
		ErrandTabButton.OnValueChanged.AddListener(OnQuestTabChanged);
	}

	public void UpdateHoverObject(AcademyObject obj = null)
	{
		if (obj != null) {
			HoveredObjectText.text = obj.Name + " (Lv. " + obj.Level + ")";
			// The label is re-projected to screen space on each call, so it follows the object
			// only while hover updates keep arriving.
			HoveredObjectText.transform.position = Camera.main.WorldToScreenPoint(obj.transform.position);
		}
		// Passing null, or no argument, hides the label and leaves its old text in place.
		HoveredObjectText.gameObject.SetActive(obj != null);
	}
	
	public void UpdateSelectedObject(AcademyObject obj = null)
	{
		if (obj != null) {
			SelectedObjectText.text = obj.Name + " (Lv. " + obj.Level + ")";
			var status = obj.GetComponent<CharStatus>();
			if (status != null) {
				// Children 1 to 13 are fixed slots: name, class, weapon, armor, skill, trait, six
				// stat slots, then level; child 0 is not touched.
				var prefab = CharacterDetailRoot;
				prefab.GetChild(1).GetComponent<Text>().text = obj.Name;
				prefab.GetChild(2).GetComponent<Text>().text = "Class_Name";
				prefab.GetChild(3).GetComponent<Text>().text = "Weapon_Name";
				prefab.GetChild(4).GetComponent<Text>().text = "Armor_Name";
				prefab.GetChild(5).GetComponent<Text>().text = "Skill_Name";
				prefab.GetChild(6).GetComponent<Text>().text = "Trait_Name";
				prefab.GetChild(7).GetComponent<Text>().text = status.Health.ToString();
				prefab.GetChild(8).GetComponent<Text>().text = status.AttackPower.ToString();
				prefab.GetChild(9).GetComponent<Text>().text = status.MoveSpeed.ToString();
				prefab.GetChild(10).GetComponent<Text>().text = status.AttackPower.ToString();
				prefab.GetChild(11).GetComponent<Text>().text = status.Mana.ToString();
				prefab.GetChild(12).GetComponent<Text>().text = status.MagicPower.ToString();
				prefab.GetChild(13).GetComponent<Text>().text = obj.Level.ToString();
			}
		} else {
			SelectedObjectText.text = string.Empty;
		}
		// The panel shows only for a selected object that has CharStatus, matching the branch
		// above.
		CharacterDetailRoot.parent.gameObject.SetActive(obj != null && obj.GetComponent<CharStatus>() != null);
	}
	
	public void OnQuestTabChanged(int idx)
	{
		SelectedQuestMode = idx;
		// Both toggles are set explicitly so exactly one tab shows as on, whichever one fired.
		HuntTabButton.GetComponent<Toggle>().isOn = idx == 0;
		ErrandTabButton.GetComponent<Toggle>().isOn = idx == 1;
		// SelectedQuestMode is stored before drawing because OnQuestDetailChanged reads it to pick
		// the list.
		DrawQuestList(idx == 0 ? _ac.HuntQuests : _ac.ErrandQuests);
	}
	
	public void DrawQuestList(List<QuestData> quests)
	{
		// DestroyImmediate removes each old button at once, so childCount below counts only the
		// new buttons; walking backwards keeps the remaining indices valid.
		for (var i = QuestButtonRoot.childCount - 1; i >= 0; --i) {
            DestroyImmediate(QuestButtonRoot.GetChild(i).gameObject);
        }
		
		for (var i = 0; i < quests.Count; ++i) {
			var go = Instantiate(QuestButtonPrefab);
			go.transform.SetParent(QuestButtonRoot, false);
			go.SetActive(true);
			
			var prefab = go.transform;
			prefab.GetChild(1).GetComponent<Text>().text = (quests[i].IsErrandOngoing ? "[Ongoing] " : string.Empty) + quests[i].Name;
			prefab.GetChild(2).GetComponent<Text>().text = quests[i].By;
			prefab.GetChild(3).GetComponent<Text>().text = quests[i].Duration + " Weeks";
			
			// The button's list position becomes the quest index passed to OnQuestDetailChanged.
			go.GetComponent<ToggleGroupButton>().IndexInGroup = i;
			go.GetComponent<ToggleGroupButton>().OnValueChanged.AddListener(OnQuestDetailChanged);
		}
		
		var size = QuestButtonRoot.GetComponent<RectTransform>().sizeDelta;
		// Rows are 90 units tall and stacked downward: three quests give a content height of 270
		// and rows at y 0, -90 and -180.
		QuestButtonRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, QuestButtonRoot.childCount * 90);
		for (var i = 0; i < QuestButtonRoot.childCount; ++i) {
			var prefab = QuestButtonRoot.GetChild(i);
			prefab.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -1.0f * i * 90);
			prefab.GetComponent<Toggle>().isOn = (i == 0);
		}
		QuestButtonRoot.parent.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1.0f);
		
		// Selects the first quest; an empty list has none to show or accept.
		if (quests.Count > 0) OnQuestDetailChanged(0);
		else AcceptQuestButton.gameObject.SetActive(false);
	}
	
	public void OnQuestDetailChanged(int idx)
	{
		SelectedQuestIdx = idx;
		// The index must come from a list drawn for the same tab, since the tab decides which list
		// is read.
		var quest = SelectedQuestMode == 0 ? _ac.HuntQuests[idx] : _ac.ErrandQuests[idx];
		QuestDetailRoot.GetChild(1).GetComponent<Text>().text = quest.Name;
		QuestDetailRoot.GetChild(2).GetComponent<Text>().text = (quest.IsErrandOngoing ? "[Ongoing]\n" : string.Empty) + quest.Description;
		QuestDetailRoot.GetChild(3).GetComponent<Text>().text = quest.Rewards.Gold.ToString();
		QuestDetailRoot.GetChild(4).GetComponent<Text>().text = quest.Rewards.Exp.ToString();
		QuestDetailRoot.GetChild(5).GetComponent<Text>().text = quest.Rewards.Fame.ToString();

		// An errand already under way can't be accepted again, so its accept button is hidden.
		AcceptQuestButton.gameObject.SetActive(!quest.IsErrandOngoing);
	}
	
	public void DrawStudentList(List<AcademyCharacter> characters)
	{
		// Earlier picks are dropped with the old buttons, and Embark stays hidden until
		// OnPartyMemberChanged finds a checked student.
		SelectedPartyIdxs.Clear();
		SelectedCountText.text = SelectedPartyIdxs.Count.ToString();
		EmbarkButton.gameObject.SetActive(false);
		
		for (var i = PartyButtonRoot.childCount - 1; i >= 0; --i) {
            DestroyImmediate(PartyButtonRoot.GetChild(i).gameObject);
        }
		
		for (var i = 0; i < characters.Count; ++i) {
			var go = Instantiate(StudentButtonPrefab);
			go.transform.SetParent(PartyButtonRoot, false);
			go.SetActive(true);
			
			var status = characters[i].GetComponent<CharStatus>();
			
			var prefab = go.transform;
			prefab.GetChild(1).GetComponent<Image>().sprite = characters[i].Portrait;
			prefab.GetChild(1).GetComponent<Image>().SetNativeSize();
			prefab.GetChild(2).GetComponent<Text>().text = characters[i].Name;
			prefab.GetChild(3).GetComponent<Text>().text = characters[i].Level.ToString();
			prefab.GetChild(4).GetComponent<Text>().text = "Class_Name";
			prefab.GetChild(5).GetComponent<Text>().text = status.AttackPower.ToString();
			prefab.GetChild(6).GetComponent<Text>().text = status.MoveSpeed.ToString();
			prefab.GetChild(7).GetComponent<Text>().text = status.Mana.ToString();
			
			go.GetComponent<ToggleGroupButton>().IndexInGroup = i;
			go.GetComponent<ToggleGroupButton>().OnValueChanged.AddListener(OnPartyDetailChanged);
		}
		
		var size = PartyButtonRoot.GetComponent<RectTransform>().sizeDelta;
		PartyButtonRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, PartyButtonRoot.childCount * 90);
		for (var i = 0; i < PartyButtonRoot.childCount; ++i) {
			var prefab = PartyButtonRoot.GetChild(i);
			// Same 90-unit row stacking as the quest list, shifted 20 units left.
			prefab.GetComponent<RectTransform>().anchoredPosition = new Vector2(-20, -1.0f * i * 90);
			prefab.GetComponent<Toggle>().isOn = (i == 0);
		}
		PartyButtonRoot.parent.GetComponent<ScrollRect>().normalizedPosition = new Vector2(0, 1.0f);

		OnPartyDetailChanged(0);
	}
	
	public void OnPartyDetailChanged(int idx)
	{
		// The character is looked up by index in _ac.Characters.
		var status = _ac.Characters[idx].GetComponent<CharStatus>();
		var prefab = PartyCharacterDetailRoot;
		prefab.GetChild(1).GetComponent<Text>().text = status.GetComponent<AcademyCharacter>().Name;
		prefab.GetChild(2).GetComponent<Text>().text = "Class_Name";
		prefab.GetChild(3).GetComponent<Text>().text = "Weapon_Name";
		prefab.GetChild(4).GetComponent<Text>().text = "Armor_Name";
		prefab.GetChild(5).GetComponent<Text>().text = "Skill_Name";
		prefab.GetChild(6).GetComponent<Text>().text = "Trait_Name";
		prefab.GetChild(7).GetComponent<Text>().text = status.Health.ToString();
		prefab.GetChild(8).GetComponent<Text>().text = status.AttackPower.ToString();
		prefab.GetChild(9).GetComponent<Text>().text = status.MoveSpeed.ToString();
		prefab.GetChild(10).GetComponent<Text>().text = status.AttackPower.ToString();
		prefab.GetChild(11).GetComponent<Text>().text = status.Mana.ToString();
		prefab.GetChild(12).GetComponent<Text>().text = status.MagicPower.ToString();
		prefab.GetChild(13).GetComponent<Text>().text = status.GetComponent<AcademyCharacter>().Level.ToString();
	}
	
	public void OnPartyMemberChanged()
	{
		SelectedPartyIdxs.Clear();
		
		// The list is rebuilt from scratch each call, so its order follows the buttons, not the
		// order of clicks.
		for (var i = 0; i < PartyButtonRoot.childCount; ++i) {
			var prefab = PartyButtonRoot.GetChild(i);
			// The pick checkbox is the Toggle on each button's last child, separate from the row's
			// own Toggle.
			if (prefab.GetChild(prefab.childCount - 1).GetComponent<Toggle>().isOn) {
				SelectedPartyIdxs.Add(prefab.GetComponent<ToggleGroupButton>().IndexInGroup);
			}
		}
		
		SelectedCountText.text = SelectedPartyIdxs.Count.ToString();
		EmbarkButton.gameObject.SetActive(SelectedPartyIdxs.Count > 0);
		
		for (var i = 0; i < PartyButtonRoot.childCount; ++i) {
			var prefab = PartyButtonRoot.GetChild(i);
			// At four or more picks the unchecked boxes are hidden so no more can be added, while
			// checked ones stay visible to be unticked; dropping back to three shows every box
			// again.
			var active = SelectedPartyIdxs.Count >= 4 ? prefab.GetChild(prefab.childCount - 1).GetComponent<Toggle>().isOn : true;
			prefab.GetChild(prefab.childCount - 1).gameObject.SetActive(active);
		}
	}

	public void DrawConfirmParty()
	{
		var root = ConfirmQuestPanel.transform;
		root.GetChild(1).GetComponent<Text>().text = _selectedQuest.Name;
		root.GetChild(2).GetComponent<Text>().text = _selectedQuest.QuestType == QuestData.QuestTypes.Hunt ? "Hunting Quest" : "Errand Quest";
		for (var i = 0; i < ConfirmPortraitsRoot.childCount; ++i) {
			var prefab = ConfirmPortraitsRoot.GetChild(i);
			// Slots fill in order up to the party size and the rest hide: two picks show slots 0
			// and 1 only.
			if (i < SelectedPartyIdxs.Count) {
				prefab.gameObject.SetActive(true);
				prefab.GetComponent<Image>().sprite = _ac.Characters[SelectedPartyIdxs[i]].Portrait;
				prefab.GetComponent<Image>().SetNativeSize();
			}
			else {
				prefab.gameObject.SetActive(false);
			}
		}
	}
	
	public void UpdateTime(int totalWeekCount)
	{
		// Months are four weeks and years twelve months. Example: 53 weeks gives 13 months and 1
		// year; 53 % 4 = 1 and 13 % 12 = 1 display as week 2, month 02, year 01.
		var totalMonth = totalWeekCount / 4;
		var totalYear = totalMonth / 12;
		var week = totalWeekCount % 4;
		var month = totalMonth % 12;
		
		WeekText.text = (week + 1).ToString();
		MonthText.text = (month + 1).ToString().PadLeft(2, '0');
		// The year is shown zero-based, unlike week and month, so the first year reads 00.
		YearText.text = totalYear.ToString().PadLeft(2, '0');
	}
}

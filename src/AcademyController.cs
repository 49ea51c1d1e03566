/*
 * Runs the academy hub scene. A small state machine moves between Idle and the quest screens and
 * toggles the panels of AcademyUIController. While idle, an in-game week clock advances, and
 * inactive students are spawned one at a time. Mouse input becomes hover, click selection or
 * camera dragging. Quest lists are built in Start, and button handlers read them by the UI's
 * SelectedQuestMode and SelectedQuestIdx; dispatching a hunt skips its duration in weeks at once,
 * while dispatching an errand starts it, and UpdateWeek marks it complete once enough weeks pass.
 */
using Talsaren;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class AcademyController : Singleton<AcademyController>
{
    /// <summary>
    /// Scales the per-frame cursor movement in viewport space (0 to 1 across the screen) into world
    /// units.
    /// </summary>
    private const float CameraMoveSpeed = 20;

    public enum State
    {
        Idle,
        Quest,
        Quest_SelectParty,
        Quest_Confirm
    }

    public State CurrentState;

    /// <summary>
    /// Viewport position of the cursor on the previous drag frame; it is reset every frame, so
    /// camera motion follows the per-frame cursor delta.
    /// </summary>
    private Vector3 _mouseCenterPos;
    private bool _isDrag;
    /// <summary>
    /// True from mouse down until the cursor moves; a release while it is still true counts as a
    /// click selection rather than a drag.
    /// </summary>
    private bool _isSelecting;
    private AcademyObject _hoveredObject;
    private AcademyObject _selectedObject;
    private float _spawnTimer;
    private const float SpawnCooldownTime = 0.5f;

    /// <summary>
    /// Real seconds of Idle time that make up one in-game week.
    /// </summary>
    private const float SecondsPerWeek = 10;

    // Placeholder for real player data
    public List<AcademyCharacter> Characters { get; private set; }

    public Node[] EntryNodes;
    public Node[] DestinationNodes;
    public List<QuestData> HuntQuests;
    public List<QuestData> ErrandQuests;
    private QuestData _selectedQuest;

    public Transform CharactersRoot;

    public AcademyUIController _ui;

    private float _weekTimer;
    /// <summary>
    /// Weeks elapsed since Start; errand start times and end checks are measured against it.
    /// </summary>
    private int _totalWeekCount;

    void Start()
    {
        _ui = Singleton<AcademyUIController>.Instance;

        HuntQuests = new List<QuestData>();
        var rewardData = new QuestData.RewardData();
        rewardData.Gold = 100;
        rewardData.Exp = 200;
        rewardData.Fame = 1000;

        var aQuest = new QuestData("Demo Quest 1", QuestData.QuestTypes.Hunt,
            "Kickstarter demo quest 1", "Pavlichenko", 3, rewardData);
        HuntQuests.Add(aQuest);

        rewardData = new QuestData.RewardData();
        rewardData.Gold = 10;
        rewardData.Exp = 130;
        rewardData.Fame = 10;

        aQuest = new QuestData("Demo Quest 2", QuestData.QuestTypes.Hunt,
            "Kickstarter demo quest 2 ", "Pavlichenko", 1, rewardData);
        HuntQuests.Add(aQuest);

        ErrandQuests = new List<QuestData>();
        aQuest = new QuestData("Demo Errand Quest", QuestData.QuestTypes.Errand,
            "Kickstarter errand quest", "Kickstarter", 2, rewardData);
        ErrandQuests.Add(aQuest);

        Characters = new List<AcademyCharacter>();

        // Get children of SPAWN
        foreach (Transform child in CharactersRoot)
        {
            // Enumerating a Transform yields only its direct children; children without an
            // AcademyCharacter are skipped.
            var academyCharacterScript = child.GetComponent<AcademyCharacter>();

            if (academyCharacterScript != null)
            {
                Characters.Add(academyCharacterScript);
            }
        }

        // Both timers start full, so the first spawn comes after 0.5 s and the first week after 10
        // s of Idle.
        _spawnTimer = SpawnCooldownTime;
        _weekTimer = SecondsPerWeek;
    }

    private void ChangeState(State state)
    {
        CurrentState = state;

        // Hover and selection are cleared on every state change, so no highlight or camera follow
        // carries into a panel.
        HoverObject(null);
        SelectObject(null);

        _ui.QuestPanel.SetActive(CurrentState == State.Quest);
        // The party panel stays visible during Quest_Confirm, with the confirm panel shown on top
        // of it.
        _ui.SelectQuestPartyPanel.SetActive(CurrentState == State.Quest_SelectParty || CurrentState == State.Quest_Confirm);
        _ui.ConfirmQuestPanel.SetActive(CurrentState == State.Quest_Confirm);

        switch (CurrentState)
        {
            case State.Idle:
                break;

            case State.Quest:
                _ui.OnQuestTabChanged(0);
                break;

            case State.Quest_SelectParty:
                _ui.DrawStudentList(Characters);
                break;

            case State.Quest_Confirm:
                _ui.DrawConfirmParty();
                break;
        }
    }

    private void Update()
    {
        // When the pointer is over UI, world picking and dragging are skipped for this frame, and
        // any drag in progress ends.
        bool pointOverUI = EventSystem.current.IsPointerOverGameObject();
        // Hover is rebuilt each frame, so it stays null unless this frame's raycast hits an
        // AcademyObject that is not the selected one.
        _hoveredObject = null;
        _ui.UpdateHoverObject(null);

        // Update week count
        if (CurrentState == State.Idle)
        {
            // A week passes on the first Idle frame after the timer has run out. The timer
            // restarts at 10 instead of carrying the overshoot, and it pauses in every quest
            // state.
            if (_weekTimer > 0)
            {
                _weekTimer -= Time.deltaTime;
            }
            else
            {
                _weekTimer = SecondsPerWeek;
                UpdateWeek(1);
            }
        }

        // Spawn Student
        if (_spawnTimer > 0)
        {
            // Spawning runs in every state, with one attempt each 0.5 s.
            _spawnTimer -= Time.deltaTime;
        }
        else
        {
            SpawnCharacter();
            _spawnTimer = SpawnCooldownTime;
        }

        if (pointOverUI == false)
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit))
            {
                var academyObjectScript = hit.collider.GetComponent<AcademyObject>();

                if (academyObjectScript != null)
                {
                    if (academyObjectScript != _selectedObject)
                    {
                        HoverObject(academyObjectScript);
                    }
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                // Pressing clears the current selection and camera follow before a new click or
                // drag begins.
                SelectObject(null);
                _mouseCenterPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                _isDrag = true;
                _isSelecting = true;
            }

            if (Input.GetMouseButtonUp(0))
            {
                if (_isSelecting)
                {
                    // Selection needs an object hovered in this same frame, so releasing over
                    // empty ground leaves nothing selected.
                    if (_hoveredObject != null && _selectedObject != _hoveredObject)
                    {
                        SelectObject(_hoveredObject);
                    }
                }

                _isDrag = false;
            }

            if (_isDrag)
            {
                Vector3 mousePos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
                // This is the previous position minus the current one. Dragging right by 0.1 of
                // the screen gives delta.x = -0.1, which moves the camera 2 units toward -x, so
                // the world appears to follow the cursor.
                Vector3 delta = _mouseCenterPos - mousePos;

                // Any cursor movement at all turns the press into a drag, and that cancels the
                // click selection on release.
                if (delta != Vector3.zero)
                {
                    _isSelecting = false;
                }

                Vector3 pos = Camera.main.transform.position;
                // Viewport y maps onto world z, and the camera height stays fixed.
                pos += new Vector3(delta.x, 0, delta.y) * CameraMoveSpeed;
                // Camera x is held within -8..8 and z within -38..-20.
                pos = new Vector3(Mathf.Clamp(pos.x, -8, 8), pos.y, Mathf.Clamp(pos.z, -38, -20));

                Camera.main.transform.position = pos;
                _mouseCenterPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            }
        }
        else
        {
            _isDrag = false;
        }
    }

    private void UpdateWeek(int addValue)
    {
        // Both the idle clock (addValue 1) and hunt dispatch (the quest's Duration) pass through
        // here, so errands can also finish during a hunt's skipped weeks.
        _totalWeekCount += addValue;
        _ui.UpdateTime(_totalWeekCount);

        // Check errand quest
        List<int> removalIndexes = new List<int>();

        for (int i = 0; i < ErrandQuests.Count; i++)
        {
            if (ErrandQuests[i].IsErrandOngoing)
            {
                // An errand started at week 4 with Duration 2 ends once the count reaches 6.
                int endWeekCount = ErrandQuests[i].ErrandStartTime + ErrandQuests[i].Duration;

                if (_totalWeekCount >= endWeekCount)
                {
                    removalIndexes.Add(i);
                }
            }
        }

        // Remove quest
        for (int i = 0; i < removalIndexes.Count; i++)
        {
            // Completed errands stay in ErrandQuests with only their ongoing flag cleared, so the
            // list indexes the UI uses do not shift.
            Debug.Log("errand quest " + ErrandQuests[removalIndexes[i]].Name + " completed!");
            ErrandQuests[removalIndexes[i]].IsErrandOngoing = false;
        }
    }
    
    private void HoverObject(AcademyObject obj)
    {
        _hoveredObject = obj;
        _ui.UpdateHoverObject(_hoveredObject);
    }

    private void SelectObject(AcademyObject obj)
    {
        _selectedObject = obj;
        _ui.UpdateSelectedObject(_selectedObject);
        // The main camera must carry an AcademyCamera; passing null stops the following.
        Camera.main.GetComponent<AcademyCamera>().Follow(_selectedObject != null ? _selectedObject.transform : null);
    }
    
    private void SpawnCharacter()
    {
        // Activates at most one student per call: the first inactive child with an
        // AcademyCharacter, placed at a random entry node. When every child is active, nothing
        // happens.
        for (int i = 0; i < CharactersRoot.childCount; i++)
        {
            if (CharactersRoot.GetChild(i).gameObject.activeSelf == false)
            {
                var academyCharacterScript = CharactersRoot.GetChild(i).GetComponent<AcademyCharacter>();

                if (academyCharacterScript != null)
                {
                    academyCharacterScript.gameObject.SetActive(true);
                    academyCharacterScript.Spawn(EntryNodes[Random.Range(0, EntryNodes.Length)]);
                    break;
                }
            }
        }
    }

    // EVENT HANDLER

    public void OnQuestButtonClicked()
    {
        ChangeState(State.Quest);
    }

    public void OnAcceptQuestButtonClicked()
    {
        _selectedQuest = HuntQuests[_ui.SelectedQuestIdx];
        ChangeState(State.Quest_SelectParty);
    }

    public void OnEmbarkButtonClicked()
    {
        ChangeState(State.Quest_Confirm);
    }

    public void OnDispatchButtonClicked()
    {
        // Mode 0 is the hunt tab, where the hunt completes at once by advancing the week count by
        // its Duration. Any other mode starts the errand at the current week.
        if (_ui.SelectedQuestMode == 0)
        {
            UpdateWeek(HuntQuests[_ui.SelectedQuestIdx].Duration);
        }
        else
        {
            ErrandQuests[_ui.SelectedQuestIdx].ErrandStartTime = _totalWeekCount;
            ErrandQuests[_ui.SelectedQuestIdx].IsErrandOngoing = true;
        }

        Debug.Log("Dispatch!");

        ChangeState(State.Idle);
    }

    public void OnCloseQuestButtonClicked()
    {
        ChangeState(State.Idle);
    }
}

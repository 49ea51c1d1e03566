/*
 * Drives a party hero on top of CharBase's state machine and adds Control, Follow and Magic
 * states. Only the hero marked by SetAsMain reads input each frame: a mouse press picks a point on
 * a plane at the hero's height, stick axes become camera-relative movement, and Z casts the
 * configured spell at a nearby enemy. While an attack or spell is running, new orders don't take
 * effect; each one replaces whatever sits in _actionQueue, and DoQueuedAction runs it once the
 * hero idles, arrives or finishes a cast. Non-main heroes trail a follow point and engage enemies
 * found by SearchTarget.
 */
using Talsaren;
using Talsaren.State;
using System;
using UnityEngine;

[RequireComponent(typeof(CharMagicHandler))]
public class HeroController : CharBase
{
    [SerializeField]
    private SpellData _spellInfo;
    /// <summary>
    /// Set when a chase starts in order to cast, so UpdateChase stops at CastRange instead of
    /// _attackRange. It is cleared on entering Magic or leaving Chase.
    /// </summary>
    private bool _isChaseForMagic;

    protected Vector3 _destinationPosition;
    protected float _destinationDistance;
    /// <summary>
    /// Set for a single frame by the G key; UpdateControl reads it to drop back to Idle.
    /// </summary>
    private bool _isStopping;
    /// <summary>
    /// Stays set after G until the next mouse press, or until the stick is released in button mode,
    /// and blocks new movement until then.
    /// </summary>
    private bool _isStopLocked;
    /// <summary>
    /// True while the player is steering (mouse button held or stick deflected); UpdateControl
    /// searches for enemies only when it is false.
    /// </summary>
    private bool _isControlHold;
    /// <summary>
    /// True during Attack and Magic; orders given during that time go to _actionQueue instead of
    /// taking effect.
    /// </summary>
    protected bool _isControlPending;

    protected Transform _followChar;
    protected Transform _followPos;
    private bool _isMain;

    private Transform _activeSign;

    private Camera _mainCamera;

    private const int MOUSE = 0;
    private const int BUTTON = 1;

    [SerializeField]
    private float _mainChaseRange = 8;
    /// <summary>
    /// A follower moves only when it is farther than radiusPos from its follow point and also
    /// farther than radiusChar from the followed character.
    /// </summary>
    public float radiusChar = 3f;
    public float radiusPos = 3f;

    public override void Awake()
    {
        // Starting the destination at the current position keeps UpdateControl from walking
        // anywhere before the first click.
        _destinationPosition = transform.position;

        isFriendly = true;
        base.Awake();

        // Control handles player-directed movement, Follow handles the non-main trailing, and
        // Magic handles the cast. The Magic handlers are virtual, so subclass overrides run.
        _stateMachine.AddState((int)StateType.Control, UpdateControl, EnterControl, LeaveControl);
        _stateMachine.AddState((int)StateType.Follow, UpdateFollow, EnterFollow, LeaveFollow);
        _stateMachine.AddState((int)StateType.Magic, UpdateMagic, EnterMagic, LeaveMagic);

        // Spell effects are applied when the cast animation reports done, not when the Magic state
        // starts.
        GetComponent<CharMagicHandler>().OnMagicDone += OnMagicAnimDone;

        // Can be null if the child is absent; SetAsMain and SetAsNpc check it before use.
        _activeSign = transform.Find("Active Party");

        _mainCamera = Camera.main;
    }

    protected override void Update()
    {
        base.Update();

        if (_isMain)
        {
            CheckInput();
            CheckSpellInput();
        }
    }

    private void CheckSpellInput()
    {
        if (Input.GetKeyDown(KeyCode.Z) || Input.GetKeyDown(KeyCode.JoystickButton1))
        {
            if (_spellInfo != null)
            {
                bool canCast = false;
                TargetChar potentialTarget = null;

                // Mana is only checked here, not spent. Without enough mana, canCast stays false
                // and the press does nothing.
                if (_stat.CurrentMana >= _spellInfo.ManaCost)
                {
                    canCast = true;
                }

                // Only Enemy spells look for a target, within the spell's SearchRange. For every
                // other type potentialTarget stays null, so the press is ignored.
                switch (_spellInfo.TargetType)
                {
                    case SpellData.SpellTargetType.Self:
                        break;
                    case SpellData.SpellTargetType.Ally:
                        break;                        
                    case SpellData.SpellTargetType.Enemy:
                        {
                            potentialTarget = SearchTarget(true, _spellInfo.SearchRange);
                            break;
                        }
                    case SpellData.SpellTargetType.Point:
                        break;                        
                    case SpellData.SpellTargetType.Other:
                        break;                        
                }

                if (canCast && potentialTarget != null)
                {
                    var charStatusComponent = potentialTarget.character.GetComponent<CharStatus>();

                    // During an attack or spell, the cast is queued as the only pending action and
                    // replaces any earlier order.
                    if (_isControlPending == false)
                    {
                        MagicEngageTarget(charStatusComponent);
                    }
                    else
                    {
                        _actionQueue.Clear();
                        var newAction = new CharAction(CharActionType.Magic, charStatusComponent);
                        _actionQueue.Enqueue(newAction);
                    }
                }
            }
        }
    }

    private void CheckInput()
    {
        // Reset each frame, so a G press stops the hero only on the frame it happens.
        _isStopping = false;

        if (Input.GetKeyDown(KeyCode.H) || Input.GetKeyDown(KeyCode.JoystickButton2))
        {
            // Clearing the queue drops any order still waiting for the current attack or spell to
            // end.
            StartHold();
            _actionQueue.Clear();
        }
        else if (Input.GetKeyDown(KeyCode.G))
        {
            _isStopping = true;
            _isStopLocked = true;
            _actionQueue.Clear();
            _anim.SetBool("IsMove", false);
        }


        // This runs before the movement checks below, so the click that lifts a hold or stop lock
        // also moves the hero in the same frame.
        if (Input.GetMouseButtonDown(MOUSE))
        {
            _isHoldLocked = false;
            _isStopLocked = false;
        }

        if (Input.GetMouseButtonUp(MOUSE))
        {
            _isControlHold = false;
        }

        if (GameController.inputMode == MOUSE)
        {
            if (_isHoldLocked == false && _isStopLocked == false)
            {
                // Holding the button re-targets every frame, so the hero follows a dragged cursor.
                if (Input.GetMouseButtonDown(MOUSE) || Input.GetMouseButton(MOUSE))
                {
                    // Zero means no IMGUI control owns the mouse, so clicks on immediate-mode GUI
                    // don't move the hero.
                    if (GUIUtility.hotControl == 0)
                    {
                        _isControlHold = true;

                        Plane gamePlane = new Plane(Vector3.up, transform.position);
                        Ray ray = _mainCamera.ScreenPointToRay(Input.mousePosition);
                        float enter = 0;

                        if (gamePlane.Raycast(ray, out enter))
                        {
                            Vector3 pos = ray.GetPoint(enter);

                            if (_isControlPending == false)
                            {
                                _destinationPosition = pos;
                                _stateMachine.NextStateId = (int)StateType.Control;
                            }
                            else
                            {
                                _actionQueue.Clear();
                                var newAction = new CharAction(CharActionType.Move, pos);
                                _actionQueue.Enqueue(newAction);
                            }

                            EndHold();
                        }


                    }
                }
            }
        }
        else if (GameController.inputMode == BUTTON)
        {
            float moveX = Input.GetAxisRaw("Horizontal");
            float moveZ = Input.GetAxisRaw("Vertical");

            if (moveX != 0 || moveZ != 0)
            {
                _isControlHold = true;

                if (_isHoldLocked == false && _isStopLocked == false)
                {
                    // Rotates the stick input by the camera's yaw, so pushing up moves away from
                    // the camera. At yaw 90°, cos is 0 and sin is 1: Vertical 1 becomes (1, 0, 0)
                    // and Horizontal 1 becomes (0, 0, -1).
                    float cameraRad = _mainCamera.transform.rotation.eulerAngles.y * Mathf.Deg2Rad;
                    var cameraCos = Mathf.Cos(cameraRad);
                    var cameraSin = Mathf.Sin(cameraRad);

                    Vector3 cameraSpace = new Vector3
                        (moveX * cameraCos + moveZ * cameraSin, 0,
                        (-moveX * cameraSin) + moveZ * cameraCos);
                    // Normalizing keeps diagonal moves from being faster than straight ones.
                    cameraSpace.Normalize();

                    if (_isControlPending == false)
                    {
                        // Moves the agent directly each frame instead of setting a destination, at
                        // MoveSpeed units per second.
                        _nav.Move(cameraSpace * _stat.MoveSpeed * Time.deltaTime);

                        transform.rotation = Quaternion.LookRotation(cameraSpace);

                        _anim.SetBool("IsMove", true);
                        _stateMachine.NextStateId = (int)StateType.Control;

                        EndHold();
                    }
                    else
                    {
                        _actionQueue.Clear();
                        // The queued move carries only the current position. In button mode it
                        // just returns the hero to Control, where the stick drives it again.
                        var newAction = new CharAction(CharActionType.Move, transform.position);
                        _actionQueue.Enqueue(newAction);
                    }
                }
            }
            else
            {
                // Letting go of the stick clears both locks; this is the button-mode counterpart
                // of a mouse press.
                _isControlHold = false;
                _isHoldLocked = false;
                _isStopLocked = false;
                _anim.SetBool("IsMove", false);
            }
        }
    }

    public void SetAsMain()
    {
        _isMain = true;
        // NavMeshAgent treats a lower avoidance priority as more important, so followers (50) give
        // way to the main hero (40).
        _nav.avoidancePriority = 40;
        _nav.Warp(transform.position);
        _chaseRange = _mainChaseRange;

        if (_activeSign)
        {
            _activeSign.gameObject.SetActive(true);
        }
    }

    public bool GetIsMain()
    {
        return _isMain;
    }

    public void SetAsNpc(Transform followTarget, Transform followChar)
    {
        _isMain = false;
        _nav.avoidancePriority = 50;
        _chaseRange = _npcChaseRange;
        _followChar = followChar;
        _followPos = followTarget;

        _isHoldLocked = false;
        _isStopLocked = false;
        _isControlHold = false;

        // Orders queued while this hero was main are dropped, so they can't run while it is a
        // follower.
        _actionQueue.Clear();

        if (_activeSign)
        {
            _activeSign.gameObject.SetActive(false);
        }
    }

    protected override void DoQueuedAction()
    {
        // Dequeue throws on an empty queue; each caller here checks Count first.
        var action = _actionQueue.Dequeue();

        if (action.ActionType == CharActionType.Move)
        {
            _destinationPosition = action.TargetPoint;
            _stateMachine.NextStateId = (int)StateType.Control;
        }
        else if (action.ActionType == CharActionType.Magic)
        {
            if (action.TargetChar != null)
            {
                MagicEngageTarget(action.TargetChar);
            }
            else
            {
                _stateMachine.NextStateId = (int)StateType.Idle;
            }
        }
    }

    private void MagicEngageTarget(CharStatus target)
    {
        // Faces the target at once. In range, the hero goes straight to Magic; out of range, it
        // chases with the magic flag so the chase stops at CastRange. On hold and out of range,
        // the target is stored but the state is left unchanged.
        _curTarget = target;
        transform.LookAt(_curTarget.transform.position);

        if (Vector3.Distance(_curTarget.transform.position, transform.position) <= _spellInfo.CastRange)
        {
            _stateMachine.NextStateId = (int)StateType.Magic;
        }
        else
        {
            if (_isOnHold == false)
            {
                _isChaseForMagic = true;
                _stateMachine.NextStateId = (int)StateType.Chase;
            }
        }
    }

    protected override void UpdateIdle()
    {
        if (_isMain)
        {
            // The main hero runs the base idle logic only when no order is waiting; a queued order
            // runs first.
            if (_actionQueue.Count == 0)
            {
                base.UpdateIdle();
            }
            else
            {
                DoQueuedAction();
            }
        }
        else
        {
            base.UpdateIdle();

            if (_curTarget == null && _isOnHold == false)
            {
                _stateMachine.NextStateId = (int)StateType.Follow;
            }
        }
    }

    protected override void UpdateChase()
    {
        if (_isOnHold)
        {
            _stateMachine.NextStateId = (int)StateType.Idle;
        }
        else
        {
            if (_curTarget == null || _curTarget.IsAlive == false)
            {
                _stateMachine.NextStateId = (int)StateType.Idle;
            }
            else
            {
                // The destination is refreshed every frame to track a moving target.
                _nav.SetDestination(_curTarget.transform.position);

                if (_isChaseForMagic)
                {
                    if (Vector3.Distance(_curTarget.transform.position, transform.position) <= _spellInfo.CastRange)
                    {
                        _stateMachine.NextStateId = (int)StateType.Magic;
                    }
                }
                else
                {
                    if (Vector3.Distance(_curTarget.transform.position, transform.position) <= _attackRange)
                    {
                        _stateMachine.NextStateId = (int)StateType.Attack;
                    }
                }
            }
        }
    }

    protected override void LeaveChase()
    {
        base.LeaveChase();
        // A chase that ends without a cast must not leave the next melee chase at spell range.
        _isChaseForMagic = false;
    }

    protected override void EnterAttack()
    {
        base.EnterAttack();
        // Marks the hero busy, so input is queued until LeaveAttack.
        _isControlPending = true;
    }

    protected override void LeaveAttack()
    {
        base.LeaveAttack();
        _isControlPending = false;
    }

    protected override void EnterMagic()
    {
        base.EnterMagic();
        _isChaseForMagic = false;
        _isControlPending = true;
    }

    protected override void OnMagicAnimDone()
    {
        // If the target died or vanished during the cast, no effect is applied.
        if (_curTarget == null || _curTarget.IsAlive == false)
        {
            if (_actionQueue.Count == 0)
            {

                _stateMachine.NextStateId = (int)StateType.Idle;
            }
            else
            {
                DoQueuedAction();
            }
        }
        else
        {
            if (_spellInfo.VisualEffect != null)
            {
                Instantiate(_spellInfo.VisualEffect, _curTarget.transform.position, Quaternion.identity);
            }

            if (_spellInfo.Behaviour != null)
            {
                _spellInfo.Behaviour.Apply();
            }

            switch (_spellInfo.EffectType)
            {
                case SpellData.SpellEffectType.Damage:
                    _curTarget.ReceiveHit(_spellInfo.Power);
                    BattleController.Instance.ShowDamageText(_curTarget.transform.position + Vector3.up * 0.6f, _spellInfo.Power);
                    break;

                case SpellData.SpellEffectType.Heal:
                    break;
            }

            OnMagicHit();

            // With no order waiting, control passes to DecideTarget.
            if (_actionQueue.Count == 0)
            {
                DecideTarget();
            }
            else
            {
                DoQueuedAction();
            }
        }
    }

    protected override void LeaveMagic()
    {
        base.LeaveMagic();
        _isControlPending = false;
    }

    private void EnterControl()
    {
        _nav.enabled = true;
        _anim.SetBool("IsMove", true);
    }

    private void UpdateControl()
    {
        if (_isOnHold || _isStopping)
        {
            _nav.SetDestination(transform.position);
            _stateMachine.NextStateId = (int)StateType.Idle;
        }
        else
        {
            if (GameController.inputMode == MOUSE)
            {
                // The arrival threshold is 0.05 units; on arrival the hero goes Idle or runs a
                // queued order.
                _destinationDistance = Vector3.Distance(_destinationPosition, transform.position);

                if (_destinationDistance < 0.05f)
                {
                    // Go to queued action
                    if (_actionQueue.Count == 0)
                    {
                        _stateMachine.NextStateId = (int)StateType.Idle;
                    }
                    else
                    {
                        DoQueuedAction();
                    }
                }
                else
                {
                    _nav.SetDestination(_destinationPosition);
                    // Reading back _nav.destination stores the point the agent accepted, which can
                    // differ from the click if that lies off the NavMesh. This way the arrival
                    // check compares against a reachable point.
                    _destinationPosition = _nav.destination;
                }
            }
            else if (GameController.inputMode == BUTTON)
            {
                if (_isControlHold == false)
                {
                    _stateMachine.NextStateId = (int)StateType.Idle;
                }
            }

            // In either mode, once the player stops steering, an enemy found by SearchTarget pulls
            // the hero into combat, even mid-walk.
            if (_isControlHold == false)
            {
                var curTarget = SearchTarget(true);

                if (curTarget != null)
                {
                    EngageTarget(curTarget);
                }
            }
        }
    }

    private void LeaveControl()
    {
        // The agent stays off outside Control until EnterControl or UpdateFollow enables it.
        _nav.enabled = false;
        _anim.SetBool("IsMove", false);
    }

    private void EnterFollow()
    {
    }

    private void UpdateFollow()
    {
        if (_isMain)
        {
            _stateMachine.NextStateId = (int)StateType.Idle;
        }
        else
        {
            if (_isOnHold)
            {
                _stateMachine.NextStateId = (int)StateType.Idle;
                _nav.SetDestination(transform.position);
                _anim.SetBool("IsMove", false);
            }
            else
            {
                var curTarget = SearchTarget(true);

                if (curTarget != null)
                {
                    EngageTarget(curTarget);
                }
                else
                {
                    bool isMoving = false;

                    // Both distances must be exceeded. With both radii at 3, a follower 5 from its
                    // follow point but 2 from the leader stays put.
                    if ((_followPos.position - transform.position).magnitude > radiusPos)
                    {
                        if (Vector3.Distance(_followChar.position, transform.position) > radiusChar)
                        {
                            _nav.enabled = true;
                            _nav.SetDestination(_followPos.position);
                            isMoving = true;
                        }
                    }

                    // When staying, only the animation flag is updated; the agent's last
                    // destination isn't changed here.
                    _anim.SetBool("IsMove", isMoving);
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        var otherChar = collision.collider.GetComponent<HeroController>();

        if (otherChar != null && _nav.enabled)
        {
            Vector3 horDir = transform.position - otherChar.transform.position;

            if (otherChar.GetIsMain())
            {
                // Steps away from the main hero by twice the offset: main at (0,0,0) and this hero
                // at (1,0,0) gives a destination of (3,0,0).
                _destinationPosition = transform.position + horDir * 2;
                _nav.SetDestination(_destinationPosition);
                _destinationPosition = _nav.destination;
            }
        }
    }

    private void LeaveFollow()
    {
    }
}

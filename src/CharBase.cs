using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Also needs a NavMeshAgent on this object and an Animator on it or a child, since Awake uses
/// both.
/// </summary>
[RequireComponent(typeof(AnimationDirection))]
[RequireComponent(typeof(CharStatus))]
[RequireComponent(typeof(CharAttackHandler))]

public class CharBase : MonoBehaviour
{
    #region Variables

    [SerializeField]
    protected float _npcChaseRange = 8.0f;
    [SerializeField]
    protected float _attackRange = 1.25f;
    /// <summary>
    /// Must stay above _attackRange for hits to land. With 2.0 and 1.25, a target can step up to
    /// 0.75 away during a swing and still be hit.
    /// </summary>
    [SerializeField]
    protected float _rechaseRange = 2.0f;
    
    /// <summary>
    /// Default search radius when SearchTarget gets a negative range; copied from _npcChaseRange in
    /// Awake.
    /// </summary>
    protected float _chaseRange;

    /// <summary>
    /// Read once in Awake to pick layers, so a subclass must set it before calling base.Awake().
    /// Left false, the character searches the Hero layer.
    /// </summary>
    protected bool isFriendly;
    protected Talsaren.State.SimpleStateMachine _stateMachine;
    protected CharStatus _stat;
    protected NavMeshAgent _nav;
    protected Animator _anim;

    protected CharStatus _nextTarget;
    protected CharStatus _curTarget;

    protected Queue<CharAction> _actionQueue;

    protected bool _isOnHold;
    protected bool _isHoldLocked;

    protected int layerToSearch;
    protected int layerToIgnore;

    #region Hold Variables
    /// <summary>
    /// Optional child "Sprite/Hold Sign"; null when missing, and the hold methods check for that.
    /// </summary>
    private Transform _holdSign;
    #endregion
    #endregion

    #region Properties
    public CharStatus Stat { get { return _stat; } }
    #endregion

    #region BasicMethods
    public virtual void Awake()
    {
        _chaseRange = _npcChaseRange;
        _stat = GetComponent<CharStatus>();
        _nav = GetComponent<NavMeshAgent>();
        _anim = GetComponentInChildren<Animator>();

        //Adding the state machine component
        _stateMachine = gameObject.AddComponent<Talsaren.State.SimpleStateMachine>();

        //Adding states
        _stateMachine.AddState((int)AiState.Idle, UpdateIdle);
        _stateMachine.AddState((int)AiState.Chase, UpdateChase, EnterChase, LeaveChase);
        _stateMachine.AddState((int)AiState.Attack, UpdateAttack, EnterAttack, LeaveAttack);
        _stateMachine.AddState((int)AiState.Dead, UpdateDead, EnterDead);
        // Starts in Idle, so the first update already searches for a target.
        _stateMachine.NextStateId = (int)AiState.Idle;

        //Determine according to which layer is it(hero or enemy)
        if (isFriendly)
        {
            layerToSearch = LayerMask.NameToLayer("Monster");
            // layerToSearch is a layer index compared with GameObject.layer. layerToIgnore is a
            // mask of every layer except its own side, so sight rays pass through allies.
            layerToIgnore = ~(1 << LayerMask.NameToLayer("Hero"));
        } else
        {
            layerToSearch = LayerMask.NameToLayer("Hero");
            layerToIgnore = ~(1 << LayerMask.NameToLayer("Monster"));
        }

        #region Adding Action Listeners
        var attackHandler = GetComponent<CharAttackHandler>();
        // Damage is dealt when an attack animation finishes, through AttackAnim and
        // CharAttackHandler.
        attackHandler.OnAttackDone += OnAttackAnimDone;
        #endregion

        //Instantiate action queue
        _actionQueue = new Queue<CharAction>();

        //Adding "Hold" mode action components
        _holdSign = transform.Find("Sprite/Hold Sign");
    }

    protected virtual void Update()
    {
        _stateMachine.UpdateState();

        //If character dead then use dead state, 
        if (!_stat.IsAlive)
        {
            // Checked after the state update every frame, so Dead is requested again for as long
            // as health is zero or less.
            _stateMachine.NextStateId = (int)AiState.Dead;
        }
    }

    private void LateUpdate()
    {
        _stateMachine.LateUpdateState();
    }
    #endregion

    #region Orders
    /// <summary>
    /// To be overriden, this is the method that is called every time when a queued command is completed
    /// </summary>
    protected virtual void DoQueuedAction()
    {
    }

    #region Event Calls that are to be overriden
    protected virtual void OnAttackHit()
    {
    }

    protected virtual void OnMagicHit()
    {
    }

    protected virtual void OnAttackDisjoint()
    {
    }
    #endregion
    #endregion

    #region PublicMethods

    /// <summary>
    /// On hold the character never chases: out-of-range targets leave it Idle, and only targets
    /// within attack range are struck.
    /// </summary>
    public void StartHold()
    {
        _isOnHold = true;
        _isHoldLocked = true;

        if (_holdSign) _holdSign.gameObject.SetActive(true);

        _anim.SetBool("IsMove", false);
    }

    protected void EndHold()
    {
        _isOnHold = false;
        _isHoldLocked = false;

        if (_holdSign) _holdSign.gameObject.SetActive(false);
    }


    #endregion

    #region Targeting Methods


    #region Subclass Returnables
    protected class TargetChar
    {
        public float distance;
        public Vector3 direction;
        public GameObject character;
    }
    #endregion

    /// <summary>
    /// This is the basic character searching method. If target contains all the necessary attributes then return it.
    /// Otherwise return null.
    /// </summary>
    protected virtual TargetChar SearchTarget(bool isSearchAdversary = true, float searchRange = -1, Func<GameObject, bool> targetValidator = null, Comparison<TargetChar> sortingMethod = null)
    {
        // A negative range means the default chase range.
        if (searchRange < 0) searchRange = _chaseRange;

        // CalculatePath needs an enabled agent, so the agent is switched on even outside Chase.
        _nav.enabled = true;

        List<GameObject> searchSource;
        //Make a list that contains all the characters on the battlefield.
        if (isSearchAdversary)
            searchSource = Talsaren.Singleton<BattleController>.Instance.GetAdversaries(isFriendly);
        else
            searchSource = Talsaren.Singleton<BattleController>.Instance.GetAllies(isFriendly);

        List<TargetChar> availableTargets = new List<TargetChar>();

        #region Distance and Conditions Check

        for (int i = 0; i < searchSource.Count; ++i)
        {
            //Check all the characters individually according to special conditions can be aimed
            if (targetValidator != null)
            {
                if (!targetValidator(searchSource[i])) continue;
            }

            //Calculate the distance to the target and its direction
            Vector3 direction = searchSource[i].transform.position - transform.position;

            // Length walked along the path: from our position to the first corner, then corner to
            // corner. With fewer than two corners the target can't be reached, so it is out of range.
            NavMeshPath path = new NavMeshPath();
            _nav.CalculatePath(searchSource[i].transform.position, path);
            float pathDistance = path.corners.Length < 2 ? float.PositiveInfinity : 0;
            for (int j = 0; j < path.corners.Length - 1; j++)
            {
                if (j == 0) pathDistance = Vector3.Distance(transform.position, path.corners[j]);
                pathDistance += Vector3.Distance(path.corners[j], path.corners[j + 1]);
            }

            //If distance is not out of view range and the target is still alive then add it to the possible targets
            if (pathDistance <= searchRange)
            {
                // Every candidate must carry a CharStatus.
                if (searchSource[i].GetComponent<CharStatus>().IsAlive)
                {
                    TargetChar singleChar = new TargetChar();

                    singleChar.distance = pathDistance;
                    // direction is the straight vector used for the sight ray; distance is the
                    // path length used for range and sorting.
                    singleChar.direction = direction;
                    singleChar.character = searchSource[i];

                    availableTargets.Add(singleChar);
                }
            }
        }
        #endregion

        //Sort the targets according to the given method, by default the closest first.
        if (sortingMethod == null)
            availableTargets.Sort((TargetChar x, TargetChar y) => { return (x.distance.CompareTo(y.distance)); });
        else
            availableTargets.Sort(sortingMethod);

        // After sorting, closest path first unless sortingMethod is given, the first candidate
        // that passes the sight test is returned; null if none does.
        TargetChar returnable = null;
        #region Visibility Check
        //After sorting the targets, choose the first one available
        for (int i = 0; i < availableTargets.Count; ++i)
        {
            // Ray from half a unit above the feet towards the target, up to searchRange. The first
            // thing hit that is not on its own side decides sight, so walls block.
            Ray visiblityRay = new Ray(transform.position + Vector3.up * 0.5f, availableTargets[i].direction);

            //Cast a ray towards to target
            RaycastHit viewHit;
            if (Physics.Raycast(visiblityRay, out viewHit, searchRange, layerToIgnore))
            {
                Debug.DrawLine(transform.position + Vector3.up * 0.5f, viewHit.point, Color.red);
                //Everything that is not needed are ignored in the raycast and the first object found is checked for same layer
                if (viewHit.transform.gameObject.layer == layerToSearch)
                {
                    // The hit only has to be on the searched layer; it need not be this candidate
                    // itself.
                    returnable = availableTargets[i];
                }
            }

            if (returnable != null)
            {
                break;
            }
        }
        #endregion
        return returnable;
    }

    /// <summary>
    /// Lock and navigate to the target if the character is not in "hold" mode, otherwise just attack as soon as possible.
    /// </summary>
    protected virtual void EngageTarget(TargetChar target)
    {
        // Switches to the new target even when already attacking another one.
        _curTarget = target.character.GetComponent<CharStatus>();

        transform.LookAt(_curTarget.transform.position);

        // Compares path length here; UpdateChase compares straight-line distance.
        if (target.distance <= _attackRange)
        {
            _stateMachine.NextStateId = (int)AiState.Attack;
        } else if (!_isOnHold)
        {
            _stateMachine.NextStateId = (int)AiState.Chase;
        } else
        {
            _stateMachine.NextStateId = (int)AiState.Idle;
        }
    }

    /// <summary>
    /// Search for a target and engage it, otherwise stay idle.
    /// </summary>
    protected virtual void DecideTarget()
    {
        // Each call computes a path and casts a ray for every adversary.
        TargetChar target = SearchTarget();
        if (target == null)
        {
            _stateMachine.NextStateId = (int)AiState.Idle;
        } else
        {
            EngageTarget(target);
        }
    }
    #endregion

    #region States
    #region Idle
    //Idle values
    protected virtual void UpdateIdle()
    {
        DecideTarget();
    }
    #endregion
    #region Chase

    //Chase values
    protected virtual void EnterChase()
    {
        _nav.enabled = true;
        _anim.SetBool("IsMove", true);
    }

    protected virtual void UpdateChase()
    {
        // Hold overrides chasing immediately.
        if (_isOnHold)
        {
            _stateMachine.NextStateId = (int)AiState.Idle;
            return;
        }

        if (_curTarget == null || !_curTarget.IsAlive)
        {
            _stateMachine.NextStateId = (int)AiState.Idle;
            return;
        }
        // Destination is refreshed every frame so the agent follows a moving target.
        _nav.SetDestination(_curTarget.transform.position);

        // Straight-line check; Attack is entered once within _attackRange.
        if (Vector3.Distance(_curTarget.transform.position, transform.position) <= _attackRange)
        {
            _stateMachine.NextStateId = (int)AiState.Attack;
        }
    }

    protected virtual void LeaveChase()
    {
        // With the agent off, the character stays where the chase ended while it attacks.
        _nav.enabled = false;
        _anim.SetBool("IsMove", false);
    }
    #endregion
    #region Attack

    //Attack Values
    protected virtual void EnterAttack()
    {
        _nav.enabled = false;
        // Needs _curTarget set, as EngageTarget does before requesting Attack.
        transform.LookAt(_curTarget.transform.position);
        _anim.SetBool("IsAttacking", true);
    }

    protected virtual void UpdateAttack()
    {
        if (_curTarget == null || !_curTarget.IsAlive)
        {

        } else
        {
            // Keeps facing the target between the ends of the animation.
            transform.LookAt(_curTarget.transform.position);
        }
    }

    protected virtual void LeaveAttack()
    {
        _anim.SetBool("IsAttacking", false);
    }

    //Will be called every time an attack animation plays once is done
    protected virtual void OnAttackAnimDone()
    {
        //if current target is dead or gone too far away...
        if (_curTarget == null || !_curTarget.IsAlive || Vector3.Distance(_curTarget.transform.position, transform.position) >= _rechaseRange)
        {
            //if no queued action, change statement to idle
            if (_actionQueue.Count == 0)
            {
                // Leaving Attack clears IsAttacking, and the next Idle update searches again.
                _stateMachine.NextStateId = (int)AiState.Idle;
            } else
            {
                // A queued command takes precedence over going idle.
                DoQueuedAction();
            }
        } else
        {
            //Take damage
            _curTarget.ReceiveHit(_stat.AttackPower);

            //Show Damage
            Talsaren.Singleton<BattleController>.Instance.ShowDamageText(_curTarget.transform.position + Vector3.up * 0.6f, _stat.AttackPower);

            // Called only after damage has landed, never when the target was lost.
            OnAttackHit();

            //If current target still healthy then continue to attack
            if (_actionQueue.Count == 0)
            {
                // A target still alive keeps the Attack state, so the next animation loop strikes
                // again; a kill triggers a new search at once.
                if (!_curTarget.IsAlive)
                {
                    DecideTarget();
                }
            } else
            {
                DoQueuedAction();
            }
        }
    }
    #endregion

    #region Magic
    protected virtual void EnterMagic()
    {
        _nav.enabled = false;
        transform.LookAt(_curTarget.transform.position);
        _anim.SetBool("IsCasting", true);
    }

    protected virtual void UpdateMagic()
    {
        if (_curTarget == null || !_curTarget.IsAlive)
        {

        } else
        {
            transform.LookAt(_curTarget.transform.position);
        }
    }

    protected virtual void LeaveMagic()
    {
        _anim.SetBool("IsCasting", false);
    }

    protected virtual void OnMagicAnimDone()
    {
    }
    #endregion
    #region Dead
    //Dead values
    protected virtual void EnterDead()
    {
        //Despawn the character from battle controller character lists
        Talsaren.Singleton<BattleController>.Instance.RemoveCharacter(isFriendly, gameObject);

        //Doing the character DESPAWNing!!!
        var tw = Z.Tools.ZTween.ZTweenManager.SpriteRendererAlphaCrossFadeTo(GetComponentInChildren<SpriteRenderer>(), 0.0f, 0.3f);
        // Already removed from the battle lists before the 0.3 s fade; the object is destroyed
        // only when the fade ends.
        tw.SetOnFinish(() =>
        {
            Destroy(gameObject);
        });
    }

    protected virtual void UpdateDead()
    {
    }
    #endregion
    #endregion
}

/*
 * Spell definition stored as a ScriptableObject asset. Each setting is a private serialized field
 * exposed through a read-only property, so values are set in the editor and code can read but not
 * change them. The enums classify what a spell targets and what kind of effect it has, and
 * Behaviour points at the SpellBehaviour whose Apply carries the effect.
 */
using UnityEngine;

public class SpellData : ScriptableObject
{
    public enum SpellTargetType {
        Other, Self, Ally, Enemy, Point
    }

    public enum SpellEffectType {
        Other, Damage, Heal, Buff, Debuff
    }

    /// <summary>
    /// SerializeField lets the editor save and edit this private field.
    /// </summary>
    [SerializeField]
    private int _id;
    public int Id {
        get { return _id; }
    }

    [SerializeField]
    private string _name;
    public string SpellName {
        get { return _name; }
    }

    [SerializeField]
    private SpellTargetType _targetType;
    public SpellTargetType TargetType {
        get { return _targetType; }
    }

    [SerializeField]
    private int _manaCost;
    public int ManaCost {
        get { return _manaCost; }
    }

    [SerializeField]
    private float _castTime;
    public float CastTime {
        get { return _castTime; }
    }

    [SerializeField]
    private float _downTime;
    public float DownTime {
        get { return _downTime; }
    }

  [SerializeField]
  private float _searchRange;
  public float SearchRange {
    get { return _searchRange; }
  }

  [SerializeField]
    private float _castRange;
    public float CastRange {
        get { return _castRange; }
    }

    [SerializeField]
    private SpellEffectType _effectType;
    public SpellEffectType EffectType {
        get { return _effectType; }
    }

    [SerializeField]
    private int _power;
    public int Power {
        get { return _power; }
    }

    [SerializeField]
    private float _duration;
    public float Duration {
        get { return _duration; }
    }

    /// <summary>
    /// A component reference, so the asset points at a SpellBehaviour on a prefab or object.
    /// </summary>
    [SerializeField]
    private SpellBehaviour _behaviour;
    public SpellBehaviour Behaviour {
        get {
            return _behaviour;
        }
    }

    [SerializeField]
    private GameObject _visualEffect;
    public GameObject VisualEffect {
        get { return _visualEffect; }
    }
}

/*
 * Holds a character's base stats and tracks its current health and mana. Awake starts both at
 * their maximums and copies move speed into a NavMeshAgent if the object has one. IsAlive is true
 * only while current health is above zero.
 */
using UnityEngine;

public class CharStatus : MonoBehaviour
{
    [SerializeField]
    private int _health = 20;
    [SerializeField]
    private int _mana = 20;
    [SerializeField]
    private int _attackPower = 4;
    [SerializeField]
    private int _magicPower = 4;
    [SerializeField]
    private float _moveSpeed = 6;

    private int _curHealth;
    private int _curMana;

    public int Health { get { return _health; } }
    public int Mana { get { return _mana; } }
    public int AttackPower { get { return _attackPower; } }
    public int MagicPower { get { return _magicPower; } }
    public float MoveSpeed { get { return _moveSpeed; } }

    public int CurrentHealth { get { return _curHealth; } }
    public int CurrentMana { get { return _curMana; } }

    public bool IsAlive { get { return _curHealth > 0; } }

    private void Awake() {
        if(GetComponent<NavMeshAgent>()!=null) {
            GetComponent<NavMeshAgent>().speed = _moveSpeed;
        }
        _curHealth = _health;
        _curMana = _mana;
    }

    /// <summary>
    /// Subtracts the damage with no lower clamp, so health can drop below zero while IsAlive reads
    /// false.
    /// </summary>
    public void ReceiveHit(int damage) {
        _curHealth -= damage;
    }

    /// <summary>
    /// Adds the healing with no cap, so current health can go above Health.
    /// </summary>
    public void Healed(int heal) {
        _curHealth += heal;
    }

    /// <summary>
    /// Resets current health to the maximum and leaves mana as it is.
    /// </summary>
    public void RestoreHealth() {
        _curHealth = _health;
    }
}

/*
 * Keeps battle-wide state: it collects Enemy- and Hero-tagged objects once in Awake and tracks
 * which hero leads. Number keys, Q, shoulder buttons and the D-pad change the lead through
 * ChangeMainHero, which turns the other heroes into followers of the lead. Other code spawns
 * damage numbers and hit effects here and reads or shrinks the hero and enemy lists through the
 * ally and adversary helpers.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattleController : Talsaren.Singleton<BattleController> {
    public GameObject damageTextPrefab;
    public GameObject wayPoint;
    public List<GameObject> enemies;
    public List<GameObject> heroes;
    private CameraSmoothFollow _cameraFollow;
    private Transform _numberContainer;
    /// <summary>
    /// -1 means no lead hero; Start tries to make hero 0 the lead.
    /// </summary>
    private int _curMain = -1;
    public enum VFXType {
        Hit, Bite, Slash, Die
    }
    public GameObject[] hitVfxs;
    public GameObject[] biteVfxs;
    public GameObject[] slashVfxs;
    public GameObject[] dieVfxs;
    private bool _isDpadPressed;

    private void Awake() {
        _numberContainer = new GameObject("Container").transform;
        _numberContainer.parent = transform;
        enemies = new List<GameObject>(GameObject.FindGameObjectsWithTag("Enemy"));
        heroes = new List<GameObject>(GameObject.FindGameObjectsWithTag("Hero"));
        // Sorting by name fixes the hero order whatever order the tag search returns, so number
        // keys and HUD slots refer to the same hero.
        heroes.Sort((x, y) => x.name.CompareTo(y.name));
        _cameraFollow = Camera.main.GetComponent<CameraSmoothFollow>();
        GuiBattleController.Instance.InitPlayerHud(heroes.Count);
    }

    private void Start() {
        ChangeMainHero(0);
    }

    private void Update() {
        // The else-if chain handles at most one selection input per frame, in the order written.
        if (Input.GetKeyDown(KeyCode.Alpha1)) {
            ChangeMainHero(0);
        } else if (Input.GetKeyDown(KeyCode.Alpha2)) {
            ChangeMainHero(1);
        } else if (Input.GetKeyDown(KeyCode.Alpha3)) {
            ChangeMainHero(2);
        } else if (Input.GetKeyDown(KeyCode.Alpha4)) {
            ChangeMainHero(3);
        } else if (Input.GetKeyDown(KeyCode.Q)) {
            CycleMainHero();
        } else if (Input.GetKeyDown(KeyCode.JoystickButton4)) {
            CycleMainHero(false);
        } else if (Input.GetKeyDown(KeyCode.JoystickButton5)) {
            CycleMainHero();
        } else if (!_isDpadPressed && Input.GetAxis("D-Pad Horizontal") < 0f) {
            _isDpadPressed = true;
            ChangeMainHero(0);
        } else if (!_isDpadPressed && Input.GetAxis("D-Pad Horizontal") > 0f) {
            _isDpadPressed = true;
            ChangeMainHero(2);
        } else if (!_isDpadPressed && Input.GetAxis("D-Pad Vertical") < 0f) {
            _isDpadPressed = true;
            ChangeMainHero(3);
        } else if (!_isDpadPressed && Input.GetAxis("D-Pad Vertical") > 0f) {
            _isDpadPressed = true;
            ChangeMainHero(1);
        } else if (Input.GetKeyDown(KeyCode.T) || Input.GetKeyDown(KeyCode.JoystickButton1)) {
            HoldAllHero();
        }
        
        var cameraRot = Input.GetAxis("Trigger");
        if (cameraRot != 0) {
            // Scaling by deltaTime makes a full trigger turn camRotY by 50 per second whatever the
            // frame rate.
            _cameraFollow.camRotY += cameraRot * 50 * Time.deltaTime;
        }
        
        if (Input.GetAxis("D-Pad Horizontal") == 0) {
            _isDpadPressed = false;
        }
    }

    public void ShowDamageText(Vector3 spawnPosition, int number) {
        var newTextObj = Instantiate(damageTextPrefab);
        newTextObj.transform.position = spawnPosition;
        newTextObj.GetComponent<ScoreText>().Show(number);
        // Damage numbers are grouped under the container made in Awake; ScoreText.Show destroys
        // each after one second.
        newTextObj.transform.SetParent(_numberContainer);
    }

    private void HoldAllHero() {
        foreach (var hero in heroes) {
            hero.GetComponent<HeroController>().StartHold();
        }
    }

    private void CycleMainHero(bool forward = true) {
        if (heroes.Count > 1) {
            // Adding Count before subtracting keeps the left side non-negative, since C# % keeps
            // the dividend's sign: with 4 heroes, back from 0 gives 3 and forward from 3 gives 0.
            var index = forward ? (_curMain + 1) % heroes.Count : (_curMain + heroes.Count - 1) % heroes.Count;
            ChangeMainHero(index);
        }
    }

    private void ChangeMainHero(int index) {
        // Out-of-range indices, dead heroes and the current lead are ignored, so the camera target
        // changes only on a real switch.
        if (heroes.Count > index) {
            if (heroes[index].GetComponent<CharStatus>().IsAlive) {
                if (index != _curMain) {
                    SetMainHero(index);
                    _cameraFollow.target = heroes[index].transform;
                }
            } else {
                Debug.Log("This guy is dead");
            }
        }
    }

    private void SetMainHero(int index) {
        _curMain = index;
        var mainHero = heroes[index];
        mainHero.GetComponent<HeroController>().SetAsMain();

        var followPoints = mainHero.GetComponentInChildren<FollowPoints>();
        // heroIndex walks the whole list while i counts only followers, so follow slots stay
        // consecutive: with four heroes and lead 1, heroes 0, 2 and 3 get slots 0, 1 and 2.
        var heroIndex = 0;
        var i = 0;
        foreach (var hero in heroes) {
            if (heroIndex != _curMain) {
                var heroController = hero.GetComponent<HeroController>();
                heroController.SetAsNpc(followPoints.GetFollowTarget(i), mainHero.transform);
                i++;
            }
            heroIndex++;
        }
        GuiBattleController.Instance.SetMainHero(index);
    }

    public List<GameObject> GetAdversaries(bool isCallerFriendly) {
        // Both helpers return the controller's own lists, so a caller's changes show up here.
        return isCallerFriendly ? GetEnemies() : GetHeroes();
    }

    public List<GameObject> GetAllies(bool isCallerFriendly) {
        return isCallerFriendly ? GetHeroes() : GetEnemies();
    }

    /// <summary>
    /// Removing a hero shifts later indices; the stored lead index follows its hero, and is -1
    /// once the lead itself is removed.
    /// </summary>
    public bool RemoveCharacter(bool isCallerFriendly, GameObject character) {
        return isCallerFriendly ? RemoveHero(character) : RemoveEnemy(character);
    }

    public void GenerateVfx(VFXType vfxType, Vector3 vfxPosition) {
        GameObject[] vfxs;
        switch (vfxType) {
            case VFXType.Die:
                vfxs = dieVfxs;
                break;
            case VFXType.Hit:
                vfxs = hitVfxs;
                break;
            case VFXType.Bite:
                vfxs = biteVfxs;
                break;
            case VFXType.Slash:
                vfxs = slashVfxs;
                break;
            default:
                vfxs = dieVfxs;
                break;
        }
        // An empty array spawns nothing; otherwise any one prefab may be picked, since integer
        // Random.Range excludes the upper bound.
        if (vfxs.Length > 0) {
        var vfxGo = Instantiate(vfxs[Random.Range(0, vfxs.Length)]);
            vfxGo.transform.parent = transform;
            vfxGo.transform.position = vfxPosition;
        }
    }

    private List<GameObject> GetHeroes() {
        return heroes;
    }

    private List<GameObject> GetEnemies() {
        return enemies;
    }
    
    private bool RemoveHero(GameObject hero) {
        var index = heroes.IndexOf(hero);
        // Example: with lead 2, removing hero 0 moves the lead to 1; a hero not in the list
        // changes nothing.
        if (index == _curMain) _curMain = -1;
        else if (index >= 0 && index < _curMain) _curMain--;
        return heroes.Remove(hero);
    }

    private bool RemoveEnemy(GameObject enemy) {
        return enemies.Remove(enemy);
    }
}

// The battle scene, as the editor's scene file holds it: camera, game and battle controllers,
// the battle GUI, three heroes, three monsters, a rock, and the prefabs and spell assets they use.
using UnityEngine;

public partial class Host
{
    static void BuildBattle()
    {
        LayerMask.DefineLayer(8, "Hero");
        LayerMask.DefineLayer(9, "Monster");

        var camera = Camera("Main Camera", 0, 10, -10, 0);
        camera.tag = "MainCamera";
        var follow = Add<CameraSmoothFollow>(camera);
        follow.camOffset = 0;

        Add<GameController>(Make("GameController"));

        var gui = Make("Battle GUI");
        var guiController = Add<GuiBattleController>(gui);
        guiController.missionStartCanvas = Make("Mission Start", gui.transform, active: false);
        guiController.charHudArray = new GameObject[4];
        for (var i = 0; i < 4; i++)
        {
            guiController.charHudArray[i] = Make("HUD " + (i + 1), gui.transform);
            Make("HUD BG Leader", guiController.charHudArray[i].transform, active: false);
        }

        var fireball = ScriptableObject.CreateInstance<SpellData>();
        var fireballEffect = Make("Fireball Effect");
        var flame = Make("Flame", fireballEffect.transform);
        Add<SpriteRenderer>(flame).sprite = new Sprite("fireball", 64, 64);
        Add<SpellVfx>(flame);
        Add<Animator>(flame).runtimeAnimatorController = Controller(State("Burn", 0.5f, null, "Delete"));
        var fireballBehaviour = Make("Fireball Behaviour");
        Add<FireBallBehaviour>(fireballBehaviour);
        Spell(fireball, 1, "Fireball", 5, 12, 6, SpellData.SpellEffectType.Damage, 8, Prefab(fireballEffect), Prefab(fireballBehaviour).GetComponent<SpellBehaviour>());
        var heal = ScriptableObject.CreateInstance<SpellData>();
        Spell(heal, 2, "Heal", 4, 12, 6, SpellData.SpellEffectType.Heal, 0, null, null);

        var arc = Hero<ArcDraconus>("ArcDraconus", 0, 0, fireball, 30, 20, 4, 6, 6);
        Hero<HeroController>("Lancer", -2, -1, null, 40, 10, 5, 2, 5);
        Hero<Medica>("Medica", 2, -1, heal, 25, 30, 2, 5, 5);
        follow.target = arc.transform;

        Monster("Goblin", 0, 16, 24, 2, 3);
        Monster("Slime", 5, 18, 10, 1, 2);
        Monster("Wolf", -6, 18, 16, 3, 4);
        var rock = Make("Rock", null, -5, 0, 15);
        Set(Add<SphereCollider>(rock), "center", new Vector3(0, 0.5f, 0)).radius = 1.5f;

        var battle = Add<BattleController>(Make("Battle"));
        var damageText = Make("Damage Text");
        Add<ScoreText>(damageText).textMesh = Add<TextMesh>(damageText);
        battle.damageTextPrefab = Prefab(damageText);
        var dieEffect = Make("Die Effect");
        Add<SpriteRenderer>(dieEffect).sprite = new Sprite("die", 64, 64);
        Add<SelfDestruct>(dieEffect);
        battle.dieVfxs = new[] { Prefab(dieEffect) };
        battle.hitVfxs = battle.biteVfxs = battle.slashVfxs = new GameObject[0];
    }

    static void Spell(SpellData spell, int id, string name, int manaCost, float searchRange, float castRange, SpellData.SpellEffectType effect, int power, GameObject visualEffect, SpellBehaviour behaviour)
    {
        Set(spell, "_id", id);
        Set(spell, "_name", name);
        Set(spell, "_targetType", SpellData.SpellTargetType.Enemy);
        Set(spell, "_manaCost", manaCost);
        Set(spell, "_castTime", 0.8f);
        Set(spell, "_searchRange", searchRange);
        Set(spell, "_castRange", castRange);
        Set(spell, "_effectType", effect);
        Set(spell, "_power", power);
        Set(spell, "_visualEffect", visualEffect);
        Set(spell, "_behaviour", behaviour);
    }

    static GameObject Character<T>(string name, float x, float z, int health, int mana, int attack, int magic, float speed, bool hero) where T : CharBase
    {
        var go = Make(name, null, x, 0, z);
        go.tag = hero ? "Hero" : "Enemy";
        go.layer = hero ? 8 : 9;
        Add<T>(go);
        Add<NavMeshAgent>(go);
        Set(Add<SphereCollider>(go), "center", new Vector3(0, 0.5f, 0));
        var stat = Add<CharStatus>(go);
        Set(stat, "_health", health);
        Set(stat, "_mana", mana);
        Set(stat, "_attackPower", attack);
        Set(stat, "_magicPower", magic);
        Set(stat, "_moveSpeed", speed);
        var sprite = Make("Sprite", go.transform);
        Add<SpriteRenderer>(sprite).sprite = new Sprite(name, 64, 64);
        Add<Animator>(sprite).runtimeAnimatorController = Controller(
            State("Idle", 1),
            State("Walk", 0.6f, "IsMove"),
            State("Attack", 0.5f, "IsAttacking", null, ScriptableObject.CreateInstance<AttackAnim>()),
            State("Cast", 0.8f, "IsCasting", null, ScriptableObject.CreateInstance<MagicAnim>()));
        Add<Billboard>(sprite);
        return go;
    }

    static GameObject Hero<T>(string name, float x, float z, SpellData spell, int health, int mana, int attack, int magic, float speed) where T : HeroController
    {
        var go = Character<T>(name, x, z, health, mana, attack, magic, speed, true);
        Set(go.GetComponent<HeroController>(), "_spellInfo", spell);
        Make("Hold Sign", go.transform.Find("Sprite"), active: false);
        Make("Active Party", go.transform, active: false);
        var points = Make("Follow Points", go.transform);
        Add<FollowPoints>(points);
        Make("Point 1", points.transform, -1.5f, 0, -2.5f);
        Make("Point 2", points.transform, 1.5f, 0, -2.5f);
        Make("Point 3", points.transform, 0, 0, -4);
        var label = Make("Name", go.transform);
        Add<SpriteRenderer>(label).sprite = new Sprite(name + " name", 64, 16);
        Add<SpriteConstantPos>(label).x = 0.6f;
        return go;
    }

    static void Monster(string name, float x, float z, int health, int attack, float speed)
    {
        Character<EnemyAI>(name, x, z, health, 0, attack, 0, speed, false);
    }
}

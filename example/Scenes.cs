/*
 * Builds either scene entirely in code, inside the callback that Engine.LoadScene receives. Layer
 * numbers and shared fur materials come first, then one EventSystem object, then the menu or the
 * game. Small helpers create named objects, components, colliders, buttons and event-trigger
 * entries. BuildPlayer and BuildBot assemble an animal as a body with each ability on its own
 * child, configured by lambdas before they return. The game creates the HUD before the player,
 * because the player's abilities take their buttons and bars from the Hud dictionary, and creates
 * the shops after it, because the skins shop needs the player's skin ability.
 */
using System;
using System.Collections.Generic;
using LANRIDOR;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStub;

namespace Example
{
    /// <summary>
    /// Builds the menu (0) and the game (1) in code, wired as their scene files and the inspector would
    /// wire them. Game layout (y up; the player "Wolf" starts at the origin facing north, +z): the Deer
    /// right in front (0, 1.5); Meat just behind (0, -0.9) and Berries further south (0, -3); a
    /// FemaleWolf just west (-1.3, 0); the pond north (x -4..4, z 6..14); Home east (x 6.5..9.5,
    /// z -1.5..1.5) with one more Meat beyond it (10.5, 0); the climbable wall west (x -10..-9, 10 high);
    /// bot way points on a 25-unit grid, two ally points north of home.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// The water layer index; the player's surf mask combines it with the ground layer.
        /// </summary>
        public const int WaterLayer = 4;
        /// <summary>
        /// Assigned inside Load's callback on every load. They hold 0 until the first load, so
        /// Body, Walker and every mask built from them must run only after that assignment.
        /// </summary>
        public static int GroundLayer, ShopLayer, AnimalLayer;

        /// <summary>
        /// The animal kinds BuildBot can build; ToString of the kind becomes the object's name.
        /// </summary>
        enum Kind { Deer, Boar, Bison, BossBear, Eagle, FemaleWolf, WolfCub }

        /// <summary>
        /// Three furs in the same order as the skins shop's Grey, Black and White entries, shared
        /// by the player and ally bots so that a skin index means the same fur everywhere.
        /// </summary>
        static Material[] furs;

        /// <summary>
        /// Builds scene 0 (the menu) or any other index as the game, inside the engine's load
        /// callback.
        /// </summary>
        public static void Load(int index)
        {
            Engine.LoadScene(index, () =>
            {
                // A project's layer settings: the first new names get 8, 9, 10.
                GroundLayer = LayerMask.NameToLayer("Ground");
                ShopLayer = LayerMask.NameToLayer("Shop");
                AnimalLayer = LayerMask.NameToLayer("Animal");
                // Created anew on each load, so each scene's skin abilities get fresh materials.
                furs = new[] { Mat("Grey"), Mat("Black"), Mat("White") };
                // Created before either scene, so Commands.Touch always finds an EventSystem and
                // queues touches instead of running them at once.
                Obj("EventSystem").AddComponent<Commands.EventSystem>();
                if (index == 0) BuildMenu();
                else BuildGame();
            });
        }

        // ---------------------------------------------------------------- helpers

        static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

        static Material Mat(string name) => new Material { name = name };

        /// <summary>
        /// Sets the position relative to the parent, or in world space when there is none.
        /// Deactivating only when asked lets children built under an inactive object stay active
        /// themselves while being inactive in the hierarchy.
        /// </summary>
        static GameObject Obj(string name, Transform parent = null, Vector3 pos = default, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.transform.localPosition = pos;
            if (!active) go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Runs the setter right after AddComponent, so every setting is in place before the
        /// builder goes on to the next object.
        /// </summary>
        static T Add<T>(GameObject go, Action<T> set = null) where T : Component
        {
            var c = go.AddComponent<T>();
            set?.Invoke(c);
            return c;
        }

        /// <summary>
        /// Sets size, centre and trigger flag together, so no collider is left at default values.
        /// </summary>
        static BoxCollider Box(GameObject go, Vector3 size, bool trigger = false, Vector3 center = default) =>
            Add<BoxCollider>(go, b => { b.size = size; b.center = center; b.isTrigger = trigger; });

        /// <summary>A box of the given size (scaled unit cube with a collider and a renderer).</summary>
        static GameObject Block(string name, Vector3 pos, Vector3 size, int layer, string tag = null, bool trigger = false)
        {
            // The root's scale gives the block its size, so a unit box collider and the renderer
            // cover exactly the given size: Ground is 400 by 1 by 400 with its top at y 0.
            var go = Obj(name, null, pos);
            go.transform.localScale = size;
            go.layer = layer;
            if (tag != null) go.tag = tag;
            Box(go, Vector3.one, trigger);
            go.AddComponent<Renderer>();
            return go;
        }

        /// <summary>
        /// Food blocks are tagged "food" and sit on layer 0. Berries are built as infinite food;
        /// the Meat pieces are not.
        /// </summary>
        static GameObject Food(string name, Vector3 pos, float size, bool infinite = false)
        {
            var go = Block(name, pos, Vector3.one * size, 0, "food");
            Add<Food>(go, f => f.infinite = infinite);
            return go;
        }

        /// <summary>
        /// Optionally adds a click listener; an inactive button is still created and registered
        /// under its name.
        /// </summary>
        static Button Btn(string name, Transform parent, UnityAction onClick = null, bool active = true)
        {
            var b = Obj(name, parent, default, active).AddComponent<Button>();
            if (onClick != null) b.onClick.AddListener(onClick);
            return b;
        }

        /// <summary>
        /// Reuses an existing EventTrigger, so a down entry and an up entry share one component,
        /// the one Commands press and release look up.
        /// </summary>
        static void On(GameObject go, EventTriggerType type, UnityAction<BaseEventData> call)
        {
            var trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
            var entry = new EventTrigger.Entry { eventID = type };
            entry.callback.AddListener(call);
            trigger.triggers.Add(entry);
        }

        static Text Label(string name, Transform parent, string text = "") => Add<Text>(Obj(name, parent), t => t.text = text);

        /// <summary>
        /// The bar's image is an Image added to the same object.
        /// </summary>
        static StatBar Bar(string name, Transform parent, bool active = true)
        {
            var go = Obj(name, parent, default, active);
            return Add<StatBar>(go, s => s.image = go.AddComponent<Image>());
        }

        /// <summary>
        /// A Text label whose CounterUpdater shows the given counter; Show prints these texts in
        /// the menu.
        /// </summary>
        static void Counter(string name, Transform parent, CounterType type) =>
            Label(name, parent).gameObject.AddComponent<CounterUpdater>().counterType = type;

        /// <summary>
        /// An age asset with its scale, stats multiplier and sea level. It blocks one ability type,
        /// given by name, and may override the skin.
        /// </summary>
        static Age NewAge(string name, float scale, float stats, float sea, string blocked, Material skin = null)
        {
            var age = ScriptableObject.CreateInstance<Age>();
            age.name = name;
            age.scale = scale;
            age.statsMultiplier = stats;
            age.seaLevelY = sea;
            age.abilitiesTypesToDeactivate = new List<string> { blocked };
            age.uniqueOverrideSkin = skin;
            return age;
        }

        // ---------------------------------------------------------------- animals

        /// <summary>Root body (Rigidbody + box, layer Animal), "Model" (Animator + Renderer) and "Trigger" in front.</summary>
        static GameObject Body(string name, Transform parent, Vector3 pos, Vector3 box, Vector3 model, out PlayerTriggerCollider trigger)
        {
            var go = Obj(name, parent, pos);
            go.layer = AnimalLayer;
            go.AddComponent<Rigidbody>();
            Box(go, box);
            go.AddComponent<AudioSource>();
            var m = Obj("Model", go.transform);
            m.transform.localScale = model;
            m.AddComponent<Animator>();
            m.AddComponent<Renderer>();
            var t = Obj("Trigger", go.transform);
            // The trigger box is twice the body and centred 1.25 body depths ahead. For the
            // player's 0.8 cube, it is 1.6 deep and spans z 0.2 to 1.8, so the Deer placed at z
            // 1.5 overlaps it from the start.
            Box(t, box * 2f, true, V(0, 0, box.z * 1.25f));
            trigger = t.AddComponent<PlayerTriggerCollider>();
            return go;
        }

        /// <summary>An ability on its own child; passive ones refresh every frame unless set otherwise.</summary>
        static T Ab<T>(GameObject animal, string name, Action<T> set = null) where T : Ability
        {
            // Each ability lives on its own child named name, and Commands.Show finds abilities by
            // that name.
            var a = Obj(name, animal.transform).AddComponent<T>();
            // Passive abilities default to refreshing every frame. The setter runs afterwards, so
            // a caller's Timed call or RefreshType.None overrides the default.
            if (a is PassiveAbility p) p.type = PassiveAbility.RefreshType.Update;
            set?.Invoke(a);
            return a;
        }

        /// <summary>
        /// A ground-following walker whose mask holds only the ground layer.
        /// </summary>
        static void Walker(MoveAbility m, float speed, float turn)
        {
            m.moveSpeed = speed;
            m.rotateSpeed = turn;
            m.rotateToGround = true;
            m.layerMask = 1 << GroundLayer;
        }

        /// <summary>
        /// Switches a passive ability to refreshing on a fixed delay of the given seconds.
        /// </summary>
        static void Timed(PassiveAbility p, float seconds)
        {
            p.type = PassiveAbility.RefreshType.TimedDelay;
            p.refreshTime = seconds;
        }

        /// <summary>The on-screen controls the player's abilities use (hidden in the menu).</summary>
        class Hud
        {
            /// <summary>
            /// Every HUD object by name. The indexer, B and S throw KeyNotFoundException for a name
            /// that was never added, as Dictionary does.
            /// </summary>
            public readonly Dictionary<string, GameObject> all = new Dictionary<string, GameObject>();
            public GameObject this[string name] => all[name];
            public Button B(string name) => all[name].GetComponent<Button>();
            public StatBar S(string name) => all[name].GetComponent<StatBar>();
        }

        /// <summary>
        /// Creates each control once under the given parent and records it by name, so BuildPlayer
        /// can wire abilities by name.
        /// </summary>
        static Hud BuildHud(Transform parent)
        {
            var hud = new Hud();
            // Each control is registered under its own name; p defaults to the HUD parent.
            GameObject Ui(string name, Transform p = null, bool active = true) => hud.all[name] = Obj(name, p ?? parent, default, active);
            foreach (var n in new[] { "AttackButton", "EatButton", "GrabButton", "DrinkButton", "SleepButton", "JumpButton", "HowlButton",
                                      "GroupButton", "MakeChildButton", "SprintButton", "FlyButton", "LandButton", "GrowButton" })
            {
                Ui(n).AddComponent<Button>();
            }
            // Only the grab button gets an Image, which GrabAbility receives as the image whose
            // sprite it changes.
            hud["GrabButton"].AddComponent<Image>();
            // The howl button's cooldown image sits in a child of that button.
            var cd = Ui("Cooldown", hud["HowlButton"].transform);
            Add<btnCd>(cd, c => c.image = cd.AddComponent<Image>());
            // UpButton sits inside FlyControls, the object FlyAbility receives as its controls.
            Ui("UpButton", Ui("FlyControls").transform).AddComponent<Button>();
            // FallButton starts hidden; it is WallMoveAbility's fall button.
            Ui("FallButton", null, false).AddComponent<Button>();
            foreach (var n in new[] { "HealthBar", "SatietyBar", "WaterBar", "SleepinessBar", "EnduranceBar", "EnemyHealthBar" })
            {
                hud.all[n] = Bar(n, parent).gameObject;
            }
            // ChildTimerBar starts inactive, and Show prints "child timer" only while it is shown.
            hud.all["ChildTimerBar"] = Bar("ChildTimerBar", parent, false).gameObject;
            hud.all["InfoText"] = Label("InfoText", parent).gameObject;
            return hud;
        }

        /// <summary>The player "Wolf": every ability on its own child, wired to the HUD.</summary>
        static Player BuildPlayer(Hud hud, Vector3 pos, GameObject ghost, GameObject effectCamera)
        {
            // The trigger returned by Body is shared by every ability below that acts on what is
            // in front of the wolf.
            var wolf = Body("Wolf", null, pos, V(0.8f, 0.8f, 0.8f), V(0.7f, 0.7f, 1.3f), out var trigger);
            var player = Add<Player>(wolf, p => { p.side = Animal.Side.Ally; p.useCloudData = true; });
            // The model is Body's first child, so the mouth and haste particles move with it.
            var model = wolf.transform.GetChild(0);
            var mouth = Obj("Mouth", model, V(0, -0.15f, 0.55f)).transform;
            var haste = Obj("HasteParticles", model, default, false);
            int ground = 1 << GroundLayer;

            // Walks at speed 4 and turns at 90 on the ground layer.
            Ab<MoveAbility>(wolf, "Move", m => Walker(m, 4, 90));
            var fly = Ab<FlyAbility>(wolf, "Fly", f =>
            {
                f.trigger = trigger; f.moveSpeed = 2; f.rotateSpeed = 90; f.baseFlySpeed = 3; f.flySpeed = 3;
                f.flyButton = hud["FlyButton"]; f.landButton = hud["LandButton"]; f.controls = hud["FlyControls"];
            });
            var wall = Ab<WallMoveAbility>(wolf, "WallMove", w =>
            {
                w.moveSpeed = 3; w.rotateSpeed = 90; w.layerMask = ground; w.raycastMask = ground; w.buttonFall = hud["FallButton"];
            });
            // Surfing checks both the ground and water layers; the gap and amplitude describe how
            // the wolf floats.
            Ab<WaterSurfAbility>(wolf, "WaterSurf", w => { w.layerMask = ground | (1 << WaterLayer); w.amplitude = 0.1f; w.yGap = 0.41f; });
            var attack = Ab<AttackAbility>(wolf, "Attack", a => { a.trigger = trigger; a.enemyHealthBar = hud.S("EnemyHealthBar"); });
            var eat = Ab<EatAbility>(wolf, "Eat", e => { e.trigger = trigger; e.biteSize = 0.25f; });
            var grab = Ab<GrabAbility>(wolf, "Grab", g =>
            {
                g.triggerCollider = trigger; g.mouth = mouth; g.buttonImage = hud["GrabButton"].GetComponent<Image>();
                g.grabSprite = new Sprite { name = "grab" }; g.releaseSprite = new Sprite { name = "release" }; g.feedSprite = new Sprite { name = "feed" };
            });
            var drink = Ab<DrinkAbility>(wolf, "Drink", d => d.trigger = trigger);
            var sleep = Ab<SleepAbility>(wolf, "Sleep", s => { s.triggerCollider = trigger; s.sleepSprite = new Sprite { name = "sleep" }; });
            var sprint = Ab<SprintAbility>(wolf, "Sprint", s => { s.button = hud.B("SprintButton"); s.hasteParticles = new[] { haste }; });
            // Four per-level jump multipliers; Regeneration below also has four per-level speeds,
            // while each abilities shop row has three prices.
            var jump = Ab<JumpAbility>(wolf, "Jump", j => j.perLevelMultiplier = new[] { 1f, 1.15f, 1.3f, 1.5f });
            var howl = Ab<HowlAbility>(wolf, "Howl", h => { h.mouth = mouth; h.disableButtonOnDeactivate = false; h.changeInteractableValue = false; });
            Ab<Health>(wolf, "Health", s => s.statBar = hud.S("HealthBar"));
            // Negative regeneration drains these stats: satiety by 0.5, water by 0.7 and
            // sleepiness by 0.3. Show prints the satiety value as hunger.
            Ab<Satiety>(wolf, "Satiety", s => { s.statBar = hud.S("SatietyBar"); s.regeneration = -0.5f; });
            Ab<WaterStat>(wolf, "Water", s => { s.statBar = hud.S("WaterBar"); s.regeneration = -0.7f; });
            Ab<Sleepinness>(wolf, "Sleepiness", s => { s.statBar = hud.S("SleepinessBar"); s.regeneration = -0.3f; });
            Ab<Endurance>(wolf, "Endurance", s => s.statBar = hud.S("EnduranceBar"));
            Ab<RegenerationAbility>(wolf, "Regeneration", r => r.perLevelRegenerationSpeed = new[] { 0.5f, 0.75f, 1f, 1.5f });
            Ab<KeepStatsMaxedAbility>(wolf, "KeepStatsMaxed");
            // Four ages in growth order, starting at index 0. Cub, Young and Adult block
            // WallMoveAbility, and Alpha blocks MoveAbility and carries its own golden skin.
            var age = Ab<AgeAbility>(wolf, "Age", a =>
            {
                a.selected = 0;
                a.myGhostAlly = ghost;
                a.ages = new List<Age>
                {
                    NewAge("Cub", 0.6f, 0.8f, 0.6f, "WallMoveAbility"),
                    NewAge("Young", 0.8f, 0.9f, 0.7f, "WallMoveAbility"),
                    NewAge("Adult", 1f, 1f, 0.8f, "WallMoveAbility"),
                    NewAge("Alpha", 1.2f, 1.2f, 1f, "MoveAbility", Mat("Golden")),
                };
            });
            // The player's skin starts at fur 0, Grey.
            Ab<CustomizeMaterialAbility>(wolf, "Skin", s => { s.selected = 0; s.materials = furs; });
            var group = Ab<GetAllysAbility>(wolf, "Group", g => g.triggerCollider = trigger);
            var child = Ab<MakeChildAbility>(wolf, "MakeChild", m =>
            {
                m.triggerCollider = trigger; m.effectCamera = effectCamera; m.childsTimerBar = hud.S("ChildTimerBar");
            });
            Ab<PredatorAbility>(wolf, "Predator", p => p.triggerCollider = trigger);
            var rotateCam = Ab<RotateCamAbility>(wolf, "RotateCam");
            // FlySpeed and FlyManeuver never refresh on their own; FlyAbility receives them as its
            // passive speed and maneuver sources.
            var flySpeed = Ab<FlySpeedAbility>(wolf, "FlySpeed", p => p.type = PassiveAbility.RefreshType.None);
            var flyTurn = Ab<FlyManeuverAbility>(wolf, "FlyManeuver", p => p.type = PassiveAbility.RefreshType.None);
            fly.passiveFlySpeedAbility = flySpeed;
            fly.passiveManeuverAbility = flyTurn;
            // Flying switches off wall climbing and jumping.
            fly.abilitiesToDeactivate = new List<Ability> { wall, jump };

            // Buttons: each active ability's button calls Act.
            void Wire(ActiveAbility a, string button)
            {
                a.button = hud.B(button);
                a.button.onClick.AddListener(a.Act);
            }
            Wire(attack, "AttackButton");
            Wire(eat, "EatButton");
            Wire(grab, "GrabButton");
            Wire(drink, "DrinkButton");
            Wire(sleep, "SleepButton");
            Wire(jump, "JumpButton");
            Wire(howl, "HowlButton");
            Wire(group, "GroupButton");
            Wire(child, "MakeChildButton");
            // These buttons call specific methods rather than Act, so flying, landing, falling off
            // a wall and growing each have their own button.
            hud.B("FlyButton").onClick.AddListener(fly.Activate);
            hud.B("LandButton").onClick.AddListener(fly.Deactivate);
            hud.B("FallButton").onClick.AddListener(wall.FallOff);
            hud.B("GrowButton").onClick.AddListener(age.Grow);
            // Up and Sprint are held controls: pointer down starts them and pointer up stops them,
            // reached through Commands press and release.
            On(hud["UpButton"], EventTriggerType.PointerDown, e => fly.Up(true));
            On(hud["UpButton"], EventTriggerType.PointerUp, e => fly.Up(false));
            On(hud["SprintButton"], EventTriggerType.PointerDown, e => sprint.Enable());
            On(hud["SprintButton"], EventTriggerType.PointerUp, e => sprint.Disable());

            // Camera rig: follows the player from a replacer child; RigX turns, RigY pitches.
            var rig = Obj("CameraRig", wolf.transform);
            rig.AddComponent<CameraRig>();
            var rigX = Obj("RigX", rig.transform).transform;
            var rigY = Obj("RigY", rigX).transform;
            // The camera sits 1.5 up and 4 behind, in RigY's space.
            Obj("Camera", rigY, V(0, 1.5f, -4)).AddComponent<Camera>();
            // The scaler receives the age ability and scales RigX, whose scale Show prints as
            // "camera x".
            Add<CameraRigAgeScaler>(rig, s => { s.ageAbility = age; s.objectToScale = rigX; });
            rotateCam.camRigX = rigX;
            rotateCam.camRigY = rigY;
            return player;
        }

        /// <summary>One function for every bot prefab (and the scene's deer and female).</summary>
        static Bot BuildBot(Kind k, Transform parent, Vector3 pos)
        {
            // The flags overlap: allies are also peaceful, and Bison is both peaceful and a
            // fighter, so it gets both abilities.
            bool ally = k == Kind.FemaleWolf || k == Kind.WolfCub;
            bool peaceful = k == Kind.Deer || k == Kind.Bison || k == Kind.Eagle || ally;
            bool fighter = k == Kind.Boar || k == Kind.Bison || k == Kind.BossBear;
            // The final branch covers FemaleWolf, giving it the same 0.8 cube as the player.
            Vector3 box = k == Kind.Deer ? V(0.8f, 1f, 1.4f) : k == Kind.Boar ? V(0.8f, 0.8f, 1.2f) : k == Kind.Bison ? V(1.2f, 1.4f, 2f)
                : k == Kind.BossBear ? V(1.4f, 1.6f, 2f) : k == Kind.Eagle ? V(0.6f, 0.4f, 0.6f) : k == Kind.WolfCub ? V(0.5f, 0.5f, 0.7f) : V(0.8f, 0.8f, 0.8f);
            // The model is the box stretched by 15% in depth.
            var go = Body(k.ToString(), parent, pos, box, Vector3.Scale(box, V(1, 1, 1.15f)), out var trigger);
            // Only the cub is tagged "ally".
            if (k == Kind.WolfCub) go.tag = "ally";
            var bot = Add<Bot>(go, b => { b.side = ally ? Animal.Side.Ally : Animal.Side.Enemie; b.mustLookOnTarget = k == Kind.BossBear; });
            // The final 3.5 applies to FemaleWolf and WolfCub; the Eagle gets no MoveAbility, so
            // it does not use this speed.
            float speed = k == Kind.Deer ? 2.5f : k == Kind.Boar ? 3 : k == Kind.Bison ? 2 : k == Kind.BossBear ? 2.5f : 3.5f;
            if (k == Kind.Eagle)
            {
                // The Eagle flies from the start. An empty deactivation list means flying switches
                // nothing off.
                Ab<FlyAbility>(go, "Fly", f => { f.activeAtStart = true; f.moveSpeed = 3; f.rotateSpeed = 60; f.abilitiesToDeactivate = new List<Ability>(); });
            }
            else
            {
                Ab<MoveAbility>(go, "Move", m => Walker(m, speed, 120));
            }
            if (k == Kind.FemaleWolf)
            {
                // The female can also fly, and changes move type through ChangeMoveTypeAbility.
                Ab<FlyAbility>(go, "Fly", f => { f.moveSpeed = 3.5f; f.rotateSpeed = 90; f.abilitiesToDeactivate = new List<Ability>(); });
                Ab<ChangeMoveTypeAbility>(go, "ChangeMoveType");
            }
            // A bot with nowhere to go targets itself (the game's own idiom for "stay").
            Ab<PathFindAbility>(go, "PathFind", p => { p.target = go.transform; p.stopDistance = k == Kind.WolfCub ? 0.3f : 1.5f; });
            if (ally)
            {
                // Allies refresh every 0.5 seconds and defend within 6 units, checking the animal
                // layer.
                Ab<AllyAbility>(go, "Ally", a => { Timed(a, 0.5f); a.triggerCollider = trigger; a.allyDefenseRadius = 6; a.allyDefenseMask = 1 << AnimalLayer; });
            }
            if (peaceful)
            {
                // The chance to stand is 0.5 for Bison, 0.8 for Eagle and 0 for the others, rolled
                // on a 4-second refresh.
                Ab<PeacefulAbility>(go, "Peaceful", p => { Timed(p, 4); p.standPossibility = k == Kind.Bison ? 0.5f : k == Kind.Eagle ? 0.8f : 0f; });
            }
            if (fighter)
            {
                float radius = k == Kind.Boar ? 10 : 12;
                // The aggression radius is 10 for Boar and 12 otherwise. letItGoRadius is twice
                // that (20 or 24), except 40 for BossBear.
                Ab<AgressiveAbility>(go, "Agressive", a => { Timed(a, 1); a.triggerCollider = trigger; a.agressiveRadius = radius; a.letItGoRadius = k == Kind.BossBear ? 40 : radius * 2; });
            }
            if (k == Kind.Bison) Ab<NeutralAbility>(go, "Neutral");
            if (k == Kind.BossBear) Ab<BossAbility>(go, "Boss");
            if (fighter || ally)
            {
                // Damage for fighters and allies; the final 3 goes to WolfCub.
                float damage = k == Kind.Boar ? 8 : k == Kind.Bison ? 12 : k == Kind.BossBear ? 20 : k == Kind.FemaleWolf ? 15 : 3;
                Ab<AttackAbility>(go, "Attack", a => { a.trigger = trigger; a.damage = damage; });
            }
            if (k == Kind.WolfCub)
            {
                Ab<ChildAbility>(go, "Child", c => Timed(c, 2));
                Ab<EatAbility>(go, "Eat");
            }
            // Hit points by kind; the final 80 goes to FemaleWolf.
            float hp = k == Kind.Deer ? 40 : k == Kind.Boar ? 60 : k == Kind.Bison ? 90 : k == Kind.BossBear ? 200 : k == Kind.Eagle ? 20 : k == Kind.WolfCub ? 30 : 80;
            // Health never refreshes on its own, and its base and maximum both start at hp.
            Ab<Health>(go, "Health", h => { h.type = PassiveAbility.RefreshType.None; h.baseStats = h.maxValue = hp; });
            if (ally)
            {
                // The copy runs first so that the skin applies the player's choice at its start.
                Ab<CopyPlayersCustomize>(go, "CopySkin", c => c.type = PassiveAbility.RefreshType.None);
                // Allies use the same fur array as the player.
                Ab<CustomizeMaterialAbility>(go, "Skin", s => s.materials = furs);
            }
            return bot;
        }

        // ---------------------------------------------------------------- scenes

        static void BuildGame()
        {
            // A 400 by 400 ground slab whose top is at y 0.
            Block("Ground", V(0, -0.5f, 0), V(400, 1, 400), GroundLayer);
            // The water is a trigger on the water layer, tagged "water"; Show prints its y as the
            // sea level.
            var water = Block("Water", V(0, 0.6f, 10), V(8, 2, 8), WaterLayer, "water", true);
            // The collider centre is moved down half a unit, in the block's scaled space.
            water.GetComponent<BoxCollider>().center = V(0, -0.5f, 0);
            Block("Wall", V(-9.5f, 5, 0), V(1, 10, 10), GroundLayer);
            // Home is a tagged trigger on layer 0, with no physical collision.
            Block("Home", V(8, 0.5f, 0), V(3, 1, 3), 0, "Home", true);
            var meat = Food("Meat", V(0, 0.15f, -0.9f), 0.3f);
            var berries = Food("Berries", V(0, 0.15f, -3f), 0.35f, true);
            Food("Meat", V(10.5f, 0.15f, 0), 0.3f);
            var ghost = Obj("GhostAlly", null, V(-1.5f, 0.3f, -1.5f));
            ghost.AddComponent<Renderer>();
            var effectCamera = Obj("EffectCamera", null, V(0, 3, -3), false);
            effectCamera.AddComponent<Camera>();

            // Prefabs sit under an inactive holder, so only their clones wake.
            var gp = Obj("GamePrefabs").AddComponent<GamePrefabs>();
            // Every prefab below is parented here at the origin.
            var holder = Obj("Prefabs", gp.transform, default, false).transform;
            var mark = Obj("MapMark", holder);
            Obj("Icon", mark.transform).AddComponent<Renderer>();
            gp.mapMark = mark;
            gp.bots = new List<Bot>();
            // gp.bots holds the prefabs in this order: Deer, Boar, Bison, BossBear, Eagle.
            foreach (var k in new[] { Kind.Deer, Kind.Boar, Kind.Bison, Kind.BossBear, Kind.Eagle }) gp.bots.Add(BuildBot(k, holder, default));
            gp.allys = new List<GameObject> { BuildBot(Kind.FemaleWolf, holder, default).gameObject };
            gp.childBot = BuildBot(Kind.WolfCub, holder, default).gameObject;
            gp.howlParticles = Obj("HowlParticles", holder);
            gp.makeChildParticles = Obj("MakeChildParticles", holder);
            gp.childGrowUpParticles = Obj("ChildGrowUpParticles", holder);
            // A camera for shop previews, with a Pose child 3 units in front of it.
            var cam = Obj("MannequinCamera", holder, V(0, 1, -3));
            cam.AddComponent<Camera>();
            Obj("Pose", cam.transform, V(0, -1, 3));
            gp.mannequinCamera = cam;

            // GameManager: HUD, info text, counters, controls panel, both shops, map marks.
            var gm = Add<GameManager>(Obj("GameManager"), g => g.crystals = 300);
            // The HUD is GameManager's first child, which Commands.Show relies on through
            // GetChild(0).
            var hudRoot = Obj("HUD", gm.transform).transform;
            var hud = BuildHud(hudRoot);
            gm.infoText = hud["InfoText"].GetComponent<Text>();
            gm.mapMarksContainer = Obj("MapMarks", gm.transform).transform;
            Counter("Crystals", hudRoot, CounterType.Crystals);
            Counter("Xp", hudRoot, CounterType.Xp);
            Counter("Scores", hudRoot, CounterType.Scores);
            var controls = Obj("ControlsPanel", hudRoot);
            // A multiplier of 60 is passed to the controls panel, which handles Commands' drag
            // swipes.
            var panel = Add<ControlsPanel>(controls, c => c.multiplier = 60);
            On(controls, EventTriggerType.PointerDown, panel.PointerDown);
            On(controls, EventTriggerType.Drag, panel.Drag);
            On(controls, EventTriggerType.PointerExit, panel.PointerExit);
            // Lifting the finger calls PointerExit as well, so pointer up and exit end a swipe the
            // same way.
            On(controls, EventTriggerType.PointerUp, panel.PointerExit);

            // The player spawns at y 0.4, on the ground and half its 0.8 box above y 0.
            var player = BuildPlayer(hud, V(0, 0.4f, 0), ghost, effectCamera);
            // The player's skin ability is passed to the skins shop, so the player must exist
            // before the shop is built.
            var skin = player.GetComponentInChildren<CustomizeMaterialAbility>(true);
            BuildAbilitiesShop(gm.transform, hudRoot);
            BuildSkinsShop(gm.transform, hudRoot, skin);

            var bm = Add<BotManager>(Obj("BotManager"), b =>
            {
                // Spawn distances between 20 and 45, at most 3 active bots, and 2 allies.
                b.minBotSpawnDistance = 20; b.maxBotSpawnDistance = 45; b.maxActiveBots = 3; b.allysCount = 2;
                b.bots = new List<Bot>(); b.spawnedTransforms = new List<Transform>();
            });
            bm.wayPointsContainer = Obj("WayPoints", bm.transform).transform;
            // Way points every 25 units from -100 to 100 on both axes: 9 by 9 gives 81 points.
            for (int x = -100; x <= 100; x += 25)
            {
                for (int z = -100; z <= 100; z += 25) Obj("Point " + x + " " + z, bm.wayPointsContainer, V(x, 0.8f, z));
            }
            bm.allysPointsContainer = Obj("AllyPoints", bm.transform).transform;
            Obj("AllyPoint 1", bm.allysPointsContainer, V(6, 0.5f, 6));
            Obj("AllyPoint 2", bm.allysPointsContainer, V(11, 0.5f, 6));

            // Seven missions in order, each needing a count of 1.
            Add<MissionManager>(Obj("MissionManager"), m => m.missions = new List<Mission>
            {
                new Mission { name = "FirstHunt", type = TaskType.KillPeacefulAnimal, count = 1 },
                new Mission { name = "Hunter", type = TaskType.KillPredator, count = 1 },
                new Mission { name = "GrowUp", type = TaskType.GrowUp, count = 1 },
                new Mission { name = "FindFemale", type = TaskType.FindFemale, count = 1 },
                new Mission { name = "FemaleHome", type = TaskType.MoveFemaleToHome, count = 1 },
                new Mission { name = "MakeAChild", type = TaskType.MakeAChild, count = 1 },
                new Mission { name = "GrowAChild", type = TaskType.GrowAChild, count = 1 },
            });
            var ui = Add<UIController>(Obj("UIController"));
            // The fade starts as fully transparent black, so Show prints "screen fade 0".
            ui.fadeImage = Add<Image>(Obj("Fade", ui.transform), i => i.color = new Color(0, 0, 0, 0));
            // The progress panel starts hidden, so Show leaves out the progress value.
            ui.progressPanel = Obj("Progress", ui.transform, default, false);
            ui.progressIcon = Obj("Icon", ui.progressPanel.transform).AddComponent<Image>();
            ui.progressFill = Obj("Fill", ui.progressPanel.transform).AddComponent<Image>();
            Obj("GameRewardsController").AddComponent<GameRewardsController>();
            Add<CloudHelper>(Obj("CloudHelper"), c =>
            {
                c.loadFoodParameters = true;
                // CloudHelper's food list is the first Meat and the Berries; the Meat beyond Home
                // is not in it.
                c.foodPrefabs = new List<Food> { meat.GetComponent<Food>(), berries.GetComponent<Food>() };
            });

            // The scene's own Deer and FemaleWolf are built last, after every manager exists, as
            // root objects outside the prefab holder.
            BuildBot(Kind.Deer, null, V(0, 0.5f, 1.5f));
            BuildBot(Kind.FemaleWolf, null, V(-1.3f, 0.4f, 0));
        }

        static void BuildSkinsShop(Transform gm, Transform hud, CustomizeMaterialAbility skin)
        {
            // The skins shop panel starts inactive, under GameManager.
            var panel = Obj("SkinsShop", gm, default, false);
            var items = Obj("Items", panel.transform).transform;
            // The one item handed to SkinsShop as its template, with preview, price and state
            // children.
            var item = Obj("SkinItem", items);
            item.AddComponent<Button>();
            var template = Add<SkinShopItem>(item, s =>
            {
                s.skinImage = Obj("Preview", item.transform).AddComponent<RawImage>();
                s.priceText = Label("Price", item.transform);
                s.stateText = Label("State", item.transform);
            });
            Add<SkinsShop>(panel, s =>
            {
                // The shop finds the player's skin ability by this type name and also receives it
                // directly.
                s.useCloudData = true; s.mainShop = true; s.customizeName = "CustomizeMaterialAbility"; s.customize = skin;
                s.templateSkin = template; s.otherItems = new List<ShopItem>(); s.otherCustomizeAbillities = new List<CustomizeAbillity>();
                // Skin names and order match the furs array; Grey is free.
                s.skins = new[]
                {
                    new SkinsShop.Skin { name = "Grey", price = 0 },
                    new SkinsShop.Skin { name = "Black", price = 100 },
                    new SkinsShop.Skin { name = "White", price = 300 },
                };
            });
            // Another shop item (the player's preview beside the list) whose mannequin follows the choice.
            var preview = Obj("PlayerPreview", panel.transform);
            // A plain ShopItem with its own preview image beside the list.
            Add<ShopItem>(preview, s => s.skinImage = Obj("Image", preview.transform).AddComponent<RawImage>());
            // The close button is inside the panel, and the open button is on the HUD.
            Btn("CloseSkinsShop", panel.transform, () => panel.SetActive(false));
            Btn("SkinsShopButton", hud, () => panel.SetActive(true));
        }

        static void BuildAbilitiesShop(Transform gm, Transform hud)
        {
            var panel = Obj("AbilitiesShop", gm, default, false);
            panel.AddComponent<AbilitiesShop>();
            // Each row label is paired with the ability's type name, with the type names' own
            // spellings, such as WaterStat and Sleepinness.
            var rows = new[]
            {
                ("Attack", "AttackAbility"), ("Health", "Health"), ("Satiety", "Satiety"), ("Water", "WaterStat"),
                ("Sleepiness", "Sleepinness"), ("Endurance", "Endurance"), ("Regeneration", "RegenerationAbility"),
                ("Jump", "JumpAbility"), ("Sprint", "SprintAbility"), ("FlySpeed", "FlySpeedAbility"),
                ("FlyManeuver", "FlyManeuverAbility"), ("Group", "GetAllysAbility"),
            };
            foreach (var (name, type) in rows)
            {
                var go = Obj(name + "Row", panel.transform);
                var row = go.AddComponent<UpgradableAbility>();
                row.abilityTypeName = type;
                // Every row uses the same three prices: 100, 200 and 400.
                row.levelsPrices = new[] { 100, 200, 400 };
                var bar = Obj("Bar", go.transform);
                // The bar's segment image starts inactive.
                row.bar = Add<Bar>(bar, b => b.segment = Obj("Segment", bar.transform, default, false).AddComponent<Image>());
                row.priceText = Label("Price", go.transform);
                row.nameText = Label("Name", go.transform, name);
                // The buy button is named "Buy" plus the row, for example "click BuyJump", and
                // calls Upgrade.
                row.buyButton = Btn("Buy" + name, go.transform, row.Upgrade).gameObject;
            }
            Btn("CloseAbilitiesShop", panel.transform, () => panel.SetActive(false));
            Btn("AbilitiesShopButton", hud, () => panel.SetActive(true));
        }

        static void BuildMenu()
        {
            // A smaller 40 by 40 ground for the menu.
            Block("Ground", V(0, -0.5f, 0), V(40, 1, 40), GroundLayer);
            // The player stands inert here; its abilities still get the HUD they reach for, kept hidden.
            var hidden = Obj("HiddenHUD", null, default, false);
            // No ghost and no effect camera are given, so the age and child abilities receive null
            // for them in the menu.
            BuildPlayer(BuildHud(hidden.transform), V(0, 0.4f, 0), null, null);
            Obj("MenuManager").AddComponent<MenuManager>();
            var canvas = Obj("Canvas").transform;
            Counter("Crystals", canvas, CounterType.Crystals);
            Counter("Xp", canvas, CounterType.Xp);
            var daily = Obj("DailyReward", canvas).AddComponent<DailyReward>();
            // Seven day images, named and given sprites Day1 to Day7.
            daily.dayImages = new Image[7];
            for (int i = 0; i < 7; i++)
            {
                // Add runs the lambda at once, so capturing i here still gives each image its own
                // day number.
                daily.dayImages[i] = Add<Image>(Obj("Day" + (i + 1), daily.transform), im => im.sprite = new Sprite { name = "Day" + (i + 1) });
            }
            daily.todayImage = Obj("Today", daily.transform).AddComponent<Image>();
            var rate = Obj("RatePanel", canvas).AddComponent<RateAs>();
            rate.starsOn = new GameObject[5];
            rate.starsOff = new GameObject[5];
            for (int i = 0; i < 5; i++)
            {
                // n is copied on each pass because the click lambda runs later; capturing i
                // instead would give every star the loop's final value, 5.
                int n = i + 1;
                var star = Btn("Star" + n, rate.transform, () => rate.RateAsButton(n)).transform;
                // Each star's on-object starts hidden and its off-object shown, so Show prints
                // "....." before any rating.
                rate.starsOn[i] = Obj("StarOn" + n, star, default, false);
                rate.starsOff[i] = Obj("StarOff" + n, star);
            }
            // The policy button's click opens the policy through BtnUrl.
            var policy = Obj("PolicyButton", canvas).AddComponent<BtnUrl>();
            Add<Button>(policy.gameObject, b => b.onClick.AddListener(policy.OpenPolicy));
            // Two link buttons share one BtnUrl setup; isMoreGames tells the rate link from the
            // more-games link.
            foreach (var (name, more) in new[] { ("RateButton", false), ("MoreGamesButton", true) })
            {
                var url = Add<BtnUrl>(Obj(name, canvas), u => u.isMoreGames = more);
                Add<Button>(url.gameObject, b => b.onClick.AddListener(url.OpenGameURL));
            }
        }
    }
}

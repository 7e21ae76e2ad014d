/*
 * Reads one command line at a time, takes the verb and its argument, and drives the loaded scene
 * through the same entry points a finger would reach: buttons' onClick, EventTrigger pointer
 * entries, the cross-platform input axes and the controls panel's drag. Clicks, presses and
 * releases go through Touch, which queues them on the scene's EventSystem component and steps one
 * engine frame so they run inside that frame's Update. Waits and loads advance Engine directly.
 * FindObject resolves names across the whole hierarchy, and FindUi prints a line when a name or
 * component is absent. Show and ShowWorld print the player, HUD, bots, shops and menu as plain
 * lines, and each section is printed only when the object it reads exists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityStub;

namespace Example
{
    /// <summary>
    /// Turns typed lines into what a player's fingers would do, and prints what the game shows.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// Printed when no case matches, which includes a known verb with a bad argument: "axis 1"
        /// gives one number, so Floats fails and the switch falls through to this line.
        /// </summary>
        const string Usage = "usage: load 0|1 | axis H V | click NAME | press NAME | release NAME | drag DX DY | wait SECONDS | show";

        /// <summary>
        /// Names of the player's stat ability children, looked up by name in Show and printed in
        /// this order as value/max.
        /// </summary>
        static readonly string[] StatNames = { "Health", "Satiety", "Water", "Sleepiness", "Endurance" };
        /// <summary>
        /// Names of ability children whose level Show prints; they are the same names as the
        /// abilities shop's rows in Scenes.
        /// </summary>
        static readonly string[] LevelNames = { "Attack", "Health", "Satiety", "Water", "Sleepiness", "Endurance", "Regeneration",
                                                "Jump", "Sprint", "FlySpeed", "FlyManeuver", "Group" };

        /// <summary>
        /// Parses and performs one line. Each case's when-guard checks the argument, so a malformed
        /// argument drops out of the switch to the usage line instead of reaching the action.
        /// </summary>
        public static void Execute(string line)
        {
            // A null separator array splits on any whitespace, and the limit of 2 keeps everything
            // after the verb in one piece, so the argument may itself contain spaces.
            var parts = (line ?? "").Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # do nothing, so scripts can
            // carry comments.
            if (parts.Length == 0 || parts[0].StartsWith("#")) return;
            // The remainder can keep leading whitespace from the split, hence the Trim; a verb
            // given alone gets an empty argument.
            string arg = parts.Length > 1 ? parts[1].Trim() : "";
            try
            {
                switch (parts[0])
                {
                    // Builds the scene through Scenes.Load, then steps one engine frame before the
                    // next command runs.
                    case "load" when arg == "0" || arg == "1":
                        Scenes.Load(int.Parse(arg));
                        Engine.Frame();
                        return;
                    // Nothing here resets the axes, so they keep their values across frames and
                    // waits until the next axis command; "axis 0 0" stops the input.
                    case "axis" when Floats(arg, out float h, out float v):
                        CrossPlatformInputManager.SetAxis("Horizontal", h);
                        CrossPlatformInputManager.SetAxis("Vertical", v);
                        return;
                    // Routed through Touch so that the button's listeners run inside a frame's
                    // Update rather than between frames.
                    case "click" when arg != "":
                        Touch(() => Click(arg));
                        return;
                    case "press" when arg != "":
                    // press and release share one body, and parts[0] decides between OnPointerDown
                    // and OnPointerUp. In the game these reach the EventTrigger entries Scenes
                    // adds for held buttons such as UpButton and SprintButton.
                    case "release" when arg != "":
                        Touch(() =>
                        {
                            // FindUi has already printed why nothing was found, so the touch just
                            // ends.
                            var trigger = FindUi<EventTrigger>(arg);
                            if (trigger == null) return;
                            if (parts[0] == "press") trigger.OnPointerDown(new PointerEventData());
                            else trigger.OnPointerUp(new PointerEventData());
                        });
                        return;
                    // The drag bypasses Touch and calls the controls panel directly, stepping its
                    // own frame.
                    case "drag" when Floats(arg, out float dx, out float dy):
                        Drag(dx, dy);
                        return;
                    // Engine.Run advances game time by the given seconds. The culture-invariant
                    // parse makes "0.5" read the same on every machine.
                    case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float s):
                        Engine.Run(s);
                        return;
                    // show takes no argument, so "show x" prints the usage line.
                    case "show" when arg == "":
                        Show();
                        return;
                }
                // Reached for an unknown verb or when a guard rejected the argument.
                Console.Out.WriteLine(Usage);
            }
            catch (Exception e)
            {
                // A UI callback that throws is logged, as the engine logs it, and the session goes on.
                Console.Error.WriteLine(e);
            }
        }

        /// <summary>
        /// A touch is handled by the scene's EventSystem during the next frame's Update, after the
        /// physics step, as the engine's input module does; without one it is handled at once.
        /// </summary>
        static void Touch(Action touch)
        {
            // Looked up on each touch, because each scene load builds its own EventSystem object.
            var events = UnityEngine.Object.FindObjectOfType<EventSystem>();
            if (events == null)
            {
                // With no EventSystem in the scene, the action runs at once, outside any frame.
                touch();
                return;
            }
            // The touch is queued, and one frame is stepped so that EventSystem.Update delivers it
            // during that frame.
            events.pending.Add(touch);
            Engine.Frame();
        }

        static bool Floats(string arg, out float a, out float b)
        {
            // Both outputs are zeroed first because out parameters must be assigned even when the
            // split does not give two parts.
            a = b = 0;
            var p = arg.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            // Exactly two whitespace-separated numbers are accepted: "0.5 -1" gives a = 0.5 and b
            // = -1, while "0" or "1 2 3" returns false.
            return p.Length == 2 && float.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out a)
                && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out b);
        }

        /// <summary>
        /// Every object by name, inactive ones included, in scene order; "NAME#2" picks the second of
        /// that name (the skins shop's items are clones sharing one name).
        /// </summary>
        static GameObject FindObject(string name)
        {
            // Only a # after the first character counts as a suffix. "SkinItem#2" searches for
            // "SkinItem" with nth = 2. "#2" searches for that literal name. When the text after #
            // is not a number, TryParse leaves nth at 0, so the else branch restores 1 and the
            // whole text stays the name.
            int nth = 1, hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            else nth = 1;
            var found = new List<GameObject>();
            // Depth-first walk: a parent is recorded before its children, and children are visited
            // in transform order, which fixes what "#2" means.
            void Walk(Transform t)
            {
                if (t.name == name) found.Add(t.gameObject);
                foreach (Transform c in t) Walk(c);
            }
            // Only root transforms start a walk. The walk reaches every descendant itself, so no
            // object is visited twice.
            foreach (var t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)) Walk(t);
            // nth counts from 1: with three matches, "#3" returns the last one and "#4" returns
            // null.
            return found.Count >= nth ? found[nth - 1] : null;
        }

        /// <summary>
        /// Finds an object by name and returns one component on it. It prints "no NAME" when the
        /// object is absent, or for example "NAME has no Button" when the component is missing, and
        /// returns null in both cases.
        /// </summary>
        static T FindUi<T>(string name) where T : Component
        {
            var go = FindObject(name);
            var c = go != null ? go.GetComponent<T>() : null;
            if (c == null) Console.Out.WriteLine(go == null ? "no " + name : name + " has no " + typeof(T).Name);
            return c;
        }

        /// <summary>
        /// Mirrors what a tap on screen can reach: a hidden or non-interactable button prints the
        /// reason instead of firing onClick.
        /// </summary>
        static void Click(string name)
        {
            var button = FindUi<Button>(name);
            if (button == null) return;
            if (!button.gameObject.activeInHierarchy) Console.Out.WriteLine(name + " is not shown");
            else if (!button.interactable) Console.Out.WriteLine(name + " is not interactable");
            else button.onClick.Invoke();
        }

        /// <summary>A swipe on the controls panel: down, one drag, a frame, then the finger leaves.</summary>
        static void Drag(float dx, float dy)
        {
            // The panel's own EventTrigger receives the swipe; in the game, Scenes wires its
            // PointerDown, Drag and PointerExit entries to the ControlsPanel methods.
            var panel = UnityEngine.Object.FindObjectOfType<ControlsPanel>();
            var trigger = panel != null ? panel.GetComponent<EventTrigger>() : null;
            if (trigger == null)
            {
                Console.Out.WriteLine("no controls panel");
                return;
            }
            // The swipe starts at the screen centre. The drag event carries (dx, dy) both as its
            // offset from the start and as its delta.
            var start = new Vector2(Screen.width / 2f, Screen.height / 2f);
            trigger.OnPointerDown(new PointerEventData { position = start });
            trigger.OnDrag(new PointerEventData { position = start + new Vector2(dx, dy), delta = new Vector2(dx, dy) });
            // One frame passes with the finger still down, between the drag and the exit that ends
            // the swipe.
            Engine.Frame();
            trigger.OnPointerExit(new PointerEventData { position = start + new Vector2(dx, dy) });
        }

        /// <summary>
        /// Prints at most two decimals in invariant culture and drops trailing zeros: 3.14159
        /// prints 3.14 and 2.0 prints 2.
        /// </summary>
        static string F(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);
        static string F(Vector3 v) => "(" + F(v.x) + ", " + F(v.y) + ", " + F(v.z) + ")";
        /// <summary>
        /// Maps an engine angle in 0..360 to -180..180: 350 becomes -10, so a small pitch upward
        /// reads negative instead of as a large angle.
        /// </summary>
        static float Angle(float a) => a > 180 ? a - 360 : a;

        /// <summary>
        /// Prints one line per area. The player, mission, HUD and menu sections each depend on
        /// their own object being present, so the game and the menu print different sets of lines.
        /// </summary>
        static void Show()
        {
            var o = Console.Out;
            var p = Player.Instance;
            if (p != null)
            {
                // Finds a player ability by the name of its child object, as Scenes.Ab names them,
                // then casts it. A missing name or a different type gives null.
                T Get<T>(string name) where T : Ability => p.abilities.Find(a => a != null && a.name == name) as T;
                var move = Get<MoveAbility>("Move");
                // Every active ability that is a MoveAbility, joined by + in the line below.
                var moves = p.abilities.Where(a => a is MoveAbility && a.active).Select(a => a.name);
                o.WriteLine("player " + F(p.transform.position) + " yaw " + F(p.transform.eulerAngles.y) + " pitch " + F(Angle(p.transform.eulerAngles.x))
                    + " speed " + F(p.rb.velocity.magnitude) + " moving " + string.Join("+", moves) + " x" + F(move.speedMultiplyer)
                    + " moveForward " + F(p.animator.GetFloat("moveForward")) + " rotate " + F(p.animator.GetFloat("rotate")) + " gravity " + (p.rb.useGravity ? "on" : "off")
                    + " mouth [" + string.Join(" ", Get<GrabAbility>("Grab").mouth.Childs().Select(c => c.name)) + "]");
                // Each stat is printed as current value over maximum, in StatNames order.
                o.WriteLine("stats " + string.Join(", ", StatNames.Select(n => { var s = Get<StatAbility>(n); return n + " " + F(s.Value) + "/" + F(s.maxValue); })));
                var gm = GameManager.Instance;
                var mm = UnityEngine.Object.FindObjectOfType<MenuManager>();
                // Currency comes from GameManager in the game scene and from MenuManager in the
                // menu, which has no GameManager.
                o.WriteLine(gm != null ? "crystals " + gm.crystals + " xp " + gm.xp : mm != null ? "crystals " + mm.crystals + " xp " + mm.xp : "crystals -");
                o.WriteLine("levels " + string.Join(", ", LevelNames.Select(n => n + " " + Get<Ability>(n).level)));
                var attack = Get<AttackAbility>("Attack");
                var fly = Get<FlyAbility>("Fly");
                o.WriteLine("values damage " + F(attack.damage * attack.damageMultiplier) + ", jump x" + F(Get<JumpAbility>("Jump").jumpMultiplier)
                    + ", sprint x" + F(Get<SprintAbility>("Sprint").GetScaledAbilityFloatValue()) + ", fly speed " + F(fly.flySpeed) + " turn " + F(fly.rotateSpeed)
                    + ", group cap " + Get<GetAllysAbility>("Group").GetScaledAbilityIntValue() + ", health regen " + F(Get<RegenerationAbility>("Regeneration").regenSpeed) + "/s"
                    + ", hunger " + F(Get<StatAbility>("Satiety").regeneration) + "/s");
                var age = Get<AgeAbility>("Age");
                var water = GameObject.FindGameObjectWithTag("water");
                // Abilities whose deactivators list contains the age ability; Show prints them as
                // blocked.
                var blocked = p.abilities.Where(a => a.deactivators != null && a.deactivators.Contains(age)).Select(a => a.name);
                o.WriteLine("age " + (age.currentAge != null ? age.currentAge.name : "-") + " scale " + F(p.transform.localScale.x) + " stats x" + F(age.currentAge.statsMultiplier)
                    + (water != null ? " sea " + F(water.transform.position.y) : "") + (age.myGhostAlly != null ? " ghost " + (age.myGhostAlly.activeSelf ? "shown" : "hidden") : "")
                    + (CameraRigAgeScaler.Instance != null ? " camera x" + F(CameraRigAgeScaler.Instance.objectToScale.localScale.x) : "")
                    + " blocked " + string.Join(" ", blocked) + " skin " + Get<CustomizeMaterialAbility>("Skin").selected + " " + p.animator.GetComponent<Renderer>().sharedMaterial?.name);
                var group = Get<GetAllysAbility>("Group");
                var child = Get<MakeChildAbility>("MakeChild");
                var timer = child.childsTimerBar;
                // The live ally count is printed beside the counts kept in PlayerPrefs under
                // "alliesCount" and "grownChildsCount".
                o.WriteLine("group " + (group.allies != null ? group.allies.Count : 0) + " allies (saved " + PlayerPrefs.GetInt("alliesCount") + ", cap " + group.GetScaledAbilityIntValue()
                    + "), children " + child.childsCount + ", grown " + PlayerPrefs.GetInt("grownChildsCount")
                    + (timer != null && timer.gameObject.activeInHierarchy ? ", child timer " + F(timer.fillAmount) : ""));
            }
            var missions = MissionManager.Instance;
            if (missions != null)
            {
                var m = missions.CurrentMission;
                // A null CurrentMission is printed as "all done"; otherwise the line shows
                // progress against the mission's count.
                o.WriteLine("mission " + (m == null ? "all done" : m.name + " " + missions.progress + "/" + m.count));
            }
            if (GameManager.Instance != null)
            {
                var gm = GameManager.Instance;
                o.WriteLine("info " + (gm.infoText != null ? gm.infoText.text : ""));
                // The HUD is the GameManager's first child, because Scenes creates it before
                // anything else under GameManager.
                var hud = gm.transform.GetChild(0);
                o.WriteLine("buttons " + Shown(hud));
                // Only these two bars are listed, since the stat bars' values already appear on
                // the stats line.
                var bars = hud.GetComponentsInChildren<StatBar>().Where(b => b.name == "EnemyHealthBar" || b.name == "ChildTimerBar");
                var ui = UIController.Instance;
                // The progress fill is printed only while the progress panel is active.
                o.WriteLine("screen fade " + F(ui.fadeImage.color.a) + " timeScale " + F(Time.timeScale) + (ui.progressPanel.activeSelf ? " progress " + F(ui.progressFill.fillAmount) : "")
                    + string.Concat(bars.Select(b => ", " + b.name + " " + F(b.fillAmount))));
                ShowWorld(o);
            }
            // Menu-only lines: the counters' texts, the daily reward, the rating stars and the
            // canvas buttons.
            var menu = UnityEngine.Object.FindObjectOfType<MenuManager>();
            if (menu != null)
            {
                var counters = UnityEngine.Object.FindObjectsOfType<CounterUpdater>();
                o.WriteLine("counters " + string.Join(", ", counters.Select(c => c.name + " " + c.GetComponent<Text>().text)));
                var daily = UnityEngine.Object.FindObjectOfType<DailyReward>();
                o.WriteLine("daily reward day " + (daily.currentDay + 1) + ", today shows " + daily.todayImage.sprite?.name);
                var rate = UnityEngine.Object.FindObjectOfType<RateAs>();
                // One character per star, in order: * for a star whose on-object is active, and .
                // otherwise.
                o.WriteLine("stars " + string.Concat(rate.starsOn.Select(s => s.activeSelf ? "*" : ".")));
                // The menu canvas is the first Transform named "Canvas" that FindObjectsOfType
                // returns.
                o.WriteLine("buttons " + Shown(UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == "Canvas")));
                o.WriteLine("player abilities active " + p.abilities.Count(a => a.active) + "/" + p.abilities.Count);
            }
        }

        /// <summary>
        /// Button names with every "Button" removed and "(off)" for non-interactable ones: a
        /// disabled AttackButton prints "Attack(off)", and SkinsShopButton prints "SkinsShop".
        /// </summary>
        static string Shown(Transform root) => string.Join(" ", root.GetComponentsInChildren<Button>()
            .Select(b => b.name.Replace("Button", "") + (b.interactable ? "" : "(off)")));

        /// <summary>Bots, map marks, the shops' previews and the camera.</summary>
        static void ShowWorld(System.IO.TextWriter o)
        {
            // Distances are measured from Player.Instance.
            var player = Player.Instance;
            var bots = UnityEngine.Object.FindObjectsOfType<Bot>();
            o.WriteLine("bots " + string.Join(", ", bots.Select(b =>
            {
                var h = b.GetAbility<Health>();
                var aggressive = b.GetAbility<AgressiveAbility>();
                var ally = b.GetAbility<AllyAbility>();
                // The first matching state wins: dead, chasing, following, walking, and otherwise
                // standing. A bot without PathFindAbility reads as standing, because a null
                // compared with false is not equal.
                string state = h != null && h.Value <= 0 ? "dead" : aggressive != null && aggressive.activated ? "chasing"
                    : ally != null && ally.isAlly ? "following" : b.GetAbility<PathFindAbility>()?.TargetReached == false ? "walking" : "standing";
                var at = b.transform.position;
                // Clone suffixes are stripped from the name. Only x and z are shown, followed by
                // the straight-line distance to the player.
                return b.name.Replace(" (Clone)", "") + " at (" + F(at.x) + ", " + F(at.z) + ") " + F(Vector3.Distance(at, player.transform.position)) + "m " + state
                    + (h != null ? " hp " + F(h.Value) : "") + (b.GetAbility<FlyAbility>()?.active == true ? " flying" : "")
                    + (b.GetAbility<CustomizeMaterialAbility>() != null ? " skin " + b.animator.GetComponent<Renderer>().sharedMaterial?.name : "");
            })));
            var marks = GameManager.Instance.mapMarksContainer.GetComponentsInChildren<Renderer>();
            // One colour word per map mark renderer, in child order.
            o.WriteLine("map marks " + string.Join(" ", marks.Select(r => ColorName(r.sharedMaterial.color))));
            // Each Transform's subtree is searched with inactive objects included, because the
            // skins shop panel starts inactive.
            var shop = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.GetComponentInChildren<SkinsShop>(true)).FirstOrDefault(s => s != null);
            if (shop != null)
            {
                var items = shop.GetComponentsInChildren<SkinShopItem>(true);
                // Shop items under GameManager that are not skin rows, such as the player preview
                // beside the skins list.
                var others = GameManager.Instance.GetComponentsInChildren<ShopItem>(true).Where(i => !(i is SkinShopItem));
                o.WriteLine("skins shop " + string.Join(", ", items.Select(i => i.skin?.name + " " + i.stateText.text + (i.priceText.gameObject.activeSelf ? " " + i.priceText.text : "")
                    + " preview " + Preview(i))) + "; other previews " + string.Join(" ", others.Select(Preview)));
            }
            var cloud = CloudHelper.Instance;
            var rewards = GameRewardsController.Instance;
            if (cloud != null && rewards != null)
            {
                // Balance values: each food's restore amounts, every reward's value, and
                // GameManager's standard reward and paid-version starting money.
                o.WriteLine("balance food " + string.Join(", ", cloud.foodPrefabs.Where(f => f != null).Select(f => f.name + " +" + F(f.healthRestore) + "hp +" + F(f.satietyRestore) + " satiety"))
                    + "; rewards " + string.Join(" ", rewards.rewards.Select(r => r.name + " " + r.value))
                    + "; REWARD " + GameManager.Instance.standartReward + " AMAZON " + GameManager.Instance.paidVersionStartMoney);
            }
            var rig = UnityEngine.Object.FindObjectOfType<CameraRig>();
            if (rig != null)
            {
                // The rig's first child carries the swipe yaw and its first grandchild the pitch,
                // matching how Scenes nests RigX and RigY.
                var rigX = rig.transform.GetChild(0);
                o.WriteLine("camera rig " + F(rig.transform.position) + " yaw " + F(rig.transform.eulerAngles.y) + ", swipe yaw " + F(Angle(rigX.localEulerAngles().y))
                    + " pitch " + F(Angle(rigX.GetChild(0).localEulerAngles().x)));
            }
        }

        /// <summary>
        /// Reads a transform's local rotation as Euler angles for the camera line.
        /// </summary>
        static Vector3 localEulerAngles(this Transform t) => t.localRotation.eulerAngles;

        static string Preview(ShopItem item)
        {
            var c = item.mannequin != null ? item.mannequin.GetComponentInChildren<CustomizeMaterialAbility>(true) : null;
            // The name of the material the mannequin's skin ability has selected, or "-" when the
            // item has no mannequin or the mannequin has no such ability.
            return c != null ? c.materials[c.selected].name : "-";
        }

        /// <summary>Stand-in for the engine's EventSystem object: delivers queued touches in its Update.</summary>
        public class EventSystem : MonoBehaviour
        {
            /// <summary>
            /// Touches waiting for the next Update; Commands.Touch adds to it.
            /// </summary>
            internal readonly List<Action> pending = new List<Action>();

            void Update()
            {
                // The list is copied and cleared before the touches run, so a touch that queues
                // another leaves it for the next frame and the loop never sees the list change.
                var touches = pending.ToArray();
                pending.Clear();
                foreach (var touch in touches) touch();
            }
        }

        /// <summary>
        /// Thresholds on 0..1 channels: red and green both above 0.9 read "yellow", then green
        /// alone "green", then red alone "red", and everything else "white". Blue is ignored.
        /// </summary>
        static string ColorName(Color c) => c.r > 0.9f && c.g > 0.9f ? "yellow" : c.g > 0.9f ? "green" : c.r > 0.9f ? "red" : "white";
    }
}

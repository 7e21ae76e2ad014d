/*
 * Integration tests that start from game scene 1, drive the player with typed commands such as
 * axis, wait, click, press, release and drag, and then assert on ability values, object placement
 * and UI state. Each fact uses only the commands and values it needs. Run returns the log text the
 * commands produce, so purchases, missions, ads and opened links are checked by searching or
 * comparing that text. Several expected values are written as products or sums of balance numbers,
 * so a change in the balance data shows up as an arithmetic mismatch.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One test per job of JOBS.md, driven like the walkthrough: the example's game scene (or menu)
    /// and its typed commands.
    /// </summary>
    public class JobTests : TestScene
    {
        public JobTests()
        {
            // Every test starts from the same freshly loaded game scene, given one second to
            // settle before its own commands run.
            Run("load 1", "wait 1");
        }

        /// <summary>
        /// Euler angles read back in 0..360, so a small negative pitch or yaw would appear near
        /// 360. This maps them to -180..180: 350 becomes -10, while 90 and 180 stay unchanged.
        /// </summary>
        static float Angle(float degrees) => degrees > 180 ? degrees - 360 : degrees;

        [Fact]
        public void Job01_Walk_TheStickDrivesTurnsAndReversesSlower()
        {
            // A clip is assigned first because the isPlaying check below depends on the move sound
            // having something to play.
            Player.GetAbility<MoveAbility>().moveSound = new AudioClip();
            // A second of full forward stick should carry the player about 3.2 units (4 × 0.8, the
            // same factors as the reverse check below). The range allows for the time it takes to
            // speed up.
            Run("axis 0 1", "wait 1");
            Assert.InRange(Player.transform.position.z, 3, 3.3);
            Assert.Equal(0.8f, Player.animator.GetFloat("moveForward"), 2);
            Assert.True(Player.audioSource.isPlaying);

            // A second of full right stick should give a yaw of 90 degrees to the nearest degree.
            // The later tests rely on this when they turn for one or two seconds.
            Run("axis 1 0", "wait 1");
            Assert.Equal(90, Player.transform.eulerAngles.y, 0);
            Assert.Equal(1, Player.animator.GetFloat("rotate"));

            Run("axis 0 -1", "wait 1");
            // Reversing is expected at 4 × 0.8 × 0.3 = 0.96, which is the forward speed scaled
            // down by 0.3. The pitch check makes sure backing up does not tip the body.
            Assert.Equal(4 * 0.8f * 0.3f, Player.rb.velocity.magnitude, 2);
            Assert.Equal(0, Player.transform.eulerAngles.x, 1);
        }

        [Fact]
        public void Job02_Attack_HitsTheDeerUntilTheKillPays_ShowsItsHealth_CostsEndurance()
        {
            var deer = Find<Bot>("Deer").GetAbility<Health>();
            var bar = Find("EnemyHealthBar");
            var endurance = Player.GetAbility<Endurance>();
            // With only 3 endurance the attack must not land, so the deer keeps its starting 40
            // health.
            endurance.Value = 3;
            Run("click AttackButton");
            Assert.Equal(40, deer.Value);

            endurance.Value = 100;
            Run("click AttackButton");
            // One hit takes 16, which matches the base damage of 20 in the balance test times 0.8.
            // It also shows the enemy health bar and costs 4.8 endurance.
            Assert.Equal(40 - 16, deer.Value);
            Assert.True(bar.activeSelf);
            Assert.Equal(95.2f, endurance.Value, 1);

            // Two more hits take the deer from 24 to 8 and then below zero. The kill completes the
            // first mission, and the crystals go from 300 to 425.
            string log = Run("click AttackButton", "click AttackButton");
            Assert.Contains("Mission FirstHunt completed", log);
            Assert.Equal(300 + 25 + 100, GameManager.Instance.crystals);

            // The health bar should hide itself about three seconds after the last hit.
            Run("wait 3.1");
            Assert.False(bar.activeSelf);
        }

        [Fact]
        public void Job03_Eat_TheCorpseBecomesFood_AndEachBiteRestoresSatietyAndHealth()
        {
            var satiety = Player.GetAbility<Satiety>();
            var health = Player.GetAbility<Health>();
            satiety.Value = 50;
            health.Value = 50;
            // Three clicks kill the deer as in the attack test. The short wait lets the corpse be
            // re-tagged as food before eating.
            Run("click AttackButton", "click AttackButton", "click AttackButton", "wait 0.1");
            Assert.Equal("food", Find("Deer").tag);

            // From 50, one bite must raise both satiety and health by more than 2.
            Run("click EatButton");
            Assert.True(satiety.Value > 52);
            Assert.True(health.Value > 52);
        }

        [Fact]
        public void Job04_Grab_TheMeatGoesIntoTheMouth_IsCarried_AndPutDown()
        {
            var meat = Find("Meat");
            var attack = Player.GetAbility<AttackAbility>();
            // Two seconds of turning is about 180 degrees at the rate the walking test shows.
            // After grabbing, the meat must hang from the Mouth child, and attacking is switched
            // off while carrying.
            Run("axis 1 0", "wait 2", "axis 0 0", "click GrabButton", "wait 0.5");
            Assert.Equal("Mouth", meat.transform.parent.name);
            Assert.False(attack.active);

            // Walking forward half a second while turned around carries the meat toward negative
            // z. Releasing it unparents the meat there and gives back the attack ability.
            Run("axis 0 1", "wait 0.5", "axis 0 0", "click GrabButton");
            Assert.Null(meat.transform.parent);
            Assert.True(meat.transform.position.z < -1.5f);
            Assert.True(attack.active);
        }

        [Fact]
        public void Job05_Drink_AtThePondEachPressAdds20Water()
        {
            var water = Player.GetAbility<WaterStat>();
            water.Value = 50;
            // The walk ends at the pond. From 50, one drink adds 20, and the lower bound of 68.5
            // leaves room for the thirst that grows during the walk.
            Run("axis 0 1", "wait 1.6", "axis 0 0", "wait 0.2", "click DrinkButton");
            Assert.InRange(water.Value, 68.5f, 70);
        }

        [Fact]
        public void Job06_Sleep_AtHomeTheScreenFadesAndTimeStops_ThenSleepinessAndHealthAreFull()
        {
            var sleepiness = Player.GetAbility<Sleepinness>();
            var health = Player.GetAbility<Health>();
            sleepiness.Value = 50;
            health.Value = 40;
            // The route turns 90 degrees, walks to the den and starts sleeping. After 1.6 s the
            // fade image is fully opaque and timeScale is 0.
            Run("axis 1 0", "wait 1", "axis 0 1", "wait 1.8", "axis 0 0", "wait 0.5", "click SleepButton", "wait 1.6");
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(1, UIController.Instance.fadeImage.color.a);

            // While timeScale is 0 the engine loop skips FixedUpdate and physics but still runs
            // Update, coroutines and the unscaled clock. So these 6.5 s must carry the sleep
            // through to its end, restoring time, sleepiness and full health.
            Run("wait 6.5");
            Assert.Equal(1, Time.timeScale);
            Assert.True(sleepiness.Value > 99);
            Assert.Equal(health.maxValue, health.Value);
        }

        [Fact]
        public void Job07_Sprint_SpeedsUpWhileEnduranceDrains_AndStopsByItselfWhenItRunsOut()
        {
            var move = Player.GetAbility<MoveAbility>();
            var endurance = Player.GetAbility<Endurance>();
            Run("axis 0 1", "press SprintButton", "wait 1");
            // Sprinting multiplies the 0.8 base by the sprint factor of 1.5 from the balance test,
            // giving 1.2. One second drains endurance from 100 to 90, that is 10 per second.
            Assert.Equal(0.8f * 1.5f, move.speedMultiplyer, 3);
            Assert.Equal(90, endurance.Value, 0);

            // At 10 per second, endurance is gone after 10 s, so 10.5 s in total leaves it at 0.
            // Sprint must switch itself off, and the exhausted animal moves at half its base
            // multiplier, 0.4.
            Run("wait 9.5");
            Assert.Equal(0, endurance.Value);
            Assert.False(Player.GetAbility<SprintAbility>().active);
            Assert.Equal(0.8f / 2, move.speedMultiplyer, 3);
        }

        [Fact]
        public void Job08_Jump_CostsEndurance_AndGoesHigherWithItsLevel()
        {
            // A jump costs 10 endurance and lifts the player above 1 within half a second.
            Run("click JumpButton");
            Assert.Equal(90, Player.GetAbility<Endurance>().Value, 0);
            Run("wait 0.5");
            float first = Player.transform.position.y;
            Assert.True(first > 1);

            // The one-second wait lets the first jump land before the jump level is bought. The
            // second jump must peak at least 0.2 higher, measured at the same 0.5 s point.
            Run("wait 1", "click AbilitiesShopButton", "click BuyJump", "click CloseAbilitiesShop", "click JumpButton", "wait 0.5");
            Assert.True(Player.transform.position.y > first + 0.2f);
        }

        [Fact]
        public void Job09_Howl_RefillsEndurance_PutsParticlesAtTheMouth_AndCoolsDownFor30s()
        {
            var endurance = Player.GetAbility<Endurance>();
            endurance.Value = 60;
            // From 60, a howl refills endurance to its maximum and spawns its particles under the
            // Mouth.
            Run("click HowlButton");
            Assert.Equal(endurance.maxValue, endurance.Value);
            Assert.Equal("Mouth", Find("HowlParticles (Clone)").transform.parent.name);
            // The cooldown is the 30 s from the balance data. At 29.8 s the click is refused and
            // logged; at 30.1 s the button works again.
            Assert.Contains("HowlButton is not interactable", Run("wait 29.8", "click HowlButton"));

            Run("wait 0.3");
            Assert.True(Find<Button>("HowlButton").interactable);
        }

        [Fact]
        public void Job10_Fly_TakesOffClimbsFliesForward_LandsNearTheGround_AndFollowsItsLevels()
        {
            var fly = Player.GetAbility<FlyAbility>();
            // Turning 180 degrees first points the flight toward negative z. One second of forward
            // stick after take-off must turn gravity off and climb above 2.
            Run("axis 1 0", "wait 2", "click FlyButton", "axis 0 1", "wait 1");
            Assert.True(fly.active);
            Assert.False(Player.rb.useGravity);
            Assert.True(Player.transform.position.y > 2);
            // The soft camera rig takes half the climb's pitch.
            Assert.Equal(Angle(Player.transform.eulerAngles.x) / 2, Angle(Object.FindObjectOfType<CameraRig>().transform.eulerAngles.x), 0);

            // With the stick centred, holding Up for two seconds still flies forward, toward
            // negative z, past -5.
            Run("axis 0 0", "press UpButton", "wait 2");
            Assert.True(Player.transform.position.z < -5);

            // Back stick brings the player down toward the ground. Landing must return control to
            // walking with gravity on again.
            Run("release UpButton", "axis 0 -1", "wait 1.5", "axis 0 0", "click LandButton", "wait 1");
            Assert.True(Player.GetAbility<MoveAbility>().active);
            Assert.True(Player.rb.useGravity);

            Run("click AbilitiesShopButton", "click BuyFlySpeed", "click BuyFlyManeuver");
            // Each shop level scales flight. Speed goes from 3 to 3 × 1.2 = 3.6, and the turn rate
            // from 90 to 105 degrees per second.
            Assert.Equal(3 * 1.2f, fly.flySpeed, 3);
            Assert.Equal(90 + 15, fly.rotateSpeed);
        }

        [Fact]
        public void Job10_Fly_ALandingOnThePond_LeavesNoLandButtonForTheNextFlight()
        {
            // This route ends the descent over the pond, where the Land button must be showing.
            Run("click FlyButton", "axis 0 1", "wait 1", "axis 0 0", "press UpButton", "wait 2.2", "release UpButton", "axis 0 -1", "wait 1.5", "axis 0 0");
            Assert.True(Find("LandButton").activeSelf);

            // After landing on the water and walking out of it, a new flight must climb normally
            // and start with the Land button hidden, so its state does not carry over from the
            // pond landing.
            Run("click LandButton", "wait 1", "axis 0 1", "wait 5", "axis 0 0", "click FlyButton", "axis 0 1", "wait 1.5");
            Assert.True(Player.transform.position.y > 2);
            Assert.False(Find("LandButton").activeSelf);
        }

        [Fact]
        public void Job11_Climb_TheAlphaWalksUpTheWall_AndFallsOffWithItsButton()
        {
            var wall = Player.GetAbility<WallMoveAbility>();
            // Three grows reach the age whose wall walking is on, the same age the grow-up test
            // finds with walking off.
            Run("click GrowButton", "click GrowButton", "click GrowButton", "wait 0.5");
            Assert.True(wall.active);

            // Turning left toward the wall and walking into it for 3 s must climb above 2 and show
            // the Fall button.
            Run("axis -1 0", "wait 1", "axis 0 1", "wait 3", "axis 0 0");
            Assert.True(Player.transform.position.y > 2);
            Assert.True(Find("FallButton").activeSelf);

            // Falling gives gravity back and hides the button again.
            Run("click FallButton", "wait 0.3");
            Assert.True(Player.rb.useGravity);
            Assert.False(Find("FallButton").activeSelf);
        }

        [Fact]
        public void Job12_Swim_ThePondFloatsAndSlowsTheAnimal_UntilItLeaves()
        {
            var move = Player.GetAbility<MoveAbility>();
            // Four seconds forward reach the pond. Swimming scales the 0.8 base by 0.3, giving
            // 0.24, and keeps the body above 0.4.
            Run("axis 0 1", "wait 4");
            Assert.Equal(0.8f * 0.3f, move.speedMultiplyer, 3);
            Assert.True(Player.transform.position.y > 0.4f);

            // After seven more seconds the player is past z = 14 and out of the pond, and the base
            // multiplier is back.
            Run("wait 7");
            Assert.True(Player.transform.position.z > 14);
            Assert.Equal(0.8f, move.speedMultiplyer, 3);
        }

        [Fact]
        public void Job13_Stats_HungerThirstTirednessGrow_EnduranceComesBackAtRest_TheBarsShowIt()
        {
            var satiety = Player.GetAbility<Satiety>();
            var endurance = Player.GetAbility<Endurance>();
            // Sixty idle seconds at the satiety rate of -0.5 per second from the balance test take
            // 100 to about 70. The other ranges show water falling about 0.7 per second and
            // sleepiness about 0.3 per second.
            Run("wait 60");
            Assert.InRange(satiety.Value, 69, 70);
            Assert.InRange(Player.GetAbility<WaterStat>().Value, 57, 58);
            Assert.InRange(Player.GetAbility<Sleepinness>().Value, 81.5f, 82.5f);
            // The bar's fill is the value over a maximum of 100.
            Assert.Equal(satiety.Value / 100, Find<StatBar>("SatietyBar").fillAmount, 3);

            // Three seconds of sprinting drain 30 endurance, at 10 per second. Slow walking at a
            // stick of 0.3 then gives back 5 in one second, and standing still gives back 10, so
            // recovery is halved while moving.
            Run("axis 0 1", "press SprintButton", "wait 3", "release SprintButton");
            Assert.Equal(70, endurance.Value, 0);
            Run("axis 0 0.3", "wait 1");
            Assert.Equal(75, endurance.Value, 0);
            Run("axis 0 0", "wait 1");
            Assert.Equal(85, endurance.Value, 0);
        }

        [Fact]
        public void Job14_GrowUp_EachAgeSetsScaleStatsBlockedAbilitiesSeaGhostAndCamera_ThenWraps()
        {
            var move = Player.GetAbility<MoveAbility>();
            var ghost = Find("GhostAlly");
            // The first grow sets the next age. Its scale of 0.8 also reaches the camera rig, its
            // speed and damage multipliers become 0.9, the water plane moves to 0.7 and the ghost
            // ally is hidden.
            Run("click GrowButton");
            Assert.Equal(0.8f, Player.transform.localScale.x, 3);
            Assert.Equal(0.9f, move.speedMultiplyer, 3);
            Assert.Equal(0.9f, Player.GetAbility<AttackAbility>().damageMultiplier, 3);
            Assert.Equal(0.7f, GameObject.FindGameObjectWithTag("water").transform.position.y, 3);
            Assert.False(ghost.activeSelf);
            Assert.Equal(0.8f, CameraRigAgeScaler.Instance.objectToScale.localScale.x, 3);

            // At the third age walking is replaced by wall walking.
            Run("click GrowButton", "click GrowButton");
            Assert.False(move.active);
            Assert.True(Player.GetAbility<WallMoveAbility>().active);

            // A fourth grow wraps back to Cub, with walking and the ghost restored.
            Run("click GrowButton");
            Assert.Equal("Cub", Player.GetAbility<AgeAbility>().currentAge.name);
            Assert.True(move.active);
            Assert.True(ghost.activeSelf);
        }

        [Fact]
        public void Job15_Skins_TheChosenMaterialIsWorn_AnAgeOverridesIt_NewAlliesCopyIt()
        {
            // Item #1 is Black, going by the preview order in the shop test.
            Run("click SkinsShopButton", "click SkinItem (Clone)#1", "click CloseSkinsShop");
            Assert.Equal("Black", Skin(Player));

            // The age reached after three grows forces a Golden material. Wrapping back with the
            // fourth grow restores the bought Black one.
            Run("click GrowButton", "click GrowButton", "click GrowButton");
            Assert.Equal("Golden", Skin(Player));
            Run("click GrowButton");
            Assert.Equal("Black", Skin(Player));

            // An ally made from the prefab after the purchase must start in the player's chosen
            // skin.
            var ally = Object.Instantiate(GamePrefabs.Instance.allys[0]).GetComponent<Animal>();
            Assert.Equal("Black", Skin(ally));
        }

        [Fact]
        public void Job16_SkinsShop_PreviewsEachSkin_BuysTheSelected_AndKeepsIt()
        {
            // The true argument makes the search include inactive children, so a mannequin that is
            // switched off can still be read.
            string Preview(ShopItem item)
            {
                var customize = item.mannequin.GetComponentInChildren<CustomizeMaterialAbility>(true);
                return customize.materials[customize.selected].name;
            }
            Run("click SkinsShopButton");
            var items = Find("SkinsShop").GetComponentsInChildren<SkinShopItem>();
            Assert.Equal(new[] { "Grey", "Black", "White" }, items.Select(Preview));

            // Buying the Black skin logs an ad and an analytics event and takes its price of 100
            // from 300. The player preview then switches to Black.
            string log = Run("click SkinItem (Clone)#1");
            Assert.Contains("Ad: buyskin", log);
            Assert.Contains("Analytics: Buy Item = Skin 1", log);
            Assert.Equal(200, GameManager.Instance.crystals);
            Assert.Equal("Black", Preview(Find<ShopItem>("PlayerPreview")));

            // The White skin costs 300, more than the 200 left, so clicking it changes nothing.
            // After a reload the Black skin is still worn and marked Selected.
            Run("click SkinItem (Clone)#2", "load 1", "click SkinsShopButton");
            Assert.Equal(200, GameManager.Instance.crystals);
            Assert.Equal("Black", Skin(Player));
            Assert.Equal("Selected", Find("SkinsShop").GetComponentsInChildren<SkinShopItem>()[1].stateText.text);
        }

        [Fact]
        public void Job17_AbilitiesShop_EachLevelScalesItsAbility_AndLevelsAreKept()
        {
            // Adding 100 to the starting 300 gives exactly enough for the four upgrades, which
            // leave 0.
            GameManager.Instance.AddMoney(100);
            Run("click AbilitiesShopButton", "click BuyAttack", "click BuyHealth", "click BuySatiety", "click BuyGroup");
            Assert.Equal(0, GameManager.Instance.crystals);
            // Each level adds its step. Damage goes 20 + 5, the health maximum becomes (100 + 20)
            // × 0.8 = 96, and the satiety rate becomes -0.45.
            Assert.Equal(20 + 5, Player.GetAbility<AttackAbility>().damage);
            Assert.Equal((100 + 20) * 0.8f, Player.GetAbility<Health>().maxValue, 3);
            Assert.Equal(-0.5f + 0.05f, Player.GetAbility<Satiety>().regeneration, 3);

            // After reloading, the bought levels and their scaled values must still be there,
            // including a group size of 2 + 1.
            Run("load 1");
            Assert.Equal(1, Player.GetAbility<AttackAbility>().level);
            Assert.Equal(20 + 5, Player.GetAbility<AttackAbility>().damage);
            Assert.Equal(2 + 1, Player.GetAbility<GetAllysAbility>().GetScaledAbilityIntValue());
        }

        [Fact]
        public void Job18_Group_AnAllyIsRecruited_Follows_AndIsRebuiltOnTheNextLoad_CopyingHowTheLeaderMoves()
        {
            var female = Find<Bot>("FemaleWolf");
            // Turning left for one second faces the female. Recruiting her makes her an ally that
            // follows the player and shows the info text.
            Run("axis -1 0", "wait 1", "axis 0 0", "click GroupButton");
            Assert.True(female.GetAbility<AllyAbility>().isAlly);
            Assert.Same(Player.transform, female.GetAbility<PathFindAbility>().target);
            Assert.Equal("You've got a new animal in your group!", GameManager.Instance.infoText.text);

            // The reload rebuilds the recruited ally next to the player, and it is the group's
            // only member.
            Run("load 1", "wait 1");
            var ally = Assert.Single(Player.GetAbility<GetAllysAbility>().allies);
            Assert.True(Vector3.Distance(ally.transform.position, Player.transform.position) < 3);

            // When the leader flies, the ally must take to the air as well.
            Run("click FlyButton", "axis 0 1", "wait 1.5");
            Assert.True(ally.GetAbility<FlyAbility>().active);
        }

        [Fact]
        public void Job19_Children_BornAtHome_FedThreeTimesWithCarriedMeat_GrowUp_AndAreKept()
        {
            var female = Find("FemaleWolf");
            MakeAChild();
            var cub = Find<Bot>("WolfCub (Clone)");
            Assert.NotNull(cub);
            Assert.Equal(400, GameManager.Instance.crystals);
            Assert.True(Find("ChildTimerBar").activeSelf);

            // The route fetches the meat, carries it to the cub and feeds it. The extra Grab
            // clicks cover the drop and the feedings, and the final wait lets the cub grow up.
            Run("axis 0 1", "wait 1.1", "axis 0 0", "wait 0.2", "click GrabButton", "axis 1 0", "wait 2", "axis 0 1", "wait 0.2", "axis 0 0", "wait 0.5",
                "click GrabButton", "click GrabButton", "click GrabButton", "click GrabButton", "click GrabButton", "wait 1");
            Assert.Equal(1, PlayerPrefs.GetInt("grownChildsCount"));
            Assert.False(Find("ChildTimerBar").activeSelf);
            // This uses == rather than Assert.Null because a destroyed Unity object compares equal
            // to null through the overloaded operator, while the reference itself is still not
            // null.
            Assert.True(female == null);
            Assert.True(cub.GetAbility<PeacefulAbility>().active);
            var place = cub.transform.position;

            // The grown cub is saved where it stood and must come back within half a unit after a
            // reload.
            Run("load 1", "wait 1");
            Assert.True(Vector3.Distance(place, Find("WolfCub (Clone)").transform.position) < 0.5f);

            // With the grown cub in the group, the next birth takes the female as the partner.
            Run("axis 1 0", "wait 1", "axis 0 1", "wait 2.3", "axis 0 0", "wait 0.5", "click GroupButton", "load 1", "wait 1");
            // After the second birth the group still has exactly one ally, and it is a child.
            MakeAChild();
            Assert.NotNull(Assert.Single(Player.GetAbility<GetAllysAbility>().allies).GetAbility<ChildAbility>());
        }

        [Fact]
        public void Job20_WorldAnimals_BotsLiveInARingAroundThePlayer_AndAreReplacedFarAway()
        {
            var manager = BotManager.Instance;
            float Distance(Bot bot) => Vector3.Distance(bot.transform.position, Player.transform.position);
            // Three bots live in a ring 20 to 45 units from the player.
            Assert.Equal(3, manager.bots.Count);
            Assert.All(manager.bots, b => Assert.InRange(Distance(b), 20, 45));
            var old = manager.bots.ToList();

            // Moving the player far away must bring the ring back to three bots at the same
            // distances within two seconds. At least one old bot is destroyed, which the Unity
            // null comparison detects.
            Player.transform.position = new Vector3(-13, 0.3f, -73);
            Run("wait 2");
            Assert.Equal(3, manager.bots.Count);
            Assert.All(manager.bots, b => Assert.InRange(Distance(b), 20, 45));
            Assert.Contains(old, b => b == null);
        }

        [Fact]
        public void Job21_Camera_FollowsThePlayer_TurnsWithASwipe_AndRecentresWhenWalking()
        {
            var rig = Object.FindObjectOfType<CameraRig>().transform;
            var rigX = rig.GetChild(0);
            // A 300 pixel horizontal swipe turns the yaw child by -25 degrees, and a 120 pixel
            // vertical swipe pitches its child by -10 degrees, which is 12 pixels per degree both
            // ways.
            Run("drag -300 0", "drag 0 120");
            Assert.Equal(-25, Angle(rigX.localRotation.eulerAngles.y), 1);
            Assert.Equal(-10, Angle(rigX.GetChild(0).localRotation.eulerAngles.x), 1);

            // Walking for a second brings the rig onto the player and recentres the yaw to 0.
            Run("axis 0 1", "wait 1");
            Assert.True(Vector3.Distance(Player.transform.position, rig.position) < 0.01f);
            Assert.Equal(0, Angle(rigX.localRotation.eulerAngles.y), 1);
        }

        [Fact]
        public void Job22_BalanceData_LoadsAbilitiesFoodRewardsShopParametersAndSkins()
        {
            // These are base values read from the balance data before any upgrade; later tests
            // scale them.
            Assert.Equal(20, Player.GetAbility<AttackAbility>().GetScaledAbilityFloatValue());
            Assert.Equal(1.5f, Player.GetAbility<SprintAbility>().GetScaledAbilityFloatValue());
            Assert.Equal(30, Player.GetAbility<HowlAbility>().GetScaledAbilityFloatValue());
            Assert.Equal(2, Player.GetAbility<GetAllysAbility>().GetScaledAbilityIntValue());
            Assert.Equal(-0.5f, Player.GetAbility<Satiety>().regeneration);
            Assert.Equal(20, Find<Food>("Meat").healthRestore);
            Assert.Equal(40, Find<Food>("Meat").satietyRestore);
            Assert.Equal(300, GameRewardsController.Instance.rewards.Single(r => r.name == "GrowAChild").value);
            Assert.Equal(50, GameManager.Instance.standartReward);
            Assert.Equal(1000, GameManager.Instance.paidVersionStartMoney);

            Run("click SkinsShopButton");
            // The three skin prices 0, 100 and 300 are what the skins shop test relies on.
            Assert.Equal(new[] { 0, 100, 300 }, Find<SkinsShop>("SkinsShop").skins.Select(s => s.price));
        }

        [Fact]
        public void Job23_Missions_EachIsCountedByItsJob_PaidAndFollowedByTheNext()
        {
            var missions = MissionManager.Instance;
            // The route kills the deer and turns around. A boar is then put one unit in front of
            // the player with 1 health, so one hit kills it, and a grow advances the missions to
            // finding a female.
            Run("click AttackButton", "click AttackButton", "click AttackButton", "wait 1", "axis 1 0", "wait 2", "axis 0 0");
            var boar = Object.Instantiate(GamePrefabs.Instance.bots[1], Player.transform.position + Player.transform.forward, Quaternion.identity);
            boar.GetAbility<Health>().Value = 1;
            Run("click AttackButton", "wait 1", "click GrowButton");
            Assert.Equal("FindFemale", missions.CurrentMission.name);

            // Recruiting the female and walking home moves on to the birth mission. Eight seconds
            // after the birth the growing mission is current.
            Run("axis 1 0", "wait 1", "axis 0 0", "click GroupButton", "axis 1 0", "wait 2", "axis 0 1", "wait 1.9", "axis 0 0", "wait 0.5");
            Assert.Equal("MakeAChild", missions.CurrentMission.name);
            Run("click MakeChildButton", "wait 8");
            Assert.Equal("GrowAChild", missions.CurrentMission.name);

            var parent = Player.GetAbility<MakeChildAbility>();
            // Calling Fed three times stands in for the feeding walk of the children test and
            // finishes the last mission, leaving none.
            parent.Fed();
            parent.Fed();
            parent.Fed();
            Assert.Null(missions.CurrentMission);
            // The seven mission rewards add up to 1350. With the other terms the expected total is
            // 1825 crystals.
            int rewards = 100 + 150 + 150 + 200 + 200 + 250 + 300;
            Assert.Equal(300 + 25 + 50 + 100 + rewards, GameManager.Instance.crystals);
        }

        [Fact]
        public void Job24_Menu_ThePlayerStandsInert_TheCountersAndTheDailyRewardShow()
        {
            // After the deer is killed the menu is loaded. There the player's abilities are all
            // off, the crystal counter shows the 425 from the hunt, experience shows 0 and today's
            // daily reward is the first day.
            Run("click AttackButton", "click AttackButton", "click AttackButton", "load 0", "wait 0.5");
            Assert.All(Player.abilities, a => Assert.False(a.active));
            Assert.Equal("425", Find<Text>("Crystals").text);
            Assert.Equal("0", Find<Text>("Xp").text);
            Assert.Equal("Day1", Object.FindObjectOfType<DailyReward>().todayImage.sprite.name);
        }

        [Theory]
        [InlineData("LANRIDOR", "publisher03", "LANRIDOR,+Llc")]
        [InlineData("Fensa Zo", "publisher06", "FensaZo")]
        public void Job25_Links_OpenTheCompanysAddresses_AndTheRatePanelMailsOrOpensTheStore(string company, string publisher, string developer)
        {
            // The company name chosen before loading the menu decides which publisher and
            // developer the links point to.
            Application.companyName = company;
            Run("load 0");
            string store = "OpenURL: market://details?id=" + Application.bundleIdentifier;
            // Each button click must log exactly one OpenURL line, which the trimmed log is
            // compared against.
            Assert.Equal("OpenURL: http://" + publisher + ".example/privacy-policy", Run("click PolicyButton").Trim());
            Assert.Equal(store, Run("click RateButton").Trim());
            Assert.Equal("OpenURL: https://play.google.com/store/apps/developer?id=" + developer, Run("click MoreGamesButton").Trim());
            // A low rating of 2 opens a mail with the rating in the body and lights the first two
            // stars. A rating of 5 opens the store page instead.
            Assert.Equal("OpenURL: mailto:contact@" + publisher + ".example?subject=AnimalLife&body=I%20rate%20this%20game%20at%202", Run("click Star2").Trim());
            Assert.Equal(new[] { true, true, false, false, false }, Object.FindObjectOfType<RateAs>().starsOn.Select(s => s.activeSelf));
            Assert.Equal(store, Run("click Star5").Trim());
        }
    }
}

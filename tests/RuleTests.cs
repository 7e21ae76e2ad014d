/*
 * Drives the game's rules through the example scene and asserts on the state they leave behind.
 * Each test starts from the engine, prefs and seed that TestScene resets, with level 1 loaded by
 * the constructor. Tests either change objects directly or feed text commands through Run.
 * Engine.Run and Engine.Frame advance simulated time, so each wait sets how far a rule has gone
 * before an assert. Several tests reload level 1 partway through to check that crystals, missions
 * and skins survive through PlayerPrefs.
 */
using System.Linq;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;
using UnityStub;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules and branches the jobs rest on, each driven in the example's game scene.
    /// </summary>
    public class RuleTests : TestScene
    {
        public RuleTests()
        {
            // The base constructor runs first, so the scene loads into a freshly reset engine with
            // empty prefs and the balance sheet id already set.
            Run("load 1");
        }

        /// <summary>
        /// The first row kills by overkill. The second kills with zero damage through the kill
        /// flag, silently, so the death animator flag stays unset.
        /// </summary>
        [Theory]
        [InlineData(1000f, false, false)]
        [InlineData(0f, true, true)]
        public void ApplyDamage_ReportsTheKillOnce_AndTheDeathStopsTheBody(float damage, bool kill, bool silent)
        {
            var deer = Find<Bot>("Deer");
            var health = deer.GetAbility<Health>();

            // Only the killing call returns true. A hit before it or after death returns false, so
            // each death is reported once.
            Assert.False(health.ApplyDamage(10));
            Assert.True(health.ApplyDamage(damage, kill, silent));
            Assert.False(health.ApplyDamage(10));

            Assert.Equal(0, health.Value);
            // Death switches off every other ability on the body, while Health itself is left out
            // of the check.
            Assert.All(deer.abilities.Where(a => a != health), a => Assert.False(a.active));
            Assert.Equal(!silent, deer.animator.GetBool("death"));
        }

        /// <summary>
        /// With dead set, the player is killed before sleepiness drops, and the asserts expect no
        /// forced sleep.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RunningLowOnSleep_StopsTimeForTheForcedSleep_UnlessDead(bool dead)
        {
            var sleepiness = Player.GetAbility<Sleepinness>();
            var health = Player.GetAbility<Health>();
            health.Value = 10;
            if (dead)
            {
                health.ApplyDamage(1000);
            }

            sleepiness.Value = 0.2f;
            // Two seconds after sleepiness falls to 0.2, a living player has time stopped
            // (timeScale 0) for the forced sleep, while a dead one keeps 1.
            Engine.Run(2);
            Assert.Equal(dead ? 1 : 0, Time.timeScale);

            // Six more seconds end the sleep. Time runs again, health is full and sleepiness
            // equals forcedSleepRegen to the nearest unit; the dead player stays at zero and can't
            // move.
            Engine.Run(6);
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(dead ? 0 : health.maxValue, health.Value);
            Assert.Equal(dead ? 0 : Player.GetAbility<SleepAbility>().forcedSleepRegen, sleepiness.Value, 0);
            Assert.Equal(!dead, Player.GetAbility<MoveAbility>().active);
        }

        [Fact]
        public void ButtonCooldown_KeepsTheButtonOffForItsMinutes_EvenWhenHiddenMeanwhile()
        {
            var button = Find<Button>("HowlButton");
            var cooldown = button.GetComponentInChildren<btnCd>(true);

            // The times add up as 10 + 5 hidden + 14.8 = 29.8, which still leaves the button off
            // at CD_multiplier 0.5. A further 0.3, reaching 30.1, frees it, so the time spent
            // hidden still counts toward the cooldown.
            Run("click HowlButton", "wait 10");
            cooldown.gameObject.SetActive(false);
            Engine.Run(5);
            cooldown.gameObject.SetActive(true);
            Engine.Run(14.8f);
            Assert.Equal(0.5f, cooldown.CD_multiplier);
            Assert.False(button.interactable);
            Assert.True(cooldown.image.fillAmount > 0);

            Engine.Run(0.3f);
            Assert.True(button.interactable);
        }

        [Fact]
        public void TriggerCollider_ChecksWhatEntersAndUnchecksWhatLeaves()
        {
            var trigger = Player.GetComponentInChildren<PlayerTriggerCollider>();
            var eat = Player.GetAbility<EatAbility>();
            var meat = Find("Meat");

            // One unit ahead of the player is inside the trigger, so one frame adds the meat and
            // points the eat ability at its Food.
            meat.transform.position = Player.transform.position + Player.transform.forward;
            Engine.Frame();
            Assert.Contains(meat, trigger.collidedObjects);
            Assert.True(eat.active);
            Assert.Same(meat.GetComponent<Food>(), eat.food);

            // At z -20 the meat is outside the trigger, so the next frame removes it, switches
            // eating off and clears the food.
            meat.transform.position = new Vector3(0, 0.15f, -20);
            Engine.Frame();
            Assert.DoesNotContain(meat, trigger.collidedObjects);
            Assert.False(eat.active);
            Assert.Null(eat.food);
        }

        [Fact]
        public void PathFind_SteersToTheTarget_StopsThere_AndStillTurnsToFaceIt()
        {
            var deer = Find<Bot>("Deer");
            var path = deer.GetAbility<PathFindAbility>();
            var target = new GameObject("Target").transform;
            path.target = target;

            // Ten units straight ahead the deer hasn't arrived, and it steers along its own
            // forward.
            target.position = deer.transform.position + deer.transform.forward * 10;
            Engine.Frame();
            Assert.False(path.TargetReached);
            Assert.True(Vector3.Distance(deer.transform.forward, path.moveDirection) < 0.01f);

            // One unit behind counts as reached, and the move direction drops to zero.
            target.position = deer.transform.position - deer.transform.forward;
            Engine.Frame();
            Assert.True(path.TargetReached);
            Assert.Equal(Vector3.zero, path.moveDirection);

            // Once it must face the target, the direction becomes a unit vector again even though
            // the target is already reached.
            path.needToLookAtTarget = true;
            Engine.Frame();
            Assert.Equal(1, path.moveDirection.magnitude, 3);
        }

        [Fact]
        public void Eating_BitesTheFoodUntilFinished_ThenDropsIt()
        {
            var eat = Player.GetAbility<EatAbility>();
            var satiety = Player.GetAbility<Satiety>();
            var meat = Find<Food>("Meat");
            satiety.Value = 20;
            meat.transform.position = Player.transform.position + Player.transform.forward;
            Engine.Frame();

            Run("click EatButton");
            // Each click adds biteSize/size to the meat's progress and that share of
            // satietyRestore to satiety. For example, a bite of 1 on size 4 gives 0.25 progress
            // and 20 + 0.25 * satietyRestore.
            float part = eat.biteSize / meat.size;
            Assert.Equal(part, meat.progress, 4);
            Assert.Equal(20 + part * meat.satietyRestore, satiety.Value, 1);

            // Ceiling counts the last, partial bite, so with part 0.3, four bites are needed: one
            // already taken and three more clicks.
            int bites = (int)System.Math.Ceiling(1 / part);
            Run(Enumerable.Repeat("click EatButton", bites - 1).ToArray());
            Assert.Null(eat.food);
            Assert.True(meat.progress >= 1);
            Assert.False(eat.active);
            // The finished meat is destroyed a little later, and Unity's overloaded == reports a
            // destroyed object as null.
            Engine.Run(1.1f);
            Assert.True(meat == null);
        }

        [Fact]
        public void AnAllyThatLeavesTheTrigger_IsNoLongerRecruitable()
        {
            var group = Player.GetAbility<GetAllysAbility>();
            var female = Find("FemaleWolf");

            female.transform.position = Player.transform.position + Player.transform.forward;
            Engine.Frame();
            Assert.True(group.active);

            // Far outside the trigger, the female can't be recruited: Act leaves allies empty and
            // she isn't marked as an ally.
            female.transform.position = new Vector3(-20, 0.4f, 0);
            Engine.Frame();
            Assert.False(group.active);
            group.Act();
            Assert.Empty(group.allies);
            Assert.False(female.GetComponentInChildren<AllyAbility>().isAlly);
        }

        /// <summary>
        /// Crystals start at 300. A price of 301 is refused and leaves 300, a price of 300 is paid
        /// and leaves 0, and the reload shows the balance was saved.
        /// </summary>
        [Theory]
        [InlineData(301, false, 300)]
        [InlineData(300, true, 0)]
        public void Buy_SpendsOnlyCrystalsThereAre_AndKeepsWhatIsLeft(int price, bool bought, int left)
        {
            Assert.Equal(bought, GameManager.Instance.Buy(price));
            Assert.Equal(left, GameManager.Instance.crystals);

            Run("load 1");
            Assert.Equal(left, GameManager.Instance.crystals);
        }

        [Fact]
        public void AMissionCountsOnlyItsTaskType_ThenPaysItsRewardAndMovesOn()
        {
            var missions = MissionManager.Instance;

            // The first mission counts only KillPeacefulAnimal, so a predator kill leaves progress
            // at 0.
            Mission.Progress(TaskType.KillPredator);
            Assert.Equal(0, missions.progress);

            // One peaceful kill finishes the first mission, adds its 100 crystals to the 300 and
            // makes Hunter current, which a reload keeps.
            Mission.Progress(TaskType.KillPeacefulAnimal);
            Assert.Equal("Hunter", missions.CurrentMission.name);
            Assert.Equal(300 + 100, GameManager.Instance.crystals);

            Run("load 1");
            Assert.Equal("Hunter", MissionManager.Instance.CurrentMission.name);
        }

        [Theory]
        [InlineData(null)]
        [InlineData("NoSuchSheets")]
        public void WithoutBalanceSheets_NothingLoads_AndTheSceneKeepsItsValues(string sheetId)
        {
            // The id is static, so overriding the "AnimalBalance" set by the base constructor
            // before reloading decides which sheets the new scene sees.
            GameManager.balanceSheetId = sheetId;
            Run("load 1");

            // With nothing loaded, the reward fields stay zero or empty and the Meat keeps the
            // scene's own value of 15.
            Assert.Equal(0, GameManager.Instance.standartReward);
            Assert.Empty(GameRewardsController.Instance.rewards);
            Assert.Equal(15, Find<Food>("Meat").healthRestore);
            Assert.Equal(0, Player.GetAbility<GetAllysAbility>().GetScaledAbilityIntValue());
        }

        [Theory]
        [InlineData(99, false)]
        [InlineData(100, true)]
        public void ASkinIsBoughtOnlyWithEnoughCrystals_AndSelectedStaysOnTheWornSkin(int crystals, bool bought)
        {
            // Spending 300 - crystals leaves exactly 99 or 100, just below or at what the second
            // skin needs here.
            GameManager.Instance.Buy(300 - crystals);
            Run("click SkinsShopButton", "click SkinItem (Clone)#1");

            var items = Find("SkinsShop").GetComponentsInChildren<SkinShopItem>();
            // If the purchase goes through, the new skin becomes Selected and the first shows
            // Select. If it is refused, the first skin stays Selected.
            Assert.Equal(bought ? "Select" : "Selected", items[0].stateText.text);
            Assert.Equal(bought ? "Selected" : "Select", items[1].stateText.text);
            Assert.Equal(bought ? 1 : 0, Player.GetAbility<CustomizeMaterialAbility>().selected);

            // After the reload, both the remaining crystals (0 or 99) and the worn material
            // persist.
            Run("load 1");
            Assert.Equal(bought ? 0 : crystals, GameManager.Instance.crystals);
            Assert.Equal(bought ? "Black" : "Grey", Skin(Player));
        }

        [Fact]
        public void AnAbilityLevel_IsRefusedWithoutCrystals_AndPastTheLastLevel()
        {
            GameManager.Instance.crystals = 99;
            Run("click AbilitiesShopButton", "click BuyJump");
            // 99 crystals are not enough for a level, so it stays at 0.
            Assert.Equal(0, Player.GetAbility<JumpAbility>().level);

            GameManager.Instance.crystals = 1000;
            // Four clicks with 1000 crystals buy three levels for 700 in total. The fourth is
            // refused with a console line that Run captures.
            string output = Run("click BuyJump", "click BuyJump", "click BuyJump", "click BuyJump");
            Assert.Equal(3, Player.GetAbility<JumpAbility>().level);
            Assert.Equal(1000 - 700, GameManager.Instance.crystals);
            Assert.Contains("at its last level", output);
        }

        [Theory]
        [InlineData(1, 50)]
        [InlineData(3, 100)]
        public void TheKillOfAnAggressiveAnimalPays50_AndOfABoss100(int prefab, int paid)
        {
            // Moving right for two seconds and stopping sets the player's place. The bot spawned
            // in front with 1 health then dies to a single attack: prefab 1 pays 50, prefab 3 pays
            // 100.
            Run("axis 1 0", "wait 2", "axis 0 0");
            var bot = Object.Instantiate(GamePrefabs.Instance.bots[prefab], Player.transform.position + Player.transform.forward, Quaternion.identity);
            bot.GetAbility<Health>().Value = 1;

            Run("click AttackButton");
            Assert.Equal(300 + paid, GameManager.Instance.crystals);
        }

        [Theory]
        [InlineData(50f, 0.5f)]
        [InlineData(0f, 0f)]
        public void HealthRegenerates_OnlyWhileFed(float satiety, float perSecond)
        {
            // At satiety 50, health gains 0.5 a second, so 40 becomes 41 after two seconds; at
            // satiety 0 it stays at 40.
            var health = Player.GetAbility<Health>();
            Player.GetAbility<Satiety>().Value = satiety;
            health.Value = 40;

            Run("wait 2");
            Assert.Equal(40 + 2 * perSecond, health.Value, 1);
        }

        [Fact]
        public void AtTheLastAge_ThePlayersStatsAreKeptFull()
        {
            // Three growth clicks reach the last age, after which satiety set to 50 is back at its
            // maximum one second later.
            Run("click GrowButton", "click GrowButton", "click GrowButton");
            var satiety = Player.GetAbility<Satiety>();
            satiety.Value = 50;

            Run("wait 1");
            Assert.Equal(satiety.maxValue, satiety.Value);
        }

        [Fact]
        public void AnAlly_DefendsAgainstAnAggressiveAnimal_WhileThePlayerStandsStill()
        {
            // The female is placed ahead so the click recruits her. The boar spawns 6 right and 3
            // back while the player never attacks, so the test credits any lost health to the
            // ally.
            Find("FemaleWolf").transform.position = Player.transform.position + Player.transform.forward;
            Run("wait 0.1", "click GroupButton");
            var boar = Object.Instantiate(GamePrefabs.Instance.bots[1], Player.transform.position + new Vector3(6, 0.4f, -3), Quaternion.identity);
            var health = boar.GetAbility<Health>();

            Run("wait 10");

            Assert.True(health.Value < health.maxValue);
        }

        [Fact]
        public void PastTheGroupsCap_NoOneIsRecruited_AndTheInfoAsksForTheUpgrade()
        {
            // All three females are walked in front in turn and clicked. The log keeps only the
            // last round's output, which is the refused third recruit under the cap of 2.
            var females = Object.FindObjectsOfType<AllyAbility>().Select(a => a.animal).ToList();
            string log = "";
            foreach (var female in females)
            {
                female.transform.position = Player.transform.position + Player.transform.forward;
                log = Run("wait 0.1", "click GroupButton");
            }

            Assert.Equal(3, females.Count);
            Assert.Equal(2, Player.GetAbility<GetAllysAbility>().allies.Count);
            Assert.Contains("Allies overflow", log);
            Assert.Equal("Upgrade your group ability in shop to get more animals!", GameManager.Instance.infoText.text);
        }

        [Fact]
        public void AnAggressiveBoss_ChasesAndBitesInsideItsRadius_GivesUpPastTheOther_AndWalksBack()
        {
            // At z -30 the bear stays calm while the player is far. Moved to z -20, 10 units off,
            // the player gets chased and bitten below 80 health.
            var bear = Object.Instantiate(GamePrefabs.Instance.bots[3], new Vector3(0, 0.8f, -30), Quaternion.identity);
            var aggressive = bear.GetAbility<AgressiveAbility>();
            var path = bear.GetAbility<PathFindAbility>();
            Run("wait 1.5");
            Assert.False(aggressive.activated);

            Player.transform.position = new Vector3(0, 0.3f, -20);
            Run("wait 5");
            Assert.True(aggressive.activated);
            Assert.Same(Player.transform, path.target);
            Assert.True(Player.GetAbility<Health>().Value < 80);

            // Placing the player at z 20 and the bear at x 25 takes them past the give-up
            // distance, so the bear heads back to BossStartPos.
            Player.transform.position = new Vector3(0, 0.3f, 20);
            bear.transform.position = new Vector3(25, 0.8f, -30);
            Run("wait 1.5");
            Assert.False(aggressive.activated);
            Assert.Equal("BossStartPos", path.target.name);

            // Given up with the player still in its trigger, the next chase has to reach the player to bite.
            var health = Player.GetAbility<Health>();
            Player.transform.position = bear.transform.position + new Vector3(0, -0.5f, 10);
            Run("wait 5");
            Player.transform.position = new Vector3(0, 0.3f, 80);
            bear.transform.position = new Vector3(0, 0.8f, 81.2f);
            Run("wait 1.5");
            // The player stands 1.2 from the bear and is then moved 8 units sideways, so health
            // only drops if the new chase closes that gap.
            float before = health.Value;
            Player.transform.position = new Vector3(8, 0.3f, 81.2f);
            Run("wait 5");
            Assert.True(health.Value < before);
        }

        [Fact]
        public void WhenHurt_ANeutralAnimalTurnsAggressive_AndAPeacefulOneFlees()
        {
            var deer = Find<Bot>("Deer");
            // The bison stays passive until hurt and then turns aggressive, while the hurt deer
            // heads for a child of WayPoints.
            var bison = Object.Instantiate(GamePrefabs.Instance.bots[2], new Vector3(0, 0.8f, -8), Quaternion.identity);
            Run("wait 1.5");
            Assert.False(bison.GetAbility<AgressiveAbility>().activated);

            deer.GetAbility<Health>().ApplyDamage(5);
            bison.GetAbility<Health>().ApplyDamage(5);
            Run("wait 1.5");
            Assert.True(bison.GetAbility<AgressiveAbility>().activated);
            Assert.Equal("WayPoints", deer.GetAbility<PathFindAbility>().target.parent.name);
        }

        [Fact]
        public void AnUnfedChildStarvesAfter90s_AndTheCurrentMissionStartsOver()
        {
            var missions = MissionManager.Instance;
            // Raising the first mission's count to 2 leaves progress at 1 after one kill, so the
            // reset to 0 can be seen.
            missions.missions[0].count = 2;
            Mission.Progress(TaskType.KillPeacefulAnimal);
            MakeAChild();
            var cub = Find<Bot>("WolfCub (Clone)");

            // Ninety seconds unfed kills the cub, shows the starvation message and zeroes mission
            // progress both in memory and in PlayerPrefs.
            Run("wait 90");
            Assert.Equal(0, cub.GetAbility<Health>().Value);
            Assert.Equal("All your childs starved to death.", GameManager.Instance.infoText.text);
            Assert.Equal(0, missions.progress);
            Assert.Equal(0, PlayerPrefs.GetInt("missionProgress"));
        }
    }
}

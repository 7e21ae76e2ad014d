/*
 * Keeps bots populated around the player. Start caches squared spawn radii, spawns a first batch
 * of bots and the allies through Initialize, then starts a coroutine that keeps refilling free
 * waypoints that lie inside the distance ring. Each frame, Update checks one slice of the bots
 * list and destroys any bot beyond the maximum distance. spawnedTransforms marks the waypoints
 * that hold a bot, and RemoveBot frees that waypoint and list entry so the coroutine can spawn
 * there again.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LANRIDOR;

//  Спавнер ботов, который следит за тем, чтобы на карте находилось определённое кол-во ботов

public class BotManager : MonoBehaviour {

    private static BotManager instance;
    /// <summary>
    /// Finds the first BotManager in the scene on first access and caches it. It stays null while
    /// no BotManager exists.
    /// </summary>
    public static BotManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<BotManager>();
            }
            return instance;
        }
    }

    public float minBotSpawnDistance = 100;         // Минимальное расстояние спавна ботов от игрока
    public float maxBotSpawnDistance = 150;         // Максимальное расстояние спавна ботов от игрока

    public int maxActiveBots = 30;                  // Максимальное кол-во активных ботов
    public int allysCount = 5;                      // Кол-во союзников на карте

    /// <summary>
    /// The coroutine yields once more than this many candidate points have been tried in a frame.
    /// With 10 it yields after the 11th try.
    /// </summary>
    public int respawnSpeed = 10;                    // Скорость спавна ботов (кол-во спавнов за фрейм)

    public int botCheckStep = 10;                   // Кол-во проверок ботов за фрейм


    /// <summary>
    /// Index of the slice Update checks. A slice covers bots from currentStep * botCheckStep up to
    /// botCheckStep entries further.
    /// </summary>
    public int currentStep;                         // Текущий шаг проверки ботов

    public Transform wayPointsContainer;            // Родитель метокключевых точек, рядом с которыми спавнятся боты
    [HideInInspector]
    public Transform[] wayPoints;                   // Больбовые поинты рядом с которыми появятся боты

    /// <summary>
    /// Waypoints occupied by a spawned bot, one entry per spawn. Entries are removed only by
    /// RemoveBot.
    /// </summary>
    public List<Transform> spawnedTransforms;

    public Transform allysPointsContainer;          // Родитель позиций, где спавняться союзники
    [HideInInspector]
    public Transform[] allysPoints;                 // Позиции союзников

    [HideInInspector]
    public List<Bot> bots;



    /// <summary>
    /// Squared radii let distance tests use sqrMagnitude without a square root. For example, a
    /// maximum of 150 is stored as 22500.
    /// </summary>
    private float sqrMaxBotDistance;
    private float sqrMinBotDistance;

    private Transform player;

    private Transform botContainer;



    /// <summary>
    /// Fills the point arrays in Awake so they are ready when Start calls Initialize.
    /// </summary>
    void Awake () {

        wayPoints = wayPointsContainer.Childs();
        allysPoints = allysPointsContainer.Childs();
    }
	
	// Определяем дистанции
	void Start () {

        botContainer = new GameObject("BotsContainer").transform;

        // Every distance test measures from this transform, so a Player must exist when Start
        // runs.
        player = Player.Instance.transform;
       
        sqrMaxBotDistance = maxBotSpawnDistance * maxBotSpawnDistance;
        sqrMinBotDistance = minBotSpawnDistance * minBotSpawnDistance;

        Initialize();

        StartCoroutine(InstantiateBotsCoroutine());
    }
	
	// Проверяем ботов, отведённых для проверки в этом кадре
	void Update () {

        // Example with botCheckStep 10 and 25 bots: frames check 0-9, 10-19 and 20-24. After the
        // third frame currentStep is 3 and 30 > 25, so it wraps to 0. With 20 bots, one frame with
        // t = 20 checks nothing before the wrap.
        int t = currentStep * botCheckStep;

        for (int i = t; i < t + botCheckStep && i < bots.Count; i++)
        {
            CheckBot(bots[i]);
        }

        currentStep++;

        if (currentStep * botCheckStep > bots.Count)
        {
            currentStep = 0;
        }
    }

    /// <summary>
    /// Draws waypoints at random without replacement from a copy. i advances only on a successful
    /// spawn, so the loop ends at maxActiveBots bots or when every point has been tried. Points
    /// outside the ring are dropped for this pass.
    /// </summary>
    private void Initialize()
    {
        var botPoints = new List<Transform>(wayPoints);

        for (int i = 0; i < maxActiveBots && botPoints.Count > 0;)
        {
            int t = Random.Range(0, botPoints.Count);

            var randomPoint = botPoints[t];

            float sqrDistance = (player.position - randomPoint.position).sqrMagnitude;

            // Both bounds are exclusive, so a point exactly at the minimum or maximum distance is
            // skipped.
            if(sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance)
            {
                var b = GamePrefabs.Instance.bots.RandomItem();

                Vector3 pos = randomPoint.position;

                // Prefabs whose name contains "eagle", in any case, spawn 5 units above the point.
                if(b.name.ToLower().Contains("eagle"))
                {
                    pos += 5 * Vector3.up;
                }

                var newBot = Instantiate(b, pos, randomPoint.rotation, botContainer);

                bots.Add(newBot);
                newBot.spawnPoint = randomPoint;
                spawnedTransforms.Add(randomPoint);
                i++;
            }

            botPoints.RemoveAt(t);
        }

        // Shuffles the ally points by a random sort key and takes up to allysCount distinct
        // points. Allies are kept out of bots and spawnedTransforms, so Update never culls them by
        // distance.
        allysPoints
            .OrderBy(random => Random.Range(0f, 1f))
            .Take(allysCount)
            .ToList()
            .ForEach(point =>
        {
            Instantiate(GamePrefabs.Instance.allys.RandomItem(), point.position.RandomizeXZ(2), point.rotation, botContainer);
        });
    }


    /// <summary>
    /// Runs forever. Each pass copies the waypoints without the occupied ones, waits a frame, then
    /// spawns until the occupied count reaches maxActiveBots or the candidates run out.
    /// </summary>
    private IEnumerator InstantiateBotsCoroutine ()
    {
        while (true)
        {
            var botPoints = new List<Transform>(wayPoints);
            botPoints.RemoveAll(o => spawnedTransforms.Contains(o));

            // This guarantees one yield per pass. Without it, a pass with nothing to spawn would
            // loop without ever yielding and freeze the frame.
            yield return 0;

            // The limit counts occupied waypoints, not bots.Count.
            int spawnedCount = spawnedTransforms.Count;

            for (int i = 0; spawnedCount < maxActiveBots && botPoints.Count > 0;)
            {
                int randomIndex = Random.Range(0, botPoints.Count);

                var randomPoint = botPoints[randomIndex];

                float sqrDistance = (player.position - randomPoint.position).sqrMagnitude;

                if (sqrDistance > sqrMinBotDistance && sqrDistance < sqrMaxBotDistance)
                {
                    var b = GamePrefabs.Instance.bots.RandomItem();

                    Vector3 pos = randomPoint.position;
                    if (b.name.ToLower().Contains("eagle"))
                    {
                        pos += 5 * Vector3.up;
                    }

                    var newBot = Instantiate(b, pos, randomPoint.rotation, botContainer);

                    bots.Add(newBot);
                    newBot.spawnPoint = randomPoint;
                    spawnedTransforms.Add(randomPoint);
                    spawnedCount++;
                }

                botPoints.RemoveAt(randomIndex);

                // i counts tried points, not spawns, so rejected points also use up the per-frame
                // allowance.
                i++;
                if (i > respawnSpeed)
                {
                    i = 0;
                    yield return 0;
                }
            }
        }
    }
    
    private void CheckBot (Bot bot)
    {
        CheckBot(bot.gameObject);
    }
    /// <summary>
    /// Only the maximum distance is enforced, so bots that come inside the minimum radius stay.
    /// </summary>
    private void CheckBot (GameObject bot)
    {
        float sqrDistance = (player.position - bot.transform.position).sqrMagnitude;
        
        if(sqrDistance > sqrMaxBotDistance)
        {
            Destroy(bot);
            return;
        }
    }

    /// <summary>
    /// A null bot is ignored. Freeing the spawn point makes it a candidate again on the coroutine's
    /// next pass. List.Remove does nothing if the bot is not in the list.
    /// </summary>
    public void RemoveBot(Bot bot)
    {
        if(bot == null)
        {
            return;
        }

        if(bot.spawnPoint != null)
        {
            spawnedTransforms.Remove(bot.spawnPoint);
        }

        bots.Remove(bot);
    }
}

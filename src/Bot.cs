/*
 * Drives an Animal from its PathFindAbility. Every frame the path direction, converted to local
 * space, becomes the MoveAbility input. When mustLookOnTarget is set, a living bot faces its
 * target once the target is reached. Start resolves abilities, which Animal.Awake has already
 * indexed, and creates a colored map mark for allies and bosses. Destruction removes the bot from
 * BotManager.
 */
using UnityEngine;

public class Bot : Animal
{
    protected Health health;

    private MoveAbility moveAbility;
    private PathFindAbility pathFindAbility;

    public bool mustLookOnTarget;
    [HideInInspector]
    public Transform spawnPoint;

    protected virtual void Start()
    {
        moveAbility = GetAbility<MoveAbility>();
        pathFindAbility = GetAbility<PathFindAbility>();

        CreateMark();

        health = GetAbility<Health>();
    }

    void CreateMark()
    {
        
        // The ally check wins over the boss check. Ally children get green, other allies yellow
        // and bosses red. Any other bot gets no mark, so mapMark stays null and Animal.Update
        // skips it.
        if(GetAbility<AllyAbility>())
        {
            var mapPrefab = GamePrefabs.Instance.mapMark;
            mapMark = Instantiate(mapPrefab, transform.position + 10 * Vector3.up, mapPrefab.transform.rotation);
            mapMark.transform.SetParent(LANRIDOR.GameManager.Instance.mapMarksContainer);
            var mapRenderer = mapMark.GetComponentInChildren<Renderer>();
            // Reading Renderer.material gives this renderer its own material instance, so
            // recoloring one mark leaves the prefab and the other marks unchanged.
            Material mat = mapRenderer.material;
            if (GetAbility<ChildAbility>())
            {
                mat.color = Color.green;
            }
            else
            {
                mat.color = Color.yellow;
            }

        }
        else if (GetAbility<BossAbility>())
        {
            var mapPrefab = GamePrefabs.Instance.mapMark;
            mapMark = Instantiate(mapPrefab, transform.position, mapPrefab.transform.rotation);
            mapMark.transform.parent = LANRIDOR.GameManager.Instance.mapMarksContainer;
            var mapRenderer = mapMark.GetComponentInChildren<Renderer>();
            Material mat = mapRenderer.material;
            mat.color = Color.red;
        }
    }

    public void HideMark()
    {
        if (mapMark != null)
        {
            mapMark.SetActive(false);
        }
    }

    protected override void Update()
    {
        base.Update();
        if (pathFindAbility.active)
        {
            // The path direction is in world space, and MoveAbility takes it relative to the bot,
            // e.g. a target straight ahead becomes positive z.
            Vector3 move = transform.InverseTransformDirection(pathFindAbility.moveDirection);
            moveAbility.moveDirection = move;
        }

        if(mustLookOnTarget)
        {
            // Turning happens only on arrival and only while health is above zero, so a dead bot
            // stops rotating toward its target.
            if(pathFindAbility.TargetReached && health != null && health.Value > 0)
            {
                transform.LookAt(pathFindAbility.target.position.XZ(transform.position));
            }
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Removal is skipped when the manager or its list no longer exists.
        if (BotManager.Instance != null && BotManager.Instance.bots != null)
        {
            BotManager.Instance.RemoveBot(this);
        }
    }

}

/*
 * Builds preview figures of the player for shop items. The first CreateMannequin call copies the
 * player's hierarchy under a new Mannequin kept as mainMannequin, and later items clone it. Each
 * item gets a camera from a prefab whose first child is where the mannequin stands. Initialize
 * strips physics and most abilities, moves renderers to the "Shop" layer and renders into a new
 * 256x256 texture shown in the item's skinImage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Mannequin : Animal {
    protected static Mannequin mainMannequin;

    public CustomizeAbillity mainCustomize;
    public RenderTexture texture;
    public Camera camera;

    public static Mannequin CreateMannequin(ShopItem shopItem)
    {
        Mannequin newMannequin;

        // There are three cases: no main mannequin yet, an item without a mannequin, and an item
        // reusing its own.
        if (mainMannequin == null)
        {
            newMannequin = new GameObject("Mannequin", typeof(Mannequin)).GetComponent<Mannequin>();

            var playerCopy = GameObject.Instantiate(Player.Instance, newMannequin.transform);
            playerCopy.transform.Set(newMannequin.transform);
            playerCopy.transform.localScale = Vector3.one;

            newMannequin.transform.localScale = Vector3.one;

            playerCopy.mapMark = null;
            // Only the Player component of the copy is destroyed; the copied hierarchy stays as a
            // child of the mannequin.
            GameObject.DestroyImmediate(playerCopy);
            shopItem.mannequin = newMannequin;

            mainMannequin = shopItem.mannequin;
        }
        else if (shopItem.mannequin == null)
        {
            newMannequin = shopItem.mannequin = GameObject.Instantiate(mainMannequin, shopItem.transform.position, Quaternion.identity);
        }
        else
        {
            newMannequin = shopItem.mannequin;
        }

        // Each item gets one camera. Its first child becomes the mannequin's target.
        if (shopItem.mannequinTarget == null)
        {
            shopItem.camera = Instantiate(GamePrefabs.Instance.mannequinCamera, shopItem.transform).GetComponent<Camera>();
            shopItem.mannequinTarget = shopItem.camera.transform.GetChild(0);

            shopItem.camera.transform.localPosition = shopItem.camera.transform.localPosition.YZ();
        }

        newMannequin.transform.Set(shopItem.mannequinTarget, true);
        newMannequin.transform.localScale = mainMannequin.transform.localScale;

        newMannequin.camera = shopItem.camera;

        // Runs on every call, so a reused mannequin gets a new render texture each time.
        newMannequin.Initialize();

        if(shopItem.skinImage == null || newMannequin.texture == null)
        {
            Debug.Log(shopItem.name + shopItem.transform.parent.name + shopItem.transform.parent.parent.name);
        }
        shopItem.skinImage.texture = newMannequin.texture;

        return newMannequin;
    }

    /// <summary>
    /// Empty so that the Animal setup does not run on creation. Initialize calls base.Awake only
    /// after the object has been stripped.
    /// </summary>
    protected override void Awake() {     }

    public void Initialize() 
    {
        var mainRenderers = GetComponentsInChildren<Renderer>(true);
        foreach (var item in mainRenderers)
        {
            item.gameObject.layer = LayerMask.NameToLayer("Shop");
        }

        texture = new RenderTexture(256, 256, 16);
        camera.targetTexture = texture;

        var toDestroy = new List<UnityEngine.Object>();
        toDestroy.AddRange(GetComponentsInChildren<Rigidbody>(true));
        toDestroy.AddRange(GetComponentsInChildren<Collider>(true));

        var list = new List<Ability>(GetComponentsInChildren<Ability>(true));

        // Customize abilities are kept and pointed at this mannequin. Every other ability, plus
        // all rigidbodies and colliders, is destroyed immediately so that base.Awake sees only
        // what is left.
        for (int j = 0; j < list.Count; j++)
        {
            if(list[j] as CustomizeAbillity || list[j] as CopyPlayersCustomize)
            {
                list[j].animal = this;
                list.RemoveAt(j);
                j--;
            }
        }

        toDestroy.AddRange(list.ToArray());

        foreach (var item in toDestroy)
        {
            DestroyImmediate(item);
        }

        base.Awake();

        // Unscaled time keeps the animation running when timeScale is 0.
        animator.updateMode = AnimatorUpdateMode.UnscaledTime;

        animator.SetFloat("moveForward", 1);

        transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Registers abilities without collision checkers; the first ability of each type wins the
    /// dictionary slot. All AbilityAwake calls finish before any AbilityStart.
    /// </summary>
    protected override void InitializeAbilities()
    {
        collisionCheckers = new List<Ability>();

        abilities = new List<Ability>(GetComponentsInChildren<Ability>(true));
        foreach (var item in abilities)
        {
            item.animal = this;
        }

        abilitiesDictionary = new Dictionary<Type, Ability>();
        foreach (var item in abilities)
        {
            if (!abilitiesDictionary.ContainsKey(item.GetType()))
            {
                abilitiesDictionary.Add(item.GetType(), item);
            }
        }
        foreach (var item in abilities) {
            item.AbilityAwake();
        }
        foreach (var item in abilities) {
            item.AbilityStart();
        }
    }

    /// <summary>
    /// Applies the rotation at once on re-enable, once the animator exists.
    /// </summary>
    private void OnEnable()
    {
        if(animator != null)
        {
            Update();
        }
    }

    protected override void Update()
    {
        // The angle is absolute, 30 degrees per second of unscaled time, so all mannequins face
        // the same way at any moment.
        transform.eulerAngles = Vector3.up * 30 * Time.unscaledTime;
        animator.SetFloat("moveForward", 0.3f);
    }
}

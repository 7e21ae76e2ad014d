/*
 * Exposes one scene object's inspector-assigned prefabs and prefab lists through a static Instance
 * that is looked up on first use.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the prefabs the game spawns at run time.
/// </summary>
public class GamePrefabs : MonoBehaviour
{
    private static GamePrefabs instance;
    public static GamePrefabs Instance
    {
        get
        {
            // The search repeats until a GamePrefabs is found, so with none in the scene every
            // access returns null.
            if (instance == null)
            {
                instance = FindObjectOfType<GamePrefabs>();
            }
            return instance;
        }
    }

    public GameObject mapMark;
    public List<Bot> bots;
    public List<GameObject> allys;
    public GameObject childBot;
    public GameObject childGrowUpParticles;
    public GameObject howlParticles;
    public GameObject makeChildParticles;
    public GameObject mannequinCamera;
}

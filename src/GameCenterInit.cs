/*
 * Component whose Awake is empty.
 */
using UnityEngine;

public class GameCenterInit : MonoBehaviour {
    private void Awake()
    {
    }
}

/*
 * The player's Animal, reached through a singleton. Awake disables any duplicate, Start
 * deactivates every ability in the scene with build index 0, and Update feeds the cross-platform
 * Horizontal and Vertical axes into MoveAbility.
 */
using LANRIDOR;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Player : Animal 
{
    private static Player instance;
    public static Player Instance 
    {
        get 
        {
            if (instance == null)
            {
                instance = FindObjectOfType<Player>();
            }
            return instance;
        }
    }

    private MoveAbility moveAbility;

    [SerializeField]
    private Vector3 joystick;

    private void Awake() 
    {
        // A duplicate disables itself and skips base.Awake.
        if(instance != null && instance != this)
        {
            Debug.Log("There is more than one player in scene! This 'Player' will be disabled.");
            this.enabled = false;

            return;
        }
        else
        {
            instance = this;
        }

        base.Awake();
    }

    void Start()
    {
        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            foreach (var item in abilities)
            {
                item.AddDeactivator(this);
            }
        }

        moveAbility = this.GetAbility<MoveAbility>();
    }

    protected override void Update()
    {
        base.Update();

        joystick = new Vector3(UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Horizontal"),UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetAxis("Vertical")); 

        // The joystick's y becomes movement on z, and the existing y component of moveDirection is
        // kept.
        moveAbility.moveDirection = new Vector3(joystick.x, moveAbility.moveDirection.y, joystick.y);

    }

}

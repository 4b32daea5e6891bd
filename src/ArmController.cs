/*
 * Switches a boss's gun, moving arm and sawblade on or off together by passing one flag to each
 * part's toggle method, and skips any part that is not assigned.
 */
using UnityEngine;

public class ArmController : MonoBehaviour
{
    public GameObject Gun;
    public GameObject Arm;
    public GameObject Saw;

    // Start is called before the first frame update
    void Start()
    {

    }

    public void ToggleArmMechanics(bool toggle)
    {
        if (Gun != null)
        {
            Gun.GetComponent<robotBossGun>().ToggleShooting(toggle);
        }

        if (Arm != null)
        {
            Arm.GetComponent<RobotBossMovingArm>().ToggleMoving(toggle);
        }

        // The saw also needs its sawblade component before its toggle is called.
        if (Saw != null && Saw.GetComponent<RobotBossSawblade>() != null)
        {
            Saw.GetComponent<RobotBossSawblade>().ToggleMoving(toggle);
        }
    }
}

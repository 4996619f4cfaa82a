/*
 * Makes the camera follow the player's GunPos child while game time runs at normal speed or faster
 * and the player is alive. Each frame the camera's x eases toward the gun's x once the gap passes
 * 0.25. Its z is eased to keep the gun about 12 to 13.5 units ahead. Every adjustment moves only
 * 3.5% of the way toward its target, giving a smoothed follow.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    private bool _teleportCamera;
    private GameObject _gunPos;
    private GameObject gun;
    private PlayerController _playerController;
    private UpgradeGunScript _upgradeGunScript;

    // Start is called before the first frame update
    void Start()
    {
        _upgradeGunScript = GameObject.Find("WeaponUpgrades").GetComponent<UpgradeGunScript>();
        _gunPos = GameObject.FindGameObjectWithTag("Player").transform.Find("GunPos").gameObject;
        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Time.timeScale >= 1 && _playerController.ReturnAliveState())
        {
            _teleportCamera = false;
            var xDiff = gameObject.transform.position.x - _gunPos.transform.position.x;

            // A gap of under 0.25 either way acts as a dead zone, so small sideways motion leaves
            // the camera still.
            if (xDiff >= 0.25 || xDiff <= -0.25)
            {
                Vector3 pos = new Vector3(_gunPos.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z);
                gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, pos, 0.035f);
            }
            float zDiff = _gunPos.transform.position.z - gameObject.transform.position.z;

            // If the gun is 15 units ahead, the target is 3 units further forward and the camera
            // moves 0.105 this frame. Any gap of 12 or less takes the other branch instead: for a
            // gap of 10, the target is 3.5 back and the camera moves 0.1225 backward.
            if (zDiff > 12)
            {
                float diff = zDiff - 12;
                Vector3 pos = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z + diff);
                gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, pos, 0.035f);
            }
            else if (zDiff < 13.5)
            {
                float diff = 13.5f - zDiff;
                Vector3 pos = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y, gameObject.transform.position.z - diff);
                gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, pos, 0.035f);
            }
        }
    }
}

/*
 * Sells one gun prefab for points. While the player stands in the trigger a buy prompt is shown,
 * and pressing E buys the gun if the equipped gun allows substitution and the player has enough
 * money. The prompt wording depends on whether every gun slot is full.
 */
using UnityEngine;

public class WeaponCrate : MonoBehaviour
{
    //Money cost
    public int moneyCost;
    PlayerController _playerController;
    //This variable is so that the player can interact with this object
    bool _canInteract;

    string weaponText;
    string tradeWeaponText;

    public GameObject Gun;

    void Start()
    {
        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        // Both prompts are built once here, so later changes to moneyCost or Gun do not appear in
        // the text.
        weaponText = "PRESS ``E`` TO BUY "+ Gun.gameObject.name + " FOR " + moneyCost + " POINTS!";
        tradeWeaponText = "PRESS ``E`` TO BUY AND TRADE YOUR EQUIPPED GUN TO GET A " + Gun.gameObject.name + " FOR " + moneyCost + " POINTS";
    }

    void Update()
    {
        // Purchases are checked only while the player can move; otherwise the prompt is cleared
        // every frame.
        if(_playerController.ReturnCanMoveState())
        {
            if (_canInteract)
            {
                if (Input.GetKeyDown(KeyCode.E))
                {
                    // Having exactly the cost is enough: a cost of 500 with 500 points buys the
                    // gun and leaves 0.
                    if (_playerController.ReturnEquipedGun().GetComponent<GunController>().CanSubstituteIt() && moneyCost <= _playerController.Money)
                    {
                        _playerController.Money = _playerController.Money - moneyCost;
                        _playerController.AddNewGun(Gun);
                    }
                }
            }
        }
        else
        {
            _playerController.SetNewWarningText(false, "");
        }
    }
    
    //When the GO collides with the player
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            string writenText = " ";
            _canInteract = true;

            // With every slot filled the trade wording is shown; otherwise the plain buy wording
            // is used.
            if(_playerController.returnAllGunSlotsOccupation())
            {
                writenText = tradeWeaponText;
            }
            else
            {
                writenText = weaponText;
            }

            _playerController.SetNewWarningText(true, writenText);
        }
    }
    //When the GO doesn't collide anymore with the player
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            string writenText = " ";
            _canInteract = false;

            if(_playerController.returnAllGunSlotsOccupation())
            {
                writenText = tradeWeaponText;
            }
            else
            {
                writenText = weaponText;
            }

            // Leaving clears the interaction flag and hides the prompt.
            _playerController.SetNewWarningText(false, weaponText);
        }
    }

}

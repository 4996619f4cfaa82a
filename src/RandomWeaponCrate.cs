/*
 * Sells a random gun from the Gun array when the Player is inside this object's trigger and
 * presses E, taking moneyCost from the player's Money. Entering and leaving the trigger turn
 * interaction on and off and show or hide a prompt. The prompt's wording depends on whether every
 * gun slot is full.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomWeaponCrate : MonoBehaviour
{

    public int moneyCost;
    private string weaponText;
    private string tradeWeaponText;

    public GameObject[] Gun;

    private PlayerController _playerController;

    private bool _canInteract;

    // Start is called before the first frame update
    private void Start()
    {

        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        // The prompts are built once in Start, so a later change to moneyCost does not show in the
        // text.
        weaponText = "PRESS 'E' TO BUY A RANDOM GUN FOR " + moneyCost + " POINTS!";
        tradeWeaponText = "PRESS 'E' TO TRADE YOUR EQUIPPED GUN TO GET A RANDOM ONE FOR " + moneyCost + " POINTS";

    }

    // Update is called once per frame
    private void Update()
    {

        if (_playerController.ReturnCanMoveState())
        {

            if (_canInteract)
            {

                if (Input.GetKeyDown(KeyCode.E))
                {


                    // A press while the equipped gun is changing or reloading does nothing and
                    // costs nothing.
                    if (_playerController.ReturnEquipedGun().GetComponent<GunController>().CanSubstituteIt())
                    {
                        if (moneyCost <= _playerController.Money)
                        {

                            _playerController.Money = _playerController.Money - moneyCost;

                            // Integer Random.Range excludes the upper bound, so any index of Gun
                            // can be picked.
                            int gunToReturn = UnityEngine.Random.Range(0, Gun.Length);

                            // With exactly three guns on offer, owning any gun whose name contains
                            // "KALINOV" redraws the pick from indices 0 and 1 only, leaving out
                            // the last entry.
                            if (Gun.Length == 3)
                            {

                                List<GameObject> Guns = _playerController.ReturnAllGuns();

                                for (int i = 0; i < Guns.Count; i++)
                                {

                                    if (Guns[i] != null && Guns[i].name.Contains("KALINOV"))
                                    {

                                        gunToReturn = UnityEngine.Random.Range(0, Gun.Length - 1);

                                    }

                                }

                            }

                            _playerController.AddNewGun(Gun[gunToReturn]);


                            // The prompt is refreshed after buying because filling the last slot
                            // switches it to the trade wording.
                            if (_playerController.returnAllGunSlotsOccupation())
                            {

                                _playerController.SetNewWarningText(true, tradeWeaponText);

                            }
                            else
                            {

                                _playerController.SetNewWarningText(true, weaponText);

                            }



                        }
                    }
                }

            }

        }
        else
        {

            // While the player cannot move, the prompt is hidden on every frame.
            _playerController.SetNewWarningText(false, "");

        }

    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {

            string TextToChange = " ";

            _canInteract = true;

            if (_playerController.returnAllGunSlotsOccupation())
            {

                TextToChange = tradeWeaponText;

            }
            else
            {
                TextToChange = weaponText;

            }


            _playerController.SetNewWarningText(true, TextToChange);

        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {

            string TextToChange = " ";


            _canInteract = false;

            _playerController.SetNewWarningText(false, TextToChange);

        }
    }
}

/*
 * Sells ammo from a trigger zone. Entering the zone with the Player-tagged object shows the price
 * prompt through the player's warning text, and leaving hides it. While the player is inside and
 * can move, pressing E deducts ammoCost and adds magazines to the equipped gun's GunController.
 */
using UnityEngine;

public class AmmoCrate : MonoBehaviour
{
    public int ammoCost;
    private string ammoText;
    private PlayerController _playerController;
    private bool _canInteract;
    // Start is called before the first frame update
    void Start()
    {
        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        // The prompt is built once here, so later changes to ammoCost are not shown in it.
        ammoText = "PRESS 'E' TO BUY AMMO FOR " + ammoCost + " POINTS!";
    }

    // Update is called once per frame
    void Update()
    {
        if (_playerController.ReturnCanMoveState())
        {
            if (_canInteract && Input.GetKeyDown(KeyCode.E))
            {
                // A purchase needs Money at least equal to ammoCost, so with ammoCost 50 a player
                // holding exactly 50 can buy and is left with 0.
                if (ammoCost <= _playerController.Money)
                {
                    _playerController.Money = _playerController.Money - ammoCost;
                    _playerController.ReturnEquipedGun().GetComponent<GunController>().AddToMags();
                }
            }
        }
        else
        {
            // The prompt is cleared on every frame in which the player cannot move.
            _playerController.SetNewWarningText(false, "");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            _canInteract = true;
            _playerController.SetNewWarningText(true, ammoText);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            _canInteract = false;
            _playerController.SetNewWarningText(false, ammoText);
        }
    }
}

/*
 * Sells one perk while the player is inside this object's trigger. Entering shows a purchase
 * prompt if the perk is unowned and ReturnActiveUpgrades is below 4. Pressing E then deducts the
 * cost, marks the perk owned, runs PerkzLogic, sets the warning text off and calls
 * SetNewPerkImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class PerkMachine : MonoBehaviour
{
    bool canInteract;
    PlayerController _playerController;

    public int PerkIndex;
    public string PerkName;
    public int PerkCost;
    string perkzDesc;
    WeaponsHud _weaponsHud;

    // Start is called before the first frame update
    void Start()
    {
        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
        // Built once in Start, so later changes to PerkName or PerkCost do not reach the prompt.
        perkzDesc = "PRESS 'E' TO BUY " + PerkName + " FOR " + PerkCost + " POINTS!";
        _weaponsHud = GameObject.Find("Canvas").GetComponent<WeaponsHud>();
    }

    // Update is called once per frame
    void Update()
    {
        if (_playerController.ReturnAliveState())
        {
            // Example: PerkCost 2500 with Money 3000 passes and leaves 500, while Money 2000 fails
            // and nothing changes.
            if (canInteract && Input.GetKeyDown(KeyCode.E) && _playerController.ReturnActiveUpgrades() < 4 && PerkCost <= _playerController.Money && !_playerController.PlayerPerkz[PerkIndex])
            {
                _playerController.Money -= PerkCost;
                _playerController.PlayerPerkz[PerkIndex] = true;
                _playerController.PerkzLogic();
                _playerController.SetNewWarningText(false, perkzDesc);
                _weaponsHud.SetNewPerkImage(PerkIndex);
            }
        }
        else
        {
            // While the player is dead, the warning text is set off with an empty string every
            // frame.
            _playerController.SetNewWarningText(false, "");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            canInteract = true;
            if (!_playerController.PlayerPerkz[PerkIndex] && _playerController.ReturnActiveUpgrades() < 4)
            {
                _playerController.SetNewWarningText(true, perkzDesc);
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            canInteract = false;
            _playerController.SetNewWarningText(false, perkzDesc);
        }
    }
}

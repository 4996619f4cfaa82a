/*
 * Runs an upgrade station for the three gun families. Entering its trigger shows a shared canvas,
 * and while the canvas is shown, its title, cost labels and button states are refreshed every
 * frame for whichever gun the player holds. The family is picked by whether the equipped object's
 * name contains KALINOV, AUS or BUCK. Upgrade levels live in GlobalGameSettings arrays, while
 * costs live in this component's per-family arrays. UpgradeButton spends points, changes the gun's
 * GunController stats, raises the cost and writes levels and costs back. Start must run while
 * UpgradeCanvas is active, because it is found by name and only hidden afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UpgradeGunScript : MonoBehaviour
{
    /// <summary>
    /// Amount added to GunController.damage for each damage upgrade.
    /// </summary>
    public float DamageToIncrease;
    /// <summary>
    /// Amount subtracted from GunController.spreadValue for each recoil upgrade; the result is then
    /// rounded to two decimals.
    /// </summary>
    public float RecoilToDecrease;
    /// <summary>
    /// Amount added to GunController.maxAmmo for each magazine upgrade.
    /// </summary>
    public float MagSizeToIncrease; 

    /// <summary>
    /// Current cost of each upgrade for this family, indexed 0 damage, 1 recoil, 2 magazine,
    /// matching the level arrays. UpgradeButton raises an entry by half after each purchase, so
    /// these values change at run time.
    /// </summary>
    public int[] moneyPerUpgradeKalinov = new int[3];
    public int[] moneyPerUpgradeAUS = new int[3];
    public int[] moneyPerUpgradeBuck = new int[3];
    /// <summary>
    /// Cost labels in the same 0, 1, 2 order as the cost arrays.
    /// </summary>
    Text[] costText = new Text[3];

    GameObject _upgradeCanvas;
    TextMeshProUGUI _upgradeText;

    WeaponsHud _weaponsHud;
    PlayerController _playerController;
    void Start()
    {
        _upgradeCanvas = GameObject.Find("UpgradeCanvas");

        // Children 2, 3 and 4 of the canvas are the three upgrade entries, and child 1 of each
        // holds its cost Text. Reordering the canvas hierarchy breaks these lookups.
        costText[0] = _upgradeCanvas.transform.GetChild(2).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>();
        costText[1] = _upgradeCanvas.transform.GetChild(3).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>();
        costText[2] = _upgradeCanvas.transform.GetChild(4).gameObject.transform.GetChild(1).gameObject.GetComponent<Text>();

        // Child 1 of the canvas is the title text that Update rewrites.
        _upgradeText = _upgradeCanvas.transform.GetChild(1).gameObject.GetComponent<TextMeshProUGUI>();

        // The canvas is hidden only after every lookup, because GameObject.Find skips inactive
        // objects. It stays hidden until the player enters the trigger.
        _upgradeCanvas.SetActive(false);

        // The WeaponsHud on the object named Canvas supplies the display name of the equipped gun.
        _weaponsHud = GameObject.Find("Canvas").GetComponent<WeaponsHud>();
        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
        // All refresh work is skipped while the panel is hidden. While shown, it repeats the work
        // OnTriggerEnter does, so a gun switched inside the trigger shows up on the next frame.
        if(_upgradeCanvas.activeSelf)
        {
            _upgradeText.text = "Upgrade " + _weaponsHud.ReturnGunName() + ": ";

            // Only active Buttons under the canvas are returned; the loop below expects at least
            // three of them.
            var buttons = _upgradeCanvas.GetComponentsInChildren<Button>();
            GameObject _playerGun = _playerController.ReturnEquipedGun();
            // This placeholder is replaced by a reference to the matching GlobalGameSettings
            // array, so reads here see the stored levels directly.
            int[] playerGunUpgrades = new int[1];

            if (_playerGun.name.Contains("KALINOV"))
            {
                playerGunUpgrades = GlobalGameSettings.KalinovUpgrades;
                costText[0].text = "Cost: " + moneyPerUpgradeKalinov[0];
                costText[1].text = "Cost: " + moneyPerUpgradeKalinov[1];
                costText[2].text = "Cost: " + moneyPerUpgradeKalinov[2];
            }
            else if(_playerGun.name.Contains("AUS"))
            {
                playerGunUpgrades = GlobalGameSettings.AUSUpgrades;
                costText[0].text = "Cost: " + moneyPerUpgradeAUS[0];
                costText[1].text = "Cost: " + moneyPerUpgradeAUS[1];
                costText[2].text = "Cost: " + moneyPerUpgradeAUS[2];
            }
            else if(_playerGun.name.Contains("BUCK"))
            {
                playerGunUpgrades = GlobalGameSettings.BuckUpgrades;
                costText[0].text = "Cost: " + moneyPerUpgradeBuck[0];
                costText[1].text = "Cost: " + moneyPerUpgradeBuck[1];
                costText[2].text = "Cost: " + moneyPerUpgradeBuck[2];
            }
            // Buttons are matched by object name rather than position, so hierarchy order does not
            // matter. Each is enabled while its level is below the cap of 3 and disabled once it
            // reaches 3.
            for (int i = 0; i < 3; i++)
            {
                if(buttons[i].gameObject.name == "DamageButton")
                {
                    if (playerGunUpgrades[0] >= 3)
                    {
                        buttons[i].interactable = false;
                    }
                    else
                    {
                        buttons[i].interactable = true;
                    }
                }
                else if (buttons[i].gameObject.name == "RecoilButton")
                {
                    if (playerGunUpgrades[1] >= 3)
                    {
                        buttons[i].interactable = false;
                    }
                    else
                    {
                        buttons[i].interactable = true;
                    }
                }
                else if (buttons[i].gameObject.name == "MagSizeButton")
                {
                    if (playerGunUpgrades[2] >= 3)
                    {
                        buttons[i].interactable = false;
                    }
                    else
                    {
                        buttons[i].interactable = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Shows the panel and fills it at once, so the first frame does not show costs or button
    /// states left over from the previous gun.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            _upgradeCanvas.SetActive(true);

            var buttons = _upgradeCanvas.GetComponentsInChildren<Button>();
            GameObject _playerGun = _playerController.ReturnEquipedGun();
            int[] playerGunUpgrades = new int[1];

            if (_playerGun.name.Contains("KALINOV"))
            {
                playerGunUpgrades = GlobalGameSettings.KalinovUpgrades;
                costText[0].text = "Cost: " + moneyPerUpgradeKalinov[0];
                costText[1].text = "Cost: " + moneyPerUpgradeKalinov[1];
                costText[2].text = "Cost: " + moneyPerUpgradeKalinov[2];
            }
            else if(_playerGun.name.Contains("AUS"))
            {
                playerGunUpgrades = GlobalGameSettings.AUSUpgrades;
                costText[0].text = "Cost: " + moneyPerUpgradeAUS[0];
                costText[1].text = "Cost: " + moneyPerUpgradeAUS[1];
                costText[2].text = "Cost: " + moneyPerUpgradeAUS[2];
            }
            else if(_playerGun.name.Contains("BUCK"))
            {
                playerGunUpgrades = GlobalGameSettings.BuckUpgrades;
                costText[0].text = "Cost: " + moneyPerUpgradeBuck[0];
                costText[1].text = "Cost: " + moneyPerUpgradeBuck[1];
                costText[2].text = "Cost: " + moneyPerUpgradeBuck[2];
            }
            for (int i = 0; i < 3; i++)
            {
                if(buttons[i].gameObject.name == "DamageButton")
                {
                    if (playerGunUpgrades[0] >= 3)
                    {
                        buttons[i].interactable = false;
                    }
                    else
                    {
                        buttons[i].interactable = true;
                    }
                }
                else if (buttons[i].gameObject.name == "RecoilButton")
                {
                    if (playerGunUpgrades[1] >= 3)
                    {
                        buttons[i].interactable = false;
                    }
                    else
                    {
                        buttons[i].interactable = true;
                    }
                }
                else if (buttons[i].gameObject.name == "MagSizeButton")
                {
                    if (playerGunUpgrades[2] >= 3)
                    {
                        buttons[i].interactable = false;
                    }
                    else
                    {
                        buttons[i].interactable = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Leaving the trigger only hides the panel; levels and costs stay as they are for the next
    /// visit.
    /// </summary>
    void OnTriggerExit(Collider other)
    {
        if(other.gameObject.CompareTag("Player"))
        {
            _upgradeCanvas.SetActive(false);
        }
    }

    /// <summary>
    /// Handles a click on one of the three upgrade buttons; the clicked button is passed in and
    /// identified by its object name. Levels and costs are copied into local arrays, changed, then
    /// written back to the same family's storage at the end. The write-back and label refresh run
    /// even when nothing was bought, rewriting the unchanged values.
    /// </summary>
    public void UpgradeButton(Button clickedButton)
    {
        GameObject _playerGun = _playerController.ReturnEquipedGun();
        int[] playerGunUpgrades = new int[3];
        int[] moneyToUpgrade = new int[3];

        if (_playerGun.name.Contains("KALINOV"))
        {
            playerGunUpgrades[0] = GlobalGameSettings.KalinovUpgrades[0];
            playerGunUpgrades[1] = GlobalGameSettings.KalinovUpgrades[1];
            playerGunUpgrades[2] = GlobalGameSettings.KalinovUpgrades[2];
            moneyToUpgrade[0] = moneyPerUpgradeKalinov[0];
            moneyToUpgrade[1] = moneyPerUpgradeKalinov[1];
            moneyToUpgrade[2] = moneyPerUpgradeKalinov[2];
        }
        else if (_playerGun.name.Contains("AUS"))
        {
            playerGunUpgrades[0] = GlobalGameSettings.AUSUpgrades[0];
            playerGunUpgrades[1] = GlobalGameSettings.AUSUpgrades[1];
            playerGunUpgrades[2] = GlobalGameSettings.AUSUpgrades[2];
            moneyToUpgrade[0] = moneyPerUpgradeAUS[0];
            moneyToUpgrade[1] = moneyPerUpgradeAUS[1];
            moneyToUpgrade[2] = moneyPerUpgradeAUS[2];
        }
        else if (_playerGun.name.Contains("BUCK"))
        {
            playerGunUpgrades[0] = GlobalGameSettings.BuckUpgrades[0];
            playerGunUpgrades[1] = GlobalGameSettings.BuckUpgrades[1];
            playerGunUpgrades[2] = GlobalGameSettings.BuckUpgrades[2];
            moneyToUpgrade[0] = moneyPerUpgradeBuck[0];
            moneyToUpgrade[1] = moneyPerUpgradeBuck[1];
            moneyToUpgrade[2] = moneyPerUpgradeBuck[2];
        }

        if(clickedButton.gameObject.name == "DamageButton")
        {
            // A purchase needs the level below 3 and at least the cost in points. Having exactly
            // the cost is enough and leaves 0.
            if(playerGunUpgrades[0] < 3 && _playerController.Money >= moneyToUpgrade[0])
            {
                _playerGun.GetComponent<GunController>().damage = _playerGun.GetComponent<GunController>().damage + DamageToIncrease;
                _playerController.Money = _playerController.Money - moneyToUpgrade[0];
                // The cost grows by half using integer division: 100 becomes 150, then 225, then
                // 337, since 225 / 2 is 112.
                int addedMoney = moneyToUpgrade[0] / 2;
                moneyToUpgrade[0] = moneyToUpgrade[0] + addedMoney;

                playerGunUpgrades[0]++;
                // Disables the button as soon as the cap is reached, without waiting for the next
                // Update pass.
                if (playerGunUpgrades[0] >= 3)
                {
                    clickedButton.interactable = false;
                }
                
                Debug.Log("GUN DMG: " + playerGunUpgrades[0]);
            }
        }
        else if(clickedButton.gameObject.name == "RecoilButton")
        {
            if (playerGunUpgrades[1] < 3 && _playerController.Money >= moneyToUpgrade[1])
            {
                // Recoil is lowered through spreadValue, then rounded to two decimals by
                // multiplying by 100, rounding and dividing. This keeps float error from building
                // up over repeated subtractions, so 0.30 minus 0.05 is stored as 0.25.
                _playerGun.GetComponent<GunController>().spreadValue = _playerGun.GetComponent<GunController>().spreadValue - RecoilToDecrease;
                _playerGun.GetComponent<GunController>().spreadValue = Mathf.Round(_playerGun.GetComponent<GunController>().spreadValue*100f) / 100f;
                _playerController.Money = _playerController.Money - moneyToUpgrade[1];
                int addedMoney = moneyToUpgrade[1] / 2;
                moneyToUpgrade[1] = moneyToUpgrade[1] + addedMoney;

                playerGunUpgrades[1]++;
                if (playerGunUpgrades[1] >= 3)
                {
                    clickedButton.interactable = false;
                }

                Debug.Log("GUN RECOIL: " + playerGunUpgrades[1]);
            }
        }
        else if(clickedButton.gameObject.name == "MagSizeButton")
        {
            if (playerGunUpgrades[2] < 3 && _playerController.Money >= moneyToUpgrade[2])
            {
                // A magazine upgrade raises maxAmmo by MagSizeToIncrease.
                _playerGun.GetComponent<GunController>().maxAmmo = _playerGun.GetComponent<GunController>().maxAmmo + MagSizeToIncrease;
                _playerController.Money = _playerController.Money - moneyToUpgrade[2];
                int addedMoney = moneyToUpgrade[2] / 2;
                moneyToUpgrade[2] = moneyToUpgrade[2] + addedMoney;

                playerGunUpgrades[2]++;
                if (playerGunUpgrades[2] >= 3)
                {
                    clickedButton.interactable = false;
                }

                Debug.Log("GUN MAG SIZE: " + playerGunUpgrades[2]);
            }
        }

        // Uses the same name test as the top of the method, so values go back to the family they
        // came from. It then refreshes the labels with the raised costs.
        if (_playerGun.name.Contains("KALINOV"))
        {
            GlobalGameSettings.KalinovUpgrades[0] = playerGunUpgrades[0];
            GlobalGameSettings.KalinovUpgrades[1] = playerGunUpgrades[1];
            GlobalGameSettings.KalinovUpgrades[2] = playerGunUpgrades[2];

            moneyPerUpgradeKalinov[0] = moneyToUpgrade[0];
            moneyPerUpgradeKalinov[1] = moneyToUpgrade[1];
            moneyPerUpgradeKalinov[2] = moneyToUpgrade[2];

            costText[0].text = "Cost: " + moneyPerUpgradeKalinov[0];
            costText[1].text = "Cost: " + moneyPerUpgradeKalinov[1];
            costText[2].text = "Cost: " + moneyPerUpgradeKalinov[2];
        }
        else if(_playerGun.name.Contains("AUS"))
        {
            GlobalGameSettings.AUSUpgrades[0] = playerGunUpgrades[0];
            GlobalGameSettings.AUSUpgrades[1] = playerGunUpgrades[1];
            GlobalGameSettings.AUSUpgrades[2] = playerGunUpgrades[2];

            moneyPerUpgradeAUS[0] = moneyToUpgrade[0];
            moneyPerUpgradeAUS[1] = moneyToUpgrade[1];
            moneyPerUpgradeAUS[2] = moneyToUpgrade[2];

            costText[0].text = "Cost: " + moneyPerUpgradeAUS[0];
            costText[1].text = "Cost: " + moneyPerUpgradeAUS[1];
            costText[2].text = "Cost: " + moneyPerUpgradeAUS[2];
        }
        else if(_playerGun.name.Contains("BUCK"))
        {
            GlobalGameSettings.BuckUpgrades[0] = playerGunUpgrades[0];
            GlobalGameSettings.BuckUpgrades[1] = playerGunUpgrades[1];
            GlobalGameSettings.BuckUpgrades[2] = playerGunUpgrades[2];

            moneyPerUpgradeBuck[0] = moneyToUpgrade[0];
            moneyPerUpgradeBuck[1] = moneyToUpgrade[1];
            moneyPerUpgradeBuck[2] = moneyToUpgrade[2];

            costText[0].text = "Cost: " + moneyPerUpgradeBuck[0];
            costText[1].text = "Cost: " + moneyPerUpgradeBuck[1];
            costText[2].text = "Cost: " + moneyPerUpgradeBuck[2];
        }
    }

    /// <summary>
    /// Tells other scripts whether the upgrade panel is showing.
    /// </summary>
    public bool ReturnActiveCanvas()
    {
        return _upgradeCanvas.activeSelf;
    }
}

/*
 * Drives the weapon HUD. Each frame it copies the cached gun's GunController values into the text
 * fields and gun image. It also sets each slot Animator's State to 0 for an empty slot, 1 for a
 * slot holding a gun and 2 for the equipped gun. The cached gun is fetched only when it is null or
 * when ReSelectGun is called, so a gun switch appears here only after ReSelectGun runs. It also
 * manages the perk icons and exposes the displayed gun name, which UpgradeGunScript uses as its
 * title.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class WeaponsHud : MonoBehaviour
{
    //Belongs to all the perks that the player have that shows in hud
    public Sprite[] allPerksSprites;
    public Image[] allPerksImage;

    public TextMeshProUGUI[] textGameObjects;
    public UnityEngine.UI.Image GunImage;
    public Animator[] selectedGunIndex;

    GameObject _playerGo;
    GameObject _playerGun;
    string[] _gunInformation;
    void Start()
    {
        _playerGo = GameObject.FindGameObjectWithTag("Player");
        // The first slot starts marked as equipped and the other two as empty until Update reads
        // the real guns.
        selectedGunIndex[0].SetInteger("State", 2);
        selectedGunIndex[1].SetInteger("State", 0);
        selectedGunIndex[2].SetInteger("State", 0);
        for (int i = 0; i < allPerksImage.Length; i++)
        {
            allPerksImage[i].gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if(_playerGun != null)
        {
            // Fields are read by position: 2, 0 and 1 go to text fields 0 to 2, with a slash
            // before field 0's value. Position 4 is the gun name, 5 goes to text field 5 and 3 is
            // a state code.
            _gunInformation = _playerGun.GetComponent<GunController>().ReturnWeaponsHudVars();
            GunImage.sprite = _playerGun.GetComponent<GunController>().gunImage;

            textGameObjects[0].text = _gunInformation[2];
            textGameObjects[1].text = "/" + _gunInformation[0];
            textGameObjects[2].text = _gunInformation[1];
            ExcludeCloneFromString(_gunInformation[4]);
            textGameObjects[5].text = _gunInformation[5];

            // State codes other than 0, 1 or 2 leave the previous state text on screen.
            if(_gunInformation[3] == "0")
            {
                textGameObjects[3].text = "READY";
            }
            else if (_gunInformation[3] == "1")
            {
                textGameObjects[3].text = "RELOADING...";
            }
            else if (_gunInformation[3] == "2")
            {
                textGameObjects[3].text = "EQUIPPING...";
            }
        }
        else
        {
            // When no gun is cached, this frame only fetches it; its values are shown from the
            // next frame.
            ReSelectGun();
        }

        var _playerGuns = _playerGo.GetComponent<PlayerController>().ReturnAllGuns();
        GameObject _playerEquipedGun = _playerGo.GetComponent<PlayerController>().ReturnEquipedGun();

        // selectedGunIndex needs at least as many Animators as the player has gun slots. The first
        // check writes 1 or 0, and the second overrides it with 2 for the equipped gun.
        for (int i = 0; i < _playerGuns.Count; i++)
        {
            if(_playerGuns[i] != null && _playerGuns[i] != _playerEquipedGun)
            {
                selectedGunIndex[i].SetInteger("State", 1);
            }
            else
            {
                selectedGunIndex[i].SetInteger("State", 0);
            }

            if(_playerGuns[i] != null && _playerGuns[i] == _playerEquipedGun)
            {
                selectedGunIndex[i].SetInteger("State", 2);
            }
        }
    }

    public void ReSelectGun()
    {
        _playerGun = _playerGo.GetComponent<PlayerController>().ReturnEquipedGun();
    }

    //Instead of Changing the name in the GunController.cs we just changed here so we don't care about later network problems
    void ExcludeCloneFromString(string gunName)
    {
        // A raw name containing a family tag is replaced by that family's display name at
        // AllGunNames index 0, 1 or 2. Other names are shown unchanged.
        if (gunName.Contains("KALINOV"))
        {
            gunName = GlobalGameSettings.AllGunNames[0];
        }
        else if(gunName.Contains("AUS"))
        {
            gunName = GlobalGameSettings.AllGunNames[1];
        }
        else if(gunName.Contains("BUCK"))
        {
            gunName = GlobalGameSettings.AllGunNames[2];
        }
        textGameObjects[4].text = gunName;
    }

    /// <summary>
    /// Fills the first hidden perk slot with the sprite at index. When every slot is already shown,
    /// the call does nothing.
    /// </summary>
    public void SetNewPerkImage(int index)
    {
        for (int i = 0; i < allPerksImage.Length; i++)
        {
            if (!allPerksImage[i].gameObject.activeSelf)
            {
                allPerksImage[i].gameObject.SetActive(true);
                allPerksImage[i].sprite = allPerksSprites[index];
                break;
            }
        }
    }

    /// <summary>
    /// Hiding every slot makes the next SetNewPerkImage start again from slot 0.
    /// </summary>
    public void deactivateAllPerksImage()
    {
        for (int i = 0; i < allPerksImage.Length; i++)
        {
            allPerksImage[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Returns the displayed name, so it stays stale until Update has run for the current gun.
    /// </summary>
    public string ReturnGunName()
    {
        return textGameObjects[4].text;
    }

}

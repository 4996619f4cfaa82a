/*
 * Drives a Unity player character. Each frame it turns axis input into a rigidbody force and turns
 * the body toward the point where the mouse ray meets the y=0 ground plane. It also handles weapon
 * switching, regeneration and the on-screen health and points counters. Guns sit in the playerGuns
 * list, and the one in hand is tracked in _equipedGun. Every switch deactivates that gun and
 * activates the next through GunController calls that block shooting, restart the gun's timer and
 * refresh the HUD. Outside code marks perks as owned in PlayerPerkz, and PerkzLogic applies each
 * one into perkzActivated once, up to four at a time; when health reaches zero, perk 5 opens a
 * countdown in which E revives the player.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Needs a Rigidbody on the same object. Start also finds scene objects by name and tag, so the
/// scene must contain Canvas, ReviveFadeImage, TimerRevive, ReviveCanvas, WarningPanel,
/// WarningText, CurrentPointsText, HealthSticks and a camera tagged MainCamera.
/// </summary>
public class PlayerController : MonoBehaviour
{
    private bool _moving = false;
    /// <summary>
    /// Starts false and is re-read every frame in ChangeGuns from the held gun's
    /// ReturnCanChangeGuns, so the gun decides when another switch is allowed.
    /// </summary>
    private bool _canChangeGuns;
    /// <summary>
    /// Cleared only when the player goes down with perk 5; while false, Update skips movement,
    /// aiming, switching and regeneration.
    /// </summary>
    private bool _canMove = true;

    private Camera _cam;
    private Rigidbody _playerRgb;

    /// <summary>
    /// Horizontal plane through the world origin, facing up, used to find where the mouse ray meets
    /// the floor.
    /// </summary>
    private Plane _groundPlane;

    /// <summary>
    /// Layers that the rays toward rest positions can hit when the player goes down; trigger
    /// colliders count too.
    /// </summary>
    public LayerMask layerMaskToRest;

    /// <summary>
    /// speed enters the force twice, in CheckIsMovingStatus and again in Update. Force is added
    /// only while the velocity magnitude is under maxSpeed.
    /// </summary>
    public float speed;
    public float maxSpeed;

    /// <summary>
    /// Working health value. The public health field only mirrors it each frame, so anything
    /// written to health from outside is overwritten.
    /// </summary>
    private float _health;

    /// <summary>
    /// Per-axis force parts, already multiplied by speed, set in CheckIsMovingStatus and applied in
    /// Update.
    /// </summary>
    private float _forceValueV;
    private float _forceValueH;

    private GameObject _equipedGun;
    private GameObject _pointsText;
    private GameObject WarningPanel;
    private Animator _healthAnim;

    /// <summary>
    /// Real balance. ReturnPoints animates the on-screen number toward it.
    /// </summary>
    public int Money = 500;

    /// <summary>
    /// Weapon slots, where null means an empty slot. Without perk 4 only the first Count-1 entries
    /// take guns; with it, all entries do.
    /// </summary>
    public List<GameObject> playerGuns;

    /// <summary>
    /// Perk indices as used here: 0 health 6 plus regeneration, 1 move and shooting speed, 2 reload
    /// speed, 3 doubled points, 4 third weapon slot, 5 revive. PlayerPerkz marks what is owned and
    /// perkzActivated what PerkzLogic has applied.
    /// </summary>
    bool[] perkzActivated = new bool[6];
    public bool[] PlayerPerkz = new bool[6];
    /// <summary>
    /// Cleared by MinusHP. RegenAbility reads it to restart the regeneration countdown after a hit.
    /// </summary>
    bool canRegen = true;

    public GameObject WarningText;

    /// <summary>
    /// Seconds between regeneration ticks. It is counted down in place and refilled from
    /// regenOldValue, which holds the starting value.
    /// </summary>
    public float timeForRegen;

    private float regenOldValue;

    /// <summary>
    /// Number of applied perks. PerkzLogic caps it at 4, and revive resets it to 0.
    /// </summary>
    private int activeUpgrades;

    private GameObject justChangedGun;

    /// <summary>
    /// Objects tagged PositionToRest, gathered once in Start. One of them is switched off when the
    /// player goes down.
    /// </summary>
    private GameObject[] _positionToRest;

    private Image _reviveFadeImage;

    private TextMeshProUGUI _timerRevive;

    /// <summary>
    /// Seconds left until the next 0.1 alpha step of the revive fade image.
    /// </summary>
    private float _timeFade = 1;

    /// <summary>
    /// Length of the revive countdown in seconds; _timeToDeath holds the running copy.
    /// </summary>
    public float TimeToDeathPublic;

    private GameObject _reviveCanvas;

    public float health;

    /// <summary>
    /// Captured in Start and restored on revive, which removes any perk 1 bonus.
    /// </summary>
    private float originalSpeedValue;
    
    private float originalMaxSpeedValue;

    private WeaponsHud _weaponsHud;

    private float _timeToDeath;
    private bool initiateDeathTimer;

    private void Start()
    {
        // Snapshot the starting values before perks or countdowns change them; revive and
        // regeneration reset back to these copies.
        _timeToDeath = TimeToDeathPublic;
        originalSpeedValue = speed;
        originalMaxSpeedValue = maxSpeed;

        regenOldValue = timeForRegen;

        _health = health;
        Debug.Log(_healthAnim);
        _weaponsHud = GameObject.Find("Canvas").GetComponent<WeaponsHud>();
        _cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();

        _reviveFadeImage = GameObject.Find("ReviveFadeImage").GetComponent<Image>();
        _timerRevive = GameObject.Find("TimerRevive").GetComponent<TextMeshProUGUI>();
        _reviveCanvas = GameObject.Find("ReviveCanvas");

        // The revive canvas is hidden only after it has been found, because GameObject.Find does
        // not return inactive objects. The stored reference is what ReturnAliveState uses to show
        // it again.
        _reviveCanvas.SetActive(false);

        _groundPlane = new Plane(Vector3.up, Vector3.zero);

        // The gun in hand at start is the active child tagged Gun or SubGun. If several match, the
        // last in child order wins, and at least one must exist because its name is logged below.
        for (int i = 0, amount = gameObject.transform.childCount; i < amount; i++)
        {
            if (gameObject.transform.GetChild(i).gameObject.CompareTag("Gun") && gameObject.transform.GetChild(i).gameObject.activeSelf ||
            gameObject.transform.GetChild(i).gameObject.CompareTag("SubGun") && gameObject.transform.GetChild(i).gameObject.activeSelf)
            {
                _equipedGun = gameObject.transform.GetChild(i).gameObject;
            }
        }
        _playerRgb = gameObject.GetComponent<Rigidbody>();
        
        WarningText = GameObject.Find("WarningText");

        // Same find-before-hide order as the revive canvas, so the panel reference survives for
        // SetNewWarningText.
        if (WarningPanel == null)
        {
            WarningPanel = GameObject.Find("WarningPanel");
            WarningPanel.SetActive(false);
        }

        _pointsText = GameObject.Find("CurrentPointsText");
        // Seed the counter text with the balance, because ReturnPoints parses this text as an
        // integer every frame.
        _pointsText.GetComponent<TextMeshProUGUI>().text = Money.ToString();
        Debug.Log(_equipedGun.name);

        _healthAnim = GameObject.Find("HealthSticks").GetComponent<Animator>();
        _healthAnim.SetInteger("Life", (int)_health);

        // The tag search only returns active objects, so the rest positions must be active when
        // the scene starts.
        _positionToRest = GameObject.FindGameObjectsWithTag("PositionToRest");
    }

    private void Update()
    {
        // Health display and points counter update every frame, even while the player is dead or
        // down.
        health = _health;
        ReturnHealth();
        ReturnPoints();

        // ReturnAliveState runs first. A drop to zero health with perk 5 clears _canMove inside
        // it, so this same frame's movement block is already skipped.
        if (ReturnAliveState() && _canMove)
        {
            CheckIsMovingStatus();
            
            // The force vector already holds axis times speed. With speed 10 and full input it is
            // 10 × 10 = 100 along that axis.
            if (_playerRgb.velocity.magnitude < maxSpeed)
            {
                _playerRgb.AddForce(new Vector3(_forceValueH, 0, _forceValueV) * speed);
            }

            // The camera is looked up again if the stored reference has become null, for example
            // after it was destroyed.
            if (_cam == null)
            {
                _cam = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            }
            
            Ray camRay = _cam.ScreenPointToRay(Input.mousePosition);

            float rayLength;
            
            // Raycast returns false when the ray runs parallel to the plane or away from it, and
            // the facing then stays unchanged.
            if (_groundPlane.Raycast(camRay, out rayLength))
            {
                Vector3 pointToLook = camRay.GetPoint(rayLength);
                Debug.DrawLine(camRay.origin, pointToLook, Color.cyan);
                // Turning is skipped while time runs slower than normal, for example at a
                // timeScale of 0.
                if (Time.timeScale >= 1f)
                {
                    // The target keeps the player's own height, so LookAt only turns the body
                    // around the vertical axis.
                    transform.LookAt(new Vector3(pointToLook.x, transform.position.y, pointToLook.z));
                }
            }

            ChangeGuns();

            RegenAbility();
        }

        // Down state, set by ReturnAliveState. The countdown, the screen fade and the E-key revive
        // run only here.
        if (initiateDeathTimer)
        {
            _timeToDeath -= Time.deltaTime;
            // Shows the remaining seconds as a raw float.
            _timerRevive.text = _timeToDeath.ToString();
            _timeFade -= Time.deltaTime;

            // Each full second of countdown raises the fade image's alpha by 0.1, so a 5-second
            // countdown adds 0.5.
            if (_timeFade <= 0)
            {
                _timeFade = 1f;
                Color newColor = new Color(_reviveFadeImage.color.r, _reviveFadeImage.color.g, _reviveFadeImage.color.b, _reviveFadeImage.color.a + .1f);
                _reviveFadeImage.color = newColor;
            }

            // Revive rebuilds the slot list to three entries from the guns still owned and
            // re-equips slot 0. It also resets health, speed and every perk back to the base
            // setup.
            if (Input.GetKeyDown(KeyCode.E))
            {
                //Calcula quantas armas o player tem atualmente
                int gunsState = 0;
                for (int i = 0; i < playerGuns.Count; i++)
                {
                    if (playerGuns[i] != null)
                    {
                        gunsState++;
                    }
                }

                // Both start as slot 0 so they are assigned before the switch. A count of 0
                // matches no case and leaves the list as it is.
                GameObject firstGun = playerGuns[0];
                GameObject secondGun = playerGuns[0];
                switch (gunsState)
                {
                    //Caso o player tenha 1 arma: bota novamente essa arma na lista e
                    //add duas armas fake
                    case 1:
                        firstGun = playerGuns[0];

                        playerGuns.Clear();
                        playerGuns.Add(firstGun);
                        // Free slots are filled with the result of a name lookup for kkkkkkk,
                        // which is null if no active object has that name, so the list keeps three
                        // entries.
                        playerGuns.Add(GameObject.Find("kkkkkkk"));
                        playerGuns.Add(GameObject.Find("kkkkkkk"));

                        // Each kept gun gets SetOriginalValues, in step with the perk reset
                        // further down.
                        playerGuns[0].GetComponent<GunController>().SetOriginalValues();

                        break;

                    //Caso o player tenha 2 armas: bota novamente essas armas na lista e
                    //add uma arma fake
                    case 2:
                        firstGun = playerGuns[0];
                        secondGun = playerGuns[1];

                        playerGuns.Clear();
                        playerGuns.Add(firstGun);
                        playerGuns.Add(secondGun);
                        playerGuns.Add(GameObject.Find("kkkkkkk"));
                        playerGuns[0].GetComponent<GunController>().SetOriginalValues();
                        playerGuns[1].GetComponent<GunController>().SetOriginalValues();

                        break;

                    //Caso o player tenha 3 armas: bota novamente 2 armas aleatorias
                    //diferentes na lista
                    case 3:
                        // Random.Range with int bounds excludes 3, giving indices 0 to 2. The loop
                        // redraws the second gun until it differs from the first, so two of the
                        // three guns are kept.
                        firstGun = playerGuns[Random.Range(0, 3)];
                        secondGun = playerGuns[Random.Range(0, 3)];

                        while(secondGun == firstGun)
                        {
                            secondGun = playerGuns[Random.Range(0, 3)];
                        }

                        playerGuns.Clear();
                        playerGuns.Add(firstGun);
                        playerGuns.Add(secondGun);
                        playerGuns.Add(GameObject.Find("kkkkkkk"));

                        playerGuns[0].GetComponent<GunController>().SetOriginalValues();
                        playerGuns[1].GetComponent<GunController>().SetOriginalValues();
                        
                        break;
                }

                // Slot 0 becomes the gun in hand. ReturnAliveState hid the previous one when the
                // player went down.
                _equipedGun = playerGuns[0];
                _equipedGun.GetComponent<GunController>().ChangeCanShootStatus(false);
                _equipedGun.SetActive(true);
                _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                
                // Revive always restores 3 health, below the 6 that perk 0 grants.
                _health = 3;
                ReturnHealth();
                speed = originalSpeedValue;
                maxSpeed = originalMaxSpeedValue;
                _canMove = true;
                initiateDeathTimer = false;
                _timeToDeath = TimeToDeathPublic;

                // All six perks are dropped, both owned and applied, so they have to be obtained
                // again.
                for (int i = 0; i < 6; i++)
                {
                    PlayerPerkz[i] = false;
                    perkzActivated[i] = false;
                }
                
                activeUpgrades = 0;
                
                _reviveCanvas.SetActive(false);
                    
                _weaponsHud.deactivateAllPerksImage();
            }

            // Countdown over. Clearing perk 5 sends the next ReturnAliveState call into the
            // no-revive branch, which returns false. The timer text and a nested child of the
            // revive canvas are hidden.
            if (_timeToDeath <= 0)
            {
                perkzActivated[5] = false;
                initiateDeathTimer = false;
                _timerRevive.gameObject.SetActive(false);
                _reviveCanvas.transform.GetChild(0).gameObject.transform.GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Works only with perk 0 and health below 6, adding 1 health each time timeForRegen counts
    /// down to 0. After a hit clears canRegen, the next call refills the countdown and re-arms, so
    /// regeneration waits a full period after the last damage. With a 4-second period and no hits,
    /// health goes from 3 to 6 in 12 seconds.
    /// </summary>
    private void RegenAbility()
    {
        if (perkzActivated[0] && _health < 6)
        {
            if (canRegen)
            {
                timeForRegen -= Time.deltaTime;
                if (timeForRegen <= 0)
                {
                    timeForRegen = regenOldValue;
                    _health++;
                }
            }
            else
            {
                timeForRegen = regenOldValue;
                canRegen = true;
            }
        }
    }

    /// <summary>
    /// Perk 3 doubles every amount before it reaches Money, so 50 becomes 100; negative amounts are
    /// doubled as well.
    /// </summary>
    public void AddPoints(int valueToAdd)
    {
        if (perkzActivated[3])
        {
            valueToAdd *= 2;
        }

        Money += valueToAdd;
    }

    /// <summary>
    /// Applies owned perks that are not yet applied, in index order, until four are active. If five
    /// are owned, the highest index stays unapplied, since activeUpgrades only drops back on
    /// revive.
    /// </summary>
    public void PerkzLogic()
    {
        for (int i = 0; i < 6; i++)
        {
            if (PlayerPerkz[i] && !perkzActivated[i] && activeUpgrades < 4)
            {
                switch (i)
                {
                    case 0:
                        // Sets health straight to 6, the ceiling that RegenAbility works toward.
                        _health = 6;
                        activeUpgrades++;
                        perkzActivated[i] = true;
                        break;

                    case 1:
                        // Both bonuses come from the current values: speed 20 becomes 22 and
                        // maxSpeed 40 becomes 41.
                        float speedValue = speed * 0.1f;
                        float maxSpeedValue = maxSpeed * 0.025f;

                        speed += speedValue;
                        maxSpeed += maxSpeedValue;

                        // Guns held now get the shooting perk here; guns picked up later get it in
                        // AddNewGun.
                        for (int j = 0; j < playerGuns.Count; j++)
                        {
                            if (playerGuns[j] != null)
                            {
                                playerGuns[j].GetComponent<GunController>().ChangeShootingSpeedPerk();
                            }
                        }
                        activeUpgrades++;
                        perkzActivated[i] = true;
                        break;

                    case 2:
                        // Same pattern for reload speed; AddNewGun applies it to later guns.
                        for (int j = 0; j < playerGuns.Count; j++)
                        {
                            if (playerGuns[j] != null)
                            {
                                playerGuns[j].GetComponent<GunController>().ChangeReloadSpeedPerk();
                            }
                        }
                        activeUpgrades++;
                        perkzActivated[i] = true;
                        break;

                    case 3:
                        // Perks 3, 4 and 5 only set their flag. AddPoints, the weapon-slot code
                        // and ReturnAliveState read those flags.
                        activeUpgrades++;
                        perkzActivated[i] = true;
                        break;

                    case 4:
                        activeUpgrades++;
                        perkzActivated[i] = true;
                        break;

                    case 5:
                        activeUpgrades++;
                        perkzActivated[i] = true;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// The raw axis decides whether a key is held, and the smoothed GetAxis value gives the amount.
    /// When neither raw axis is held, velocity and spin are set to zero, so the player stops at
    /// once instead of sliding.
    /// </summary>
    private void CheckIsMovingStatus()
    {
        if (_canMove)
        {
            if (_playerRgb == null)
            {
                _playerRgb = gameObject.GetComponent<Rigidbody>();
            }

            float Xvalue = 0;
            float Zvalue = 0;

            bool zeroX = false;
            bool zeroZ = false;

            if(Input.GetAxisRaw("Horizontal") != 0)
            {
                Xvalue = Input.GetAxis("Horizontal");
            }
            else
            {
                zeroX = true;
            }

            if (Input.GetAxisRaw("Vertical") != 0)
            {
                Zvalue = Input.GetAxis("Vertical");
            }
            else
            {
                zeroZ = true;
            }

            // Update multiplies these by speed again when it adds the force.
            _forceValueH = Xvalue * speed;
            _forceValueV = Zvalue * speed;

            if (zeroX && zeroZ)
            {
                _playerRgb.velocity = Vector3.zero;
                _playerRgb.angularVelocity = Vector3.zero;
            }
        }
    }

    public List<GameObject> ReturnAllGuns()
    {
        return playerGuns;
    }

    public GameObject ReturnEquipedGun()
    {
        return _equipedGun;
    }

    /// <summary>
    /// Damage can push health below 0, and ReturnAliveState treats any value of 0 or less as down.
    /// Clearing canRegen restarts the regeneration timing.
    /// </summary>
    public void MinusHP(float valueToDecrease)
    {
        _health -= valueToDecrease;
        canRegen = false;
    }

    /// <summary>
    /// Besides reporting life, this drives the down state. Without perk 5, zero health returns
    /// false, and every call re-enables all rest positions and resets the countdown. With perk 5,
    /// the first call while _canMove is true downs the player and hides the gun. It shows the
    /// revive canvas and switches off the nearest rest position the rays reach, and it returns
    /// true.
    /// </summary>
    public bool ReturnAliveState()
    {
        if (_health <= 0)
        {
            if (!perkzActivated[5])
            {
                for (int i = 0; i < _positionToRest.Length; i++)
                {
                    _positionToRest[i].gameObject.SetActive(true);
                }
                _timeToDeath = TimeToDeathPublic;
                return false;
            }
            else
            {
                if (_canMove)
                {
                    initiateDeathTimer = true;
                    _canMove = false;
                    _equipedGun.SetActive(false);
                    _reviveCanvas.SetActive(true);

                    // One distance per rest position. A ray that hits nothing on layerMaskToRest
                    // leaves its entry at 0.
                    float[] dis = new float[_positionToRest.Length];

                    for (int i = 0; i < _positionToRest.Length; i++)
                    {
                        Vector3 direction = _positionToRest[i].transform.position - gameObject.transform.position;

                        RaycastHit hit;
                        if (Physics.Raycast(gameObject.transform.position, direction,  out hit, Mathf.Infinity, layerMaskToRest, QueryTriggerInteraction.Collide))
                        {
                            Debug.DrawRay(gameObject.transform.position, direction, Color.cyan, 1000f);
                            dis[i] = hit.distance;
                            Debug.DrawRay(hit.point, Vector3.up, Color.red, 1000f);
                        }
                    }

                    // Picks the smallest nonzero distance and skips 0 entries, so distances {0, 7,
                    // 3} give index 2. If every ray missed, index stays 0.
                    int index = 0;

                    float minDis = dis[0];

                    for (int i = 0; i < dis.Length; i++)
                    {
                        for (int j = 0; j < dis.Length; j++)
                        {
                            if (dis[j] != 0 && (dis[j] < minDis || minDis == 0))
                            {
                                minDis = dis[j];
                                index = j;
                            }
                        }
                    }

                    // The chosen rest position stays off until a final death re-enables all of
                    // them.
                    _positionToRest[index].gameObject.SetActive(false);
                }
            }
            
        }
        return true;
    }

    /// <summary>
    /// Sends health, truncated to an int, to the HealthSticks Animator's Life parameter, so 4.7
    /// shows as 4. If the Animator reference is missing, it is found again and the value goes out
    /// on the next frame.
    /// </summary>
    private void ReturnHealth()
    {
        if(_healthAnim != null)
        {
            _healthAnim.SetInteger("Life", (int)_health);
        }
        else
        {
            _healthAnim = GameObject.Find("HealthSticks").GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Each frame moves the shown number one step toward Money: by 25 while at least 25 away, then
    /// by 1. From 100 to 160 the text reads 125, 150, then 151 up to 160. Font size is 250 while
    /// rising, 150 while falling and 200 once equal.
    /// </summary>
    private void ReturnPoints()
    {
        if(_pointsText == null)
        {
            _pointsText = GameObject.Find("CurrentPointsText");
        }
        // The label must always hold plain integer text, or the parse fails.
        int currentPointsText = int.Parse(_pointsText.GetComponent<TextMeshProUGUI>().text);
        if (currentPointsText != Money)
        {
            if (currentPointsText < Money)
            {
                _pointsText.GetComponent<TextMeshProUGUI>().fontSize = 250;
                if (currentPointsText + 25 > Money)
                {
                    currentPointsText++;
                }
                else
                {
                    currentPointsText += 25;
                }
                _pointsText.GetComponent<TextMeshProUGUI>().text = currentPointsText.ToString();
            }

            else
            {
                _pointsText.GetComponent<TextMeshProUGUI>().fontSize = 150;
                if (currentPointsText - 25 < Money)
                {
                    currentPointsText--;
                }
                else
                {
                    currentPointsText -= 25;
                }
                _pointsText.GetComponent<TextMeshProUGUI>().text = currentPointsText.ToString();
            }
                
        }
        else
        {
            _pointsText.GetComponent<TextMeshProUGUI>().fontSize = 200;
            _pointsText.GetComponent<TextMeshProUGUI>().text = Money.ToString();
        }
        
    }

    /// <summary>
    /// Puts a new gun into the first free slot and equips it. Without perk 4 only the first Count-1
    /// slots are searched; with it, all slots. The copy is made as a child of the player at the
    /// held gun's position and gets the perk 1 and 2 effects already applied.
    /// </summary>
    public void AddNewGun(GameObject newGun)
    {
        if (!perkzActivated[4])
        {
            // index counts the occupied slots passed before the first empty one, so it reaches 2
            // only when both usable slots of a three-entry list are full.
            int index = 0;
            Vector3 posToInstantiate = _equipedGun.transform.position;

            for (int i = 0; i < playerGuns.Count - 1; i++)
            {
                if (playerGuns[i] == null)
                {
                    GameObject gun = Instantiate(newGun, posToInstantiate, gameObject.transform.rotation, gameObject.transform);

                    playerGuns[i] = gun;

                    playerGuns[i].SetActive(false);

                    if (perkzActivated[2])
                    {
                        playerGuns[i].GetComponent<GunController>().ChangeReloadSpeedPerk();
                    }
                    if (perkzActivated[1])
                    {
                        playerGuns[i].GetComponent<GunController>().ChangeShootingSpeedPerk();
                    }

                    // The gun may stay inactive in its slot if the switch is blocked, see
                    // ChangeGunsWithoutInput.
                    ChangeGunsWithoutInput(playerGuns[i]);

                    break;
                }
                index++;
            }

            Debug.Log("CONTZADA: " + index);
            // Both slots are full, so the held gun is destroyed and the new one takes its slot. It
            // becomes _equipedGun directly, without going through ChangeGunsWithoutInput.
            if (index == 2)
            {
                Debug.Log("ENTREI NO SEGUNDO TIPO");

                for (int i = 0; i < playerGuns.Count - 1; i++)
                {
                    if (playerGuns[i] == _equipedGun)
                    {
                        Destroy(_equipedGun);
                        GameObject gun = Instantiate(newGun, posToInstantiate, gameObject.transform.rotation, gameObject.transform);

                        playerGuns[i] = gun;


                        if (perkzActivated[2])
                        {
                            playerGuns[i].GetComponent<GunController>().ChangeReloadSpeedPerk();
                        }
                        if (perkzActivated[1])
                        {
                            playerGuns[i].GetComponent<GunController>().ChangeShootingSpeedPerk();
                        }

                        _equipedGun = gun;
                        break;
                    }
                }

                return;
            }

            // Reached only after an empty slot was filled above; from here on the code only logs
            // the first two slots.
            Debug.Log("ENTREI NO PRIMEIRO TIPO");

            for (int i = 0; i < 2; i++)
            {
                Debug.Log(playerGuns[i].name);
                Debug.Log("IS ACTIVE: " + playerGuns[i].activeSelf);
            }
            
            
            return;
        }
        else
        {
            int index = 0;
            Vector3 posToInstantiate = _equipedGun.transform.position;
            // The perk 4 branch searches every slot, including the last one.
            for (int i = 0; i < playerGuns.Count; i++)
            {
                if (playerGuns[i] == null)
                {
                    GameObject gun = Instantiate(newGun, posToInstantiate, gameObject.transform.rotation, gameObject.transform);

                    playerGuns[i] = gun;

                    playerGuns[i].SetActive(false);

                    if (perkzActivated[2])
                    {
                        playerGuns[i].GetComponent<GunController>().ChangeReloadSpeedPerk();
                    }
                    if (perkzActivated[1])
                    {
                        playerGuns[i].GetComponent<GunController>().ChangeShootingSpeedPerk();
                    }

                    ChangeGunsWithoutInput(playerGuns[i]);
                    break;
                }
                index++;
            }

            // No free slot was found, so the held gun is swapped for the new one in its slot, as
            // in the two-slot case.
            if (index >= 3)
            {
                for (int i = 0; i < playerGuns.Count - 1; i++)
                {
                    if (playerGuns[i] == _equipedGun)
                    {
                        Destroy(_equipedGun);
                        GameObject gun = Instantiate(newGun, posToInstantiate, gameObject.transform.rotation, gameObject.transform);

                        playerGuns[i] = gun;

                        
                        if (perkzActivated[2])
                        {
                            playerGuns[i].GetComponent<GunController>().ChangeReloadSpeedPerk();
                        }
                        if (perkzActivated[1])
                        {
                            playerGuns[i].GetComponent<GunController>().ChangeShootingSpeedPerk();
                        }

                        _equipedGun = gun;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Q toggles between two guns or cycles through three, and the number keys pick a slot
    /// directly. Each switch disables shooting on the old gun and deactivates it. It then activates
    /// the target, disables its shooting, flags it as changing, restarts its timer and refreshes
    /// the HUD.
    /// </summary>
    private void ChangeGuns()
    {
        if (!perkzActivated[4] && _canMove)
        {
            // Q is ignored while the held gun reports reloading or while _canChangeGuns is false.
            if (Input.GetKeyDown(KeyCode.Q) && _canChangeGuns && !_equipedGun.GetComponent<GunController>().ReturnReloadValue())
            {
                Debug.Log("SEM PERK MUDANDO DE ARMA COM O Q");
                _canChangeGuns = false;
                int index = 0;
                _equipedGun.GetComponent<GunController>().resetShotTrigger();
                _equipedGun.GetComponent<GunController>().ResetStopTrigger();
                // Without perk 4 only the first two slots are counted.
                for (int i = 0; i < playerGuns.Count - 1; i++)
                {
                    if (playerGuns[i] != null)
                    {
                        index++;
                    }
                }

                // With both slots filled, one pass switches the active gun off and switches the
                // inactive one on, equipping it.
                if (index == 2)
                {
                    for (int i = 0; i < playerGuns.Count - 1; i++)
                    {
                        if (playerGuns[i] != null)
                        {
                            if (playerGuns[i].activeSelf)
                            {
                                playerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                                playerGuns[i].SetActive(false);
                            }
                            else
                            {
                                playerGuns[i].SetActive(true);
                                playerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                                playerGuns[i].GetComponent<GunController>().ChangingGuns(true);
                                playerGuns[i].GetComponent<GunController>().RestartTimer();
                                _equipedGun = playerGuns[i].gameObject;
                                _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                            }
                        }
                    }
                }

            }

            // Re-read every frame, so right after a switch the new gun controls when switching
            // becomes possible again.
            _canChangeGuns = _equipedGun.GetComponent<GunController>().ReturnCanChangeGuns();
        }
        else
        {
            if (_canMove)
            {
                if (Input.GetKeyDown(KeyCode.Q) && _canChangeGuns && !_equipedGun.GetComponent<GunController>().ReturnReloadValue())
                {
                    Debug.Log("COM PERK MUDANDO DE ARMA COM O Q");

                    int index = 0;

                    // With perk 4 all three slots are counted.
                    for (int i = 0; i < playerGuns.Count; i++)
                    {
                        if (playerGuns[i] != null)
                        {
                            Debug.Log("PlayerGuns[" + i + "]: " + playerGuns);
                            index++;
                        }
                    }

                    Debug.Log("CONT : " + index);

                    _canChangeGuns = false;
                    // Three guns cycle 0 to 1 to 2 and back to 0, starting from the slot of the
                    // held gun.
                    if (index == 3)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            if (playerGuns[i] == _equipedGun)
                            {
                                switch (i)
                                {
                                    case 0:
                                        if (playerGuns[1] != null)
                                        {
                                            Debug.Log("Troquei do 0 pro 1");
                                            playerGuns[0].GetComponent<GunController>().ChangeCanShootStatus(false);
                                            playerGuns[0].SetActive(false);
                                            playerGuns[1].SetActive(true);
                                            playerGuns[1].GetComponent<GunController>().ChangeCanShootStatus(false);
                                            playerGuns[1].GetComponent<GunController>().ChangingGuns(true);
                                            playerGuns[1].GetComponent<GunController>().RestartTimer();
                                            _equipedGun = playerGuns[1].gameObject;
                                            _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                                        }
                                        break;
                                    case 1:
                                        if (playerGuns[2] != null)
                                        {
                                            Debug.Log("Troquei do 1 pro 2");
                                            playerGuns[1].GetComponent<GunController>().ChangeCanShootStatus(false);
                                            playerGuns[1].SetActive(false);
                                            playerGuns[2].SetActive(true);
                                            playerGuns[2].GetComponent<GunController>().ChangeCanShootStatus(false);
                                            playerGuns[2].GetComponent<GunController>().ChangingGuns(true);
                                            playerGuns[2].GetComponent<GunController>().RestartTimer();
                                            _equipedGun = playerGuns[2].gameObject;
                                            _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                                        }
                                        break;
                                    case 2:
                                        if (playerGuns[0] != null)
                                        {
                                            Debug.Log("Troquei do 2 pro 0");
                                            playerGuns[2].GetComponent<GunController>().ChangeCanShootStatus(false);
                                            playerGuns[2].SetActive(false);
                                            playerGuns[0].SetActive(true);
                                            playerGuns[0].GetComponent<GunController>().ChangeCanShootStatus(false);
                                            playerGuns[0].GetComponent<GunController>().ChangingGuns(true);
                                            playerGuns[0].GetComponent<GunController>().RestartTimer();
                                            _equipedGun = playerGuns[0].gameObject;
                                            _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                                        }
                                        break;
                                }
                                break;
                            }
                        }

                    }
                    else if (index == 2)
                    {
                        // Two guns under perk 4 use the same toggle over the first two slots.
                        for (int i = 0; i < playerGuns.Count - 1; i++)
                        {
                            if (playerGuns[i] != null)
                            {
                                if (playerGuns[i].activeSelf)
                                {
                                    playerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                                    playerGuns[i].SetActive(false);
                                }
                                else
                                {
                                    playerGuns[i].SetActive(true);
                                    playerGuns[i].GetComponent<GunController>().ChangeCanShootStatus(false);
                                    playerGuns[i].GetComponent<GunController>().ChangingGuns(true);
                                    playerGuns[i].GetComponent<GunController>().RestartTimer();
                                    _equipedGun = playerGuns[i].gameObject;
                                    _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
                                }
                            }
                        }
                    }


                }
            }
            
            _canChangeGuns = _equipedGun.GetComponent<GunController>().ReturnCanChangeGuns();
        }

        // The number keys run after either Q branch and also need _canChangeGuns; key 3 needs perk
        // 4 as well. They reset the old gun's shot and stop triggers before switching.
        if (Input.GetKeyDown(KeyCode.Alpha1) && _equipedGun != playerGuns[0] && _canChangeGuns)
        {
            _canChangeGuns = false;
            _equipedGun.GetComponent<GunController>().resetShotTrigger();
            _equipedGun.GetComponent<GunController>().ResetStopTrigger();
            _equipedGun.GetComponent<GunController>().ChangeCanShootStatus(false);
            _equipedGun.SetActive(false);
            playerGuns[0].SetActive(true);
            playerGuns[0].GetComponent<GunController>().ChangeCanShootStatus(false);
            playerGuns[0].GetComponent<GunController>().ChangingGuns(true);
            playerGuns[0].GetComponent<GunController>().RestartTimer();
            _equipedGun = playerGuns[0].gameObject;
            _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha2) && _equipedGun != playerGuns[1] && playerGuns[1] != null && _canChangeGuns)
        {
            _canChangeGuns = false;
            _equipedGun.GetComponent<GunController>().resetShotTrigger();
            _equipedGun.GetComponent<GunController>().ResetStopTrigger();
            _equipedGun.GetComponent<GunController>().ChangeCanShootStatus(false);
            _equipedGun.SetActive(false);
            playerGuns[1].SetActive(true);
            playerGuns[1].GetComponent<GunController>().ChangeCanShootStatus(false);
            playerGuns[1].GetComponent<GunController>().ChangingGuns(true);
            playerGuns[1].GetComponent<GunController>().RestartTimer();
            _equipedGun = playerGuns[1].gameObject;
            _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
        }
        else if (Input.GetKeyDown(KeyCode.Alpha3) && _equipedGun != playerGuns[2] && playerGuns[2] != null && perkzActivated[4] && _canChangeGuns)
        {
            _canChangeGuns = false;
            _equipedGun.GetComponent<GunController>().resetShotTrigger();
            _equipedGun.GetComponent<GunController>().ResetStopTrigger();
            _equipedGun.GetComponent<GunController>().ChangeCanShootStatus(false);
            _equipedGun.SetActive(false);
            playerGuns[2].SetActive(true);
            playerGuns[2].GetComponent<GunController>().ChangeCanShootStatus(false);
            playerGuns[2].GetComponent<GunController>().ChangingGuns(true);
            playerGuns[2].GetComponent<GunController>().RestartTimer();
            _equipedGun = playerGuns[2].gameObject;
            _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
        }
    }

    /// <summary>
    /// Runs the same switch sequence without input or trigger resets, and is used when a gun is
    /// picked up. If the held gun is reloading or _canChangeGuns is false, nothing happens.
    /// </summary>
    private void ChangeGunsWithoutInput(GameObject gunToChange)
    {
        if (_canChangeGuns && !_equipedGun.GetComponent<GunController>().ReturnReloadValue())
        {
            _canChangeGuns = false;
            _equipedGun.GetComponent<GunController>().ChangeCanShootStatus(false);
            _equipedGun.SetActive(false);
            gunToChange.SetActive(true);
            gunToChange.GetComponent<GunController>().ChangeCanShootStatus(false);
            gunToChange.GetComponent<GunController>().ChangingGuns(true);
            gunToChange.GetComponent<GunController>().RestartTimer();
            _equipedGun = gunToChange;
            _equipedGun.GetComponent<GunController>().ChangeWeaponsHud();
            _canChangeGuns = _equipedGun.GetComponent<GunController>().ReturnCanChangeGuns();
        }
    }

    /// <summary>
    /// Shows the warning panel with txt, or hides it when activate is false, in which case txt is
    /// not used.
    /// </summary>
    public void SetNewWarningText(bool activate, string txt)
    {
        if (activate)
        {
            WarningPanel.SetActive(true);
            WarningText.GetComponent<TextMeshProUGUI>().text = txt;
        }
        else
        {
            WarningPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Reports whether every usable slot is taken. Two guns without perk 4 give true, and two guns
    /// with perk 4 give false, since three are then needed.
    /// </summary>
    public bool returnAllGunSlotsOccupation()
    {
        int index = 0;
        for (int i = 0; i < playerGuns.Count; i++)
        {
            if (playerGuns[i] != null)
            {
                index++;
            }
        }

        if(index == 3 && perkzActivated[4])
        {
            return true;
        }
        else if(index == 2 && !perkzActivated[4])
        {
            return true;
        }

        return false;
    }

    private void HealthAnimTest()
    {
        if(_health <= 6 && _health > 1 && Input.GetKeyDown(KeyCode.I))
        {
            _health--;
            canRegen = false;
        }

        if(_health < 6 && _health >= 1 && Input.GetKeyDown(KeyCode.O))
        {
            _health++;
        }
    }

    /// <summary>
    /// False only while the player is down and waiting for revive.
    /// </summary>
    public bool ReturnCanMoveState()
    {
        return _canMove;
    }

    /// <summary>
    /// Counts applied perks, 0 to 4.
    /// </summary>
    public int ReturnActiveUpgrades()
    {
        return activeUpgrades;
    }
}

/*
 * Runs one player-held gun each frame. While the parent's PlayerController reports alive, it waits
 * out a two-second ready delay. Then, unless the upgrade canvas is open, it picks a semi-auto,
 * automatic or shotgun firing routine by gunType, refreshes the ammo flag and handles R-key
 * reloads. The ready delay, the gap between shots and the reload time all share the one GunTimer
 * on this object, so each phase clears it with Reiniciar before Iniciar can arm a new countdown.
 * Public methods let other scripts set readiness, the HUD, perks, magazines and animation
 * triggers, and read state for the HUD and weapon swaps.
 */
using UnityEngine;

public class GunController : MonoBehaviour {
    /// <summary>
    /// Starts true; CheckAmmo then sets it from _currentAmmo after each firing routine, and a
    /// finished reload sets it back to true.
    /// </summary>
    private bool _hasAmmo = true;

    public GameObject bulletPrefab;

    public GameObject bulletCapsule;

    public float damage;

    /// <summary>
    /// Chooses the firing routine in Update: 0 semi-automatic, 1 automatic, 2 shotgun. Any other
    /// value fires nothing and never updates _hasAmmo, though reloading still runs.
    /// </summary>
    public int gunType;

    private Animator _animator;

    /// <summary>
    /// Seconds between shots, handed to the timer after each shot, so a changed value only applies
    /// from the next shot's countdown.
    /// </summary>
    public float rateOfFire;

    /// <summary>
    /// Magazine size, and also the count a finished reload refills _currentAmmo to.
    /// </summary>
    public float maxAmmo;

    private float _currentAmmo;

    public float reloadTime;

    private Transform _bulletSpawnPoint;

    public float spreadValue;

    /// <summary>
    /// False until the two-second ready delay has elapsed; other scripts set it through
    /// ChangeCanShootStatus and read it through ReturnCanChangeGuns.
    /// </summary>
    private bool _canShoot;

    /// <summary>
    /// Set on each shot and cleared on frames where the shared timer signals, which limits firing
    /// to one shot per rateOfFire seconds.
    /// </summary>
    private bool _shot;

    /// <summary>
    /// True from the R press until the reload countdown ends; it suppresses the empty click and is
    /// reported to the HUD and to swap checks.
    /// </summary>
    private bool _reload;

    /// <summary>
    /// True from Start until the first frame the gun is ready and the upgrade canvas is closed,
    /// because Update calls ChangingGuns(false) on each such frame.
    /// </summary>
    private bool _changing;

    private GunTimer _gunTimer;

    /// <summary>
    /// Spare magazine count set in the Inspector, only copied into _extraMags in Start.
    /// </summary>
    public float extraMags;

    public Sprite gunImage;

    public string shootTypeString;

    /// <summary>
    /// Runtime spare magazine count, lowered by one per finished reload and raised by AddToMags.
    /// </summary>
    private float _extraMags;

    private GameObject _weaponsHud;

    /// <summary>
    /// Set by RestartTimer so the next live Update clears the shared timer before the ready delay
    /// is armed.
    /// </summary>
    private bool _restartTimer;

    private GameObject _weaponOwner;

    private AudioSource _thisAudioSource;

    /// <summary>
    /// Index 0 plays on each shot, 1 on an empty trigger and 2 when a reload starts, so at least
    /// three clips are needed.
    /// </summary>
    public AudioClip[] AllGunSounds;

    /// <summary>
    /// Empty-click cooldown: after a click this stays false until the matching delay is counted
    /// down, 0.08 seconds on the semi-auto and shotgun paths and 1 second on the automatic path.
    /// </summary>
    private bool _canPlayEmptySound = true;
    private float _emptySoundDelay = 0.08f;
    private float _emptySoundDelayAuto = 1f;

    /// <summary>
    /// Guard flags so each perk changes its value only once.
    /// </summary>
    private bool changedReloadSpeed;
    private bool changedShootingSpeed;

    private UpgradeGunScript _upgradeGunScript;
    /// <summary>
    /// Inspector values kept so SetOriginalValues can undo perk changes.
    /// </summary>
    private float _reloadSpeedOriginal;
    private float _rateOfFireOriginal;

    // Start is called before the first frame update
    void Start() {

        // Start needs a "WeaponUpgrades" object with UpgradeGunScript, a parent with
        // PlayerController, and at least three children: 0 the bullet spawn point, 1 the muzzle
        // ParticleSystem, 2 the casing ejection point.
        _upgradeGunScript = GameObject.Find("WeaponUpgrades").GetComponent<UpgradeGunScript>();

        // Copied before any perk can change them.
        _rateOfFireOriginal = rateOfFire;
        _reloadSpeedOriginal = reloadTime;

        _gunTimer = gameObject.GetComponent<GunTimer>();

        _bulletSpawnPoint = gameObject.transform.GetChild(0).gameObject.transform;

        _currentAmmo = maxAmmo;

        _weaponsHud = GameObject.FindGameObjectWithTag("WeaponsHud");

        _weaponOwner = gameObject.transform.parent.gameObject;

        _changing = true;

        _extraMags = extraMags;

        _animator = gameObject.GetComponent<Animator>();

        _thisAudioSource = gameObject.GetComponent<AudioSource>();



    }

    // Update is called once per frame
    void Update() {

        // Nothing runs while the owner is dead, so timers, reloads and input all pause.
        if (_weaponOwner.GetComponent<PlayerController>().ReturnAliveState() == true) {

            //Reinsdtancia os timers usados para a arma quando for pega novamente
            if (_restartTimer == true) {

                // Clears the countdown and signal left from earlier use, so the ready delay below
                // does not read an old signal.
                _gunTimer.Reiniciar();

                _restartTimer = false;

            }

            // Iniciar only arms the countdown while the timer is idle, so calling it every frame
            // does not restart it. The rest of Update is skipped until Sinalizar reports the two
            // seconds are over.
            if (!_canShoot) {

                //Delay entre trocar de arma
                _gunTimer.Iniciar(2f);

                _canShoot = _gunTimer.Sinalizar();

                return;

            }

            // While the upgrade canvas is open, no firing or reload input is handled.
            if(_upgradeGunScript.ReturnActiveCanvas() == false) {

                ChangingGuns(false);

                // CheckAmmo runs after each firing routine, so a shot that empties the magazine
                // makes _hasAmmo false from the next frame on.
                switch (gunType) {

                    //4 gun semi
                    case 0:

                        WeaponBehaviour();

                        CheckAmmo();

                        break;

                    //4 gun auto
                    case 1:

                        WeaponBehaviour2();

                        CheckAmmo();

                        break;

                    //Shotgun
                    case 2:

                        WeaponBehaviour3();

                        CheckAmmo();

                        break;
                }

                // Reloading is checked every frame after firing, whatever gunType is.
                ReloadGun();

            }

        }

    }

    //4 gun encima (arma primaria)
    private void WeaponBehaviour()
    {
        // The timer keeps signalling after a countdown ends, so _shot stays cleared on every frame
        // after rateOfFire has passed, until the next shot restarts the timer.
        if (_gunTimer.Sinalizar()) _shot = false;

        //Ao clicar para atirar
        if (Input.GetButtonDown("Fire1"))
        {
            //Se a arma tiver municao sufuciente para tiro
            if (_hasAmmo)
            {
                //Se Player nao atirou ainda
                if (!_shot)
                {
                    //Toca a animacao do tiro
                    defineShotTrigger();

                    //Definicao de precisao
                    float
                        precssionValue = Random
                            .Range(-spreadValue,
                                spreadValue);

                    // Adds a random offset in [-spreadValue, spreadValue] directly to the y
                    // component of the spawn point's rotation quaternion, so each bullet leaves at
                    // a slightly different heading. With spreadValue 0 the spawn rotation is used
                    // unchanged.
                    Quaternion
                        precisionBulletRotation =
                            new Quaternion(_bulletSpawnPoint
                                    .rotation.x,
                                _bulletSpawnPoint
                                    .rotation.y +
                                precssionValue,
                                _bulletSpawnPoint
                                    .rotation.z,
                                _bulletSpawnPoint
                                    .rotation.w);

                    // The bullet gets this gun's damage through BulletBehaviour, which the prefab
                    // must carry.
                    Instantiate(bulletPrefab,
                        _bulletSpawnPoint
                            .position,
                        precisionBulletRotation)
                        .GetComponent<BulletBehaviour>()
                        .SetBulletDamage(damage);

                    //Particula de tiro
                    #region ParticleSystem

                    gameObject.transform.GetChild(1)
                        .gameObject.GetComponent<ParticleSystem>()
                        .Stop();

                    // Stopping first restarts the muzzle particles on every shot instead of
                    // letting a running burst continue.
                    gameObject.transform.GetChild(1)
                        .gameObject.GetComponent<ParticleSystem>()
                        .Play();

                    #endregion

                    //Particula da capsula do bullet
                    #region CapsuleShooting

                    Instantiate(bulletCapsule,
                        gameObject
                            .transform
                            .GetChild(2)
                            .transform.position,
                        Quaternion
                            .identity).GetComponent<Rigidbody>()
                        .AddForce(gameObject
                            .transform
                            .GetChild(2)
                            .transform
                            .right *
                            3.2f, ForceMode.Impulse);

                    #endregion

                    _thisAudioSource.clip = AllGunSounds[0];
                    _thisAudioSource.Play();

                    // Reiniciar clears the previous run so Iniciar can arm a fresh rateOfFire
                    // countdown; Iniciar is ignored while the timer is still marked as running.
                    _gunTimer.Reiniciar();
                    _gunTimer.Iniciar(rateOfFire);

                    _shot = true;

                    _currentAmmo -= 1;
                }

            }
            else if (!_reload)
            {
                // The cooldown only advances on frames where Fire1 is pressed with an empty
                // magazine and no reload. At 60 frames per second (about 0.0167 s each), 0.08
                // seconds takes five such presses before another click can play.
                if (_canPlayEmptySound == false)
                {
                    _emptySoundDelay -= Time.deltaTime;
                    if (_emptySoundDelay <= 0)
                    {
                        _canPlayEmptySound = true;
                        _emptySoundDelay = 0.08f;
                    }
                }

                // Also waits for the current clip to end, so the click never cuts off a shot or
                // reload sound.
                if (_canPlayEmptySound == true && !_thisAudioSource.isPlaying)
                {
                    _thisAudioSource.clip = AllGunSounds[1];
                    _thisAudioSource.Play();
                    _canPlayEmptySound = false;
                }
            }

        }

    }

    //Metodo da 4gun em baixo (arma secundaria)
    private void WeaponBehaviour2()
    {
        if (_gunTimer.Sinalizar()) _shot = false;

        //Definicao de tiro semi automatico
        if (Input.GetButtonDown("Fire1"))
        {

            // The press frame fires once here. GetButton is also true on that frame, but _shot is
            // already set, so the held-button block below adds no second bullet.
            if (_hasAmmo && !_shot)
            {

                //Toca a animacao do tiro
                defineShotTrigger();

                float
                    precssionValue = Random
                        .Range(-spreadValue, spreadValue);

                Quaternion
                    precisionBulletRotation =
                        new Quaternion(_bulletSpawnPoint.rotation.x,
                            _bulletSpawnPoint.rotation.y +
                            precssionValue,
                            _bulletSpawnPoint.rotation.z,
                            _bulletSpawnPoint.rotation.w);

                Instantiate(bulletPrefab, _bulletSpawnPoint.position,
                        precisionBulletRotation)
                    .GetComponent<BulletBehaviour>()
                    .SetBulletDamage(damage);

                Instantiate(bulletCapsule,
                        gameObject.transform.GetChild(2)
                            .transform.position,
                        Quaternion.identity)
                    .GetComponent<Rigidbody>()
                    .AddForce(gameObject.transform
                        .GetChild(2)
                        .transform
                        .right *
                        3.2f, ForceMode.Impulse);

                #region ParticleSystem

                // Unlike the semi-auto path, the particles are not stopped first, so a held
                // trigger keeps one continuous emission until the release branch stops it.
                gameObject.transform.GetChild(1)
                    .gameObject.GetComponent<ParticleSystem>()
                    .Play();

                #endregion

                _thisAudioSource.clip = AllGunSounds[0];
                _thisAudioSource.Play();

                _gunTimer.Reiniciar();
                _gunTimer.Iniciar(rateOfFire);

                _shot = true;

                _currentAmmo -= 1;

            }
            else if (!_hasAmmo && !_thisAudioSource.isPlaying)
            {
                // An empty press plays the click with no cooldown; it only waits for any current
                // sound to finish.
                _thisAudioSource.clip = AllGunSounds[1];
                _thisAudioSource.Play();
            }


        }

        // While the button is held, a bullet fires on each frame where the timer has cleared
        // _shot, giving one shot per rateOfFire seconds.
        if (Input.GetButton("Fire1"))
        {

            //Toca o sfx de disparo
            if (_hasAmmo)
            {


                if (!_shot)
                {

                    //Toca a animacao de tiro enquanto ainda tiver algo
                    defineShotTrigger();


                    float
                        precssionValue = Random
                            .Range(-spreadValue,
                                spreadValue);

                    Quaternion
                        precisionBulletRotation =
                            new Quaternion(_bulletSpawnPoint
                                    .rotation.x,
                                _bulletSpawnPoint
                                    .rotation.y +
                                precssionValue,
                                _bulletSpawnPoint
                                    .rotation.z,
                                _bulletSpawnPoint
                                    .rotation.w);

                    Instantiate(bulletPrefab,
                        _bulletSpawnPoint
                            .position,
                        precisionBulletRotation)
                        .GetComponent<BulletBehaviour>()
                        .SetBulletDamage(damage);

                    #region ParticleSystem

                    gameObject.transform.GetChild(1)
                        .gameObject.GetComponent<ParticleSystem>()
                        .Play();

                    #endregion

                    Instantiate(bulletCapsule,
                            gameObject.transform.GetChild(2)
                                .transform.position,
                            Quaternion.identity)
                        .GetComponent<Rigidbody>()
                        .AddForce(gameObject.transform
                            .GetChild(2)
                            .transform
                            .right * 3.2f,
                            ForceMode.Impulse);

                    _thisAudioSource.clip = AllGunSounds[0];
                    _thisAudioSource.Play();

                    _gunTimer.Reiniciar();
                    _gunTimer.Iniciar(rateOfFire);

                    _shot = true;

                    _currentAmmo -= 1;
                }

            }
            else if (!_reload)
            {
                // Holding an empty trigger uses the separate one-second cooldown, which it shares
                // with the release branch below.
                if (_canPlayEmptySound == false)
                {
                    _emptySoundDelayAuto -= Time.deltaTime;
                    if (_emptySoundDelayAuto <= 0)
                    {
                        _canPlayEmptySound = true;
                        _emptySoundDelayAuto = 1f;
                    }
                }

                if (_canPlayEmptySound == true && !_thisAudioSource.isPlaying)
                {
                    _thisAudioSource.clip = AllGunSounds[1];
                    _thisAudioSource.Play();
                    _canPlayEmptySound = false;
                    return;
                }
            }

        }

        //Ao soltar o botao de tiro ou nao houver mais municao
        else if (Input.GetButtonUp("Fire1") || !_hasAmmo)
        {

            //Para a particula de tiro
            gameObject.transform.GetChild(1)
                .gameObject.GetComponent<ParticleSystem>().Stop();

            // This branch runs on the release frame and also on every frame the button is not held
            // while the magazine is empty.
            if (!_reload)
            {
                if (_canPlayEmptySound == false)
                {
                    _emptySoundDelayAuto -= Time.deltaTime;
                    if (_emptySoundDelayAuto <= 0)
                    {
                        _canPlayEmptySound = true;
                        _emptySoundDelayAuto = 1f;
                    }
                }

                if (_canPlayEmptySound == true && !_thisAudioSource.isPlaying)
                {
                    _thisAudioSource.clip = AllGunSounds[1];
                    _thisAudioSource.Play();
                    _canPlayEmptySound = false;
                }
            }

            // Clearing a pending Shot trigger before setting Stop keeps the animator from going
            // back into the firing state.
            resetShotTrigger();

            defineStopTrigger();
        }

    }

    //Metodo de comportamento da shotgun
    private void WeaponBehaviour3()
    {
        if (_gunTimer.Sinalizar()) _shot = false;

        //Ao clicar para atirar
        if (Input.GetButtonDown("Fire1"))
        {

            //Se a arma tiver municao sufuciente para tiro
            if (_hasAmmo)
            {
                //Se Player nao atirou ainda
                if (!_shot)
                {

                    //Toca a animacao do tiro
                    defineShotTrigger();


                    //Definicao de precisao
                    float
                        precssionValue = Random
                            .Range(-spreadValue,
                                spreadValue);

                    Quaternion
                        precisionBulletRotation =
                            new Quaternion(_bulletSpawnPoint
                                    .rotation.x,
                                _bulletSpawnPoint
                                    .rotation.y +
                                precssionValue,
                                _bulletSpawnPoint
                                    .rotation.z,
                                _bulletSpawnPoint
                                    .rotation.w);

                    Instantiate(bulletPrefab,
                        _bulletSpawnPoint
                            .position,
                        precisionBulletRotation)
                        .GetComponent<BulletBehaviour>()
                        .SetBulletDamage(damage);

                    // Three more pellets follow the first, each with its own random spread, so one
                    // shot spawns four bullets for a single round.
                    for (int i = 0; i < 3; i++)
                    {
                        precssionValue = Random
                            .Range(-spreadValue,
                                spreadValue);

                        precisionBulletRotation =
                            new Quaternion(_bulletSpawnPoint
                                    .rotation.x,
                                _bulletSpawnPoint
                                    .rotation.y +
                                precssionValue,
                                _bulletSpawnPoint
                                    .rotation.z,
                                _bulletSpawnPoint
                                    .rotation.w);

                        Instantiate(bulletPrefab,
                                _bulletSpawnPoint
                                    .position,
                                precisionBulletRotation)
                            .GetComponent<BulletBehaviour>()
                            .SetBulletDamage(damage);
                    }

                    _thisAudioSource.clip = AllGunSounds[0];
                    _thisAudioSource.Play();

                    //Particula de tiro
                    #region ParticleSystem

                    gameObject.transform.GetChild(1)
                        .gameObject.GetComponent<ParticleSystem>()
                        .Stop();


                    gameObject.transform.GetChild(1)
                        .gameObject.GetComponent<ParticleSystem>()
                        .Play();

                    #endregion

                    //Particula da capsula do bullet
                    #region CapsuleShooting

                    Instantiate(bulletCapsule,
                        gameObject
                            .transform
                            .GetChild(2)
                            .transform.position,
                        Quaternion
                            .identity).GetComponent<Rigidbody>()
                        .AddForce(gameObject
                            .transform
                            .GetChild(2)
                            .transform
                            .right *
                            3.2f, ForceMode.Impulse);

                    #endregion

                    _gunTimer.Reiniciar();
                    _gunTimer.Iniciar(rateOfFire);

                    _shot = true;

                    _currentAmmo -= 1;
                }
            }
            else if (!_reload)
            {
                if (_canPlayEmptySound == false)
                {
                    _emptySoundDelay -= Time.deltaTime;
                    if (_emptySoundDelay <= 0)
                    {
                        _canPlayEmptySound = true;
                        _emptySoundDelay = 0.08f;
                    }
                }

                if (_canPlayEmptySound == true && !_thisAudioSource.isPlaying)
                {
                    _thisAudioSource.clip = AllGunSounds[1];
                    _thisAudioSource.Play();
                    _canPlayEmptySound = false;
                }
            }

        }

    }

    //Metodo para recarregar a arma em questao
    private void ReloadGun()
    {
        //SE tiver municao sobressalente disponivel
        if (_currentAmmo < maxAmmo && _extraMags > 0)
        {
            //Ao clicar para reloadar
            if (Input.GetKeyDown(KeyCode.R))
                if (!_reload)
                {
                    // Starting a reload clears the shared timer so the reload countdown below can
                    // be armed, replacing any pending rate-of-fire countdown.
                    _reload = true;
                    _gunTimer.Reiniciar();

                    _thisAudioSource.clip = AllGunSounds[2];
                    _thisAudioSource.Play();
                }

            // The reload only progresses while the outer check still holds: a magazine below
            // maxAmmo and at least one spare left.
            if (_reload)
            {

                //Peculiaridades para a animacao da segunda arma
                if (gunType == 1)
                {
                    // For the automatic gun, both triggers are cleared on every reload frame so no
                    // pending Shot or Stop plays during the reload.
                    ResetStopTrigger();
                    resetShotTrigger();
                }

                // Called on every reload frame, but only the first call arms the countdown,
                // because the R press left the timer idle.
                _gunTimer.Iniciar(reloadTime);

                if (_gunTimer.Sinalizar())
                {
                    // Refills to a full magazine, dropping any rounds left, and uses one spare:
                    // maxAmmo 30 with 12 left and 2 spares gives 30 rounds and 1 spare. The timer
                    // stays signalled afterwards, which also clears _shot, so firing can resume at
                    // once.
                    _hasAmmo = true;
                    _currentAmmo = maxAmmo;
                    _extraMags -= 1;
                    _reload = false;
                }

            }
        }
    }

    //Metodo pra checar se tem mais ammo no clipe ao chamar metodo de atira
    private void CheckAmmo()
    {
        // A count of zero or below is treated as empty.
        if (_currentAmmo <= 0)
        {
            _hasAmmo = false;
        }
        else
        {
            _hasAmmo = true;
        }
    }

    //Metodo pra mandar as informacoes do WeaponsHud pra uma array pra depois ler
    public string[] ReturnWeaponsHudVars()
    {
        //Definicao das variaveis de check de isReloading e isChanging
        float gunState = 0;

        // State code: 1 reloading, 2 changing, 0 otherwise. Reloading wins when both are true.
        if (_reload)
            gunState = 1;
        else if (_changing)
            gunState = 2;

        //Array de string
        string[] gunUIArray = {
            maxAmmo.ToString(), _currentAmmo.ToString(),
            _extraMags.ToString(), gunState.ToString(),
            gameObject.name, shootTypeString
        };

        // Callers rely on this order: max ammo, current ammo, spare magazines, state code, object
        // name, shoot type label.
        return gunUIArray;
    }

    public void ChangeReloadSpeedPerk()
    {
        if (!changedReloadSpeed)
        {
            // Cuts the reload time by 8% once: 2.5 seconds becomes 2.3.
            var reloadSpeedPercentage = reloadTime * 0.08f;
            reloadTime = reloadTime - reloadSpeedPercentage;

            changedReloadSpeed = true;
        }
    }

    public void ChangeShootingSpeedPerk()
    {
        if (!changedShootingSpeed)
        {
            // Shortens the gap between shots by 2% once: 0.5 seconds becomes 0.49, applied from
            // the next shot's countdown.
            var shootingSpeedPercentage = rateOfFire * 0.02f;

            rateOfFire = rateOfFire - shootingSpeedPercentage;

            changedShootingSpeed = true;
        }
    }

    //Metodo para mudar a var canShoot na gun
    public void ChangeCanShootStatus(bool newStatus)
    {
        // Setting false makes Update run the two-second ready delay again before the gun can fire.
        _canShoot = newStatus;
    }

    //Metodo para adiconar nov aref de hud
    public void ChangeWeaponsHud()
    {
        // Looks the HUD up by tag again before use, so a replaced HUD object is picked up.
        _weaponsHud = GameObject.FindGameObjectWithTag("WeaponsHud");
        _weaponsHud.GetComponent<WeaponsHud>().ReSelectGun();
    }

    //Metodo pra defir o bool de se esta trocando de armas
    public void ChangingGuns(bool valueToChangeTo)
    {

        _changing = valueToChangeTo;

    }

    //metodo para retornar bool de se arma pode ser trocada
    public bool ReturnCanChangeGuns()
    {
        // Swap readiness is the same flag as fire readiness, so a gun still in its ready delay
        // reports that it cannot be changed.
        return _canShoot;
    }

    //Metodo para retornar o bool de se a arma esta reloading
    public bool ReturnReloadValue()
    {
        return _reload;
    }

    //Metodo para Setar true em restart timer
    public void RestartTimer()
    {
        // Only raises a flag; the timer is cleared on the next Update where the owner is alive.
        _restartTimer = true;
    }

    //Metodo para adicioanr mais um as extraMags
    public void AddToMags()
    {
        _extraMags += 1;
    }

    //Metodo para retornar o check se a arma in hands pode ser trocada)
    public bool CanSubstituteIt()
    {
        // A gun that is changing or reloading cannot be replaced; the weapon crate checks this
        // before selling a gun.
        if (_changing) return false;
        if (_reload) return false;

        return true;
    }

    //Metodos pra defir os triggers de animacao
    private void defineShotTrigger()
    {
        // These trigger names must match parameters in the object's Animator controller.
        _animator.SetTrigger("Shot");
    }

    public void defineStopTrigger()
    {
        _animator.SetTrigger("Stop");
    }

    public void resetShotTrigger()
    {
        _animator.ResetTrigger("Shot");
    }

    public void ResetStopTrigger()
    {
        _animator.ResetTrigger("Stop");
    }

    public void SetOriginalValues()
    {
        // Restores only the values a perk changed, using the copies taken in Start.
        if (changedReloadSpeed == true)
        {
            reloadTime = _reloadSpeedOriginal;
        }

        if (changedShootingSpeed == true)
        {
            rateOfFire = _rateOfFireOriginal;
        }
    }
}

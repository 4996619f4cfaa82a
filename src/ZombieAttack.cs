/*
 * Runs the attacks of one zombie from a child object whose parent carries the ZombieController,
 * the Animator and a "ShootingPos" child. Type 0 damages the player on trigger contact, type 1
 * fires a projectile when the controller allows a ranged attack, and either type damages an entry
 * wall it touches until the wall's health reaches zero, then hands the zombie to that wall's
 * EnterZone. A single attacked flag and one GunTimer space all attacks: a hit sets the flag and
 * restarts the timer with attackTimer, and the flag clears when the timer signals.
 */
using UnityEngine;

public class ZombieAttack : MonoBehaviour
{
    public float attackDamage;
    public float attackTimer;
    public GameObject Projectile;

    bool _touchingPlayer;
    bool _touchingWall;

    GameObject _objectBeingAttacked;
    GunTimer _gunTimer;

    public bool interactingWithWall;

    int _zombieType;
    Transform _transformShooting;

    bool attacked;

    Animator _zombieAnimator;

    // Start is called before the first frame update
    void Start()
    {
        _gunTimer = gameObject.GetComponent<GunTimer>();

        _zombieType = gameObject.transform.parent.gameObject.GetComponent<ZombieController>().ZombieType;

        _transformShooting = gameObject.transform.parent.gameObject.transform.Find("ShootingPos");

        _zombieAnimator = gameObject.transform.parent.gameObject.GetComponent<Animator>();
        _zombieAnimator.SetInteger("ZombieType", _zombieType);
    }

    // Update is called once per frame
    void Update()
    {
        // ResetAttackTrigger is a one-shot request: it is consumed here by clearing the animator's
        // pending AttackTrigger and lowering the flag.
        if(gameObject.transform.parent.gameObject.GetComponent<ZombieController>().ResetAttackTrigger)
        {
            _zombieAnimator.ResetTrigger("AttackTrigger");
            gameObject.transform.parent.gameObject.GetComponent<ZombieController>().ResetAttackTrigger = false;
        }
        if(_zombieType == 0)
        {
            if (_touchingPlayer)
            {
                Debug.Log("TOUCHINGPLAYER: " + _touchingPlayer);
                if (!attacked)
                {
                    _zombieAnimator.SetTrigger("AttackTrigger");
                    Debug.Log("ATTACKED: " + attacked);
                    if (_touchingPlayer)
                        _objectBeingAttacked.GetComponent<PlayerController>().MinusHP(attackDamage);
                    attacked = true;
                    _gunTimer.Reiniciar();
                    _gunTimer.Iniciar(attackTimer);
                }

                if (_gunTimer.Sinalizar())
                {
                    attacked = false;
                    Debug.Log("ATTACKED: " + attacked);
                }

            }
        }
        else if(_zombieType == 1)
        {
            if (gameObject.transform.parent.gameObject.GetComponent<ZombieController>().ReturnCanDoRangedAttack())
            {
                if (gameObject.transform.parent.gameObject.GetComponent<ZombieController>().ReturnTarget() != null)
                {
                    if (!attacked)
                    {
                        _zombieAnimator.SetTrigger("AttackTrigger");
                        // The trigger is set every frame until the controller's AnimationMidPoint
                        // flag is true; the shot is then spawned and the flag cleared so the next
                        // shot waits for it again.
                        if (gameObject.transform.parent.gameObject.GetComponent<ZombieController>().AnimationMidPoint)
                        {
                            Instantiate(Projectile, _transformShooting.position, _transformShooting.rotation).GetComponent<BulletBehaviourZombie>().SetBulletDamage(attackDamage);
                            attacked = true;
                            _gunTimer.Reiniciar();
                            _gunTimer.Iniciar(attackTimer);
                            gameObject.transform.parent.gameObject.GetComponent<ZombieController>().AnimationMidPoint = false;
                        }
                    }
                }

                if (_gunTimer.Sinalizar())
                {
                    attacked = false;
                }
            }
        }

        

        if (_touchingWall)
        {
            if (!attacked)
            {
                // Damage lands only while the wall has health left; at zero the zombie switches to
                // walking through the gap instead, and the cooldown still starts.
                if (_objectBeingAttacked.gameObject.CompareTag("EntryWall"))
                {
                    if (_objectBeingAttacked.GetComponent<WallCode>().Health > 0)
                    {
                        _objectBeingAttacked.GetComponent<WallCode>().TakeDamage(attackDamage);
                    }
                    else
                        interactingWithWall = true;
                }

                attacked = true;
                _gunTimer.Reiniciar();
                _gunTimer.Iniciar(attackTimer);
            }

            if (_gunTimer.Sinalizar())
            {
                attacked = false;
            }
        }

        // EnterZone is called every frame while interactingWithWall holds, until it clears the
        // flag once the zombie reaches the gap.
        if(interactingWithWall == true && _objectBeingAttacked.GetComponent<WallCode>())
        _objectBeingAttacked.GetComponent<WallCode>().EnterZone(gameObject.transform.parent.gameObject);


    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            _touchingPlayer = true;
            _objectBeingAttacked = other.gameObject;
        }
        if (other.gameObject.CompareTag("EntryWall"))
        {
            // A zombie whose controller is following the player ignores walls, so it is not held
            // up by one on the way.
            if(gameObject.transform.parent.gameObject.GetComponent<ZombieController>().following.tag != "Player")
            {
                _touchingWall = true;
                _objectBeingAttacked = other.gameObject;

            }
        }
    }
    /// <summary>
    /// Lets the controller stop a melee zombie's agent while it is in contact with the player.
    /// </summary>
    public bool returnTouchingPlayerBool()
    {
        return _touchingPlayer;
    }
    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
            _touchingPlayer = false;
        if (other.gameObject.CompareTag("EntryWall"))
            _touchingWall = false;
    }
}

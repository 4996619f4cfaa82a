/*
 * Models a breakable entry wall whose health is shown as a row of plank children, one plank per
 * point. Zombies entering or leaving its trigger change zombiesAttacking, which decides
 * UnderAttack. While the player can move, stands in the trigger, no zombie is attacking and health
 * is below its starting value, holding E repairs one point each time the GunTimer signals, paying
 * GainPerPlankFixed points. ZombieAttack calls TakeDamage while a zombie hits the wall, and once
 * it is broken calls EnterZone to walk the zombie through.
 */
using UnityEngine;

public class WallCode : MonoBehaviour
{
    public float Health;
    float _maxHealth;

    public bool UnderAttack;
    public int GainPerPlankFixed;

    GameObject[] planks;
    public Vector3 newPos;
    public int zombiesAttacking;
    bool playerInteracting;

    private PlayerController _playerController;
    bool timerIniciado;

    string wallFix;
    AudioSource _thisAudioSource;

    GunTimer _gunTimer;
    // Start is called before the first frame update
    void Start()
    {
        // The Inspector health is the maximum; the Update loop indexes planks up to this value, so
        // the Planks child needs at least that many children.
        _maxHealth = Health;
        Transform planksTransform = gameObject.transform.Find("Planks");

        planks = new GameObject[planksTransform.childCount];
        for (int i = 0; i < planksTransform.childCount; ++i)
        {
            planks[i] = planksTransform.transform.GetChild(i).gameObject;
        }

        _playerController = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();

        wallFix = "HOLD 'E' TO FIX THE PLANKS (WALL MUST NOT BE UNDER ATTACK)";
        _thisAudioSource = gameObject.GetComponent<AudioSource>();

        _gunTimer = gameObject.GetComponent<GunTimer>();
    }

    private void Update()
    {
        // Plank i is shown only while i < Health: with a maximum of 5 and Health 2.5, planks 0, 1
        // and 2 stay visible and 3 and 4 are hidden.
        for(int i = 0;  i < _maxHealth; ++i)
        {
            if(i >= Health)
            {
                planks[i].SetActive(false);
            }
            else
            {
                planks[i].SetActive(true);
            }
        }

        if(Health <= 0)
        {
            planks[0].SetActive(false);
        }
        else
            planks[0].SetActive(true);

        if (zombiesAttacking > 0)
            UnderAttack = true;
        else if(zombiesAttacking == 0)
            UnderAttack = false;
        if(_playerController.ReturnCanMoveState())
        {
            if (playerInteracting)
            {
                if (!UnderAttack)
                {
                    if (zombiesAttacking <= 0)
                    {
                        if (Input.GetKey(KeyCode.E))
                        {
                            // The timer is started once per hold; Repair clears timerIniciado so
                            // the next point needs a fresh start.
                            if (!timerIniciado)
                            {
                                _gunTimer.Iniciar(2f);
                                timerIniciado = true;
                            }
                        
                            if (Health < _maxHealth)
                            {
                                if(_gunTimer.Sinalizar())
                                {
                                    if (_thisAudioSource.isPlaying)
                                    {
                                        _thisAudioSource.Stop();
                                    }
                                    _thisAudioSource.Play();
                                    Repair();
                                }
                            }
                        }
                        if (Input.GetKeyUp(KeyCode.E))
                        {
                            _gunTimer.Reiniciar();
                            timerIniciado = false;
                            return;
                        }
                    }
                }
            }
            else
            {
                // Stepping out of the trigger discards any partial repair progress.
                _gunTimer.Reiniciar();
                timerIniciado = false;
            }
        }
        else
        {
            // While the player cannot move, any progress is discarded and the warning text is
            // cleared.
            _gunTimer.Reiniciar();
            timerIniciado = false;
            _playerController.SetNewWarningText(false, "");
        }
    }
   

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Enemy"))
            zombiesAttacking++;
        if(other.gameObject.CompareTag("Player"))
        {
            playerInteracting = true;

            if (Health < _maxHealth)
                _playerController.SetNewWarningText(true, wallFix);
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag("Enemy"))
            zombiesAttacking--;
        if (other.gameObject.CompareTag("Player"))
        {
            playerInteracting = false;

            _playerController.SetNewWarningText(false, wallFix);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            playerInteracting = true;

            if (Health < _maxHealth)
                _playerController.SetNewWarningText(true, wallFix);
        }
    }

    public void TakeDamage(float damageToBeTaken)
    {
        Health -= damageToBeTaken;

        if (Health < 0)
            Health = 0;
    }

    public void EnterZone(GameObject zombie)
    {
        // The destination is the child at index 1 of the child at index 5; the zombie keeps its
        // own height.
        Vector3 possiblePos = gameObject.transform.GetChild(5).gameObject.transform.GetChild(1).gameObject.transform.position;

        newPos = new Vector3(possiblePos.x, zombie.transform.position.y, possiblePos.z);
        
        zombie.GetComponent<ZombieController>().TransitionToNewPos(newPos);

        // Only x is compared: with newPos.x at 30 the zombie is released once its x is between 20
        // and 40, which clears its wall flag and lets it retarget the player.
        if (zombie.transform.position.x >= newPos.x - 10 && zombie.transform.position.x <= newPos.x + 10)
        {
            zombie.transform.GetChild(0).gameObject.GetComponent<ZombieAttack>().interactingWithWall = false;
            zombie.GetComponent<ZombieController>().ReturnMovement();
        }
    }

    private void Repair()
    {
        _playerController.AddPoints(GainPerPlankFixed);
        // Each repair adds a single point, so a wall at 2 of 5 needs three completed timer cycles;
        // the prompt is hidden once it is full.
        Health += 1;
        _gunTimer.Reiniciar();
        timerIniciado = false;
        if(Health >= _maxHealth)
            _playerController.SetNewWarningText(false, wallFix);
    }
}

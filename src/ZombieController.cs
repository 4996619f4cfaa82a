/*
 * Drives one zombie with a NavMeshAgent through three kinds of target: at start the nearest entry
 * wall its rays reach, then the player, and a random "PositionToRest" point whenever the player
 * cannot move or is not alive. Update first handles death, paying the player moneyGivenOnDeath and
 * decrementing the wall's zombiesAttacking if the zombie is inside its trigger, then steers toward
 * the current target unless TransitionToNewPos has frozen steering. WallCode.EnterZone moves the
 * zombie through a broken wall and calls ReturnMovement, which switches the target to the player;
 * ZombieAttack reads the ranged flag and target from here.
 */
using UnityEngine;
using UnityEngine.AI;

public class ZombieController : MonoBehaviour
{
    public LayerMask layerToIgnore;
    public float health;
    public int ZombieType;
    public LayerMask layerMaskToEntryWall;
    public GameObject following;
    public int moneyGivenOnDeath = 25;
    /// <summary>
    /// Working health; the public health field is overwritten from it every frame, so damage must
    /// go through DecreaseHealth.
    /// </summary>
    private float _health;

    private GameObject _target;
    private NavMeshAgent _agent;
    GameObject[] allEntryWalls;
    float[] _distanceToEntryWalls;

    bool stopMovement;
    GameObject selectedWall;
    bool enteredWallTrigger;
    bool setRestPoint;

    GameObject[] _positionToRest;
    bool _canDoRangedAttack;

    public bool ResetAttackTrigger;
    public bool AnimationMidPoint;

    // Start is called before the first frame update
    void Start()
    {
        _health = health;
        _agent = gameObject.GetComponent<NavMeshAgent>();

        _positionToRest = GameObject.FindGameObjectsWithTag("PositionToRest");


        LocateTarget(true);
    }



    void Update()
    {
        health = _health;
        CheckIfItsNotStopped();

        if (_health <= 0)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");

            // Both branches pay the same player object; the target is compared only to pick which
            // reference is used.
            if (this._target != player)
            {
                player.GetComponent<PlayerController>().AddPoints(moneyGivenOnDeath);
            }
            else
                _target.GetComponent<PlayerController>().AddPoints(moneyGivenOnDeath);

            // Removes this zombie from the wall's attacker count, since it is destroyed while
            // still counted there.
            if (enteredWallTrigger)
            {
                selectedWall.GetComponent<WallCode>().zombiesAttacking = selectedWall.GetComponent<WallCode>().zombiesAttacking - 1;
            }

            Destroy(gameObject);
            return;
        }
        
        if (_target != null && stopMovement == false)
        {
            following = _target;
            if (_target.gameObject.tag == "Player")
            {
                if (_target.GetComponent<PlayerController>().ReturnCanMoveState())
                {
                    setRestPoint = false;
                    if (ZombieType == 0)
                    {
                        // A melee zombie halts while its attack trigger touches the player and
                        // otherwise keeps chasing.
                        if (!gameObject.transform.GetChild(0).gameObject.GetComponent<ZombieAttack>().returnTouchingPlayerBool())
                        {
                            _agent.isStopped = false;
                            Vector3 playerPosition = _target.transform.position;
                            Vector3 direction = _target.transform.position - gameObject.transform.position;

                            RaycastHit hitInfo;
                            // The ray skips layers in layerToIgnore; the zombie turns toward the
                            // player only if the first thing hit is the player, flattened to its
                            // own height.
                            if (Physics.Raycast(gameObject.transform.position, direction, out hitInfo, Mathf.Infinity, ~layerToIgnore))
                            {
                                Debug.DrawRay(gameObject.transform.position, direction, Color.cyan, 0.09f);
                                if (hitInfo.collider.CompareTag("Player"))
                                {
                                    transform.LookAt(new Vector3(_target.transform.position.x, transform.position.y, _target.transform.position.z));
                                }
                            }
                            else
                                transform.LookAt(gameObject.transform.GetChild(0).transform.localPosition);


                            _agent.SetDestination(playerPosition);
                        }
                        else
                            _agent.Stop();
                    }
                    else if (ZombieType == 1)
                    {
                        Vector3 playerPosition = _target.transform.position;
                        Vector3 direction = _target.transform.position - gameObject.transform.position;

                        RaycastHit hitInfo;
                        if (Physics.Raycast(gameObject.transform.position, direction, out hitInfo, Mathf.Infinity, ~layerToIgnore))
                        {
                            Debug.DrawRay(gameObject.transform.position, direction, Color.cyan, 0.09f);
                            if (hitInfo.collider.CompareTag("Player"))
                            {
                                // With line of sight a ranged zombie stops within 15 units and
                                // enables its attack; at 20 units it keeps walking with the attack
                                // off.
                                if (hitInfo.distance > 15)
                                {
                                    _agent.Resume();
                                    _agent.SetDestination(playerPosition);
                                    _canDoRangedAttack = false;
                                }
                                else
                                {
                                    _agent.Stop();
                                    _canDoRangedAttack = true;
                                }
                                transform.LookAt(new Vector3(_target.transform.position.x, transform.position.y, _target.transform.position.z));

                            }
                            else
                            {
                                _agent.SetDestination(playerPosition);
                                _agent.Resume();
                                _canDoRangedAttack = false;
                            }
                        }
                    }
                    
                    
                }
                else
                    SearchAndGoRest();
            }
            else if(_target.transform.parent != null)
                if (_target.transform.parent.gameObject.CompareTag("EntryWall"))
                {
                    transform.LookAt(new Vector3(_target.transform.position.x, transform.position.y, _target.transform.position.z));
                    _agent.SetDestination(new Vector3(_target.transform.position.x, gameObject.transform.position.y, _target.transform.position.z));
                }

            // A resting zombie goes back to chasing as soon as the player can move again.
            if (_target.gameObject.CompareTag("PositionToRest") && GameObject.Find("Player").GetComponent<PlayerController>().ReturnCanMoveState())
            {
                LocateTarget(false);
            }
        }
    }

    public bool ReturnCanDoRangedAttack()
    {
        return _canDoRangedAttack;
    }

    public void LocateTarget(bool outside)
    {
        if(outside)
        {
            // Each wall is replaced by its first child, which becomes the actual navigation
            // target.
            allEntryWalls = GameObject.FindGameObjectsWithTag("EntryWall");
            for (int i = 0; i < allEntryWalls.Length; ++i)
            {
                allEntryWalls[i] = allEntryWalls[i].transform.GetChild(0).gameObject;
            }

            // Walls the ray does not reach keep distance 0 and are skipped below; at least one
            // EntryWall must exist for element 0 to be read.
            _distanceToEntryWalls = new float[allEntryWalls.Length];

            float shorterDistance = _distanceToEntryWalls[0];

            for (int i = 0; i < allEntryWalls.Length; ++i)
            {
                Vector3 direction = allEntryWalls[i].transform.position - gameObject.transform.position;

                RaycastHit hit;

                // Rays use layerMaskToEntryWall and also hit trigger colliders.
                bool hitSomething = Physics.Raycast(gameObject.transform.position, direction, out hit, Mathf.Infinity, layerMaskToEntryWall, QueryTriggerInteraction.Collide);

                if (hitSomething)
                {
                    _distanceToEntryWalls[i] = hit.distance;
                    _target = allEntryWalls[i];
                    shorterDistance = _distanceToEntryWalls[i];
                }
            }
            // Starting from the last wall hit, each pass moves to the first smaller nonzero
            // distance, so after as many passes as walls the nearest remains: with distances 12,
            // 0, 7 and 20 the start is index 3, then index 0, then index 2.
            for ( int j = 0; j < _distanceToEntryWalls.Length; ++j)
            {
                for (int i = 0; i < _distanceToEntryWalls.Length; ++i)
                {
                    if (_distanceToEntryWalls[i] < shorterDistance && _distanceToEntryWalls[i] != 0)
                    {
                        shorterDistance = _distanceToEntryWalls[i];
                        _target = allEntryWalls[i];
                        break;
                    }
                }
            }

            // A target that is itself named "EntryWall" is stepped down to its first child.
            if(_target.gameObject.name == "EntryWall")
            _target = _target.transform.GetChild(0).gameObject;

            // Saved so the death path can decrement this wall's zombiesAttacking.
            selectedWall = _target.transform.parent.gameObject;
        }
        else
        {
            _target = GameObject.FindGameObjectWithTag("Player");

            if (!_target.GetComponent<PlayerController>().ReturnAliveState())
            {
                SearchAndGoRest();
            }
        }
    }

    public void DecreaseHealth(float valueToDecrease)
    {
        _health -= valueToDecrease;
    }

    public void TransitionToNewPos(Vector3 desiredPosition)
    {
        _agent.SetDestination(desiredPosition);
        // Freezes Update's steering so the agent keeps this destination until ReturnMovement.
        stopMovement = true;
        
    }

    private void OnTriggerEnter(Collider other)
    {
        // Wall trigger contact counts only while the zombie is not targeting the player.
        if(_target.gameObject.tag != "Player")
        if(other.gameObject.CompareTag("EntryWall"))
        enteredWallTrigger = true;
    }

    private void OnTriggerExit(Collider other)
    {
        if (_target.gameObject.tag != "Player")
            if (other.gameObject.CompareTag("EntryWall"))
                enteredWallTrigger = false;
    }

    /// <summary>
    /// The stopMovement check makes any call after the first do nothing until steering is frozen
    /// again.
    /// </summary>
    public void ReturnMovement()
    {
        if(stopMovement)
        {
            stopMovement = false;
            LocateTarget(false);            
        }
    }

    public void CheckIfItsNotStopped()
    {
        // Counts a timer that starts from 8 on every call down by Time.deltaTime when the
        // Rigidbody has no speed or the position is unchanged, destroying the zombie if it reaches
        // 0.
        float curSpd = gameObject.GetComponent<Rigidbody>().velocity.magnitude;

        Vector3 curPos = gameObject.transform.position;
        float timer = 8;


        if (curSpd <= 0)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                timer = 8;
                Destroy(gameObject);
            }
        }
        else if(curPos == gameObject.transform.position)
        {
            timer -= Time.deltaTime;
            if (timer <= 0)
            {
                Destroy(gameObject);
            }
        }
        else
            timer = 8;
        
    }
    public void SearchAndGoRest()
    {
        // setRestPoint makes the choice once; Update clears it when the player can move again,
        // allowing a new random point next time.
        if (!setRestPoint)
        {

            if (_agent.isStopped)
                _agent.Resume();

            _positionToRest = GameObject.FindGameObjectsWithTag("PositionToRest");

            // Random.Range with integers excludes the upper bound, so any rest point can be
            // chosen; at least one must exist.
            Transform restPoint = _positionToRest[Random.Range(0, _positionToRest.Length)].transform;
            _target = restPoint.gameObject;

            _agent.SetDestination(restPoint.position);

            setRestPoint = true;
        }
    }

    public void ModifySpeed(int valueToAdd)
    {
        // Speed is changed only while _agent is still null, that is before Start has cached it;
        // the spawner calls this right after Instantiate, and later calls do nothing.
        if (_agent == null)
        {
            _agent = gameObject.GetComponent<NavMeshAgent>();
            Debug.Log("AGENT IS " + _agent);
            Debug.Log("AGENT SPEED IS " + _agent.speed.GetType());
            _agent.speed += valueToAdd;
        }
    }

    public GameObject ReturnTarget()
    {
        // Non-null only while chasing the player, which is what gates the ranged attack.
        if (_target.gameObject.CompareTag("Player"))
            return _target;
        else
            return null;
    }
}

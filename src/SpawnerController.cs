/*
 * Spawns a random zombie prefab at a fixed offset from this object each time a countdown runs out,
 * but only after ActivateSpawn and while the GameController allows spawning. From the second wave
 * on, each zombie gets extra health and speed scaled by the wave number, and every spawn decreases
 * the GameController's zombie count.
 */
using UnityEngine;

public class SpawnerController : MonoBehaviour
{
    public GameObject[] zombiePrefab;
    public float timeToSpawnAnother;
    private GameController _gc;
    public int healthModifierPerWave = 10;
    public int speedModifierPerWave = 2;

    private bool _active;
    /// <summary>
    /// Interval from the Inspector, captured in Start so ActivateSpawn and each spawn can restore
    /// the countdown.
    /// </summary>
    private float _savedTimeToSpawnAnother;

    void Start()
    {
        _savedTimeToSpawnAnother = timeToSpawnAnother;
        _gc = GameObject.Find("GameController").GetComponent<GameController>();
    }
    private void Update()
    {
        if(_active)
        {
            // Whenever spawning is disallowed, the countdown restarts from the full interval
            // instead of pausing.
            if(timeToSpawnAnother > 0 && canISpawn())
                timeToSpawnAnother -= Time.deltaTime;
            else
                timeToSpawnAnother = _savedTimeToSpawnAnother;

            if (timeToSpawnAnother <= 0 && canISpawn())
            {
                Vector3 position = new Vector3(gameObject.transform.position.x + 15, gameObject.transform.position.y, gameObject.transform.position.z + 20);
                int index = Random.Range(0, zombiePrefab.Length);
                
                GameObject zombieSpawned = Instantiate(zombiePrefab[index], position, Quaternion.identity);
                
                if(_gc.ActivateHealthModifier())
                {
                    // Wave 1 adds nothing; at wave 3 with the defaults the zombie gets 10*2=20
                    // extra health and 2*2=4 extra speed.
                    int wave = _gc.ReturnWaveNumber() - 1;
                    int healthToAdd = healthModifierPerWave * wave;
                    // Set before the zombie's Start runs, so Start copies the raised value into
                    // its working health.
                    zombieSpawned.GetComponent<ZombieController>().health = zombieSpawned.GetComponent<ZombieController>().health + healthToAdd;
                    int speedToAdd = speedModifierPerWave * wave;
                    zombieSpawned.GetComponent<ZombieController>().ModifySpeed(speedToAdd);
                }

                timeToSpawnAnother = _savedTimeToSpawnAnother;
                _gc.DecreaseZombieCount();
            }
        }
    }

    public void ActivateSpawn()
    {
        timeToSpawnAnother = _savedTimeToSpawnAnother;
        _active = true;
    }

    public void DeActivateSpawn()
    {
        _active = false;
    }

    private bool canISpawn()
    {
        return (_gc != null && _gc.ReturnCanSpawnState());
    }
}

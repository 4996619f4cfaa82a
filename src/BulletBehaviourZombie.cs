/*
 * Moves an enemy-fired bullet and damages the player. Like the player's bullet, it is pushed
 * forward with an impulse every frame and destroyed when its duration runs out. It hits only
 * non-trigger colliders: a Player-tagged one loses HP through MinusHP before the bullet is
 * destroyed, and Wall, EntryWall or Crate objects just destroy it.
 */
using UnityEngine;

public class BulletBehaviourZombie : MonoBehaviour
{
    public float bulletSpeed;
    private Rigidbody _bulletRgb;
    public float duration;

    /// <summary>
    /// Stays zero until SetBulletDamage is called.
    /// </summary>
    private float _bulletDamage;
    // Start is called before the first frame update
    void Start()
    {
        _bulletRgb = gameObject.GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
        _bulletRgb.AddForce(transform.forward * bulletSpeed, ForceMode.Impulse);
        this.duration -= Time.deltaTime;
        if(this.duration <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if(!other.gameObject.CompareTag("Untagged") || (!other.gameObject.CompareTag("Enemy")))
        {
            if (other.GetComponent<Collider>() && !other.GetComponent<Collider>().isTrigger)
            {
                if (other.gameObject.CompareTag("Player"))
                {
                    other.gameObject.GetComponent<PlayerController>().MinusHP(_bulletDamage);
                    Destroy(gameObject);
                }
                else if ((other.gameObject.tag == "Wall" || other.gameObject.tag == "EntryWall" || other.gameObject.tag == "Crate"))
                {
                    if(!other.GetComponent<Collider>().isTrigger)
                        Destroy(this.gameObject);
                }
            }
        }
        
    }

    public void SetBulletDamage(float value)
    {
        this._bulletDamage = value;
    }

    public float ReturnDamageValue()
    {
        return this._bulletDamage;
    }
}

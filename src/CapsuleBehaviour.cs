using UnityEngine;

public class CapsuleBehaviour : MonoBehaviour
{
    public float timeToDestroy;
    // Update is called once per frame
    void Update()
    {
        timeToDestroy -= Time.deltaTime;
        if(timeToDestroy <= 0)
        {
            Destroy(this.gameObject);
        }
    }
}

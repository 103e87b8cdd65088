/*
 * Moves a trail particle effect toward a target at a fixed speed, then leaves a lingering effect
 * at the target and later removes itself. Setup starts two timers at once: StopMove stops the
 * trail's emission and spawns the lingering effect when travel should be done, and DisableMe stops
 * that lingering effect and destroys the object after the remaining duration.
 */
using System.Collections;
using UnityEngine;

public class RainbowTrailPresenter : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem myParticleSystem;

    [SerializeField]
    private ParticleSystem stayParticleSystemPrefab;

    /// <summary>
    /// Assigned only by StopMove on arrival, as a child of this object.
    /// </summary>
    private ParticleSystem stayParticleSystem;

    private const float Speed = 1000;

    private Vector3 targetPosition;
    
    private bool moving = true;

    private readonly float particleTime = 0.6f;

    /// <summary>
    /// Travel time comes from the current position, so the object must already sit at its start
    /// point before this is called.
    /// </summary>
    public void Setup(Vector3 targetPosition, float delay, float totalDuration)
    {
        this.targetPosition = targetPosition;
        
        StartCoroutine(StopMove(Vector3.Distance(transform.position, targetPosition) / Speed));
        StartCoroutine(DisableMe(totalDuration - delay));
    }

    void Update()
    {
        if (moving)
            transform.position = Vector3.MoveTowards(transform.position, targetPosition, Speed * Time.deltaTime);
    }

    private IEnumerator StopMove(float duration)
    {
        // With 1500 units to go (1.5 s), emission stops after 0.9 s and arrival follows 0.6 s
        // later; shorter trips stop emitting at once.
        if (duration > particleTime)
        {
            yield return new WaitForSeconds(duration - particleTime);
            myParticleSystem.Stop();
            yield return new WaitForSeconds(particleTime);
        }
        else
        {
            myParticleSystem.Stop();
            yield return new WaitForSeconds(duration);
        }

        // Snapping to the target lets the lingering effect spawn at the target itself.
        transform.position = targetPosition;
        stayParticleSystem = Instantiate(stayParticleSystemPrefab, transform.position, Quaternion.identity, transform);
        moving = false;
    }
    
    private IEnumerator DisableMe(float totalDuration)
    {
        yield return new WaitForSeconds(totalDuration);
        stayParticleSystem.Stop();
        // The 1.5 s wait gives the stopped lingering particles time to fade before the object is
        // destroyed.
        yield return new WaitForSeconds(1.5f);
        Destroy(gameObject);
    }
}

/*
 * Pauses its particle system at start and while off screen, and plays it only when visible.
 */
using UnityEngine; 

public class ParticleCulling : MonoBehaviour
{
    // Fields
    private ParticleSystem target;
    public bool KillIfOffScreen;
    double startTime;

    // Startup
    void Start()
    {
        target = GetComponent<ParticleSystem>();
        target.Pause();
        startTime = Time.time;
    }

    public void OnBecameVisible()
    {
        // At an FPS reading of 45 or lower, becoming visible deactivates the effect instead of
        // playing it.
        if (FPSDisplay.FPS <= 45)
        {
            target.Stop();
            gameObject.SetActive(false);
            return;
        }

        if (target)
        {
            target.Play(true);
        }
    }

    public void OnBecameInvisible()
    {
        // Removal waits 0.16 s after Start, so an effect that leaves view sooner is only paused.
        if ((KillIfOffScreen) && (Time.time - startTime) > 0.16)
        {
            target.Stop();
            gameObject.SetActive(false);
            return;
        }
        if (target)
        {
            target.Pause();
        }
    }
}

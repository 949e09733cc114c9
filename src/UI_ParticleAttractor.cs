/*
 * Each frame pulls the live particles of every listed system toward this object's position. Each
 * system is copied into one shared 1000-slot buffer, moved, and written back. The step is the gap
 * divided by remaining lifetime, times speed and deltaTime, so a particle closes in faster as its
 * life runs out. For example, 2 units away with 0.5 s left, speed 1 and deltaTime 0.02, it moves
 * 0.08. With delayedAttract set, only particles with at most 1 second left are pulled.
 */
using UnityEngine;

public class UI_ParticleAttractor : MonoBehaviour
{

    public float speed;

    public ParticleSystem[] _particleSystem;
    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
    public bool delayedAttract = false;

    private float interval;

    private void Update()
    {
        if (_particleSystem != null)
        {
            foreach (ParticleSystem currentParticle in _particleSystem)
            {
                if (currentParticle != null && currentParticle.isPlaying)
                {
                    // At most 1000 particles per system are read and moved each frame. The buffer
                    // is reused for every system in turn.
                    int particleCount = currentParticle.GetParticles(particles);
                    Vector3 position = transform.position;
                    for (int i = 0; i < particleCount; i++)
                    {
                        //Move the particles once the remaining time dips below "1f"
                        if (delayedAttract)
                        {
                            if (particles[i].remainingLifetime <= 1f)
                            {
                                particles[i].position += (position - particles[i].position) / particles[i].remainingLifetime * speed * Time.deltaTime;
                            }
                        }
                        else
                        {
                            particles[i].position += (position - particles[i].position) / particles[i].remainingLifetime * speed * Time.deltaTime;
                        }

                    }
                    currentParticle.SetParticles(particles, particleCount);
                }
            }
        }
    }
}

using UnityEngine;

/// <summary>
/// Particles stay free until their remaining lifetime drops below startTime, then they are pushed
/// outward from the local origin and, below returnTime, pulled back in.
/// </summary>
public class UpgradeParticles : MonoBehaviour {
    ParticleSystem System;
    ParticleSystem.Particle[] Particles;
    Transform upgradeTransform;
    public float speedMultiplier = 0.1f;
    //time the particle is idle before it moves to the upgrade
    public float startTime = 1f;
    //time the particle moves towards the upgrade before it contracts
    public float returnTime = 0.5f;
    //rotationspeed of the upgrade, for visual flare
    public float rotationSpeedMultiplier = 1f;

    void Update()
    {
        InitializeIfNeeded();
        upgradeTransform.Rotate(0f, 0f, Time.deltaTime*rotationSpeedMultiplier);
    }

    void LateUpdate()
    {
        InitializeIfNeeded();

        // GetParticles is allocation free because we reuse the Particles buffer between updates
        int numParticlesAlive = System.GetParticles(Particles);

        Vector3 center;

        // Change only the particles that are alive
        for (int i = 0; i < numParticlesAlive; i++)
        {

            //move particles in-between startTime and returnTime
            if (Particles[i].remainingLifetime < startTime)
            {
                center= Particles[i].position;
                //dirty way of checking if this is first return or first apogy
                if (Particles[i].remainingLifetime < returnTime)
                {

                    // Particle position is used as the offset from the center, which assumes the
                    // system simulates in local space around the upgrade.
                    Particles[i].velocity -= center * speedMultiplier * Time.deltaTime;
                } else
                {
                    Particles[i].velocity += center * speedMultiplier * Time.deltaTime;
                }
            }
        }

        // Apply the particle changes to the particle system
        System.SetParticles(Particles, numParticlesAlive);
    }

    void InitializeIfNeeded()
    {
        if (System == null)
            System = GetComponent<ParticleSystem>();

        // The buffer grows when maxParticles grows, so GetParticles never fills only part of the
        // live particles.
        if (Particles == null || Particles.Length < System.main.maxParticles)
            Particles = new ParticleSystem.Particle[System.main.maxParticles];

        if(upgradeTransform == null)
        {
            upgradeTransform = GetComponent<Transform>();
        }
    }
}

// A stand-in for the Unity engine: textures, sprites, the animator and particles, kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A blank placeholder for art.</summary>
    public class Sprite
    {
    }

    public class Texture2D
    {
        public readonly int width, height;
        private readonly Color[] pixels, shown;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
            shown = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && x < width && y >= 0 && y < height)
            {
                pixels[y * width + x] = color;
            }
        }

        public Color GetPixel(int x, int y) => pixels[Math.Clamp(y, 0, height - 1) * width + Math.Clamp(x, 0, width - 1)];

        /// <summary>Copies the pixels to what the screen shows.</summary>
        public void Apply() => pixels.CopyTo(shown, 0);

        /// <summary>
        /// Unity's Texture2D has no such method. It reads what the last Apply showed, so pixels set
        /// since then don't appear.
        /// </summary>
        public Color GetShownPixel(int x, int y) => shown[y * width + x];
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> flags = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => flags[name] = value;
        /// <summary>
        /// A name that was never set reads false silently, where Unity warns that the parameter
        /// does not exist.
        /// </summary>
        public bool GetBool(string name) => flags.TryGetValue(name, out bool value) && value;
    }

    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position, velocity;
            public float remainingLifetime;
        }

        public struct MainModule
        {
            public int maxParticles;
        }

        public MainModule main = new MainModule { maxParticles = 1000 };
        private Particle[] particles = new Particle[0];

        public int GetParticles(Particle[] buffer)
        {
            int count = Math.Min(buffer.Length, particles.Length);
            Array.Copy(particles, buffer, count);
            return count;
        }

        public void SetParticles(Particle[] buffer, int size) => particles = buffer.Take(Math.Min(size, main.maxParticles)).ToArray();

        /// <summary>Ages the particles, drops the dead and moves the rest by their velocity.</summary>
        internal void Simulate(float dt)
        {
            particles = particles.Select(p =>
            {
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                return p;
            }).Where(p => p.remainingLifetime > 0).ToArray();
        }
    }
}

// Stand-in for the engine's ParticleSystem (UnityEngine): keeps the module values the game sets and
// runs a simple world-space simulation that GetParticles / SetParticles read and write.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A particle collision; the game only keeps a list of them.</summary>
    public struct ParticleCollisionEvent
    {
    }

    /// <summary>
    /// While playing it emits rateOverTime particles a second (up to maxParticles) from a circle of
    /// shape.radius around its position, moving outwards at startSpeed for startLifetime seconds.
    /// With collision.enabled a particle that touches a non-trigger collider of another object ends
    /// there and, with sendCollisionMessages, sends OnParticleCollision to both objects. It plays
    /// when its object is activated (main.playOnAwake) and stops and clears when deactivated.
    /// A MonoBehaviour here (a Component in the engine) only so the frame loop sends it messages.
    /// </summary>
    public class ParticleSystem : MonoBehaviour
    {
        /// <summary>
        /// Unity's Particle also carries size, color, rotation and more; here only these four
        /// fields exist, so they are all that GetParticles and SetParticles carry.
        /// </summary>
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
            public float remainingLifetime;
            public float startLifetime;
        }

        /// <summary>
        /// Unity's MinMaxCurve also has curve and random-between modes chosen by its mode; here
        /// only the constant exists, and emission, lifetime, speed and collision size all read it.
        /// </summary>
        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }

            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public struct MinMaxGradient
        {
            public Color color;
            public Gradient gradient;

            public MinMaxGradient(Color color) { this.color = color; gradient = null; }
            public MinMaxGradient(Gradient gradient) { color = Color.white; this.gradient = gradient; }

            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
            public static implicit operator MinMaxGradient(Gradient gradient) { return new MinMaxGradient(gradient); }
        }

        // The modules are views on the system, as in the engine: a copy still sets the system.
        public struct MainModule
        {
            readonly ParticleSystem ps;
            internal MainModule(ParticleSystem ps) { this.ps = ps; }

            public int maxParticles { get { return ps.m_MaxParticles; } set { ps.m_MaxParticles = value; } }
            public MinMaxCurve startSpeed { get { return ps.m_StartSpeed; } set { ps.m_StartSpeed = value; } }
            public MinMaxCurve startLifetime { get { return ps.m_StartLifetime; } set { ps.m_StartLifetime = value; } }
            public MinMaxCurve startSize { get { return ps.m_StartSize; } set { ps.m_StartSize = value; } }
            public bool playOnAwake { get { return ps.m_PlayOnAwake; } set { ps.m_PlayOnAwake = value; } }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }

            public MinMaxCurve rateOverTime { get { return ps.m_RateOverTime; } set { ps.m_RateOverTime = value; } }
        }

        public struct ShapeModule
        {
            readonly ParticleSystem ps;
            internal ShapeModule(ParticleSystem ps) { this.ps = ps; }

            public float radius { get { return ps.m_Radius; } set { ps.m_Radius = value; } }
        }

        public struct ColorOverLifetimeModule
        {
            readonly ParticleSystem ps;
            internal ColorOverLifetimeModule(ParticleSystem ps) { this.ps = ps; }

            public MinMaxGradient color { get { return ps.m_ColorOverLifetime; } set { ps.m_ColorOverLifetime = value; } }
        }

        public struct CollisionModule
        {
            readonly ParticleSystem ps;
            internal CollisionModule(ParticleSystem ps) { this.ps = ps; }

            public bool enabled { get { return ps.m_Collision; } set { ps.m_Collision = value; } }
            public bool sendCollisionMessages { get { return ps.m_SendCollisionMessages; } set { ps.m_SendCollisionMessages = value; } }
        }

        [SerializeField] int m_MaxParticles = 1000;
        [SerializeField] MinMaxCurve m_StartSpeed = 5f;
        [SerializeField] MinMaxCurve m_StartLifetime = 5f;
        [SerializeField] MinMaxCurve m_StartSize = 1f;
        [SerializeField] bool m_PlayOnAwake = true;
        [SerializeField] MinMaxCurve m_RateOverTime = 10f;
        [SerializeField] float m_Radius = 1f;
        [SerializeField] MinMaxGradient m_ColorOverLifetime = Color.white;
        [SerializeField] bool m_Collision;
        [SerializeField] bool m_SendCollisionMessages;

        [NonSerialized] bool playing;
        [NonSerialized] float emitDebt;
        readonly List<Particle> particles = new List<Particle>();
        /// <summary>
        /// Unity gives each system its own random seed by default, so runs differ; here all systems
        /// share one generator seeded with 1, which Reset restores through ResetStatics, so runs
        /// repeat.
        /// </summary>
        static System.Random random = new System.Random(1);

        internal static void ResetStatics() { random = new System.Random(1); }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }
        public ColorOverLifetimeModule colorOverLifetime { get { return new ColorOverLifetimeModule(this); } }
        public CollisionModule collision { get { return new CollisionModule(this); } }

        public bool isPlaying { get { return playing; } }
        public int particleCount { get { return particles.Count; } }

        /// <summary>Starts emitting, with the systems below it; an inactive object plays nothing.</summary>
        public void Play(bool withChildren = true)
        {
            foreach (var ps in withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this })
                if (ps.gameObject.activeInHierarchy)
                    ps.playing = true;
        }

        /// <summary>Stops emitting; the living particles run out.</summary>
        public void Stop() { playing = false; }

        public void Clear() { particles.Clear(); }

        public int GetParticles(Particle[] buffer)
        {
            int n = Math.Min(particles.Count, buffer.Length);
            particles.CopyTo(0, buffer, 0, n);
            return n;
        }

        /// <summary>Replaces the particles by the first size entries; those without lifetime left end.</summary>
        public void SetParticles(Particle[] buffer, int size = -1)
        {
            particles.Clear();
            int n = size < 0 ? buffer.Length : Math.Min(size, buffer.Length);
            for (int i = 0; i < n && particles.Count < m_MaxParticles; i++)
                if (buffer[i].remainingLifetime > 0)
                    particles.Add(buffer[i]);
        }

        void OnEnable()
        {
            if (m_PlayOnAwake)
                playing = true;
        }

        void OnDisable()
        {
            playing = false;
            emitDebt = 0;
            particles.Clear();
        }

        void Update()
        {
            float dt = Time.deltaTime;
            for (int i = particles.Count - 1; i >= 0; i--)
            {
                Particle p = particles[i];
                p.remainingLifetime -= dt;
                p.position += p.velocity * dt;
                if (p.remainingLifetime <= 0)
                    particles.RemoveAt(i);
                else
                    particles[i] = p;
            }

            if (playing)
            {
                emitDebt += Math.Max(0f, m_RateOverTime.constant) * dt;
                int count = (int)emitDebt;
                emitDebt -= count;
                for (int i = 0; i < count && particles.Count < m_MaxParticles; i++)
                    particles.Add(NewParticle());
            }

            if (m_Collision)
                Collide();
        }

        Particle NewParticle()
        {
            double angle = random.NextDouble() * 2 * Math.PI;
            var dir = new Vector3((float)Math.Cos(angle), (float)Math.Sin(angle), 0);
            float lifetime = m_StartLifetime.constant;
            return new Particle
            {
                position = transform.position + dir * (m_Radius * (float)Math.Sqrt(random.NextDouble())),
                velocity = dir * m_StartSpeed.constant,
                remainingLifetime = lifetime,
                startLifetime = lifetime,
            };
        }

        void Collide()
        {
            for (int i = particles.Count - 1; i >= 0 && i < particles.Count; i--)
            {
                foreach (var col in Physics2D.OverlapCircleAll(particles[i].position, m_StartSize.constant / 2, -1))
                {
                    if (col.isTrigger || col.gameObject == gameObject)
                        continue;
                    particles.RemoveAt(i);
                    if (m_SendCollisionMessages)
                    {
                        EngineHost.SendMessage(gameObject, "OnParticleCollision", col.gameObject);
                        EngineHost.SendMessage(col.gameObject, "OnParticleCollision", gameObject);
                    }
                    break;
                }
            }
        }
    }
}

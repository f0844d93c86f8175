/*
 * Pulls every live particle of its system toward a target each frame, moving each one by at most
 * speed times the frame time. Each particle collision reported with an object carrying a Player
 * adds one point to that player's score.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SolveTec
{
    [RequireComponent(typeof(ParticleSystem))]
    public class ParticleAttraction : MonoBehaviour
    {
         public Transform target;
         ParticleSystem system;
         public float speed = 100;

         /// <summary>
         /// This static buffer is shared by all instances, and only the first 1000 particles are
         /// read back each frame.
         /// </summary>
         static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];
         public List<ParticleCollisionEvent> collisionEvents;

         // Start is called before the first frame update
         void Start()
         {
             collisionEvents = new List<ParticleCollisionEvent>();
         }

         // Update is called once per frame
         void Update()
         {
             // The system is fetched lazily, and with no target the particles are left alone.
             if (system == null)
                 system = GetComponent<ParticleSystem>();

             if (target == null)
                 return;

             int particleCount = system.GetParticles(particles);

             for(int i = 0; i < particleCount; i++)
             {
                 ParticleSystem.Particle p = particles[i];
                 float step = speed * Time.deltaTime;
                 // At speed 100 and 60 fps, a particle moves up to about 1.7 units per frame and
                 // stops exactly on the target.
                 p.position = Vector3.MoveTowards(p.position, target.position, step);
                 particles[i] = p;
             }

             system.SetParticles(particles, particleCount);
         }

         //raise the score of the player
         void OnParticleCollision(GameObject other) {
            Player p = other.GetComponent<Player>();
            if(p) {
              p.AddScore(1);
            }
         }
     }
}

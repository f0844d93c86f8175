/*
 * Launches mine prefabs from this object's position, either once when enabled or repeatedly every
 * spawnTime seconds. Each mine gets a random impulse toward the target, or along the spawner's up
 * axis when no target is set, plus its life value, and optionally a scale-in tween and a started
 * countdown on its MineLife.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace SolveTec
{
    public class MineSpawner : MonoBehaviour
    {
        [MinMaxRange(0,100)]
        public MinMaxRange force;
        public GameObject mine; //references the mine prefab
        public Transform target;
        public float spawnTime; //how long will it take to spawn the next mine
        public bool isSpawning = true;
        public bool onlyOneActiveMine;
        public int mineLife = 10;
        public bool startTicking = true;
        public bool zDistanceEffect;

        private void OnEnable()
        {
            isSpawning = true;
            if (onlyOneActiveMine)
            {
                InitiateMine();
            }
            else
            {
                StartCoroutine(SpawnRoutine());
            }
        }

        //Prevents persistent mines when scene changes
        private void OnDisable()
        {
            StopAllCoroutines();
        }

        public void InitiateMine()
        {
            Debug.Log("InitiateMine");
            GameObject mineObj = Instantiate(mine, transform.position, transform.rotation); //"instantiates" the mine
            Rigidbody2D mineRB = mineObj.GetComponent<Rigidbody2D>();
            Vector3 chaseDirection;
            if (target != null)
            {
                chaseDirection = (target.position - mineRB.transform.position).normalized;
            }
            else
            {
                chaseDirection = transform.up.normalized;
            }
            // Multiplying by mass turns the impulse into a fixed change in speed: a force of 10 on
            // a mass of 2 gives an impulse of 20 and a velocity change of 10.
            mineRB.AddForce(chaseDirection * force.GetRandomValue() * mineRB.mass, ForceMode2D.Impulse); //the mine will fly to the diretion vector     
            MineLife minelife = mineObj.GetComponent<MineLife>();
            if (zDistanceEffect)
            {
                mineRB.transform.localScale = new Vector3(1,1,1);
                mineRB.transform.DOMoveZ(0, 1f);
                mineRB.transform.DOScale(4, 1);
            }           
            minelife.Life = mineLife;
            if (onlyOneActiveMine)
            {
                minelife.mineSpawner = this;
            }
            if (startTicking)
            {
                // The countdown is started on the mine's own component, so it keeps running after
                // this spawner stops its coroutines.
                minelife.StartCoroutine(minelife.StartTimer());
            }
        }

        private IEnumerator SpawnRoutine()
        {
            // isSpawning is read before each wait, so clearing it during a wait still lets one
            // more mine spawn; the first mine appears after one full spawnTime.
            while (isSpawning && gameObject.activeInHierarchy )
            {
                yield return new WaitForSeconds(spawnTime);
                InitiateMine();
            }
        }
    }
}

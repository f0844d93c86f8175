/*
 * Swallows rigidbodies that enter its trigger when their layer is in the mask: the object is
 * deactivated, its body is recorded in consumedBodies, and OnConsumed is raised with it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Swallows objects in its trigger collider. 
/// </summary>
public class Consumer : MonoBehaviour {

    public List<Rigidbody2D> consumedBodies;
    public Transform consumePoint;
    public LayerMask layers;
    public ConsumedEvent OnConsumed;

    [Serializable]
    public class ConsumedEvent : UnityEngine.Events.UnityEvent<Rigidbody2D> { }

    void Start()
    {
        consumedBodies = new List<Rigidbody2D>();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        Rigidbody2D rigidbody2D = collision.gameObject.GetComponent<Rigidbody2D>();
        if(rigidbody2D != null)
        {
            // Tests the object's layer bit against the mask, so an object on layer 8 needs bit 256
            // set in layers.
            if (((1 << collision.gameObject.layer) & layers.value) == (1 << collision.gameObject.layer))
            {
                collision.gameObject.SetActive(false);
                consumedBodies.Add(rigidbody2D);
                if (OnConsumed != null)
                {
                    OnConsumed.Invoke(rigidbody2D);
                }
            }
        }
    }
}

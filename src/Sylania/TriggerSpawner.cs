/*
 * The first point or sphere to enter the trigger spawns ObjectToSpawn here, initialized with
 * FieldSize. This object is then destroyed.
 */
using UnityEngine;

namespace Sylania
{
    public class TriggerSpawner : MonoBehaviour
    {
        [SerializeField] protected FieldBase ObjectToSpawn;
        [SerializeField] protected float FieldSize = 7f;

        private bool _isTriggered;

        public virtual void OnTriggerEnter2D(Collider2D other)
        {
            if (_isTriggered) return;

            string otherTag = other.gameObject.tag;

            if (otherTag == "Point" || otherTag == "Sphere")
            {
                GameObject fieldGo = Instantiate(ObjectToSpawn.gameObject);
                fieldGo.transform.position = transform.position;

                fieldGo.GetComponent<FieldBase>().Initialize(FieldSize);
                
                // Destroy takes effect at the end of the frame. The flag blocks other contacts
                // reported before then from spawning a second field.
                _isTriggered = true;
                
                Destroy(gameObject);
            }
        }
    }
}

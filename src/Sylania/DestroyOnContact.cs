/*
 * Kills any point that enters its trigger, provided "Point" is listed in Tags. Other listed tags
 * pass the filter but cause nothing.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Sylania
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class DestroyOnContact : MonoBehaviour
    {
        [SerializeField]
        protected string[] Tags;

        private void OnTriggerEnter2D(Collider2D other)
        {
            string otherTag = other.gameObject.tag;

            if (!this.Tags.Contains(otherTag))
            {
                return;
            }

            if (otherTag == "Point")
            {
                Point point = other.GetComponent<Point>();
                point.Kill(true);

                return;
            }
        }
    }
}

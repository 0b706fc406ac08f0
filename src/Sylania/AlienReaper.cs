/*
 * Alien variant whose paws open while it moves faster than 2 units per second and close when it
 * slows to 2 or less. It ignores damage while the paws are open. The speed check runs every frame
 * and also every 0.3 seconds from a coroutine. Escape is emptied, so the inherited hit counter
 * still resets but no flight follows.
 */
using System.Collections;

using UnityEngine;

namespace Sylania
{
    public class AlienReaper : Alien
    {
        [SerializeField]
        protected ReaperPaw[] Paws;

        protected PawState State = PawState.Open;

        private WaitForSeconds _pauseStop = new WaitForSeconds(2);

        protected override void Start()
        {
            base.Start();

            StartCoroutine(CheckStateRoutine());

            foreach (ReaperPaw paw in Paws)
            {
                // Gives each paw a reference back to this alien.
                paw.TrickElement = this;
            }
        }

        public override void Update()
        {
            base.Update();
            CheckState();
        }

        protected override void DecHealth()
        {
            // Open paws block all damage, so the inherited hit counting only happens while the
            // reaper is slow.
            if (State == PawState.Open)
            {
                return;
            }

            base.DecHealth();
        }

        protected override void Escape()
        {
        }

        private IEnumerator CheckStateRoutine()
        {
            var wait = new WaitForSeconds(0.3f);
            while (true)
            {
                yield return wait;

                CheckState();
            }
        }

        private void CheckState()
        {
            // Comparing against the current state means paws are told to open or close only when
            // the state changes, not on every check.
            if (CachedRigidbody.velocity.magnitude > 2 && State == PawState.Closed)
            {
                OpenPaws();
            }
            else if (CachedRigidbody.velocity.magnitude <= 2 && State == PawState.Open)
            {
                ClosePaws();
            }
        }

        private void ClosePaws()
        {
            State = PawState.Closed;
            foreach (ReaperPaw paw in Paws)
            {
                paw.Close();
            }
        }

        private void OpenPaws()
        {
            State = PawState.Open;
            foreach (ReaperPaw paw in Paws)
            {
                paw.Open();
            }
        }

        protected enum PawState
        {
            None,
            Closed,
            Open
        }
    }
}

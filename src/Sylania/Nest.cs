/*
 * Nest element that, on Start, picks the body and back sprites for its Race from RaceSprites. The
 * body sprite goes to its own SpriteRenderer and the back sprite to BackSprite.
 */
using System.Linq;

using UnityEngine;

namespace Sylania
{
    public class Nest : OneTrickElement
    {
        public enum AlienRace
        {
            Alien1,
            Alien2,
            Alien3,
            Alien4
        }

        [SerializeField]
        protected SpriteRenderer BackSprite;
        public AlienRace Race;

        protected override void Start()
        {
            base.Start(); 
            
            InitSprites();
        }

        [System.Serializable]
        public struct SpriteData
        {
            public AlienRace Race;
            public Sprite Body;
            public Sprite Back;
        }

        [SerializeField]
        protected SpriteData[] RaceSprites;

        private void InitSprites()
        {
            // If no entry matches the race, FirstOrDefault yields a default struct with null
            // sprites, and both renderers get null. A duplicated race uses its first entry.
            SpriteData spriteData =
                RaceSprites.FirstOrDefault(sprData => sprData.Race == Race);

            GetComponent<SpriteRenderer>().sprite = spriteData.Body;
            BackSprite.sprite = spriteData.Back;
        }
    }
}

/*
 * Fills a rune frame with the rune's sprite and, optionally, a localized caption.
 */
using UnityEngine;

namespace Sylania.UI
{
	public class RuneFrameView : MonoBehaviour
	{
        [SerializeField]
        protected UISprite RuneSprite;

        [SerializeField]
        protected UILabel RuneLabel;

        public void Initialize(Runes.RuneType rType, int runeLevel, bool withLabel)
        {
            RuneSprite.spriteName = Runes.GetSpriteName(rType, runeLevel);

            // The label is optional; without one, only the sprite is set.
            if (!RuneLabel) {
	            return;
            }

            RuneLabel.gameObject.SetActive(withLabel);

            if (!withLabel) {
	            return;
            }

            var name = Localization.Get(Runes.EndLevelRuneDesc[rType]);
            var level = Localization.Get("Level");

            // A localized rune name N with level 3 gives "N. Level 3", where Level itself is also
            // localized.
            RuneLabel.text = string.Format("{0}. {1} {2}", name, level, runeLevel);
        }
    }
}

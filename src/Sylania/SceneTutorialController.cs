/*
 * Runs a scene tutorial: Start resets the time scale, hides the evolution label and shows the
 * first slide, whose text index equals its position.
 */
using UnityEngine;

namespace Sylania
{
    public class SceneTutorialController : TutorialControllerBase
    {
	    protected void Start()
	    {
		    TimeController.NormalizeTime();

		    if (EvolutionLabel)
		    {
			    EvolutionLabel.gameObject.SetActive(false);
		    }

	        OnClick();
	    }

	    public override void OnClick()
        {
            TextLocalizationIdx = CurrentIdx;
            base.OnClick();
        }
    }
}

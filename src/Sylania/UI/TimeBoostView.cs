/*
 * Hold-to-boost button: pressing calls TimeController.BoostTime and releasing calls UnboostTime.
 * The boost-change signal swaps the button's normal sprite. The button works only outside the main
 * menu and deactivates itself there.
 */
using Sylania;
using UnityEngine;

namespace Sylania.UI
{
[RequireComponent(typeof(UIEventTrigger))]
[RequireComponent(typeof(UIButton))]
public class TimeBoostView : MonoBehaviour
{
    protected UIButton Btn;

    private void Start()
    {
        var enabled = !Utils.IsMainMenu();
        gameObject.SetActive(enabled);
        if (!enabled)
        {
            return;
        }

        Btn = GetComponent<UIButton>();

        var trigger = GetComponent<UIEventTrigger>();
        EventDelegate.Set(trigger.onPress, TimeController.BoostTime);
        EventDelegate.Set(trigger.onRelease, TimeController.UnboostTime);

        TimeController.OnTimeBoostChangeSignal.AddListener(OnTimeBoostChange);
    }

    private void OnDestroy()
    {
        TimeController.OnTimeBoostChangeSignal.RemoveListener(OnTimeBoostChange);
    }

    private void OnTimeBoostChange(bool isBoosted)
    {
        // When boosted, the normal sprite becomes the hover sprite; when unboosted, it becomes the
        // disabled sprite.
        Btn.normalSprite = isBoosted ? Btn.hoverSprite : Btn.disabledSprite;
    }
}
}

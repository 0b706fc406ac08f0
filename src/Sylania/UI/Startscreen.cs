/*
 * Start screen that hides the cursor and plays the intro clip once after SoundStartDelay.
 * LoadMainMenu shows the cursor again and loads the menu scene.
 */
using Sylania;
using UnityEngine;

namespace Sylania.UI
{
public class Startscreen : MonoBehaviour
{
    [SerializeField]
    protected AudioClip Intro;

    [SerializeField]
    protected float SoundStartDelay = 1f;

    private void Start()
    {
        Cursor.visible = false;

        TimerManager.CreateAndStart(() => GetComponent<AudioSource>().PlayOneShot(Intro), SoundStartDelay, true);
    }

    public void LoadMainMenu()
    {
        Cursor.visible = true;
        Application.LoadLevel("menu");
    }
}
}

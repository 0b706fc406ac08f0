/*
 * Standalone pause panel driven by Unity callbacks rather than BaseMenu. Start wires the Resume
 * and Quit buttons and turns MenuManager input off. Resuming, by button or Escape, restores time,
 * hides the panel and turns input back on. Quit hides the panel and shows ConfirmDialog, and its
 * cancel path is the same resume routine.
 */
using Sylania;
using UnityEngine;

namespace Sylania.UI
{
public class PauseDialogView : MonoBehaviour
{
    [SerializeField]
    protected UIButton ResumeBtn;

    [SerializeField]
    protected UIButton QuitBtn;

    [SerializeField]
    protected UIButton SoundBtn;

    [SerializeField]
    protected UIButton MusicBtn;

    [SerializeField]
    protected ConfirmDialogView ConfirmDialog;

    private void Start()
    {
        Initialize();
    }

    private void Initialize()
    {
        EventDelegate.Add(ResumeBtn.onClick, OnResumePress);
        EventDelegate.Add(QuitBtn.onClick, OnQuitPress);

        MenuManager.InputEnabled = false;
    }

    private void OnQuitPress()
    {
        gameObject.SetActive(false);
        ConfirmDialog.Show(Quit, OnResumePress);
    }

    private static void Quit()
    {
        // From the main menu, quitting exits the application; anywhere else it restores time and
        // returns to the main menu.
        if (Utils.IsMainMenu())
        {
            Application.Quit();
            return;
        }

        TimeController.NormalizeTime();
        Utils.LoadMainMenu();
    }

    private void OnResumePress()
    {
        TimeController.NormalizeTime();
        gameObject.SetActive(false);
        MenuManager.InputEnabled = true;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            HandleEscapeBtn();
        }
    }

    private void HandleEscapeBtn()
    {
        OnResumePress();
    }
}
}

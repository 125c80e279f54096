/*
 * Main menu button handlers for starting, quitting and opening external web pages.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private LastCheckPoint data;

    public void PlayGame()
    {
        // The spawn asset keeps the last checkpoint across loads, so it is reset to the level
        // start here.
        data.Check = new Vector3(0.22f, 0.71f, -29.29f);
        SceneManager.LoadScene(1);
    }
    public void QuitGame()
    {
        Debug.Log("quit");
        Application.Quit();
    }
    public void ItchBTN()
    {
        Application.OpenURL("https://itch.io/");
    }
    public void GgjBTN()
    {
        Application.OpenURL("https://globalgamejam.org/2022/games/mee-mii-2");
    }
    public void SettingsBTN()
    {
    }
}

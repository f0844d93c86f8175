/*
 * Connects the level map to scene loading. While enabled, it records the key of the last level
 * selected on the map and logs levels reached. The select button looks that key up on the map and
 * loads the scene with the same name. The back button loads the main menu scene.
 */
using DoozyUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Plugins.SmartLevelsMap.Scripts;
using Facebook.Unity;

public class LevelSelectManager : MonoBehaviour
{
    public UIElement confirmationPanel;
    public string selectedLevelKey;

    public void Awake()
    {
    }

    public void OnEnable()
    {
        Debug.Log("Subscribe to events.");

        LevelsMap.LevelSelected += OnLevelSelected;
        LevelsMap.LevelReached += OnLevelReached;
    }

    public void OnDisable()
    {
        Debug.Log("Unsubscribe from events.");

        LevelsMap.LevelSelected -= OnLevelSelected;
        LevelsMap.LevelReached -= OnLevelReached;
    }

    void OnLevelSelected(object sender, LevelReachedEventArgs e)
    {
        selectedLevelKey = e.MapLevel.level.levelKey;
    }

    void OnLevelReached(object sender, LevelReachedEventArgs e)
    {
        Debug.Log(string.Format("Level {0} reached.", e.MapLevel.level.levelKey));
    }

    public void OnSelectButtonClick()
    {
        Debug.Log(selectedLevelKey);
        var selectedLevel = LevelsMap.Instance.GetLevel(selectedLevelKey);
        // Nothing loads if no level has been selected yet or the key is not found on the map.
        // Because the level key doubles as the scene name, each key must match a scene included in
        // the build.
        if (selectedLevel != null && !string.IsNullOrEmpty(selectedLevel.level.levelKey))
        {
            SceneManager.LoadScene(selectedLevel.level.levelKey);
        }
        else
        {
            Debug.Log("Could not load MapLevel");
        }
    }

    public void OnBackButtonClick()
    {
        SceneManager.LoadScene("Main Menu");
    }
}

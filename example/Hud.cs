using SolveTec;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The level's HUD, printed: the timer display's text, score, size, life, pickups and quest
    /// progress as the game reports them.
    /// </summary>
    public class Hud : MonoBehaviour
    {
        public TimerDisplay timer;
        string timeShown;

        void OnEnable()
        {
            LevelManager.OnLevelTimeChanged += OnLevelTimeChanged;
            Player.OnScoreChanged += OnScoreChanged;
            Player.OnSizeChanged += OnSizeChanged;
            Player.OnSizeLevelChanged += OnSizeLevelChanged;
            PlayerLife.OnPlayerLifeChanged += OnPlayerLifeChanged;
            PlayerLife.OnPlayerDeath += OnPlayerDeath;
            Quest.OnQuestProgressed += OnQuestProgressed;
            Quest.OnQuestCompleted += OnQuestCompleted;
            Collectable.OnCollected += OnCollected;
            Goal.OnGoalCompleted += OnGoalCompleted;
        }

        void OnDisable()
        {
            LevelManager.OnLevelTimeChanged -= OnLevelTimeChanged;
            Player.OnScoreChanged -= OnScoreChanged;
            Player.OnSizeChanged -= OnSizeChanged;
            Player.OnSizeLevelChanged -= OnSizeLevelChanged;
            PlayerLife.OnPlayerLifeChanged -= OnPlayerLifeChanged;
            PlayerLife.OnPlayerDeath -= OnPlayerDeath;
            Quest.OnQuestProgressed -= OnQuestProgressed;
            Quest.OnQuestCompleted -= OnQuestCompleted;
            Collectable.OnCollected -= OnCollected;
            Goal.OnGoalCompleted -= OnGoalCompleted;
        }

        // The timer display's text every tenth second and the last ten, to keep the transcript short.
        void Update()
        {
            string text = timer.timerText.text;
            if (text != timeShown && (text.EndsWith("0") || text.StartsWith("00:0")))
                Program.Say("timer " + text);
            timeShown = text;
        }

        void OnLevelTimeChanged(float time) => Program.Say("level time now " + time + " s");

        void OnScoreChanged(Player player) => Program.Say("score " + player.GetScore() + (player.comboPoints > 0 ? " (combo +" + player.comboPoints + ")" : ""));

        void OnSizeChanged(float addedSize, Player player) => Program.Say("size " + player.GetSize().ToString("0.00") + " (+" + addedSize + "%)");

        void OnSizeLevelChanged(Player player) => Program.Say("size level " + player.GetSizeLevel());

        void OnPlayerLifeChanged(float life) => Program.Say("life " + life);

        void OnPlayerDeath(Player player) => Program.Say("the player dies");

        // The time quest moves every second; it is shown by status and on completion only.
        void OnQuestProgressed(Quest quest)
        {
            if (!(quest is QuestTime))
                Program.Say("quest " + quest.questNumber + " \"" + quest.questName + "\": " + quest.QuestObjective());
        }

        void OnQuestCompleted(Quest quest) => Program.Say("quest " + quest.questNumber + " \"" + quest.questName + "\" completed");

        void OnCollected(Collectable collectable, Vector3 position) => Program.Say("collected " + collectable.name);

        void OnGoalCompleted(Player player) => Program.Say("goal reached");
    }
}

using System.Collections.Generic;

namespace NorbeVex
{
    /// <summary>
    /// Plain stand-in for the Steam platform, which is not here: no network and no keys.
    /// Achievements unlocked and progress added are kept in memory so their effect can be read.
    /// Calls before Init are ignored, as with an uninitialised Steam client.
    /// </summary>
    public class Steam
    {
        bool isInitialized;
        readonly HashSet<string> unlockedAchievements = new HashSet<string>();
        readonly Dictionary<string, int> achievementProgress = new Dictionary<string, int>();

        public bool IsInitialized { get { return isInitialized; } }
        public IReadOnlyCollection<string> UnlockedAchievements { get { return unlockedAchievements; } }
        public IReadOnlyDictionary<string, int> AchievementProgress { get { return achievementProgress; } }

        public void Init()
        {
            isInitialized = true;
        }

        /// <summary>
        /// Steam's client would run its callbacks here; the stand-in has none.
        /// </summary>
        public void Update()
        {
        }

        public bool IsUnlocked(string achievementName)
        {
            return unlockedAchievements.Contains(achievementName);
        }

        public int GetProgress(string achievementName)
        {
            int value;
            achievementProgress.TryGetValue(achievementName, out value);
            return value;
        }

        public void MakeAchievement(string achievementName)
        {
            if (!isInitialized)
                return;
            unlockedAchievements.Add(achievementName);
        }

        /// <summary>
        /// Adds increaseValue to the achievement's stat; the unlock threshold lives on the platform.
        /// </summary>
        public void MakeAchievementProgress(string achievementName, int increaseValue)
        {
            if (!isInitialized)
                return;
            achievementProgress[achievementName] = GetProgress(achievementName) + increaseValue;
        }

        public void ResetAllAchievement()
        {
            if (!isInitialized)
                return;
            unlockedAchievements.Clear();
            achievementProgress.Clear();
        }
    }
}

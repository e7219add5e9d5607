// Stand-in for CloudOnce (Trollpants.CloudOnce): sign-in, achievements and leaderboards kept in memory, each request printed as one line; Engine.Reset clears them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Trollpants.CloudOnce
{
    public class CloudRequestResult<T>
    {
        public CloudRequestResult(T result, string error = "")
        {
            Result = result;
            Error = error ?? "";
        }

        public T Result { get; }
        public string Error { get; }
    }

    public interface IAchievementsWrapper
    {
        void ShowOverlay();
    }

    public interface ILeaderboardsWrapper
    {
        void ShowOverlay(string id = "");
    }

    public static class Cloud
    {
        private sealed class AchievementsOverlay : IAchievementsWrapper
        {
            /// <summary>
            /// The overlay here is one printed line of progress, not the platform's own screen.
            /// </summary>
            public void ShowOverlay() => Engine.Print("cloudonce: achievements overlay: " + string.Join(", ", global::Trollpants.CloudOnce.Achievements.All.Select(a => a.Describe())));
        }

        private sealed class LeaderboardsOverlay : ILeaderboardsWrapper
        {
            public void ShowOverlay(string id = "")
            {
                IEnumerable<UnifiedLeaderboard> boards = global::Trollpants.CloudOnce.Leaderboards.All.Where(b => string.IsNullOrEmpty(id) || b.Id == id);
                Engine.Print("cloudonce: leaderboard overlay: " + string.Join(", ", boards.Select(b => b.Describe())));
            }
        }

        public static event UnityAction<bool> OnSignedInChanged;

        public static bool IsSignedIn { get; private set; }
        public static IAchievementsWrapper Achievements { get; } = new AchievementsOverlay();
        public static ILeaderboardsWrapper Leaderboards { get; } = new LeaderboardsOverlay();

        public static void SignIn(bool autoSignIn = true, UnityAction<bool> callback = null)
        {
            // Sign-in always succeeds at once here and reports true, with no platform service;
            // CloudOnce can fail or wait on the service.
            bool changed = !IsSignedIn;
            IsSignedIn = true;
            Engine.Print(changed ? "cloudonce: signed in" : "cloudonce: already signed in");
            if (changed)
            {
                OnSignedInChanged?.Invoke(true);
            }
            callback?.Invoke(true);
        }

        private static void EngineReset()
        {
            IsSignedIn = false;
            OnSignedInChanged = null;
            foreach (UnifiedAchievement a in global::Trollpants.CloudOnce.Achievements.All)
            {
                a.Reset();
            }
            foreach (UnifiedLeaderboard b in global::Trollpants.CloudOnce.Leaderboards.All)
            {
                b.Reset();
            }
        }
    }

    public class UnifiedAchievement
    {
        internal UnifiedAchievement(string id)
        {
            Id = id;
        }

        public string Id { get; }
        public double Progress { get; private set; }
        public bool IsUnlocked => Progress >= 100d;

        public void Unlock(Action<CloudRequestResult<bool>> onComplete = null)
        {
            Progress = 100d;
            Engine.Print("cloudonce: achievement " + Id + " unlocked");
            onComplete?.Invoke(new CloudRequestResult<bool>(true));
        }

        public void Increment(double incrementedProgress, Action<CloudRequestResult<bool>> onComplete = null)
        {
            Progress = Math.Min(100d, Math.Max(Progress, incrementedProgress));
            Engine.Print("cloudonce: achievement " + Id + " progress " + Progress.ToString("0.##", CultureInfo.InvariantCulture) + "%");
            onComplete?.Invoke(new CloudRequestResult<bool>(true));
        }

        internal void Reset() => Progress = 0d;

        internal string Describe() => Id + " " + Progress.ToString("0.##", CultureInfo.InvariantCulture) + "%" + (IsUnlocked ? " (unlocked)" : "");
    }

    public class UnifiedLeaderboard
    {
        private readonly List<long> scores = new List<long>();

        internal UnifiedLeaderboard(string id)
        {
            Id = id;
        }

        public string Id { get; }

        public void SubmitScore(long score, Action<CloudRequestResult<bool>> onComplete = null)
        {
            // Every score is kept and reported as a success at once; CloudOnce sends it to the
            // platform's leaderboard service.
            scores.Add(score);
            Engine.Print("cloudonce: leaderboard " + Id + " score " + score.ToString(CultureInfo.InvariantCulture));
            onComplete?.Invoke(new CloudRequestResult<bool>(true));
        }

        internal void Reset() => scores.Clear();

        internal string Describe() => Id + (scores.Count == 0 ? " (no scores)" : " best " + scores.Max().ToString(CultureInfo.InvariantCulture));
    }

    public static class Achievements
    {
        public static UnifiedAchievement BeatX { get; } = new UnifiedAchievement("BeatX");
        public static UnifiedAchievement Strategist { get; } = new UnifiedAchievement("Strategist");
        public static UnifiedAchievement SeriousContender { get; } = new UnifiedAchievement("SeriousContender");
        public static UnifiedAchievement BigBigBlock { get; } = new UnifiedAchievement("BigBigBlock");
        public static UnifiedAchievement MoreFriends { get; } = new UnifiedAchievement("MoreFriends");
        public static UnifiedAchievement FriendsForever { get; } = new UnifiedAchievement("FriendsForever");

        internal static UnifiedAchievement[] All => new[] { BeatX, Strategist, SeriousContender, BigBigBlock, MoreFriends, FriendsForever };
    }

    public static class Leaderboards
    {
        public static UnifiedLeaderboard SurvivalHighScore { get; } = new UnifiedLeaderboard("SurvivalHighScore");

        internal static UnifiedLeaderboard[] All => new[] { SurvivalHighScore };
    }
}

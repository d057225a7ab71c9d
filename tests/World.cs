using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in engine and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Each test starts a fresh stand-in engine with its own saved-data folder.
    /// </summary>
    public abstract class World : IDisposable
    {
        protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected World()
        {
            EngineHost.PersistentDataPath = dataPath;
            EngineHost.Reset();
        }

        public virtual void Dispose()
        {
            EngineHost.Reset();
            // Game statics a new start begins with: no load under way, achievement rows to refresh.
            LoadingManager.isLoading = false;
            AchievementTracker.isDirty = true;
            try { Directory.Delete(dataPath, true); } catch (IOException) { }
        }

        /// <summary>The engine logs exceptions from messages and coroutines instead of throwing them.</summary>
        protected static void AssertNoExceptions()
        {
            Assert.DoesNotContain(EngineHost.Logs, l => l.StartsWith("Exception:"));
        }
    }
}

/*
 * Turns destroyed level objects into score and money through a combo. Each kill's points collect
 * in a pending total and raise a multiplier, and a timer restarted on every addition pays out the
 * pending total times the multiplier once an interval passes with no new points. The payout adds
 * to both the running score and the shop's money, then raises ScoreChanged, while each addition
 * raises ScoreComboNewPointsAdded. Local highscores are read and saved through HighscoreSource.
 */
using System;
using System.Timers;
using Highscore;
using ShopSystem;
using Level;
using UnityEngine;

namespace UnityEditorFassade
{
    public class ScoreSystem : IScore
    {
        private int _currentScore;
        private int _tempScore;
        /// <summary>
        /// Counts the additions in the current combo; it is zero when no combo is pending.
        /// </summary>
        private int _tempPointsMultiplier;
        private Vector3 _positionOfLastScoreAdd;
        private float TimerIntervall { get; set; }
        private Timer _timer;
        // The payout runs on a thread-pool thread: the combo's values change under this lock only.
        private readonly object _lock = new object();
        private IMoney _money;
        private readonly ILevelObjects _levelObjects;
        

        #region events

        public delegate void ScoreComboEventHandler(object sender, ScoreComboEventArgs e);
        public event ScoreComboEventHandler ScoreComboNewPointsAdded;

        public delegate void ScoreChangedEventHandler(object sender, ScoreChangedEventArgs e);
        public event ScoreChangedEventHandler ScoreChanged;

        /// <summary>
        /// Stop followed by Start restarts the countdown from the full interval, so the payout
        /// waits for a quiet interval after the latest points.
        /// </summary>
        private void ResetTimer()
        {
            _timer.Stop();
            _timer.Start();
        }

        private void AddTempScore(object sender, ElapsedEventArgs e)
        {
            lock (_lock)
            {
                // Example: kills worth 10, 20 and 30 inside one interval leave a pending total of
                // 60 and a multiplier of 3, so 180 goes to both score and money.
                int newScore = _tempScore* _tempPointsMultiplier;
                _currentScore += newScore;
                _money.AddMoney(newScore);

                
                _tempScore = 0;
                _tempPointsMultiplier = 0;
                // The timer is stopped so it does not fire again with an empty combo; the next
                // AddScore starts it.
                _timer.Stop();

                // This event is raised on the timer's thread while the lock is held.
                if (ScoreChanged != null)
                    ScoreChanged(this, new ScoreChangedEventArgs(_currentScore, _positionOfLastScoreAdd));
            }
        }

        private void LevelObjectDestroyedEventHandler(object sender, LevelObjectDestroyedEventArgs e)
        {
            // The position is stored before AddScore runs, so the combo event raised inside
            // AddScore reports this kill's position.
            _positionOfLastScoreAdd = e.LastPosition;
            AddScore(e.LevelObject.PointsValue);
        }
        #endregion
        #region Constructor
        internal ScoreSystem(float comboPointsTimerIntervall, IMoney money, ILevelObjects levelObjects)
        {
            TimerIntervall = comboPointsTimerIntervall;
            _levelObjects = levelObjects;
            // System.Timers.Timer takes its interval in milliseconds, so the combo interval
            // setting is read as milliseconds. The timer stays stopped until the first points
            // arrive.
            _timer = new Timer(TimerIntervall);
            _timer.Elapsed += AddTempScore;
            _money = money;
            _levelObjects.LevelObjectDestroyed += LevelObjectDestroyedEventHandler;
        }
        #endregion


        #region Implementation of IScore
        public void AddScore(int amount)
        {
            // Zero is accepted and ignored: it neither extends the combo nor raises an event.
            if (amount < 0)
                throw new ArgumentException("The score added is negative. When adding score, the amount added must be positive.");
            if (amount > 0)
            {
                lock (_lock)
                {
                    _tempScore += amount;
                    // The multiplier grows per call, not per point, so it equals the number of
                    // additions in this combo.
                    _tempPointsMultiplier = _tempPointsMultiplier + 1;

                    this.ResetTimer();
                    
                    if (ScoreComboNewPointsAdded != null)
                        ScoreComboNewPointsAdded(this, new ScoreComboEventArgs(_tempScore, _tempPointsMultiplier, _positionOfLastScoreAdd));
                }
            }
        }

        public Int32 CurrentScore
        {
            get { return _currentScore; }
        }

        public void AddLocalScoreEntry(HighscoreEntry scoreEntry)
        {
            HighscoreSource.SaveScoreToLocalHighscore(scoreEntry);

        }

        public HighscoreEntry[] GetLocalScoreEntries()
        {
            return HighscoreSource.GetLocalHighscoreEntries();
        }

        public void ResetScore()
        {
            lock (_lock)
            {
                _timer.Stop();
                _currentScore = 0;
                _tempScore = 0;
                _tempPointsMultiplier = 0;
            }
            // Raised outside the lock on the caller's thread, with the score already reset to
            // zero.
            if (ScoreChanged != null)
                ScoreChanged(this, new ScoreChangedEventArgs(_currentScore, new Vector3())); // Only make new vector here since it should not be important anyways
        }

        #endregion
    }
}

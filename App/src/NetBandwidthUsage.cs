/*
 * Reads pairs of Windows performance counters for each instance of one counter category and turns
 * their raw readings into differences between successive readings. CounterMonitor builds one
 * CounterSample per instance at construction and keeps them all in a list. Callers choose which
 * samples to track, and each sample records a baseline reading when it is added. While the timer
 * is enabled, each tick calls Update on every tracked sample. The tracked list is changed by
 * callers and read on the timer's callback thread, so both share it.
 */
#region

using System;
using System.Collections;
using System.Diagnostics;
using System.Timers;

#endregion

namespace App
{
    #region data

    /// <summary>
    /// Holds two counters bound to one instance and the differences between their last two raw
    /// readings. CounterMonitor sets the counter fields after construction, and they must be set
    /// before CapturePrevious or Update is called.
    /// </summary>
    public class CounterSample
    {
        #region Private Members

        private long firstDelta;
        private long secondDelta;

        private long firstCurrent;
        private long secondCurrent;

        private long firstPrevious;
        private long secondPrevious;

        internal string instanceName;
        internal PerformanceCounter firstCounter, secondCounter;

        #endregion

        #region Constructor & Related

        internal CounterSample(string instanceName)
        {
            this.instanceName = instanceName;
        }

        #endregion

        #region Private Methods

        internal void CapturePrevious()
        {
            firstPrevious = firstCounter.NextSample().RawValue;
            secondPrevious = secondCounter.NextSample().RawValue;
        }

        /// <summary>
        /// Stores current minus previous as each delta, then makes the current reading the new
        /// baseline, so a delta covers only the time since the previous call. For example, readings
        /// of 1000 and then 1500 give a delta of 500. If CapturePrevious was never called, the
        /// first delta is the whole raw value, because the previous fields start at zero.
        /// </summary>
        internal void Update()
        {
            firstCurrent = firstCounter.NextSample().RawValue;
            secondCurrent = secondCounter.NextSample().RawValue;

            firstDelta = firstCurrent - firstPrevious;
            secondDelta = secondCurrent - secondPrevious;

            firstPrevious = firstCurrent;
            secondPrevious = secondCurrent;
        }

        #endregion

        #region Public Properties

        public override string ToString()
        {
            return instanceName;
        }

        public string InstanceName
        {
            get { return instanceName; }
        }

        public long FirstDelta
        {
            get { return firstDelta; }
        }

        public long SecondDelta
        {
            get { return secondDelta; }
        }

        /// <summary>
        /// Dividing the long delta by a double gives a double result, and the divisor is read again
        /// on every access.
        /// </summary>
        public double FirstRate
        {
            get
            {
                return
                    firstDelta / EmbeddedData.ReadDouble(100);
            }
        }

        public double SecondRate
        {
            get
            {
                return
                    secondDelta / EmbeddedData.ReadDouble(108);
            }
        }

        #endregion
    }

    #endregion

    #region Main Class

    public class CounterMonitor
    {
        #region Private Members

        private Timer timer;

        private ArrayList allSamples;
        private ArrayList trackedSamples;

        #endregion

        #region Constructor & Related

        public CounterMonitor()
        {
            allSamples = new ArrayList();
            trackedSamples = new ArrayList();

            LoadCounters();

            timer = new Timer(
                EmbeddedData.ReadDouble(156));
            timer.Elapsed += OnTimerElapsed;
        }

        /// <summary>
        /// Creates one CounterSample per instance name, with both counters bound to that instance.
        /// The loop's start and step come from stored values, and one instance name is skipped.
        /// </summary>
        private void LoadCounters()
        {
            var category = new PerformanceCounterCategory(StringTable.GetString(597));
            var instanceNames = category.GetInstanceNames();
            for (int index = EmbeddedData.ReadInt32(116), i = instanceNames.Length; index < i; index += EmbeddedData.ReadInt32(120))
            {
                string instanceName = instanceNames[index];
                if (instanceName == StringTable.GetString(632)) continue;

                var info = new CounterSample(instanceName);
                info.firstCounter = new PerformanceCounter(
                    StringTable.GetString(597),
                    StringTable.GetString(683),
                    instanceName
                    );
                info.secondCounter = new PerformanceCounter(
                    StringTable.GetString(597),
                    StringTable.GetString(720),
                    instanceName
                    );

                allSamples.Add(info);
            }
        }

        private void OnTimerElapsed(object sender,
                                    ElapsedEventArgs e)
        {
            // Runs on the timer's callback thread and replaces each tracked sample's deltas with
            // those for the latest interval.
            foreach (CounterSample data in trackedSamples)
                data.Update();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns a new array holding every loaded sample, tracked or not. The array shares the
        /// sample objects with the monitor, so their deltas keep changing.
        /// </summary>
        public CounterSample[] Snapshot
        {
            get
            {
                return
                    (CounterSample[])
                    allSamples.ToArray(typeof (CounterSample));
            }
        }

        /// <summary>
        /// Acts only when the sample count exceeds a stored value. It adds each sample whose
        /// tracked state, taken as 0 or 1, equals a stored value, and it captures that sample's
        /// baseline when the sample is added.
        /// </summary>
        public void BeginTracking()
        {
            if (allSamples.Count > EmbeddedData.ReadInt32(124))
            {
                foreach (CounterSample data in allSamples)
                {
                    if ((trackedSamples.Contains(data) ? 1 : 0) == EmbeddedData.ReadInt32(128))
                    {
                        trackedSamples.Add(data);
                        data.CapturePrevious();
                    }
                }
                timer.Enabled = EmbeddedData.ReadInt32(132) != 0;
            }
        }

        /// <summary>
        /// Adds the sample and captures its baseline only when its tracked state, taken as 0 or 1,
        /// equals a stored value. The timer's state is set afterwards either way.
        /// </summary>
        public void TrackSample(CounterSample sample)
        {
            if ((trackedSamples.Contains(sample) ? 1 : 0) ==
                EmbeddedData.ReadInt32(136))
            {
                trackedSamples.Add(sample);
                sample.CapturePrevious();
            }
            timer.Enabled = EmbeddedData.ReadInt32(140) != 0;
        }

        /// <summary>
        /// Samples keep their last deltas after the list is cleared.
        /// </summary>
        public void StopTracking()
        {
            trackedSamples.Clear();
            timer.Enabled = EmbeddedData.ReadInt32(144) != 0;
        }

        /// <summary>
        /// Removing a sample that is not tracked changes nothing. The timer's state is set only
        /// when the tracked count equals a stored value.
        /// </summary>
        public void UntrackSample(CounterSample sample)
        {
            if (trackedSamples.Contains(sample))
                trackedSamples.Remove(sample);

            if (trackedSamples.Count == EmbeddedData.ReadInt32(148))
                timer.Enabled = EmbeddedData.ReadInt32(152) != 0;
        }

        #endregion
    }

    #endregion
}

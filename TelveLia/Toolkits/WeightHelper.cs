/*
 * Simulates a scale on a background thread: about once a second it draws a random whole weight
 * from 1 to 99 and, when it differs from the last one, raises WeightChange with the old and new
 * values.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace TelveLia.Toolkits
{
    class WeightHelper
    {
        public delegate void DG_ReaderWeight(ReaderWeightArgs args);
        public event DG_ReaderWeight WeightChange;
        float oldWeight = 0f;
        /// <summary>
        /// 开始称重
        /// </summary>
        public void BeginReader() {
            // A background thread, so the endless loop does not keep the process alive on exit.
            Thread thread = new Thread(Reader);
            thread.IsBackground = true;
            thread.Start();
            return;
        }
        private void Reader(object o)
        {
            while (true)
            {
                var newWeight = new Random().Next(1, 100);
                // An equal draw skips the sleep and retries at once.
                if (System.Math.Abs(oldWeight - newWeight) < 0.00001)
                    continue;
                ReaderWeightArgs args = new ReaderWeightArgs()
                {
                    OldWeight = oldWeight,
                    NewWeight = newWeight,
                };
                oldWeight = newWeight;
                // The local copy keeps the last handler from unsubscribing between the null check
                // and the call; handlers run on this reader thread.
                var weightChange = WeightChange;
                if (weightChange != null)
                {
                    weightChange(args);
                }
                Thread.Sleep(1000);
            }
        }

    }

    class ReaderWeightArgs
    {
        float oldWeight;
        public float OldWeight
        {
            get { return oldWeight; }
            set { oldWeight = value; }
        }

        float newWeight;
        public float NewWeight
        {
            get { return newWeight; }
            set { newWeight = value; }
        }
    }
}

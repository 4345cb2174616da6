/*
 * Turns a stage number and an item count into an overall progress fraction between 0 and 1. Each
 * stage has a weight. The result is the sum of the weights of the earlier stages plus the current
 * stage's weight scaled by finished over total items. Weights that do not add to one, or more
 * finished items than total items, throw ArgumentException.
 */
namespace NorleTor.Helper
{
    /// <summary>
    /// 起動時データ初期化進捗管理クラス
    /// </summary>
    public class StartupPrepareProgress
    {
        public StartupPrepareProgress(List<double> termPercentList, int currentTermIndex, int finishedCurrentItems, int totalCurrentItems)
        {
            // The weights must add to 1.0, allowing for floating-point rounding. For example,
            // {0.5, 0.25, 0.25} and {0.1, 0.2, 0.7} pass.
            if (Math.Abs(termPercentList.Sum() - 1.0) > 1e-9)
            {
                throw new ArgumentException("Sum of termPercentWeights is not equal 1.0!");
            }

            if (finishedCurrentItems > totalCurrentItems)
            {
                throw new ArgumentException("finishedCurrentItems overs totalCurrentItems!");
            }

            // With weights {0.2, 0.3, 0.5}, stage index 1 and 3 of 6 items done, this gives 0.2,
            // then 0.2 + 0.3 × 3 / 6 = 0.35.
            this.PercentComplete = termPercentList.Where((n, i) => i < currentTermIndex).Sum();

            // A zero total adds nothing for the current stage, which avoids dividing by zero.
            if (totalCurrentItems != 0)
            {
                this.PercentComplete += (termPercentList[currentTermIndex] * finishedCurrentItems) / totalCurrentItems;
            }

            if (PercentComplete > 1.0)
            {
                this.PercentComplete = 1.0;
            }
        }

        /// <summary>
        /// 進捗
        /// </summary>
        public double PercentComplete { get; private set; }

        /// <summary>
        /// 完了状態
        /// </summary>
        public bool IsFinished => this.PercentComplete >= 1.0;
    }
}

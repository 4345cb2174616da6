/*
 * Applies one status operation to a list of statuses, each addressed by the entity name, status
 * name and index at the same array position. Subclasses only resolve a GameStatus from the names
 * through GetStatus, while this class chooses between stepping, a direct set, a reset and a
 * visibility switch. The operation's value is interpreted once, at construction: as a step count
 * for Forward and Rewind, and as the raw string for every other function.
 */
namespace EscapeGameFrameWork2.Action.Executor
{
    using EscapeGameFrameWork2.Entity;
    using System.Linq;

    /// <summary>
    /// ステータス値チェンジ実行アクション
    /// </summary>
    internal abstract class GameStatusValueChangerBase : IGameExecutor
    {
        private string[] entityNameList;
        private int[] indexList;
        private GameStatusChangeFunction func;
        private string? value;          // for set
        /// <summary>
        /// Stays 0 for functions other than Forward and Rewind, which never read it.
        /// </summary>
        private int count;              // for count
        protected string[] EntityNameList
        {
            get { return this.entityNameList; }
            private set { this.entityNameList = value; }
        }
        /// <summary>
        /// Distinct is evaluated each time the property is read and keeps names in first-seen
        /// order, so [A, B, A] yields A, B.
        /// </summary>
        protected IEnumerable<string> DistinctEntityNameList
        {
            get { return this.entityNameList.Distinct(); }
        }
        protected string[] StatusNameList { get; private set; }
        protected GameManager Mgr { get; private set; }
        internal GameStatusValueChangerBase(string[] entityNameList, string[] statusNameList, int[] indexList,
            GameStatusChangeFunction func, string? value, GameManager mgr)
        {
            this.entityNameList = entityNameList;
            this.StatusNameList = statusNameList;
            // A null status-name list becomes an all-null array and a null index list an all-zero
            // array, each with one slot per entity, so the loop can index both for every entity.
            if (null == statusNameList)
            {
                this.StatusNameList = new string[this.EntityNameList.Length];
            }
            this.indexList = indexList;
            if (null == indexList)
            {
                this.indexList = new int[this.EntityNameList.Length];
            }
            this.func = func;
            switch (this.func)
            {
                case GameStatusChangeFunction.Forward:
                case GameStatusChangeFunction.Rewind:
                    // Forward or Rewind with no value steps by 1, and "3" steps by 3; a
                    // non-numeric value makes int.Parse throw at construction.
                    if (string.IsNullOrEmpty(value))
                    {
                        this.count = 1;
                    }
                    else
                    {
                        this.count = int.Parse(value);
                    }
                    break;
                default:
                    this.value = value;
                    break;
            }
            this.Mgr = mgr;
        }
        protected abstract GameStatus GetStatus(string entityName, string statusName);
        internal override void DoExecute(EventArgs e)
        {
            // Runs once per entity, so the status-name and index arrays must be at least as long
            // as the entity list; a function not matched by any case changes nothing.
            int loopCount = this.EntityNameList.Length;
            for (int i = 0; i < loopCount; i++)
            {
                switch (this.func)
                {
                    case GameStatusChangeFunction.Forward:       // 前進
                        this.GetStatus(this.EntityNameList[i], this.StatusNameList[i]).Forward(this.indexList[i], this.count);
                        break;
                    case GameStatusChangeFunction.Rewind:        // 巻き戻し
                        this.GetStatus(this.EntityNameList[i], this.StatusNameList[i]).Rewind(this.indexList[i], this.count);
                        break;
                    case GameStatusChangeFunction.Direct:        // ダイレクトセット
                        // Direct passes the stored string together with the index, which is 0 for
                        // base statuses.
                        this.GetStatus(this.EntityNameList[i], this.StatusNameList[i]).SetCurrentValue(this.value, this.indexList[i]);
                        break;
                    case GameStatusChangeFunction.Reset:         // リセット
                        this.GetStatus(this.EntityNameList[i], this.StatusNameList[i]).Reset();
                        break;
                    case GameStatusChangeFunction.Visible:       // 可視化
                        this.GetStatus(this.EntityNameList[i], this.StatusNameList[i]).IsVisible = true;
                        break;
                    case GameStatusChangeFunction.Invisible:     // 非可視化
                        this.GetStatus(this.EntityNameList[i], this.StatusNameList[i]).IsVisible = false;
                        break;
                }
            }
        }
    }
}

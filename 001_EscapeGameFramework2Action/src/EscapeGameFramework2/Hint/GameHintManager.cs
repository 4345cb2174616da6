/*
 * Tracks which hints are closed and gives the first unclosed hint, in scenario order, as the
 * current one. Closing the current hint moves it on to the next one. The storage methods save a
 * closed flag per hint and rebuild the closed set from those flags.
 */
using EscapeGameFrameWork2.Storage;
using System.Collections.Generic;
using System.Linq;

namespace EscapeGameFrameWork2.Hint
{
    /// <summary>
    /// ヒント管理。シナリオ順で最初のクローズされていないヒントが現在のヒント。
    /// </summary>
    internal class GameHintManager
    {
        private List<GameHintParam> hintList;
        /// <summary>
        /// Closed hint names. Being a set, closing a hint twice has no further effect.
        /// </summary>
        private HashSet<string> closedNames = new HashSet<string>();

        internal GameHintManager(List<GameHintParam> hintList)
        {
            this.hintList = hintList ?? new List<GameHintParam>();
        }

        /// <summary>
        /// Recomputed on every access. It is null once every hint is closed or if there are none,
        /// so the name and message getters then return null.
        /// </summary>
        private GameHintParam current { get => this.hintList.FirstOrDefault(h => !this.closedNames.Contains(h.Name)); }

        internal string GetCurrentName()
        {
            return current?.Name;
        }

        internal string GetCurrentMessage()
        {
            return current?.Message;
        }

        internal void SetClosed(string name)
        {
            // Names not in hintList are stored but never affect the current hint.
            this.closedNames.Add(name);
        }

        internal void Reset()
        {
            this.closedNames.Clear();
        }

        internal List<GameHintData> GetStorageData()
        {
            return this.hintList.Select(h => new GameHintData() { Name = h.Name, IsClosed = this.closedNames.Contains(h.Name) }).ToList();
        }

        internal void SetStorageData(List<GameHintData> dataList)
        {
            // Replaces the closed set rather than merging into it.
            this.closedNames = new HashSet<string>(dataList.Where(d => d.IsClosed).Select(d => d.Name));
        }
    }
}

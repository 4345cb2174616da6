/*
 * Keeps the current string value of each slot of one status; the value lists and initial indexes
 * come from the scenario param. Forward and Rewind move a slot cyclically through its list. Reset
 * restores initial values and visibility. The storage methods copy current values and visibility.
 * Null values are always stored as empty strings.
 */
using EscapeGameFrameWork2.Scenario.Entity;
using EscapeGameFrameWork2.Storage;
using System.Collections.Generic;
using System.Linq;

namespace EscapeGameFrameWork2.Entity
{
    /// <summary>
    /// エンティティのステータス。1つ以上のスロットを持ち、スロットごとに値のリストを持つ。
    /// </summary>
    public class GameStatus
    {
        /// <summary>
        /// ステータス名
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// 表示状態
        /// </summary>
        public bool IsVisible { get; set; }
        private GameStatusParam param;
        /// <summary>
        /// Holds one entry per slot, sized once from param.SlotList.Count. An index outside that
        /// size throws IndexOutOfRangeException.
        /// </summary>
        private string[] currentValues;

        internal GameStatus(GameStatusParam param)
        {
            this.param = param;
            this.Name = param.Name;
            this.currentValues = new string[param.SlotList.Count];
            Reset();
        }

        /// <summary>
        /// スロットの現在値を取得する。
        /// </summary>
        public string GetCurrentValue(int index)
        {
            return this.currentValues[index];
        }

        /// <summary>
        /// スロットの現在値を設定する。
        /// </summary>
        public void SetCurrentValue(string value, int index)
        {
            this.currentValues[index] = value ?? string.Empty;
        }

        /// <summary>
        /// スロットの初期値を取得する。
        /// </summary>
        public string GetInitialValue(int index)
        {
            GameStatusSlotParam slot = this.param.SlotList[index];
            // An empty value list yields an empty string. slot.Initial indexes ValueList directly,
            // so an out-of-range Initial throws ArgumentOutOfRangeException.
            return slot.ValueList.Count > 0 ? slot.ValueList[slot.Initial] ?? string.Empty : string.Empty;
        }

        /// <summary>
        /// スロットの値を指定数だけ進める（末尾の次は先頭）。
        /// </summary>
        public void Forward(int index, int count)
        {
            List<string> values = this.param.SlotList[index].ValueList;
            if (values.Count == 0) { return; }
            // Finds the current value by IndexOf, which takes the first match if values repeat. A
            // value not in the list, such as one set through SetCurrentValue, gives -1.
            int current = values.IndexOf(this.currentValues[index]);
            // For a value not in the list, forwarding from -1 by 1 lands on index 0, the first
            // value. Rewinding starts from 0 instead, so rewinding by 1 lands on the last value.
            // Without this it would land on the second-to-last.
            if (current < 0 && count < 0) { current = 0; }
            // The double modulo keeps negative sums within 0..Count-1. Example: Count 3, current
            // 0, count -1 gives (-1 % 3 + 3) % 3 = 2.
            int next = ((current + count) % values.Count + values.Count) % values.Count;
            this.currentValues[index] = values[next] ?? string.Empty;
        }

        /// <summary>
        /// スロットの値を指定数だけ戻す（先頭の前は末尾）。
        /// </summary>
        public void Rewind(int index, int count)
        {
            // Rewind is simply Forward with the count negated, so it wraps the same way.
            Forward(index, -count);
        }

        /// <summary>
        /// 全スロットの値と表示状態を初期値に戻す。
        /// </summary>
        public void Reset()
        {
            for (int i = 0; i < this.currentValues.Length; i++)
            {
                this.currentValues[i] = GetInitialValue(i);
            }
            // Visibility is also restored from the param, not only the slot values.
            this.IsVisible = this.param.IsVisible;
        }

        internal GameStatusData GetStorageData()
        {
            // ToList copies the values into a new list for the save data.
            return new GameStatusData() { Name = this.Name, IsVisible = this.IsVisible, ValueList = this.currentValues.ToList() };
        }

        internal void SetStorageData(GameStatusData data)
        {
            this.IsVisible = data.IsVisible;
            // Copies only as many values as both sides hold. Extra saved values are ignored, and
            // slots without saved values keep their current ones. Values are not checked against
            // ValueList.
            for (int i = 0; i < this.currentValues.Length && i < data.ValueList.Count; i++)
            {
                this.currentValues[i] = data.ValueList[i] ?? string.Empty;
            }
        }
    }
}

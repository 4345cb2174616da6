/*
 * Matches a point-and-click event when the click lands inside at least one "IN" polygon and inside
 * none of the "EX" polygons. Polygon descriptions are parsed once, at construction, into two
 * lists, and checkEvent tests the click position against each polygon with a signed crossing count
 * (a winding-number test).
 */
namespace EscapeGameFrameWork2.Action
{
    using EscapeGameFrameWork2.Action.Condition;
    using EscapeGameFrameWork2.Action.Executor;
    using EscapeGameFrameWork2.Event;
    using Microsoft.Maui.Graphics;
    using System.Collections.Generic;

    /// <summary>
    /// ゲームアクション：ポリゴン・ポインタークリック
    /// </summary>
    internal class GamePolyPointAndClickAction : GameActionBase
    {
        private static readonly char POLY_INFO_DELIMITER = '_';
        private static readonly string POLY_INFO_ID_IN = "IN";
        private static readonly string POLY_INFO_ID_EX = "EX";
        private List<Point[]> inPolyList;
        private List<Point[]> exPolyList;
        internal GamePolyPointAndClickAction(List<IGameCondition> conditionList, List<IGameExecutor> executorList, string[] polyInfoList) :
            base(conditionList, executorList)
        {
            this.inPolyList = new List<Point[]>();
            this.exPolyList = new List<Point[]>();
            // Descriptions whose kind is neither IN nor EX are dropped; an IN polygon with too few
            // coordinates is kept as an empty array, which never matches.
            for (int i = 0; i < polyInfoList.Length; i++)
            {
                bool? isInput;
                Point[] poly = this.parsePolyInfo(polyInfoList[i], out isInput);
                // 入力ポリゴンリストに格納
                if (isInput != null)
                {
                    if (isInput == true) { this.inPolyList.Add(poly); }
                    else { this.exPolyList.Add(poly); }
                }
            }
        }
        /// <summary>
        /// Events that are not point-and-click events never match, and with no IN polygons the
        /// result is always false, because isInPos starts false.
        /// </summary>
        protected override bool checkEvent(EventArgs e)
        {
            GamePointAndClickEventArgs? args = e as GamePointAndClickEventArgs;
            if (args == null) { return false; }
            bool isInPos = false;
            // 入力ポリゴンリストからチェック, 1ポリゴンでもOKなら true
            foreach(Point[] poly in this.inPolyList)
            {
                if (judgePointInPolygon(args.Position, poly))
                {
                    isInPos= true;
                    break;
                }
            }
            // EX polygons are checked only after an IN hit, and a single EX hit rejects the click.
            if (!isInPos) { return false; }
            // 除外ポリゴンリストからチェック, 1ポリゴンでもOKなら false
            foreach(Point[] poly in this.exPolyList)
            {
                if (judgePointInPolygon(args.Position, poly))
                {
                    isInPos = false;
                    break;
                }
            }
            return isInPos;
        }
        /// <summary>
        /// ポリゴン情報解析
        /// </summary>
        /// <param name="polyInfo">[ID_POSX0_POSY0_POSX1_POSY1_POSX2_POSY2 ...] (IN or EX or NULL)</param>
        /// <returns>ポリゴン座標配列</returns>
        private Point[] parsePolyInfo(string polyInfo, out bool? isIn)
        {
            #region // 表記ルール
            // IN -> 入力ポリゴン
            // EX -> 除外ポリゴン
            // その他 -> 入出指定なし（無視）
            // 座標は 3 点以上で指定（2点以下は座標なしとして扱う）
            #endregion
            List<Point> reslist = new List<Point>();
            // The kind stays null unless the first field is exactly "IN" or "EX", compared
            // case-sensitively.
            isIn = null;
            string[] info = polyInfo.Split(GamePolyPointAndClickAction.POLY_INFO_DELIMITER, StringSplitOptions.None);
            if (GamePolyPointAndClickAction.POLY_INFO_ID_IN.Equals(info[0]))
            {
                isIn = true;
            }
            else if (GamePolyPointAndClickAction.POLY_INFO_ID_EX.Equals(info[0]))
            {
                isIn = false;
            }
            // Coordinates are read only when there are more than six fields and an odd count, that
            // is, the kind plus at least three X/Y pairs; "IN_0_0_10_0_10_10" has 7 fields and
            // gives three points, while two pairs give none.
            if (info.Length > 6 && info.Length % 2 == 1)
            {
                for (int i = 1; i < info.Length; i += 2)
                {
                    reslist.Add(new Point(double.Parse(info[i]), double.Parse(info[i + 1])));
                }
            }
            return reslist.ToArray();
        }
        /// <summary>
        /// 指定ポインタがポリゴンの内側かチェック
        /// </summary>
        /// <param name="pointTarget">対象ポインタ</param>
        /// <param name="poly">ポリゴン情報</param>
        /// <returns>内判定</returns>
        private bool judgePointInPolygon(Point pointTarget, Point[] poly)
        {
            // 概要
            // 全ての線分と半直線（対象ポインタから右方向）の交差を向き付きで数え, 合計が0なら外部と判定
            if (poly.Length == 0) { return false; }
            // cnt is the signed count of edges crossing a ray from the target toward larger X; p1x
            // and p1y hold whether the target's X and Y are less than or equal to the current
            // vertex's.
            int cnt = 0;
            Point point0 = poly[0];
            bool p1x = pointTarget.X <= point0.X;
            bool p1y = pointTarget.Y <= point0.Y;
            // ポリゴン内の各座標を元に(各座標と対象ポインタから挟まれた座標が)
            for (int i = 1; i < poly.Length + 1; i++)
            {
                // 各座標の取得
                Point point2 = poly[i % poly.Length];
                // The loop runs Length times, and i % Length wraps the last step back to poly[0],
                // closing the polygon.
                bool p2x = pointTarget.X <= point2.X;
                bool p2y = pointTarget.Y <= point2.Y;
                // 半直線と交差した場合にcnt加算・減算
                if (p1y != p2y)
                {
                    // An edge counts only when its ends straddle the target's Y; if both ends lie
                    // on the same side in X, it crosses the ray only when both are at or to the
                    // right of the target.
                    if (p1x == p2x)
                    {
                        if (p1x)
                        {
                            // The sign records direction: -1 for an edge running from Y at or
                            // above the target's Y to a smaller Y, +1 the other way.
                            cnt += p1y ? -1 : 1;
                        }
                    }
                    else
                    {
                        // Otherwise the edge's X at the target's Y is interpolated; the divisor
                        // cannot be zero, because straddling ends have different Y values.
                        if (pointTarget.X <= point0.X + (point2.X - point0.X) * (pointTarget.Y - point0.Y) / (point2.Y - point0.Y))
                        {
                            cnt += p1y ? -1 : 1;
                        }
                    }
                }
                // set
                point0 = point2;
                p1x = p2x;
                p1y = p2y;
            }
            // A non-zero count means inside. For the square (0,0), (10,0), (10,10), (0,10) and
            // target (5,5), only the edge from (10,0) to (10,10) counts, adding +1, so the result
            // is true; target (15,5) gives 0.
            return cnt != 0;
        }
    }
}

/*
 * An empty routing effect for touch that adds no behaviour of its own.
 */
namespace NorleTor.Effects
{
    /// <summary>
    /// タッチ効果処理クラス
    /// </summary>
    public class GameTouchEffect : RoutingEffect
    {
        public GameTouchEffect()
        {
        }
    }
}

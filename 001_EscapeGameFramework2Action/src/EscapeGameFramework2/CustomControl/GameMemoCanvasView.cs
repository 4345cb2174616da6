namespace EscapeGameFrameWork2.CustomControl
{
    /// <summary>
    /// メモ画面のキャンバス（タッチはメモ画面のタッチエフェクトで扱う）
    /// </summary>
    public class GameMemoCanvasView : GameCanvasView
    {
    }
}

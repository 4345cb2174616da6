namespace EscapeGameFrameWork2.Event
{
    /// <summary>アクティブエンティティ更新イベントハンドラ</summary>
    public delegate void GameActiveEntityUpdateEventHandler(object sender, GameActiveEntityUpdateEventArgs e);
    /// <summary>ロケーションステータス変更イベントハンドラ</summary>
    public delegate void GameLocationStatusChangeEventHandler(object sender, GameLocationStatusChangeEventArgs e);
    /// <summary>アイテム取得イベントハンドラ</summary>
    public delegate void GameItemAcquireEventHandler(object sender, GameItemAcquireEventArgs e);
    /// <summary>アイテム選択イベントハンドラ</summary>
    public delegate void GameItemSelectEventHandler(object sender, GameItemSelectEventArgs e);
    /// <summary>アイテムピックアップイベントハンドラ</summary>
    public delegate void GameItemPickupEventHandler(object sender, GameItemPickupEventArgs e);
    /// <summary>アイテム消費イベントハンドラ</summary>
    public delegate void GameItemConsumeEventHandler(object sender, GameItemConsumeEventArgs e);
    /// <summary>アイテムステータス変更イベントハンドラ</summary>
    public delegate void GameItemStatusChangeEventHandler(object sender, GameItemStatusChangeEventArgs e);
    /// <summary>タイマー開始前イベントハンドラ</summary>
    public delegate void GameTimerStartBeforeStartEventHandler(object sender, GameTimerEventArgs e);
    /// <summary>タイマー完了イベントハンドラ</summary>
    public delegate void GameTimerCompletedEventHandler(object sender, GameTimerEventArgs e);
    /// <summary>セーブ完了イベントハンドラ</summary>
    public delegate void GameDataSaveCompletedEventHandler(object sender, GameDataEventArgs e);
    /// <summary>セーブ失敗イベントハンドラ</summary>
    public delegate void GameDataSaveFailedEventHandler(object sender, GameDataEventArgs e);
    /// <summary>ロード完了イベントハンドラ</summary>
    public delegate void GameDataLoadCompletedEventHandler(object sender, GameDataEventArgs e);
    /// <summary>ロード失敗イベントハンドラ</summary>
    public delegate void GameDataLoadFailedEventHandler(object sender, GameDataEventArgs e);
    /// <summary>メッセージ更新イベントハンドラ</summary>
    public delegate void GameMessageUpdatedEventHandler(object sender, GameMessageUpdateEventArgs e);
    /// <summary>ゲーム開始イベントハンドラ</summary>
    public delegate void GameStartEventHandler(object sender, GameStartEventArgs e);
    /// <summary>ゲーム終了イベントハンドラ</summary>
    public delegate void GameEndEventHandler(object sender, GameEndEventArgs e);
}

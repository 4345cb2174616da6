// Android のメインスレッド（メイン Looper）と MAUI の Android 用ディスパッチャーの代わり。
// この端末の UI スレッドは 1 本だけで、投げられた処理・遅延処理・タイマーの Tick・
// UI の SynchronizationContext に戻る async の続きは、すべてこのスレッドで順番に実行される。
namespace Android.Device
{
    using System.Runtime.ExceptionServices;

    /// <summary>
    /// UI スレッド（この端末のメイン Looper とそのディスパッチャー）
    /// </summary>
    /// <remarks>
    /// 投げられた処理が例外を出しても UI スレッドは止まらない。最初の未処理例外を保持し、
    /// 呼び出し側の次の Invoke / Run / RunFor / RunUntil で投げ直す（テストで見えるように）。
    /// </remarks>
    public static class UiThread
    {
        /// <summary>呼び出し側が UI スレッドを待つ上限</summary>
        private static readonly TimeSpan WAIT_LIMIT = TimeSpan.FromSeconds(60);
        private static readonly object gate = new object();
        /// <summary>処理待ち行列（優先度：実行時刻[ms], 投入順）</summary>
        private static readonly PriorityQueue<Action, (long, long)> queue = new PriorityQueue<Action, (long, long)>();
        private static long sequence;
        /// <summary>実行中の処理の入れ子の深さ</summary>
        private static int busy;
        private static Exception failure;
        private static Thread thread;
        private static IDispatcher dispatcher;

        /// <summary>
        /// UI スレッドを起動し、ディスパッチャーを MAUI に登録する（2 回目以降は何もしない）
        /// </summary>
        public static void Install()
        {
            lock (gate)
            {
                if (thread != null) { return; }
                dispatcher = new UiDispatcher();
                thread = new Thread(loop) { IsBackground = true, Name = "UI" };
                thread.Start();
            }
            DispatcherProvider.SetCurrent(new UiDispatcherProvider());
        }

        /// <summary>
        /// UI スレッドのディスパッチャー
        /// </summary>
        public static IDispatcher Dispatcher
        {
            get { Install(); return dispatcher; }
        }

        /// <summary>
        /// 現在のスレッドが UI スレッドなら true
        /// </summary>
        public static bool IsCurrent
        {
            get { return thread != null && Thread.CurrentThread == thread; }
        }

        /// <summary>
        /// UI スレッドで処理を実行して終わるまで待つ（例外は投げ直す）
        /// </summary>
        public static void Invoke(Action action)
        {
            Invoke<object>(() => { action(); return null; });
        }

        /// <summary>
        /// UI スレッドで処理を実行して結果を返す（例外は投げ直す）
        /// </summary>
        public static T Invoke<T>(Func<T> func)
        {
            Install();
            if (IsCurrent) { return func(); }
            T result = default(T);
            ExceptionDispatchInfo error = null;
            bool done = false;
            post(TimeSpan.Zero, () =>
            {
                try { result = func(); }
                catch (Exception ex) { error = ExceptionDispatchInfo.Capture(ex); }
                finally { done = true; }
            });
            if (!waitUntil(() => done, WAIT_LIMIT)) { throw new TimeoutException("UI thread did not run the action."); }
            error?.Throw();
            throwFailure();
            return result;
        }

        /// <summary>
        /// UI スレッドで非同期処理を開始し、そのタスクが終わるまで待つ（例外は投げ直す）
        /// </summary>
        public static void Run(Func<Task> func)
        {
            Task task = Invoke(func);
            if (!waitUntil(() => task.IsCompleted, WAIT_LIMIT)) { throw new TimeoutException("UI task did not complete."); }
            task.GetAwaiter().GetResult();
            throwFailure();
        }

        /// <summary>
        /// 指定時間（実時間）UI スレッドに処理を進めさせ、期限の来た処理がすべて終わってから戻る
        /// </summary>
        public static void RunFor(TimeSpan time)
        {
            Install();
            waitUntil(() => false, time);
            if (!waitUntil(isIdle, WAIT_LIMIT)) { throw new TimeoutException("UI thread did not become idle."); }
            throwFailure();
        }

        /// <summary>
        /// 条件（UI スレッドで評価）が true になるか、時間切れになるまで UI スレッドを進める
        /// </summary>
        /// <returns>条件が満たされたら true</returns>
        public static bool RunUntil(Func<bool> condition, TimeSpan timeout)
        {
            long end = now() + (long)timeout.TotalMilliseconds;
            while (true)
            {
                if (Invoke(condition)) { return true; }
                long rest = end - now();
                if (rest <= 0) { return false; }
                waitUntil(() => false, TimeSpan.FromMilliseconds(Math.Min(rest, 10)));
            }
        }

        /// <summary>
        /// 処理を遅延付きで UI スレッドに投げる
        /// </summary>
        private static void post(TimeSpan delay, Action action)
        {
            lock (gate)
            {
                queue.Enqueue(action, (now() + (long)Math.Max(0, delay.TotalMilliseconds), sequence++));
                Monitor.PulseAll(gate);
            }
        }

        /// <summary>
        /// UI スレッドの本体（処理を待って実行し続ける）
        /// </summary>
        private static void loop()
        {
            SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext());
            while (true) { runNext(long.MaxValue); }
        }

        /// <summary>
        /// 期限の来た処理を 1 つ実行する（end[ms] まで待つ）
        /// </summary>
        /// <returns>実行したら true</returns>
        private static bool runNext(long end)
        {
            Action action;
            lock (gate)
            {
                while (true)
                {
                    long time = now();
                    if (queue.TryPeek(out action, out (long Due, long) key) && key.Due <= time)
                    {
                        queue.Dequeue();
                        busy++;
                        break;
                    }
                    long wait = Math.Min(end, action != null ? key.Due : long.MaxValue) - time;
                    if (end <= time) { return false; }
                    Monitor.Wait(gate, wait > int.MaxValue ? Timeout.Infinite : (int)wait);
                }
            }
            // An exception from the action is kept and rethrown later instead of ending the
            // process, as an uncaught exception on Android's main thread would.
            try { action(); }
            catch (Exception ex) { lock (gate) { failure ??= ex; } }
            finally { lock (gate) { busy--; Monitor.PulseAll(gate); } }
            return true;
        }

        /// <summary>
        /// 条件が true になるまで待つ（UI スレッド上なら処理を進めながら）
        /// </summary>
        /// <returns>条件が満たされたら true</returns>
        private static bool waitUntil(Func<bool> condition, TimeSpan timeout)
        {
            long end = now() + (long)timeout.TotalMilliseconds;
            while (!condition())
            {
                long rest = end - now();
                if (rest <= 0) { return false; }
                if (IsCurrent) { runNext(now() + Math.Min(rest, 10)); }
                else { lock (gate) { Monitor.Wait(gate, (int)Math.Min(rest, 10)); } }
            }
            return true;
        }

        /// <summary>
        /// 実行中の処理も期限の来た処理もなければ true
        /// </summary>
        private static bool isIdle()
        {
            lock (gate)
            {
                bool due = queue.TryPeek(out _, out (long Due, long) key) && key.Due <= now();
                return !due && (busy == 0 || IsCurrent);
            }
        }

        /// <summary>
        /// 保持している未処理例外があれば投げ直す
        /// </summary>
        private static void throwFailure()
        {
            Exception ex;
            lock (gate) { ex = failure; failure = null; }
            if (ex != null) { ExceptionDispatchInfo.Throw(ex); }
        }

        private static long now()
        {
            return Environment.TickCount64;
        }

        /// <summary>
        /// どのスレッドからも UI スレッドのディスパッチャーを返す（この端末の Looper は 1 つだけ）
        /// </summary>
        private sealed class UiDispatcherProvider : IDispatcherProvider
        {
            public IDispatcher GetForCurrentThread()
            {
                // MAUI on Android gives null for a thread that has no Looper, but here every
                // thread gets the UI dispatcher.
                return dispatcher;
            }
        }

        /// <summary>
        /// UI スレッドのディスパッチャー
        /// </summary>
        private sealed class UiDispatcher : IDispatcher
        {
            public bool IsDispatchRequired
            {
                get { return !IsCurrent; }
            }

            public bool Dispatch(Action action)
            {
                post(TimeSpan.Zero, action);
                return true;
            }

            public bool DispatchDelayed(TimeSpan delay, Action action)
            {
                post(delay, action);
                return true;
            }

            public IDispatcherTimer CreateTimer()
            {
                return new UiTimer();
            }
        }

        /// <summary>
        /// UI スレッドで Tick を起こすタイマー
        /// </summary>
        private sealed class UiTimer : IDispatcherTimer
        {
            /// <summary>Start/Stop ごとに進む世代（古い予約を無効にする）</summary>
            private int generation;

            public TimeSpan Interval { get; set; }

            public bool IsRepeating { get; set; } = true;

            public bool IsRunning { get; private set; }

            public event EventHandler Tick;

            public void Start()
            {
                if (IsRunning) { return; }
                IsRunning = true;
                schedule(Interlocked.Increment(ref generation));
            }

            public void Stop()
            {
                IsRunning = false;
                Interlocked.Increment(ref generation);
            }

            private void schedule(int gen)
            {
                post(Interval, () =>
                {
                    if (!IsRunning || gen != generation) { return; }
                    if (IsRepeating) { schedule(gen); }
                    else { IsRunning = false; }
                    Tick?.Invoke(this, EventArgs.Empty);
                });
            }
        }

        /// <summary>
        /// UI スレッドへ続きを投げる SynchronizationContext
        /// </summary>
        private sealed class UiSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                post(TimeSpan.Zero, () => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }
}

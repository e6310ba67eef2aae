using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Core.Managment;
using Engine;

namespace Telvanor.GUI.Common.TreeStates
{
    /// <summary>
    /// Читает с приборов векторы состояния узлов, запрошенных деревом состояний, в фоновом
    /// потоке (BaseListenerManager.ReadObjectStatus) и держит прочитанное для показа в дереве.
    /// </summary>
    public sealed class InfoLoader
    {
        /// <summary>
        /// This is an eager singleton: one reader and one cache for the whole application.
        /// </summary>
        private static readonly InfoLoader _instance = new InfoLoader();

        private readonly object _sync = new object();
        /// <summary>
        /// _requested and _loaded are used only under _sync; the callbacks run outside the lock on
        /// the reader thread.
        /// </summary>
        private readonly List<Guid> _requested = new List<Guid>();
        private readonly Dictionary<Guid, BaseStateVector> _loaded = new Dictionary<Guid, BaseStateVector>();
        private Thread _thread;
        /// <summary>
        /// The reader loop reads this flag without the lock, so Pause and Stop take effect at the
        /// next node or within one 100 ms wait.
        /// </summary>
        private volatile bool _running;
        // чтение по Start (автообновление) повторяется, пока его не прервут; Touch читает один раз
        private volatile bool _repeat;

        /// <summary>Вектор узла прочитан (гуид сегмента, гуид узла)</summary>
        public OnLoad OnLoad;

        /// <summary>Чтение началось (сколько узлов читать)</summary>
        public StartStateVectorLoader OnSart;

        /// <summary>Чтение закончилось или прервано</summary>
        public StopStateVectorLoader OnStop;

        private InfoLoader()
        {
        }

        public static InfoLoader Instance
        {
            get { return _instance; }
        }

        /// <summary>Добавляет узел в список узлов, состояние которых читать</summary>
        public void AddItemToRequest(Guid nodeGuid)
        {
            lock (_sync)
            {
                // Duplicates are ignored, so the same node asking on every repaint does not grow
                // the list.
                if (!_requested.Contains(nodeGuid))
                    _requested.Add(nodeGuid);
            }
        }

        /// <summary>
        /// Прочитанное устарело: забыть его и прочитать заново. Если читать с приборов нельзя, чтение останавливается.
        /// </summary>
        public void Touch(bool needReadFromDevice)
        {
            // Clearing first means the next pass rereads every requested node, even without
            // repeat.
            lock (_sync)
                _loaded.Clear();
            if (needReadFromDevice)
                Read(false);
            else
                Pause();
        }

        /// <summary>Начинает (продолжает) чтение запрошенных узлов и повторяет его каждую секунду, пока его не прервут</summary>
        public void Start()
        {
            Read(true);
        }

        private void Read(bool repeat)
        {
            lock (_sync)
            {
                // OR-ing means a one-shot Touch never turns off repetition asked by Start; only
                // Pause or Stop clears it.
                _repeat |= repeat;
                // There is at most one reader thread; a running one picks up the new flag on its
                // next pass.
                if (_running)
                    return;
                _running = true;
                // The thread is a background thread, so it does not keep the process alive at
                // exit.
                _thread = new Thread(Run) { IsBackground = true, Name = "InfoLoader" };
                _thread.Start();
            }
        }

        /// <summary>Прерывает чтение; запрошенное и прочитанное остаются</summary>
        public void Pause()
        {
            // There is no join, so the thread may still finish the current device read and raise
            // OnLoad once more.
            _running = false;
            _repeat = false;
        }

        /// <summary>Прерывает чтение и забывает запрошенные узлы</summary>
        public void Stop()
        {
            _running = false;
            _repeat = false;
            lock (_sync)
                _requested.Clear();
        }

        /// <summary>Текст прочитанного состояния узла (пусто, пока не прочитано)</summary>
        public string GetData(Guid nodeGuid)
        {
            lock (_sync)
            {
                BaseStateVector vector;
                return _loaded.TryGetValue(nodeGuid, out vector) ? vector.ToString() : string.Empty;
            }
        }

        /// <summary>Картинка узла с меткой цвета его состояния (без состояния - как есть)</summary>
        public Image GetImage(Guid nodeGuid, Image image)
        {
            BaseStateVector vector;
            lock (_sync)
            {
                if (!_loaded.TryGetValue(nodeGuid, out vector))
                    return image;
            }
            // The lookup comes first, so with no vector a null image is returned as it is.
            if (image == null)
                return null;

            // The mark is drawn on a new copy made on each call, so the caller's image is left
            // untouched.
            var marked = new Bitmap(image);
            using (Graphics graphics = Graphics.FromImage(marked))
            using (var brush = new SolidBrush(vector.ToColor()))
            {
                // The mark is a third of the width, at least 4 px, in the bottom-right corner: a
                // 16 px icon gives size 5, so a 4 px circle at 11,11.
                int size = Math.Max(4, marked.Width / 3);
                graphics.FillEllipse(brush, marked.Width - size, marked.Height - size, size - 1, size - 1);
            }
            return marked;
        }

        private void Run()
        {
            try
            {
                do
                {
                    List<Guid> toRead;
                    lock (_sync)
                        toRead = _requested.Where(g => _repeat || !_loaded.ContainsKey(g)).ToList();

                    // The delegate is copied to a local, so an unsubscribe between the check and
                    // the call cannot cause a null call.
                    var onStart = OnSart;
                    if (onStart != null)
                        onStart(toRead.Count);

                    foreach (Guid nodeGuid in toRead)
                    {
                        // This is checked per node, so Pause stops the pass after the device read
                        // in progress.
                        if (!_running)
                            break;

                        var vector = ApplicationManager.Instance.GetListenerManager().ReadObjectStatus(nodeGuid) as BaseStateVector;
                        // узел без вектора (раздел) прочитан тоже: о нём сообщается, иначе ход чтения не доходит до конца
                        if (vector != null)
                            lock (_sync)
                                _loaded[nodeGuid] = vector;

                        var node = ApplicationManager.Instance.GetDataController().GetNode(this, nodeGuid);
                        var onLoad = OnLoad;
                        if (onLoad != null)
                            onLoad(node != null ? node.SegmentGuid : Guid.Empty, nodeGuid);
                    }
                } while (WaitNextRead());
            }
            catch (Exception ex)
            {
                // Any exception ends the whole loop; finally still raises OnStop.
                ApplicationManager.Instance.GetLogger().Error("InfoLoader: ошибка чтения состояний", ex);
            }
            finally
            {
                lock (_sync)
                {
                    // Only the thread recorded last clears _running, so an older thread ending
                    // after a new Read does not mark the new reader stopped.
                    if (_thread == Thread.CurrentThread)
                        _running = false;
                }
                var onStop = OnStop;
                if (onStop != null)
                    onStop();
            }
        }

        /// <summary>Автообновление: следующее чтение через секунду, если чтение не прервали</summary>
        private bool WaitNextRead()
        {
            // This sleeps in 100 ms steps, at most 10 of them (about one second), so Pause is
            // noticed within 100 ms.
            for (int i = 0; i < 10 && _running && _repeat; i++)
                Thread.Sleep(100);
            return _running && _repeat;
        }
    }
}

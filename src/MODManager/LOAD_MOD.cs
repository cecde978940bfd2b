/*
 * Collects mod folders and .zip archives from one path or from a list of paths into a shared
 * MyQueue, then starts ThreadCount worker threads that take items from it under a lock. Each item
 * taken is wrapped in a MOD_MANAGER.MOD_DATA with the Standart or Installation load type and
 * raised through SetMOD_DATA on the worker's own thread, so handlers run off the caller's thread
 * and possibly at the same time. A worker that finds the queue empty counts itself finished. The
 * worker whose count equals the total of started threads raises LoadComplite. Both counters add up
 * across LoadManager calls on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;

namespace MODManager_v3.MODManager
{
    public class LOAD_MOD
    {
        /// <summary>
        /// Worker threads started per run; a value of zero or below is replaced by 1 when threads
        /// start, and the property keeps the replacement.
        /// </summary>
        public int ThreadCount { get; set; } = 1;

        /// <summary>
        /// Finished-worker count, raised atomically in CompliteAllTheared and not reset anywhere in
        /// this class.
        /// </summary>
        private int threadCountComplite = 0;
        /// <summary>
        /// Workers started by all runs of this instance. For example, with ThreadCount 3 it becomes
        /// 3, so the third worker to finish gets 3 from its increment and raises LoadComplite.
        /// </summary>
        private int threadCountStart = 0;
        /// <summary>
        /// Holds every thread this instance has started; this class never reads it back.
        /// </summary>
        private List<Thread> ListThread = new List<Thread>();
        /// <summary>
        /// Set once in the constructor; LoadMod reads it to choose the load type for each MOD_DATA.
        /// </summary>
        private MOD_MANAGER.MOD_DATA.TYPE_Load Type_load { get; set; }

        public LOAD_MOD(MOD_MANAGER.MOD_DATA.TYPE_Load type_load_)
        {
            this.Type_load = type_load_;
        }



        /// <summary>
        /// Loads from one root folder: its subfolders and the .zip files directly inside it become
        /// queue items. A null, empty or missing path is only logged as a warning, and exceptions
        /// are logged rather than thrown, so the caller gets no failure signal.
        /// </summary>
        public void LoadManager(string modPath_)
        {
            try
            {
                if (modPath_ != null)
                {
                    if (modPath_ != "" && Directory.Exists(modPath_))
                    {
                        MyQueue Queue_ = Preparation_Download(modPath_);
                        Start_Threads_Load(Queue_);
                    }
                    else
                    {
                        GLOBAL.Logger_.Warn("LOAD.../ModPath = " + modPath_);
                    }
                }
                else
                {
                    GLOBAL.Logger_.Warn("LOAD.../modPath = " + modPath_);
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }








        /// <summary>
        /// Keeps only the entries that are an existing folder or an existing .zip file and drops
        /// the rest without a message. An empty array is logged as a warning and starts no threads.
        /// </summary>
        public void LoadManager(string[] ListPath_)
        {
            try
            {
                if (ListPath_.Count() > 0)
                {
                    MyQueue Queue_ = Preparation_Download(ListPath_);
                    Start_Threads_Load(Queue_);
                }
                else
                {
                    GLOBAL.Logger_.Warn("LOAD.../ListPath = " + ListPath_.ToString());
                }
            }
            catch (Exception e)
            {
                GLOBAL.Logger_.Error(e.Message);
            }
        }


        /// <summary>
        /// Выбор директории
        /// </summary>
        /// <param name="path_"></param>
        /// <returns></returns>
        public MyQueue Preparation_Download(string path_)
        {
            MyQueue myQueue = new MyQueue();
            // The folder search and the zip search each have their own try, so a failure in one
            // still lets the other run. If the queue comes back empty, the workers leave at once
            // and still count as finished.
            try
            {
                // Выбор всех директорий по указанному пути
                myQueue.Add(FILE_WORKER.Get_AllDirectory(path_), TYPE.ModTYPE.DIRECTORY);

            }
            catch (Exception e) { GLOBAL.Logger_.Error(e.Message); }


            // Only archives directly in path_ are taken, not those in subfolders.
            try
            {
                //Выбор архивов ZIP по указанному пути
                myQueue.Add(FILE_WORKER.GetFilesByExtension(path_, extension: ".zip", searchOption: SearchOption.TopDirectoryOnly).ToArray(), TYPE.ModTYPE.ZIP);
            }
            catch (Exception e) { GLOBAL.Logger_.Error(e.Message); }

            return myQueue;
        }

        /// <summary>
        /// Выбор директории и архивов , заданных в массиве
        /// </summary>
        /// <param name="paths_"></param>
        /// <returns></returns>
        public MyQueue Preparation_Download(string[] paths_)
        {
            MyQueue myQueue = new MyQueue();


            // The queue keeps the order of the input array, because each worker always takes the
            // first remaining item.
            foreach (var item in paths_)
            {

                //Если эта строка является именем директории, то добавляем её в очередь загрузки
                if (Directory.Exists(item))
                {
                    try
                    {
                        myQueue.Add(item, TYPE.ModTYPE.DIRECTORY);
                    }
                    catch (Exception e) { GLOBAL.Logger_.Error(e.Message); }
                }
                //Если эта строка является именем архива, то добавляем её в очередь загрузки
                else if (File.Exists(item) && string.Compare(Path.GetExtension(item), ".zip", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    try
                    {
                        myQueue.Add(item, TYPE.ModTYPE.ZIP);
                    }
                    catch (Exception e) { GLOBAL.Logger_.Error(e.Message); }
                }
            }
            return myQueue;

        }




        /// <summary>
        /// Preparation to start multithreading. Create multiple threads.
        /// Output of thread log messages.
        /// </summary>
        /// <param name="myQueue_"></param>
        private void Start_Threads_Load(MyQueue myQueue_)
        {
            try
            {
                //Если указано ошибочное количество потоков - задаётся поток по умолчанию.
                if ((ThreadCount <= 0))
                {
                    ThreadCount = 1;
                }
                // Counted before any worker starts, since one may end before the next is added.
                threadCountStart += ThreadCount;

                // Every thread gets the same MyQueue, so the workers share its items between them
                // instead of each loading all of them.
                for (int i = 0; i < ThreadCount; i++)
                {
                    //Создание потока
                    var thread = new Thread(LoadMod);

                    // Задается язык потока
                    SET_PROGRAM_SETTING.Set_GlobalCulture(thread);

                    // Each thread is added to ListThread before it starts.
                    GLOBAL.ThreadWorker.Add(thread);
                    ListThread.Add(thread);
                    // The queue is passed as the start argument, which LoadMod receives as object.
                    thread.Start(myQueue_);
                    // i counts from zero within this run only, not across runs.
                    GLOBAL.Logger_.Info("RUN Thread #{0} ID{1}", i, thread.ManagedThreadId);
                }
            }
            catch (Exception e) { GLOBAL.Logger_.Error("(ID" + Thread.CurrentThread.ManagedThreadId + ") " + e.Message); }
        }


        /// <summary>
        /// Разбор очереди с модами
        /// </summary>
        /// <param name="myQueue">Очередь загрузки</param>
        private void LoadMod(object myQueue)
        {
            MyQueue myQueue_ = myQueue as MyQueue;

            //Пока в очереди загрузки есть моды - загружаем их согласно конфигурации
            while (myQueue_.HasItems)
            {
                try
                {
                    MyQueue.ITEM_LOAD item = myQueue_.MultiDequeue();

                    try { GLOBAL.Logger_.Info("(ID" + Thread.CurrentThread.ManagedThreadId + ") Load mod>>>>" + item.ModPath + " /" + item.ModTYPE.ToString()); }
                    catch (Exception e) { SHARED_FUNCTIONS.TraceMessage(e.Message, nameof(LoadMod)); }

                    // A null item means other workers took the last items. If nothing remains, the
                    // worker reports completion and returns, skipping the call after the loop so
                    // it is counted only once.
                    if (item == null)
                    {
                        if (!myQueue_.HasItems)
                        {
                            CompliteAllTheared();
                            return;
                        }
                        continue;
                    }
                    else if (Type_load == MOD_MANAGER.MOD_DATA.TYPE_Load.Standart)
                    {
                        // Handlers run on this worker thread and may be called by several workers
                        // at once.
                        OnSetMOD_DATA(new MOD_MANAGER.MOD_DATA(item));
                    }
                    else
                    {
                        // Any load type other than Standart is passed on as Installation.
                        OnSetMOD_DATA(new MOD_MANAGER.MOD_DATA(item, type_load_: MOD_MANAGER.MOD_DATA.TYPE_Load.Installation));
                    }

                }
                catch (Exception e) { GLOBAL.Logger_.Error("(ID" + Thread.CurrentThread.ManagedThreadId + ") " + e.Message); }
            }
            // Reached when the loop ends with the queue empty. Each worker reports completion
            // either here or at the early return, not both.
            CompliteAllTheared();
        }



        private void CompliteAllTheared()
        {
            // Interlocked.Increment keeps the finish count exact when several workers end at once.
            // Only the worker whose increment equals the number of threads started by all runs
            // raises LoadComplite; the others only log.
            int completed = Interlocked.Increment(ref this.threadCountComplite);

            if (completed == this.threadCountStart)
            {
                OnLoadComplite();
            }
            else
            {
                GLOBAL.Logger_.Info("Thread ID{0} Completed Load.", Thread.CurrentThread.ManagedThreadId);
            }

        }




        /// <summary>
        /// Очередь с параметрами 
        /// </summary>
        public class MyQueue
        {
            /// <summary>
            /// Item of queue. Contains Path and ModType
            /// </summary>
            public class ITEM_LOAD
            {
                public string ModPath { get; set; }
                public TYPE.ModTYPE ModTYPE { get; set; }
            }


            /// <summary>
            /// Kept in insertion order; Dequeue takes index 0, so the queue is first in, first out.
            /// Only MultiDequeue takes ValueLocker; Add and Remove take no lock, and the
            /// LoadManager methods fill the queue before any worker starts.
            /// </summary>
            private List<ITEM_LOAD> LIST = new List<ITEM_LOAD>();
            private object ValueLocker = new object();

            /// <summary>
            /// Set to true when an Add leaves the list non-empty and to false when Remove empties
            /// it. It is a stored flag, not read from the list on each access.
            /// </summary>
            public bool HasItems { get; set; } = false;


            /// <summary>
            /// Every path gets the same type; an empty array leaves HasItems as it was.
            /// </summary>
            public void Add(string[] list_, TYPE.ModTYPE type_)
            {
                foreach (var item in list_)
                {
                    try
                    {
                        LIST.Add(new ITEM_LOAD() { ModPath = item, ModTYPE = type_ });
                    }
                    catch (Exception e) { SHARED_FUNCTIONS.TraceMessage(e.Message, "Add"); }
                }
                if (LIST.Count > 0) { HasItems = true; }
            }


            public void Add(string path_, TYPE.ModTYPE type_)
            {
                try
                {
                    LIST.Add(new ITEM_LOAD() { ModPath = path_, ModTYPE = type_ });
                }
                catch (Exception e) { SHARED_FUNCTIONS.TraceMessage(e.Message, "Add"); }
                if (LIST.Count > 0) { HasItems = true; }
            }


            public void Remove(ITEM_LOAD item_)
            {
                LIST.Remove(item_);
                if (LIST.Count < 1) { HasItems = false; }
            }


            /// <summary>
            /// The lock keeps two workers from taking the same first item; calling Dequeue directly
            /// has no such guard.
            /// </summary>
            public ITEM_LOAD MultiDequeue()
            {
                lock (this.ValueLocker)
                {
                    return this.Dequeue();
                }
            }


            public ITEM_LOAD Dequeue()
            {
                // Returns null on an empty list instead of throwing; LoadMod treats null as
                // drained.
                if (LIST.Count > 0)
                {
                    ITEM_LOAD ITEM = LIST[0];
                    Remove(ITEM);
                    return ITEM;
                }
                else
                {
                    return null;
                }
            }
        }







        /// <summary>
        /// Raised on the thread of the worker whose finish makes the count equal threadCountStart;
        /// the arguments carry no data.
        /// </summary>
        public event LoadCompliteEventHandler LoadComplite;
        public delegate void LoadCompliteEventHandler(LoadCompliteEventArgs arg);
        public class LoadCompliteEventArgs : EventArgs
        {
        }
        void OnLoadComplite()
        {
            LoadComplite?.Invoke(new LoadCompliteEventArgs());
        }






        /// <summary>
        /// Raised once for each non-null item taken, from the worker thread that took it.
        /// </summary>
        public event SetMOD_DATA_EventHandler SetMOD_DATA;
        public delegate void SetMOD_DATA_EventHandler(SetMOD_DATAEventArgs arg);



        void OnSetMOD_DATA(MOD_MANAGER.MOD_DATA mod_Data_)
        {
            SetMOD_DATA?.Invoke(new SetMOD_DATAEventArgs(mod_Data_));
        }



        /// <summary>
        /// Read-only wrapper that carries the MOD_DATA built for one queue item.
        /// </summary>
        public class SetMOD_DATAEventArgs : EventArgs
        {
            private MOD_MANAGER.MOD_DATA MOD_DATA_;
            public MOD_MANAGER.MOD_DATA MOD_DATA { get { return MOD_DATA_; } }


            public SetMOD_DATAEventArgs(MOD_MANAGER.MOD_DATA mod_Data_)
            {
                this.MOD_DATA_ = mod_Data_;
            }
        }





    }
}

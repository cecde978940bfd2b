/*
 * Holds the program-wide state as static members of one class: the selected game version with its
 * config, settings and mods paths, user options, shared worker instances, the logger and a
 * registry of background threads. Assigning GAME_VERSION copies that version's entry from
 * GamePathsList into MmconfigPath_, GameFileSettingPath_ and DefoultModPath, so other code reads
 * those properties rather than the dictionary. Assigning an empty value to
 * FarmingSimulator_Directory_ reads GAME_VERSION to choose a lookup key, so the version should be
 * set before that. Several properties keep no value here and only forward to storage elsewhere,
 * such as the application settings Language entry and the LanPriority array.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using MODManager_v3.UserControls;
using NLog;

namespace MODManager_v3
{
    internal class GLOBAL
    {
        public enum DevMode
        {
            User,
            Dev
        }
        /// <summary>
        /// Starts in User mode and stays there unless some code assigns Dev.
        /// </summary>
        public static DevMode DeV_Mode = DevMode.User;

        // Ключи для определения версии игры
        public enum GameVersion
        {
            /// <summary>
            /// Explicit values 1 to 4, so a stored integer maps back to a version by a cast; 0 is
            /// not a defined member.
            /// </summary>
            FarmingSimulator2017 = 1,
            FarmingSimulator2019 = 2,
            FarmingSimulator2022 = 3,
            FarmingSimulator2025 = 4
        }

        // Настройки путей для каждой версии игры
        public class GamePaths
        {
            /// <summary>
            /// Setters are private, so a GamePaths instance is fixed once the constructor has
            /// filled all three paths.
            /// </summary>
            public string ConfigPath { get; private set; }
            public string SettingsPath { get; private set; }
            public string ModsPath { get; private set; }

            public GamePaths(string configPath, string settingsPath, string modsPath)
            {
                ConfigPath = configPath;
                SettingsPath = settingsPath;
                ModsPath = modsPath;
            }
        }
        /// <summary>
        /// Initialising the backing field does not run the GAME_VERSION setter, so the path
        /// properties below keep their own initial values until GAME_VERSION is assigned.
        /// </summary>
        private static GameVersion GAME_VERSION_ = GameVersion.FarmingSimulator2025;
        // Словарь с настройками путей для каждой версии игры
        public static readonly Dictionary<GameVersion, GamePaths> GamePathsList =
            new Dictionary<GameVersion, GamePaths>
            {
                {
                    GameVersion.FarmingSimulator2017,
                    new GamePaths(
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2017\MM3Config.config",
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2017\gameSettings.xml",
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2017\mods"
                    )
                },
                {
                    GameVersion.FarmingSimulator2019,
                    new GamePaths(
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2019\MM3Config.config",
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2019\gameSettings.xml",
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2019\mods"
                    )
                },
                {
                    GameVersion.FarmingSimulator2022,
                    new GamePaths(
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2022\MM3Config.config",
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2022\gameSettings.xml",
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2022\mods"
                    )
                },
                {
                    GameVersion.FarmingSimulator2025,
                    new GamePaths(
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2025\MM3Config.config",
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2025\gameSettings.xml",
                        Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2025\mods"
                    )
                }
            };

        // Глобальное свойство для доступа к текущей версии игры
        public static GameVersion GAME_VERSION
        {
            get { return GAME_VERSION_; }
            set
            {
                // The new value is stored before the lookup, so a version missing from
                // GamePathsList still becomes current; only the three path properties are left
                // unchanged and a message box is shown.
                GAME_VERSION_ = value;
                if (GamePathsList.ContainsKey(value))
                {
                    // Each entry's paths were built once, when the dictionary was created, from
                    // the Documents folder (SpecialFolder.Personal) plus My Games and the
                    // version's folder name.
                    var paths = GamePathsList[value];
                    MmconfigPath_ = paths.ConfigPath;
                    GameFileSettingPath_ = paths.SettingsPath;
                    DefoultModPath = paths.ModsPath;
                }
                else
                {
                    MessageBox.Show($"Unsupported game version: {value}");
                }
            }
        }

        // зависит от версии
        public static Dictionary<GameVersion, string> ImagePaths = new Dictionary<GameVersion, string>
        {
            {GameVersion.FarmingSimulator2017, "\\RESOURSE\\17on.png"},
            {GameVersion.FarmingSimulator2019, "\\RESOURSE\\19on.png"},
            {GameVersion.FarmingSimulator2022, "\\RESOURSE\\22on.png"},
            {GameVersion.FarmingSimulator2025, "\\RESOURSE\\25on.png"}
        };
        /// <summary>
        /// Keys are predicates, so an indexer lookup by a number cannot find anything; callers must
        /// walk the pairs and take the value whose predicate returns true. The ranges 30–39, 40–49,
        /// 50–89 and 90–120 do not overlap, so at most one matches: 45 selects MiniIco2019.png,
        /// while 29 or 121 match none.
        /// </summary>
        public static Dictionary<Func<int, bool>, string> LogoPaths = new Dictionary<Func<int, bool>, string>
    {
        {x => (x >= 30) && (x <= 39), "\\RESOURSE\\MiniIco2017.png"},
        {x => (x >= 40) && (x <= 49), "\\RESOURSE\\MiniIco2019.png"},
        {x => (x >= 50) && (x <= 89), "\\RESOURSE\\MiniIco2022.png"},
        {x => (x >= 90) && (x <= 120), "\\RESOURSE\\MiniIco2025.png"}
    };

        #region PROGRAM_GLOBAL_SETTING

        /// <summary>
        /// These start at the FarmingSimulator2019 folders; the GAME_VERSION setter overwrites all
        /// three whenever it receives a version found in GamePathsList.
        /// </summary>
        public static string MmconfigPath_ { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2019\MM3Config.config";
        public static string GameFileSettingPath_ { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2019\gameSettings.xml";
        public static string DefoultModPath { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + @"\My Games\FarmingSimulator2019\mods";
        public static string ModPath_ { get; set; } = "";

        public static TYPE.Scrolling Scrolling_ { get; set; } = TYPE.Scrolling.Horizontal;
        /// <summary>
        /// Set directly, so this default does not push any factor into
        /// IMAGE_CONVERTER.QalityDouble; that happens only when ImageQuality_ is assigned.
        /// </summary>
        private static TYPE.ImageQuality ImageQuality = TYPE.ImageQuality.DEFOULT;

        public static TYPE.ImageQuality ImageQuality_
        {
            get { return ImageQuality; }
            set
            {
                // The choice is stored first, then mapped to a scale factor on IMAGE_CONVERTER,
                // e.g. LOW gives 0.5 and HIGHT gives 1.5. A value outside these three cases is
                // stored but leaves QalityDouble unchanged.
                ImageQuality = value;
                switch (value)
                {
                    case TYPE.ImageQuality.HIGHT:
                        IMAGE_CONVERTER.QalityDouble = 1.5;
                        break;
                    case TYPE.ImageQuality.DEFOULT:
                        IMAGE_CONVERTER.QalityDouble = 1.0;
                        break;
                    case TYPE.ImageQuality.LOW:
                        IMAGE_CONVERTER.QalityDouble = 0.5;
                        break;
                }
            }
        }

        public static bool PackingToZip_ { get; set; } = true;
        public static int Compresion_ { get; set; } = 0;
        public static bool AvtoRename_ { get; set; } = true;
        public static bool AvtoRepair_ { get; set; } = true;
        public static int ThreadCount_ { get; set; } = 2;
        public static bool DeactiveModFirst_ { get; set; } = false;

        /// <summary>
        /// No local storage: both accessors go straight to the Language entry of the application
        /// settings.
        /// </summary>
        public static string Language_
        {
            get { return MODManager_v3.Properties.Settings.Default.Language; }
            set { MODManager_v3.Properties.Settings.Default.Language = value; }
        }

        private static string FarmingSimulator_Directory = "";
        public static string FarmingSimulator_Directory_
        {
            get
            {
                return FarmingSimulator_Directory;
            }
            set
            {
                // A non-empty value is taken as the game directory as given. Null or empty asks
                // SET_PROGRAM_SETTING_ for it, keyed by the two-digit year of the current
                // GAME_VERSION, e.g. FarmingSimulator2022 passes "22".
                if (!string.IsNullOrEmpty(value))
                {
                    FarmingSimulator_Directory = value;
                }
                else
                {
                    string versionString;

                    switch (GAME_VERSION)
                    {
                        case GameVersion.FarmingSimulator2017:
                            versionString = "17";
                            break;

                        case GameVersion.FarmingSimulator2019:
                            versionString = "19";
                            break;

                        case GameVersion.FarmingSimulator2022:
                            versionString = "22";
                            break;

                        case GameVersion.FarmingSimulator2025:
                            versionString = "25";
                            break;

                        default:
                            // Reached only when GAME_VERSION holds a number outside the four
                            // defined members, which the GAME_VERSION setter accepts.
                            throw new InvalidOperationException("Unsupported game version");
                    }

                    FarmingSimulator_Directory = SET_PROGRAM_SETTING_.Get_FarmingSimulator_Directory(versionString);
                }

                // Runs after either branch, so GameFolderMOD_DATA_ follows the latest directory as
                // a DIRECTORY-type mod rooted at its data\store subfolder, e.g. a directory X\FS
                // gives X\FS\data\store.
                GameFolderMOD_DATA_ = new MOD_MANAGER.MOD_DATA { ModTYPE = TYPE.ModTYPE.DIRECTORY, ModPath = System.IO.Path.Combine(FarmingSimulator_Directory, @"data\store") };
            }
        }


        /// <summary>
        /// Has no initialiser; it stays null until FarmingSimulator_Directory_ is first assigned,
        /// since that setter is what fills it.
        /// </summary>
        public static MOD_MANAGER.MOD_DATA GameFolderMOD_DATA_
        {
            get; set;
        }


        /// <summary>
        /// Defaults to the Downloads folder under the user profile.
        /// </summary>
        public static string FastSet_SelectDirectory_ { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + @"\Downloads";
        public static string DirectoryInZip { get; set; } = "ImageManager";
        /// <summary>
        /// Forwards to the static LanPriority._LanPriority array, so a set replaces that array for
        /// every reader.
        /// </summary>
        public static string[] LangPriority_
        {
            get { return MODManager_v3.UserControls.LanPriority._LanPriority; }
            set { MODManager_v3.UserControls.LanPriority._LanPriority = value; }
        }

        /// <summary>
        /// PreserveWhitespace keeps whitespace text nodes when XML is loaded with these options.
        /// </summary>
        public static LoadOptions LoadOptions_ { get; set; } = LoadOptions.PreserveWhitespace;


        /// <summary>
        /// One shared instance of each worker is created when the class is first used; other code
        /// reaches the workers through these members instead of creating its own.
        /// </summary>
        public static SET_PROGRAM_SETTING SET_PROGRAM_SETTING_ { get; set; } = new SET_PROGRAM_SETTING();
        public static XML_WORKER XML_WORKER_ { get; set; } = new XML_WORKER();
        public static ZIP_WORKER ZIP_WORKER_ { get; set; } = new ZIP_WORKER();
        public static FILE_WORKER FILE_WORKER_ { get; set; } = new FILE_WORKER();
        public static IMAGE_CONVERTER IMAGE_CONVERTER_ = new IMAGE_CONVERTER();

        // LOGGER
        public static Logger Logger_ { get; set; } = LogManager.GetCurrentClassLogger();

        #endregion PROGRAM_GLOBAL_SETTING


        public static SHARED_FUNCTIONS SHARED_FUNCTIONS_ { get; set; } = new SHARED_FUNCTIONS();

        public static CATEGORY CATEGORY_ { get; set; } = new CATEGORY(); 

        public static XElement FastPackDirectory_ { get; set; }


        #region THREAD_CLASE
        /// <summary>
        /// Keeps references to started threads so they can be aborted together. Add does not check
        /// for duplicates, and the Remove call in Stop takes out only the first matching reference.
        /// </summary>
        public static class ThreadWorker
        {
            static List<System.Threading.Thread> ListThread { get; set; } = new List<System.Threading.Thread>();
            public static void Add(System.Threading.Thread _thread)
            {
                ListThread.Add(_thread);
            }
            public static void Stop(System.Threading.Thread _thread)
            {
                // The thread leaves the list before the abort, so it is dropped even when Abort
                // throws; any exception from Abort is discarded.
                ListThread.Remove(_thread);
                try
                {
                    _thread.Abort();
                }
                catch { }
            }
            public static void StopAll()
            {
                foreach (System.Threading.Thread item in ListThread)
                {
                    try
                    {
                        item.Abort();
                    }
                    catch
                    {

                    }
                }
                // Cleared after the loop rather than inside it, because changing a List while a
                // foreach enumerates it throws.
                ListThread.Clear();
            }

        }
        #endregion THREAD_CLASE

        #region GLOBAL_MODS_ORGANISATION
        /// <summary>
        /// No initialiser, so both references are null until some code assigns them.
        /// </summary>
        public static MainWindow MainWindow_ { get; set; }
        public static MOD_MANAGER MOD_MANAGER_ { get; set; }

        #endregion GLOBAL_MODS_ORGANISATION
    }
}

//------------------------------------------------------------------------------
// Strongly typed access to the strings of Resources.resx (public: the XAML reads them with x:Static).
//------------------------------------------------------------------------------

namespace MODManager_v3.Properties
{
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                    resourceMan = new global::System.Resources.ResourceManager("MODManager_v3.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string ADD => ResourceManager.GetString("ADD", Culture);
        public static string ATTRIBUTE => ResourceManager.GetString("ATTRIBUTE", Culture);
        public static string TAG => ResourceManager.GetString("TAG", Culture);
        public static string REMOVE => ResourceManager.GetString("REMOVE", Culture);
        public static string DELETING => ResourceManager.GetString("DELETING", Culture);
        public static string EDITING => ResourceManager.GetString("EDITING", Culture);
        public static string EDITOR_MESSAGE => ResourceManager.GetString("EDITOR_MESSAGE", Culture);
        public static string OVERWRITE_FILE_IN_ARCHIVE => ResourceManager.GetString("OVERWRITE_FILE_IN_ARCHIVE", Culture);
        public static string ERROR => ResourceManager.GetString("ERROR", Culture);
        public static string RECOMMENDED => ResourceManager.GetString("RECOMMENDED", Culture);
        public static string REBOOT => ResourceManager.GetString("REBOOT", Culture);
        public static string SETTING_SAVE_MESSAGE => ResourceManager.GetString("SETTING_SAVE_MESSAGE", Culture);
        public static string C_MAPS => ResourceManager.GetString("C_MAPS", Culture);
        public static string C_SCRIPTS => ResourceManager.GetString("C_SCRIPTS", Culture);
        public static string С_NO_CATEGORY => ResourceManager.GetString("С_NO_CATEGORY", Culture);
        public static string GMIW_GAME_FOLDER_IS_NOT_INSTALLED => ResourceManager.GetString("GMIW_GAME_FOLDER_IS_NOT_INSTALLED", Culture);
        public static string COMMENT_FROM_THE_AUTHOR => ResourceManager.GetString("COMMENT_FROM_THE_AUTHOR", Culture);
        public static string MESSAGE_ONLINEMANAGER_FROM_AUTOR => ResourceManager.GetString("MESSAGE_ONLINEMANAGER_FROM_AUTOR", Culture);
        public static string INSTALLED => ResourceManager.GetString("INSTALLED", Culture);
        public static string NEW_VERSION => ResourceManager.GetString("NEW_VERSION", Culture);
        public static string OLD_VERSION => ResourceManager.GetString("OLD_VERSION", Culture);
        public static string SIMILAR => ResourceManager.GetString("SIMILAR", Culture);
        public static string INCORRECT_DATA => ResourceManager.GetString("INCORRECT_DATA", Culture);
        public static string ENGINE => ResourceManager.GetString("ENGINE", Culture);
        public static string SPECIFIED_VALUE => ResourceManager.GetString("SPECIFIED_VALUE", Culture);
        public static string REAL_VALUE => ResourceManager.GetString("REAL_VALUE", Culture);
        public static string HP => ResourceManager.GetString("HP", Culture);
        public static string LS => ResourceManager.GetString("LS", Culture);
        public static string KW => ResourceManager.GetString("KW", Culture);
        public static string KM_H => ResourceManager.GetString("KM_H", Culture);
        public static string MOTOR_NAME_ => ResourceManager.GetString("MOTOR_NAME_", Culture);
        public static string PRICE => ResourceManager.GetString("PRICE", Culture);
        public static string PRICE_ => ResourceManager.GetString("PRICE_", Culture);
        public static string MAINTENANCE => ResourceManager.GetString("MAINTENANCE", Culture);
        public static string DAILYUPKEEP_ => ResourceManager.GetString("DAILYUPKEEP_", Culture);
        public static string POWER => ResourceManager.GetString("POWER", Culture);
        public static string MAXPOWER_ => ResourceManager.GetString("MAXPOWER_", Culture);
        public static string NUMERICAL_VALUE_ENGINE => ResourceManager.GetString("NUMERICAL_VALUE_ENGINE", Culture);
        public static string MINUTE_TURN_WHEEL_BASE_PER_MINUTE => ResourceManager.GetString("MINUTE_TURN_WHEEL_BASE_PER_MINUTE", Culture);
        public static string QUANTITATIVE_DETERMINATION_POWER_ENGINE_VEHICLE => ResourceManager.GetString("QUANTITATIVE_DETERMINATION_POWER_ENGINE_VEHICLE", Culture);
        public static string MAX_SPEED => ResourceManager.GetString("MAX_SPEED", Culture);
        public static string MAX_SPEED_ => ResourceManager.GetString("MAX_SPEED_", Culture);
        public static string MAX_SPEED_BACK => ResourceManager.GetString("MAX_SPEED_BACK", Culture);
        public static string MAX_SPEED_BACK_ => ResourceManager.GetString("MAX_SPEED_BACK_", Culture);
        public static string SPEED_LIMIT => ResourceManager.GetString("SPEED_LIMIT", Culture);
        public static string SPEED_LIMIT_ => ResourceManager.GetString("SPEED_LIMIT_", Culture);
        public static string SPEED_LIMIT_BACK => ResourceManager.GetString("SPEED_LIMIT_BACK", Culture);
        public static string SPEED_LIMIT_BACK_ => ResourceManager.GetString("SPEED_LIMIT_BACK_", Culture);
        public static string TORQUE_SCALE => ResourceManager.GetString("TORQUE_SCALE", Culture);
        public static string TORQUE_SCALE_ => ResourceManager.GetString("TORQUE_SCALE_", Culture);
        public static string INCREASE_DECREASE_POWER_ENGINE => ResourceManager.GetString("INCREASE_DECREASE_POWER_ENGINE", Culture);
        public static string VEHICLE_RUNNING_MORE_LOW_SPEED => ResourceManager.GetString("VEHICLE_RUNNING_MORE_LOW_SPEED", Culture);
        public static string DECREASES_INCREASES_POWER_ENGINE => ResourceManager.GetString("DECREASES_INCREASES_POWER_ENGINE", Culture);
        public static string VEHICLE_RUNNING_MORE_HIGH_SPEED => ResourceManager.GetString("VEHICLE_RUNNING_MORE_HIGH_SPEED", Culture);
        public static string RPM_MIN => ResourceManager.GetString("RPM_MIN", Culture);
        public static string RPM_MIN_ => ResourceManager.GetString("RPM_MIN_", Culture);
        public static string RPM_MAX => ResourceManager.GetString("RPM_MAX", Culture);
        public static string RPM_MAX_ => ResourceManager.GetString("RPM_MAX_", Culture);
        public static string ENGINE_MIN_RPM => ResourceManager.GetString("ENGINE_MIN_RPM", Culture);
        public static string ENGINE_MAX_RPM => ResourceManager.GetString("ENGINE_MAX_RPM", Culture);
        public static string ENGINE_MAX_RPM_ => ResourceManager.GetString("ENGINE_MAX_RPM_", Culture);
        public static string MAG8 => ResourceManager.GetString("MAG8", Culture);
        public static string MIN_RPM => ResourceManager.GetString("MIN_RPM", Culture);
        public static string SPEED_FORWARD_MIN => ResourceManager.GetString("SPEED_FORWARD_MIN", Culture);
        public static string SPEED_FORWARD_MAX => ResourceManager.GetString("SPEED_FORWARD_MAX", Culture);
    }
}

/*
 * Typed access to the program's settings over ApplicationSettingsBase: each property reads or
 * writes, through the base indexer, the value stored under its own name, and its attribute picks
 * the scope and the default. User-scoped values have setters and are kept for each Windows user
 * once saved. Application-scoped ones have only getters and come from the program's configuration.
 * Default strings are converted to the property's type, so "800, 480" becomes a Size and
 * "2000-01-01" a DateTime.
 */
namespace Evdarex.BatteryStore.UI.Properties
{
    using System.Configuration;

    /// <summary>
    /// The program's settings: user scoped where the program writes them.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the single instance so that access to it from more than one thread is
        /// serialized.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        /// <summary>
        /// The one shared instance; callers don't create their own.
        /// </summary>
        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>Main window position; Load clamps it at 0.</summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Left
        {
            // The indexer key must match the setting's property name exactly, and the cast must
            // match its declared type.
            get { return (int)this["Left"]; }
            set { this["Left"] = value; }
        }

        /// <summary>
        /// Main window top edge, paired with Left.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int Top
        {
            get { return (int)this["Top"]; }
            set { this["Top"] = value; }
        }

        /// <summary>Main window size; Load raises it to at least 640 x 480.</summary>
        [UserScopedSetting, DefaultSettingValue("800")]
        public int Width
        {
            get { return (int)this["Width"]; }
            set { this["Width"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("600")]
        public int Height
        {
            // Main window height, paired with Width.
            get { return (int)this["Height"]; }
            set { this["Height"] = value; }
        }

        /// <summary>Width of the "C5100 Status" dock.</summary>
        [UserScopedSetting, DefaultSettingValue("187")]
        public int C5100StatusWidth
        {
            get { return (int)this["C5100StatusWidth"]; }
            set { this["C5100StatusWidth"] = value; }
        }

        /// <summary>Analyzer beeper on connect.</summary>
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool C5100Sound
        {
            get { return (bool)this["C5100Sound"]; }
            set { this["C5100Sound"] = value; }
        }

        /// <summary>Oldest analyzer firmware BatteryStore runs with.</summary>
        [ApplicationScopedSetting, DefaultSettingValue("0200")]
        public string FWVersion
        {
            // Read-only: application-scoped values can't be changed by the program.
            get { return (string)this["FWVersion"]; }
        }

        /// <summary>Oldest bootloader the firmware update takes without a notice.</summary>
        [ApplicationScopedSetting, DefaultSettingValue("0100")]
        public string BootLoaderVer
        {
            get { return (string)this["BootLoaderVer"]; }
        }

        /// <summary>Database version this build needs.</summary>
        [ApplicationScopedSetting, DefaultSettingValue("1002")]
        public int DbVersion
        {
            // An int, unlike the two firmware versions, which are kept as four-character strings.
            get { return (int)this["DbVersion"]; }
        }

        /// <summary>Days between database backups; 0 turns them off.</summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int DBBackupFrequency
        {
            // Counts days, so with the value 7 a backup falls due a week after DBBackupLast.
            get { return (int)this["DBBackupFrequency"]; }
            set { this["DBBackupFrequency"] = value; }
        }

        /// <summary>
        /// Date of the last backup. The early default means a backup is already due when backups
        /// are first turned on.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("2000-01-01")]
        public global::System.DateTime DBBackupLast
        {
            get { return (global::System.DateTime)this["DBBackupLast"]; }
            set { this["DBBackupLast"] = value; }
        }

        /// <summary>
        /// Folder for database backups; empty until the user picks one.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DBBackupPath
        {
            get { return (string)this["DBBackupPath"]; }
            set { this["DBBackupPath"] = value; }
        }

        /// <summary>Report logo; the embedded evdarex.bmp when empty.</summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string LogoPath
        {
            get { return (string)this["LogoPath"]; }
            set { this["LogoPath"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string ProductKey
        {
            // Kept per user as plain setting text.
            get { return (string)this["ProductKey"]; }
            set { this["ProductKey"] = value; }
        }

        /// <summary>Where profile logs are uploaded; the file name is appended. Set in the program's configuration.</summary>
        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string ProfileDataURL
        {
            // Application-scoped, so it can only be read here.
            get { return (string)this["ProfileDataURL"]; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Username
        {
            // Stored per user together with Password.
            get { return (string)this["Username"]; }
            set { this["Username"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("")]
        public string Password
        {
            get { return (string)this["Password"]; }
            set { this["Password"] = value; }
        }

        /// <summary>1 ticks auto-print of test reports.</summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int PrintMode
        {
            // Any value other than 1 leaves auto-print off.
            get { return (int)this["PrintMode"]; }
            set { this["PrintMode"] = value; }
        }

        /// <summary>0 prints receipts on the analyzer, else reports on DefaultPrinter.</summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int DefaultReceiptPrinter
        {
            get { return (int)this["DefaultReceiptPrinter"]; }
            set { this["DefaultReceiptPrinter"] = value; }
        }

        /// <summary>PC printer; the system default when empty.</summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string DefaultPrinter
        {
            get { return (string)this["DefaultPrinter"]; }
            set { this["DefaultPrinter"] = value; }
        }

        /// <summary>Rating range in mAh for a user specified battery.</summary>
        [UserScopedSetting, DefaultSettingValue("10000")]
        public int MaxChargeRating
        {
            // MaxChargeRating is the upper and MinChargeRating the lower bound, so the default
            // range is 500 to 10000 mAh.
            get { return (int)this["MaxChargeRating"]; }
            set { this["MaxChargeRating"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("500")]
        public int MinChargeRating
        {
            get { return (int)this["MinChargeRating"]; }
            set { this["MinChargeRating"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("0")]
        public int MostRecentModelID
        {
            // ID of the battery model last used; 0 until one is chosen.
            get { return (int)this["MostRecentModelID"]; }
            set { this["MostRecentModelID"] = value; }
        }

        [UserScopedSetting, DefaultSettingValue("False")]
        public bool QSMSModelOnly
        {
            get { return (bool)this["QSMSModelOnly"]; }
            set { this["QSMSModelOnly"] = value; }
        }

        /// <summary>
        /// Parsed as width then height: an 800 by 480 window.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("800, 480")]
        public global::System.Drawing.Size BatteryModelWindow
        {
            get { return (global::System.Drawing.Size)this["BatteryModelWindow"]; }
            set { this["BatteryModelWindow"] = value; }
        }

        /// <summary>
        /// Default of 700 by 460 for the service report summary window.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("700, 460")]
        public global::System.Drawing.Size ServiceReportSummaryWindow
        {
            get { return (global::System.Drawing.Size)this["ServiceReportSummaryWindow"]; }
            set { this["ServiceReportSummaryWindow"] = value; }
        }

        /// <summary>Index of Disable/Manual/Auto on the C5100 Setup page.</summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int C5100PrintMode
        {
            get { return (int)this["C5100PrintMode"]; }
            set { this["C5100PrintMode"] = value; }
        }

        /// <summary>
        /// The only setting with no default value attribute; it stores a whole ServiceQuery object.
        /// </summary>
        [UserScopedSetting]
        public global::Evdarex.BatteryStore.BL.ServiceQuery ServiceQuery
        {
            get { return (global::Evdarex.BatteryStore.BL.ServiceQuery)this["ServiceQuery"]; }
            set { this["ServiceQuery"] = value; }
        }

        /// <summary>Battery models file last used for an update.</summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string FileUpdateURL
        {
            get { return (string)this["FileUpdateURL"]; }
            set { this["FileUpdateURL"] = value; }
        }

        /// <summary>Folder of the web model update.</summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string UpdateURL
        {
            // Unlike FileUpdateURL, which names one file, this holds a folder.
            get { return (string)this["UpdateURL"]; }
            set { this["UpdateURL"] = value; }
        }
    }
}

namespace Telvanor.GUI.Common.Properties {
    /// <summary>
    ///   Resource localization class, strongly typed object wrapper, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        /// <summary>
        ///   The cache of resources.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telvanor.GUI.Common.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Culture used for resource lookups.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap About_32 {
            get {
                object obj = ResourceManager.GetObject("About_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Action_Add2 {
            get {
                object obj = ResourceManager.GetObject("Action_Add2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Action_Configure {
            get {
                object obj = ResourceManager.GetObject("Action_Configure", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Action_Delete2 {
            get {
                object obj = ResourceManager.GetObject("Action_Delete2", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Action_Programm {
            get {
                object obj = ResourceManager.GetObject("Action_Programm", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap ActionBuildSegment {
            get {
                object obj = ResourceManager.GetObject("ActionBuildSegment", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Apply_32 {
            get {
                object obj = ResourceManager.GetObject("Apply_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Arrow_left_blue {
            get {
                object obj = ResourceManager.GetObject("Arrow_left_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Arrow_rigth_blue {
            get {
                object obj = ResourceManager.GetObject("Arrow_rigth_blue", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Bullet_arrow_down {
            get {
                object obj = ResourceManager.GetObject("Bullet_arrow_down", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap ChangeUser_32 {
            get {
                object obj = ResourceManager.GetObject("ChangeUser_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap ColorOff {
            get {
                object obj = ResourceManager.GetObject("ColorOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap ColorOff_32 {
            get {
                object obj = ResourceManager.GetObject("ColorOff_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap ColorOn {
            get {
                object obj = ResourceManager.GetObject("ColorOn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap ColorOn_32 {
            get {
                object obj = ResourceManager.GetObject("ColorOn_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Configaration {
            get {
                object obj = ResourceManager.GetObject("Configaration", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Configaration_32 {
            get {
                object obj = ResourceManager.GetObject("Configaration_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap DoorOut_32 {
            get {
                object obj = ResourceManager.GetObject("DoorOut_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap EventsClear {
            get {
                object obj = ResourceManager.GetObject("EventsClear", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap EventsReadAll {
            get {
                object obj = ResourceManager.GetObject("EventsReadAll", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap EventsReadAllStop {
            get {
                object obj = ResourceManager.GetObject("EventsReadAllStop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap EventsReadRun {
            get {
                object obj = ResourceManager.GetObject("EventsReadRun", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap EventsReadRun_32 {
            get {
                object obj = ResourceManager.GetObject("EventsReadRun_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap EventsReadStop {
            get {
                object obj = ResourceManager.GetObject("EventsReadStop", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap EventsReadStop_32 {
            get {
                object obj = ResourceManager.GetObject("EventsReadStop_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Export {
            get {
                object obj = ResourceManager.GetObject("Export", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Filter {
            get {
                object obj = ResourceManager.GetObject("Filter", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap FilterOff {
            get {
                object obj = ResourceManager.GetObject("FilterOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap fw_loader {
            get {
                object obj = ResourceManager.GetObject("fw-loader", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap GrayRange {
            get {
                object obj = ResourceManager.GetObject("GrayRange", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap GreenRange {
            get {
                object obj = ResourceManager.GetObject("GreenRange", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap HorizontalSplit {
            get {
                object obj = ResourceManager.GetObject("HorizontalSplit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap HorizontalSplit_32 {
            get {
                object obj = ResourceManager.GetObject("HorizontalSplit_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap LogoAboutBox {
            get {
                object obj = ResourceManager.GetObject("LogoAboutBox", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap LogoSplash {
            get {
                object obj = ResourceManager.GetObject("LogoSplash", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Managment {
            get {
                object obj = ResourceManager.GetObject("Managment", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Managment_32 {
            get {
                object obj = ResourceManager.GetObject("Managment_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Icon.
        /// </summary>
        public static System.Drawing.Icon master {
            get {
                object obj = ResourceManager.GetObject("master", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Monitoring {
            get {
                object obj = ResourceManager.GetObject("Monitoring", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Monitoring_32 {
            get {
                object obj = ResourceManager.GetObject("Monitoring_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap New {
            get {
                object obj = ResourceManager.GetObject("New", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap New_32 {
            get {
                object obj = ResourceManager.GetObject("New_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Open {
            get {
                object obj = ResourceManager.GetObject("Open", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Open_32 {
            get {
                object obj = ResourceManager.GetObject("Open_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap OutputClose {
            get {
                object obj = ResourceManager.GetObject("OutputClose", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap OutputSave {
            get {
                object obj = ResourceManager.GetObject("OutputSave", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap PlaySound {
            get {
                object obj = ResourceManager.GetObject("PlaySound", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Plus {
            get {
                object obj = ResourceManager.GetObject("Plus", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Preferences {
            get {
                object obj = ResourceManager.GetObject("Preferences", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Preferences_32 {
            get {
                object obj = ResourceManager.GetObject("Preferences_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap RedRange {
            get {
                object obj = ResourceManager.GetObject("RedRange", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap RefreshDB {
            get {
                object obj = ResourceManager.GetObject("RefreshDB", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap RefreshDB_32 {
            get {
                object obj = ResourceManager.GetObject("RefreshDB_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Save {
            get {
                object obj = ResourceManager.GetObject("Save", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap Save_32 {
            get {
                object obj = ResourceManager.GetObject("Save_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap SoundOff {
            get {
                object obj = ResourceManager.GetObject("SoundOff", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap SoundOff_32 {
            get {
                object obj = ResourceManager.GetObject("SoundOff_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap SoundOff2_32 {
            get {
                object obj = ResourceManager.GetObject("SoundOff2_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap SoundOn {
            get {
                object obj = ResourceManager.GetObject("SoundOn", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap SoundOn_32 {
            get {
                object obj = ResourceManager.GetObject("SoundOn_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap SoundOn2_32 {
            get {
                object obj = ResourceManager.GetObject("SoundOn2_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap StopSound {
            get {
                object obj = ResourceManager.GetObject("StopSound", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap VerticalSplit {
            get {
                object obj = ResourceManager.GetObject("VerticalSplit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap VerticalSplit_32 {
            get {
                object obj = ResourceManager.GetObject("VerticalSplit_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap window_restore {
            get {
                object obj = ResourceManager.GetObject("window_restore", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Bmp.
        /// </summary>
        public static System.Drawing.Bitmap window_restore_32 {
            get {
                object obj = ResourceManager.GetObject("window_restore_32", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

namespace Engine.Properties {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringTable.Get(1571041264), typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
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
        
        public static System.Drawing.Bitmap Action_Add {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041198), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Action_Add2 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041213), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Action_Addres {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041163), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Action_Command {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041175), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Action_Configure {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041122), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Action_Delete {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041099), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Action_Delete2 {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571059586), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Action_Programm {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571045819), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Action_Rename {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041111), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ActionBuildSegment {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048445), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ActionClear {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048276), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ActionReadDescriptors {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571057773), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ActionReadMemory {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571057777), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ActionReinitialize {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571057703), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ActionWriteDescriptors {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571059276), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ActionWriteMemory {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571059247), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap AllRelaysOff {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571058006), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap AllRelaysOn {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571057955), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Apply {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571046220), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Arrow_left_blue {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041059), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Arrow_rigth_blue {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041037), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap AuthOff {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571046080), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap AuthOn {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571046098), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap BypassOn {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041046), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ClearAddres {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048221), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Clock_refresh {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571059445), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Detailed {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040999), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Find_down {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571041016), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Find_up {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040968), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GrayGreenRange {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048725), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GrayRange {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048709), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GreenIndicator {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571052840), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GreenRange {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048651), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap GreyIndicator {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571052879), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hwuser {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048974), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap hwusergroup {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048864), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Import {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571045937), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LightGrayRange {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048672), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap LogoSplash {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040986), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Open {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040937), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap OpenMusic {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040958), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap PlaySound {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040910), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Plus {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040926), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap ReadSettings {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571057754), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap RedIndicator {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571052891), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Reset {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571059425), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap search {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040915), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Segments {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040870), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SetAddres {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571053560), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap StopSound {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571040887), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap SysUserGroup {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571049091), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        public static System.Drawing.Bitmap Wink {
            get {
                object obj = ResourceManager.GetObject(StringTable.Get(1571048831), resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}

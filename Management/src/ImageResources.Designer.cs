/* Resgen.ResxHelper generated File. */



/// <summary>
///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
/// </summary>
// Этот класс был автоматически создан нашим средством Resgen.ResxHelper.
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal sealed class ImageResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Telvanor.GUI.Management.TelvanorResources", typeof(ImageResources).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
    }
    
    [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    internal static global::System.Globalization.CultureInfo Culture {
        get {
            return resourceCulture;
        }
        set {
            resourceCulture = value;
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap ColorOn {
        get {
            object obj = ResourceManager.GetObject("ColorOn", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap EventsClear {
        get {
            object obj = ResourceManager.GetObject("EventsClear", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap EventsFromFile {
        get {
            object obj = ResourceManager.GetObject("EventsFromFile", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap EventsReadAll {
        get {
            object obj = ResourceManager.GetObject("EventsReadAll", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap Export {
        get {
            object obj = ResourceManager.GetObject("Export", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Icon, аналогичный (Значок).
    /// </summary>
    internal static System.Drawing.Icon Extinguisher {
        get {
            object obj = ResourceManager.GetObject("Extinguisher", resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap FileDwg {
        get {
            object obj = ResourceManager.GetObject("FileDwg", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Icon, аналогичный (Значок).
    /// </summary>
    internal static System.Drawing.Icon LonPartition {
        get {
            object obj = ResourceManager.GetObject("LonPartition", resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Icon, аналогичный (Значок).
    /// </summary>
    internal static System.Drawing.Icon LonPartitionGroup {
        get {
            object obj = ResourceManager.GetObject("LonPartitionGroup", resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap Minus {
        get {
            object obj = ResourceManager.GetObject("Minus", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap OutputClose {
        get {
            object obj = ResourceManager.GetObject("OutputClose", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap OutputSave {
        get {
            object obj = ResourceManager.GetObject("OutputSave", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Icon, аналогичный (Значок).
    /// </summary>
    internal static System.Drawing.Icon RelayGroup {
        get {
            object obj = ResourceManager.GetObject("RelayGroup", resourceCulture);
            return ((System.Drawing.Icon)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap ScrollList {
        get {
            object obj = ResourceManager.GetObject("ScrollList", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
    /// <summary>
    ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
    /// </summary>
    internal static System.Drawing.Bitmap SoundOn {
        get {
            object obj = ResourceManager.GetObject("SoundOn", resourceCulture);
            return ((System.Drawing.Bitmap)(obj));
        }
    }
    
}

/*
 * Exposes named icons and bitmaps embedded in the assembly as static properties. Each property
 * reads its entry by name through one shared ResourceManager, which is created lazily. Callers
 * never build the manager themselves: the first property read creates it and later reads reuse it.
 */
namespace AppView {
    /// <summary>
    ///   A strongly-typed resource class for the icons and images in resources.resx (placeholder
    ///   art: every entry is a blank image).
    /// </summary>
    internal class resources {

        /// <summary>
        /// Created on first use by the ResourceManager getter and kept for the life of the process.
        /// Every property below goes through it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Nothing in this class assigns it, so it stays null. With a null culture, GetObject looks
        /// the entry up for the current UI culture and falls back to the neutral resources.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the manifest name of the embedded resources in this
                    // assembly, or lookups fail with MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("AppView.resources", typeof(resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Icon main {
            // The string key must match the entry name in the resource file. An absent name makes
            // GetObject return null, which the cast passes through. An entry of another type makes
            // the cast throw InvalidCastException.
            get { return (System.Drawing.Icon)ResourceManager.GetObject("main", resourceCulture); }
        }

        internal static System.Drawing.Icon bt_alert {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("bt_alert", resourceCulture); }
        }

        internal static System.Drawing.Icon bt_warn {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("bt_warn", resourceCulture); }
        }

        internal static System.Drawing.Icon notconn {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("notconn", resourceCulture); }
        }

        internal static System.Drawing.Icon initial1 {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("initial1", resourceCulture); }
        }

        internal static System.Drawing.Icon initial2 {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("initial2", resourceCulture); }
        }

        internal static System.Drawing.Icon initial3 {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("initial3", resourceCulture); }
        }

        internal static System.Drawing.Icon initial4 {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("initial4", resourceCulture); }
        }

        internal static System.Drawing.Icon initial5 {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("initial5", resourceCulture); }
        }

        internal static System.Drawing.Icon initial6 {
            get { return (System.Drawing.Icon)ResourceManager.GetObject("initial6", resourceCulture); }
        }

        internal static System.Drawing.Bitmap torvara {
            // Bitmap entries follow the same lookup as the icons above, only cast to Bitmap
            // instead of Icon.
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("torvara", resourceCulture); }
        }

        internal static System.Drawing.Bitmap inprocess {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("inprocess", resourceCulture); }
        }

        internal static System.Drawing.Bitmap connectNorm {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("connectNorm", resourceCulture); }
        }

        internal static System.Drawing.Bitmap connectHover {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("connectHover", resourceCulture); }
        }

        internal static System.Drawing.Bitmap connectDown {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("connectDown", resourceCulture); }
        }

        internal static System.Drawing.Bitmap normal {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("normal", resourceCulture); }
        }

        internal static System.Drawing.Bitmap alert {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("alert", resourceCulture); }
        }
    }
}

namespace Tellevio.Language {
    using System;


    /// <summary>
    /// Strongly typed access to the shared interface texts, in the same form as
    /// Tellevio.CorelDraw.Language.Resources: each property looks up its key in the embedded
    /// resources of this base name for Culture (de-DE falls back to de, any other culture to the
    /// neutral texts) and returns null for a key that no set holds.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Tellevio.Language.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Localize_Word_Tasks_Error {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_Error", resourceCulture);
            }
        }

        public static string Localize_Word_Tasks_FileOverwritten {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_FileOverwritten", resourceCulture);
            }
        }

        public static string Localize_Word_Tasks_SplittedFileSave {
            get {
                return ResourceManager.GetString("Localize_Word_Tasks_SplittedFileSave", resourceCulture);
            }
        }
    }
}

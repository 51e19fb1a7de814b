namespace SRTSMI_Converter.Properties {
    using System.Diagnostics;
    using System.Reflection;
    using System.Resources;
    using System.Runtime.CompilerServices;
    
    
    [CompilerGeneratedAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [DebuggerNonUserCodeAttribute()]
    internal class Resources {
        
        private static ResourceManager resourceMan;
        
        private static System.Globalization.CultureInfo resourceCulture;
        
        [DebuggerNonUserCodeAttribute()]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        [DebuggerNonUserCodeAttribute()]
        internal static ResourceManager ResourceManager {
            [DebuggerNonUserCodeAttribute()]
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    ResourceManager temp = new ResourceManager("SRTSMI_Converter.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        [DebuggerNonUserCodeAttribute()]
        internal static System.Globalization.CultureInfo Culture {
            [DebuggerNonUserCodeAttribute()]
            get {
                return resourceCulture;
            }
            [DebuggerNonUserCodeAttribute()]
            set {
                resourceCulture = value;
            }
        }
    }
}

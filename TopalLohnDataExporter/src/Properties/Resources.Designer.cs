namespace TopalLohnDataExporter.Properties {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TopalLohnDataExporter.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static System.Drawing.Bitmap conn_nok_16x16 {
            get {
                object obj = ResourceManager.GetObject("conn_nok_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap conn_ok_16x16 {
            get {
                object obj = ResourceManager.GetObject("conn_ok_16x16", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bitte ausfüllen.
        /// </summary>
        internal static string MainForm_ValidateUI_Bitte_ausfüllen {
            get {
                return ResourceManager.GetString("MainForm_ValidateUI_Bitte_ausfüllen", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daten wurden erfolgreich exportiert.
        /// </summary>
        internal static string MainForm_barButtonItemExportJson_ItemClick_Daten_wurden_erfolgreich_exportiert {
            get {
                return ResourceManager.GetString("MainForm_barButtonItemExportJson_ItemClick_Daten_wurden_erfolgreich_exportiert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to JSON Datei (*.json)|*.json.
        /// </summary>
        internal static string MainForm_barButtonItemExportJson_ItemClick_JSON_Datei___json____json {
            get {
                return ResourceManager.GetString("MainForm_barButtonItemExportJson_ItemClick_JSON_Datei___json____json", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TopalLohn_{0}_PersonData_Export.json.
        /// </summary>
        internal static string MainForm_barButtonItemExportJson_ItemClick_TopalLohn__0__PersonData_Export_json {
            get {
                return ResourceManager.GetString("MainForm_barButtonItemExportJson_ItemClick_TopalLohn__0__PersonData_Export_json", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Daten werden exportiert.
        /// </summary>
        internal static string MainForm_barButtonItemExportXml_ItemClick_Daten_werden_exportiert {
            get {
                return ResourceManager.GetString("MainForm_barButtonItemExportXml_ItemClick_Daten_werden_exportiert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to TopalLohn_{0}_PersonData_Export.xml.
        /// </summary>
        internal static string MainForm_barButtonItemExportXml_ItemClick_TopalLohn__0__PersonData_Export_xml {
            get {
                return ResourceManager.GetString("MainForm_barButtonItemExportXml_ItemClick_TopalLohn__0__PersonData_Export_xml", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to XML Datei (*.xml)|*.xml.
        /// </summary>
        internal static string MainForm_barButtonItemExportXml_ItemClick_XML_Datei___xml____xml {
            get {
                return ResourceManager.GetString("MainForm_barButtonItemExportXml_ItemClick_XML_Datei___xml____xml", resourceCulture);
            }
        }
    }
}

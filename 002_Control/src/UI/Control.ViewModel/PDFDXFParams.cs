/*
 * Holds the import settings shared by PDF and DXF: whether to center, the material (0 means
 * manual) and the target model. PDFParams and DXFParams extend the key-value output by overriding
 * ToKVS and calling it first. Each setter returns early on an equal value; otherwise it notifies
 * itself and the properties computed from it. JsonIgnore leaves the computed values out of JSON.
 */
using CommonCS;
using Newtonsoft.Json;

namespace Control.ViewModel
{
    public class PDFDXFParams : ViewModelBaseApp
    {
        public bool Center
        {
            get
            {
                return center;
            }
            set
            {
                if (Equals(center, value))
                {
                    return;
                }
                center = value;
                RaisePropertyChanged(() => Center);
            }
        }

        /// <summary>
        /// Changing the id also refreshes MaterialName, which is computed from it.
        /// </summary>
        public uint MaterialId
        {
            get
            {
                return materialId;
            }
            set
            {
                if (Equals(materialId, value))
                {
                    return;
                }
                materialId = value;
                RaisePropertyChanged(() => MaterialName);
                RaisePropertyChanged(() => MaterialId);
            }
        }

        [JsonIgnore]
        public string MaterialName
        {
            // Id 0 shows the translated "(Manual)" label; any other id gets its name from the
            // server.
            get
            {
                return MaterialId == 0 ? transtext["(Manual)"] : Server.GetMaterialName(MaterialId);
            }
        }

        /// <summary>
        /// Maps the model to one of the two strings in sEngraverList, or to an empty string for any
        /// other model. The setter matches by substring, so a value containing "XLS10.150D" selects
        /// XLS10. A value that matches neither string leaves ModelId unchanged but still raises the
        /// notification.
        /// </summary>
        public string EngraverString
        {
            get
            {
                if (ModelId == Imported.Model.XLS10)
                {
                    return "XLS10.150D";
                }

                return ModelId == Imported.Model.XLS10MW ? "XLS10MWH" : "";
            }
            set
            {
                if (string.Equals(EngraverString, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                if (value.Contains("XLS10.150D"))
                {
                    ModelId = Imported.Model.XLS10;
                }
                else if (value.Contains("XLS10MWH"))
                {
                    ModelId = Imported.Model.XLS10MW;
                }

                RaisePropertyChanged(() => EngraverString);
            }
        }

        /// <summary>
        /// Each property computed from the model is notified before ModelId itself.
        /// </summary>
        public Imported.Model ModelId
        {
            get
            {
                return modelId;
            }
            set
            {
                if (Equals(modelId, value))
                {
                    return;
                }

                modelId = value;
                RaisePropertyChanged(() => ModelName);
                RaisePropertyChanged(() => ModelIsValid);
                RaisePropertyChanged(() => EngraverString);
                RaisePropertyChanged(() => SettingsButtonEnabled);
                RaisePropertyChanged(() => ModelId);
            }
        }

        [JsonIgnore]
        public string ModelName
        {
            get
            {
                return ModelInfo.GetName(ModelId);
            }
        }

        [JsonIgnore]
        public bool ModelIsValid
        {
            // The enum's default value means no model is chosen.
            get
            {
                return ModelId != default(Imported.Model);
            }
        }

        /// <summary>
        /// Center and MaterialId already hold these values, so their setters return early; ModelId
        /// notifies unless defaultModel is the default.
        /// </summary>
        public PDFDXFParams(Imported.Model defaultModel)
        {
            Center = false;
            MaterialId = 0;
            ModelId = defaultModel;
        }

        private static readonly string[] sEngraverList = { "XLS10.150D", "XLS10MWH" };

        /// <summary>
        /// Booleans are written as "1" or "0"; overrides call this method first and then append
        /// their own keys.
        /// </summary>
        public virtual void ToKVS(KVS kvs)
        {
            kvs.Add("bCenter", Center ? "1" : "0");
            kvs.Add("nModel", ModelId.ToInvariantString());
            kvs.Add("nMaterialId", MaterialId.ToString());
        }

        public System.Collections.Generic.IEnumerable<string> EngraverList
        {
            get
            {
                return sEngraverList;
            }
        }

        /// <summary>
        /// True only for the two models that EngraverString maps.
        /// </summary>
        public bool SettingsButtonEnabled
        {
            get
            {
                return ModelId == Imported.Model.XLS10 || ModelId == Imported.Model.XLS10MW;
            }
        }

        private bool center;

        private uint materialId;

        private Imported.Model modelId;


    }




}

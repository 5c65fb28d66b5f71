/*
 * Resolves OCR options from a stack of XML elements, one per setting level, where a more specific
 * level overrides the levels below it. Callers call Load for each level as they descend, which
 * stores that element and clears every higher slot so values from an earlier element don't carry
 * over. EnableOcr and LoadOcrEngine then read each attribute by walking from Page down to level 0,
 * and fall back to a built-in default when no level sets it.
 */
using System.Xml;

namespace Obnevio.DocumentServices
{
    class OcrEngineUtility 
    {
        /// <summary>
        /// Wraps one XML element; with no element loaded every lookup returns null, so the lookup
        /// moves on to the next level.
        /// </summary>
        private class OcrEngineSettings 
        {
            private XmlNode node;
            public void Load(XmlNode ocrElement)
            {
                node = ocrElement;
            }

            public void Reset()
            {
                node = null;
            }

            public bool? GetAttributeAsBoolean(string name)
            {
                if (node == null)
                {
                    return null;
                }
                XmlAttribute attr = node.Attributes[name];
                // A missing or empty attribute counts as unset; bool.Parse throws on any text
                // other than true or false.
                if (attr == null || string.IsNullOrEmpty(attr.Value))
                {
                    return null;
                }
                else
                {
                    return bool.Parse(attr.Value);
                }
            }

            public string GetAttributeAsString(string name)
            {
                if (node == null)
                {
                    return null;
                }
                XmlAttribute attr = node.Attributes[name];
                // An empty value is returned as is, and GetSettingAsString treats it as unset.
                if (attr == null)
                {
                    return null;
                }
                else
                {
                    return attr.Value;
                }
            }
        }

        private OcrEngineSettings[] settings;

        public OcrEngineUtility()
        {
            // One slot per setting level, indexed by the level's integer value.
            settings = new OcrEngineSettings[3];
            for (int i = 0; i < 3; i++)
            {
                settings[i] = new OcrEngineSettings();
            }
        }

        public void Load(XmlNode ocrElement, OcrEngineSettingLevel level)
        {
            // Loading a level whose value is 1 stores the element in slot 1 and resets slot 2,
            // while slot 0 keeps its element.
            for (OcrEngineSettingLevel i = level; (int)i < settings.Length; i++)
            {
                if (i == level)
                {
                    settings[(int)i].Load(ocrElement);
                }
                else
                {
                    settings[(int)i].Reset();
                }
            }
        }

        public bool EnableOcr()
        {
            return GetSettingAsBoolean("ocr", false);
        }

        public OcrEngine LoadOcrEngine()
        {
            OcrEngine engine =  OcrEngine.LoadEngine();

            engine.AutoOrient = GetSettingAsBoolean("autoOrient", true);
            engine.Decolumnize = GetSettingAsBoolean("decolumnize", true);
            engine.Language = GetSettingAsString("language", "English");
            string optimization = GetSettingAsString("optimization", "balanced");
            // Any other value, including different casing such as "Speed", selects Balanced.
            if (optimization == "speed")
            {
                engine.OptimizationMode = OcrOptimizationMode.Speed;
            }
            else if (optimization == "accuracy")
            {
                engine.OptimizationMode = OcrOptimizationMode.Accuracy;
            }
            else
            {
                engine.OptimizationMode = OcrOptimizationMode.Balanced;
            }
            return engine;
        }

        private bool GetSettingAsBoolean(string name, bool defaultValue)
        {
            // The first level that sets the attribute wins, so Page overrides all lower levels.
            for (OcrEngineSettingLevel level = OcrEngineSettingLevel.Page; level >= 0; level--)
            {
                bool? value = settings[(int)level].GetAttributeAsBoolean(name);
                if (value != null)
                {
                    return (bool)value;
                }
            }
            return defaultValue;
        }

        private string GetSettingAsString(string name, string defaultValue)
        {
            for (OcrEngineSettingLevel level = OcrEngineSettingLevel.Page; level >= 0; level--)
            {
                string value = settings[(int)level].GetAttributeAsString(name);
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            return defaultValue;
        }
    }
}

/*
 * Saves a settings object of type T as XML with DataContractSerializer and loads it back, passing
 * the KnownType attributes declared on T as extra known types so derived types inside the object
 * graph can round-trip. Saving and loading should use the same T.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;

namespace ScreenGamePad.Util
{
    public static class SettingSerializer
    {
        public static void SaveSettings<T>(string fileName, T settings)
        {
            Type settingsType = typeof(T);
            List<Type> knownTypes = SettingSerializer.GetKnownTypes<T>();

            DataContractSerializer dataContractSerializer
                = new DataContractSerializer(settingsType, knownTypes);

            // FileMode.Create creates the file or truncates an existing one.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
            {
                dataContractSerializer.WriteObject(fileStream, settings);
            }
        }

        public static T LoadSettings<T>(string fileName)
        {
            List<Type> knownTypes = SettingSerializer.GetKnownTypes<T>();

            DataContractSerializer dataContractSerializer
                = new DataContractSerializer(typeof(T), knownTypes);

            // FileShare.ReadWrite lets the file be opened even while another handle has it open
            // for writing.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                T settings = (T)dataContractSerializer.ReadObject(fileStream);
                return settings;
            }
        }

        /// <summary>
        /// Looks only at KnownTypeAttribute instances declared on T itself and collects their Type
        /// values in declaration order.
        /// </summary>
        private static List<Type> GetKnownTypes<T>()
        {
            Type thisType = typeof(T);
            List<Type> knownTypes = new List<Type>();
            foreach (Attribute attribute in Attribute.GetCustomAttributes(thisType, typeof(KnownTypeAttribute)))
            {
                KnownTypeAttribute kta = attribute as KnownTypeAttribute;
                knownTypes.Add(kta.Type);
            }
            return knownTypes;
        }
    }
}

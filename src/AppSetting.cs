/*
 * Holds the application settings and stores them as XML in a Setting folder beside the executable,
 * using a data contract. It keeps two ordered layout lists, one for user layout folders and one
 * for preset layouts. Each list is reconciled against what actually exists: existing order and
 * enabled flags are kept, missing names are dropped, and new names are appended as enabled.
 * getNextLayoutName steps through the combined list from the last loaded layout and wraps at
 * either end. applyAppLanguage maps the language enum to a culture name on the shared
 * ResourceService.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using ScreenGamePad.Layout;
using ScreenGamePad.Properties;
using ScreenGamePad.Util;

namespace ScreenGamePad
{
    [DataContract(Name = "AppSetting")]
    public class AppSetting
    {
        [DataMember]
        public String lastLoadedLayoutName = "";
        [DataMember]
        public List<OrderedLayout> userOrderedLayoutList = new List<OrderedLayout>();
        [DataMember]
        public List<OrderedLayout> presetOrderedLayoutList = new List<OrderedLayout>();
        [DataMember]
        public int lastOfLayoutSaveMethod = 0;
        [DataMember]
        public LayoutListWindowState layoutListWindowState = new LayoutListWindowState();
        [DataMember]
        public AppLanguage language = AppLanguage.Auto;
        [DataMember]
        public Color editModeBackgroundColor = Colors.Gray;
        [DataMember]
        public double editModeBackgroundOpacity = 0.95;
        [DataMember]
        public Boolean autoLabelingOnKeyAssigned = true;

        /// <summary>
        /// The data contract serializer does not run constructors or field initializers. Members
        /// absent from the XML therefore keep their type defaults, such as null lists, instead of
        /// the values shown above.
        /// </summary>
        [OnDeserializing]
        public void defaultDeserializing(StreamingContext sc)
        { }

        public AppSetting()
        { }

        [DataContract(Name = "OrderedLayout")]
        public class OrderedLayout
        {
            [DataMember]
            public String name;
            [DataMember]
            public Boolean isEnabled;

            public OrderedLayout(String _name, Boolean _isEnabled)
            {
                name = _name;
                isEnabled = _isEnabled;
            }
        }
            
        [DataContract(Name = "LayoutListWindowState")]
        public class LayoutListWindowState
        {
            [DataMember]
            public Rect windowSize = new Rect(0, 0, 0, 0);
            [DataMember]
            public int selectedTabIndex = 0;

            public LayoutListWindowState()
            { }
        }

        /// <summary>
        /// The values are 0, 1 and 2. The settings dialog casts combo box indices straight to this
        /// enum, so the item order there must match.
        /// </summary>
        public enum AppLanguage { Auto = 0, JP, EN };

        public void updateOrderedUserLayoutList()
        {
            if (userOrderedLayoutList == null) userOrderedLayoutList = new List<OrderedLayout>();

            // Each top-level subfolder of UserLayout, next to the running assembly, counts as one
            // user layout name.
            String currPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            String[] folderList;
            List<String> currUserLayoutNameList = new List<String>();

            try
            {
                folderList = Directory.GetDirectories(currPath + "\\UserLayout", "*", SearchOption.TopDirectoryOnly);
            }
            catch
            {
                // If the folder cannot be listed, for example because it does not exist, the list
                // is emptied rather than left stale.
                userOrderedLayoutList.Clear();
                return;
            }
            for(int i = 0; i < folderList.Length; i++)
                currUserLayoutNameList.Add(Path.GetFileName(folderList[i]));

            // Drop entries whose folder is gone, then append new folders as enabled at the end.
            // Example: [A, B(off)] with folders B and C becomes [B(off), C].
            userOrderedLayoutList.RemoveAll(s => !currUserLayoutNameList.Contains(s.name));
            foreach (String name in currUserLayoutNameList)
                if (!userOrderedLayoutList.Exists(s => s.name == name))
                    userOrderedLayoutList.Add(new OrderedLayout(name,true));
        }

        public void updateOrderedPresetLayoutList()
        {
            if (presetOrderedLayoutList == null) presetOrderedLayoutList = new List<OrderedLayout>();

            // Presets are reconciled the same way against the built-in preset list.
            presetOrderedLayoutList.RemoveAll(s => !PresetLayouts.PresetLayoutList.Exists(t=>t.name == s.name));
            foreach (LayoutSetting ls in PresetLayouts.PresetLayoutList)
                if (!presetOrderedLayoutList.Exists(s => s.name == ls.name))
                    presetOrderedLayoutList.Add(new OrderedLayout(ls.name, true));
        }

        public String getNextLayoutName(int offset)
        {
            List<String> layoutList = new List<String>();
            int idx;
            int i;

            // User layouts come before presets. The last loaded layout is included even when
            // disabled, so its position can be found.
            foreach (OrderedLayout ol in userOrderedLayoutList)
                if(ol.isEnabled || ol.name == lastLoadedLayoutName)
                    layoutList.Add(ol.name);
            foreach (OrderedLayout ol in presetOrderedLayoutList)
                if (ol.isEnabled || ol.name == lastLoadedLayoutName)
                    layoutList.Add(ol.name);

            // Example: with [A, B, C] and current C, offset 1 gives index 3, which wraps to A;
            // with current A, offset -1 wraps to C. Any overshoot lands on the first or last item,
            // not a modular position.
            idx = layoutList.IndexOf(lastLoadedLayoutName);
            if (idx != -1)
            {
                i = idx + offset;
                if (0 <= i && i < layoutList.Count)
                    return layoutList[i];
                else if (i < 0)
                    return layoutList[layoutList.Count - 1];
                else
                    return layoutList[0];
            }

            // If the last loaded name is in neither list, the first preset is returned.
            return PresetLayouts.PresetLayoutList[0].name;
        }

        public void applyAppLanguage()
        {
            switch (language)
            {
                case AppLanguage.Auto:
                    ResourceService.Current.ChangeCulture("Auto");
                    break;
                case AppLanguage.JP:
                    ResourceService.Current.ChangeCulture("ja-JP");
                    break;
                case AppLanguage.EN:
                    // An empty name selects the invariant culture, so strings come from the
                    // neutral resources.
                    ResourceService.Current.ChangeCulture("");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns a new instance instead of filling this one, so callers must use the returned
        /// object.
        /// </summary>
        public AppSetting loadFromXmlFile()
        {
            String executablePath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            String filePath = executablePath + "\\Setting\\appSetting.xml";
            AppSetting appSetting;

            try
            {
                appSetting = SettingSerializer.LoadSettings<AppSetting>(filePath);
            }
            catch
            {
                // Any load failure, including a missing file, yields defaults with the first
                // preset as the last loaded layout.
                appSetting = new AppSetting();
                appSetting.lastLoadedLayoutName = PresetLayouts.PresetLayoutList[0].name;
            }
            return appSetting;
        }

        public void saveToXmlFile()
        {
            String executablePath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            String settingDirPath = executablePath + "\\Setting";
            String filePath = executablePath + "\\Setting\\appSetting.xml";

            // The folder is created first. Serialization errors after that are swallowed, so a
            // failed save gives no notice.
            if (!Directory.Exists(settingDirPath))
                Directory.CreateDirectory(settingDirPath);

            try
            {
                SettingSerializer.SaveSettings<AppSetting>(filePath, this);
            }
            catch
            { }
        }

    }
}

/*
 * Holds one layout: button settings, the scale and opacity of the grid they are shown on, a name
 * and a preset flag, with displayName and ssImageSource left out of the data contract and so never
 * stored. addLayoutToGrid turns each setting into a control on a grid. saveToXmlFile writes the
 * layout under a folder relative to the executable, first copying image files referenced by full
 * path into that folder and repointing those buttons to the copies. loadFromXmlFile ignores the
 * instance it is called on and returns a newly read layout, or a copy of the default preset when
 * reading fails.
 */
using ScreenGamePad.Buttons;
using ScreenGamePad.Util;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows.Controls;
using System.Windows.Media;

namespace ScreenGamePad.Layout
{
    [DataContract(Name = "LayoutSetting")]
    public class LayoutSetting
    {
        [DataMember]
        public List<ButtonSetting> buttonSettings = new List<ButtonSetting>();
        [DataMember]
        public double mainGridScale = 1;
        [DataMember]
        public double mainGridOpacity = 1;

        [DataMember]
        public string name = "";
        public string displayName = "";
        [DataMember]
        public bool isPreset = false;
        public ImageSource ssImageSource;

        [OnDeserializing]
        public void defaultDeserializing(StreamingContext sc)
        {
        }

        public void addLayoutToGrid(Grid grid)
        {
            foreach (ButtonSetting bs in buttonSettings)
            {
                bs.Parse().addToGrid(grid);
            }

            // A scale at or below 0.1, including 0 from a missing value, becomes 1 and is written
            // back to the field, so a later save stores 1.
            if (mainGridScale <= 0.1)
            {
                mainGridScale = 1;
            }
            ScaleTransform scale = new ScaleTransform(mainGridScale, mainGridScale);
            grid.LayoutTransform = scale;

            // Opacity at or below 0.01 becomes 1, so a stored value can never leave the grid
            // invisible.
            if(mainGridOpacity <= 0.01)
            {
                mainGridOpacity = 1;
            }
            grid.Opacity = mainGridOpacity;
        }

        /// <summary>
        /// Buttons are cloned one by one; displayName and ssImageSource are not copied and keep
        /// their defaults.
        /// </summary>
        public LayoutSetting Clone()
        {
            LayoutSetting lo = new LayoutSetting();
            foreach (var b in buttonSettings)
            {
                lo.buttonSettings.Add(b.Clone());
            }
            lo.mainGridScale = mainGridScale;
            lo.mainGridOpacity = mainGridOpacity;
            lo.isPreset = isPreset;
            lo.name = name;
            return lo;
        }


        public LayoutSetting loadFromXmlFile(string relativeInputDir,string xmlFileName)
        {
            string exeDirPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            string ioPath = exeDirPath + "\\" + relativeInputDir + "\\" + xmlFileName;

            try
            {
                return SettingSerializer.LoadSettings<LayoutSetting>(ioPath);
            }
            catch
            {
                // Any failure, such as a missing or unreadable file, returns a clone, so callers
                // may change the result without altering the preset.
                return PresetLayouts.Default.Clone();
            }
        }

        public void saveToXmlFile(string relativeOutputDir, string xmlFileName)
        {
            string exeDirPath = Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName;
            string outPath = exeDirPath + "\\" + relativeOutputDir;
            if (!Directory.Exists(outPath))
            {
                Directory.CreateDirectory(outPath);
            }
            // Only image buttons with an empty relative path, meaning a full directory path, whose
            // file exists are copied; all others are left unchanged.
            foreach (var b in buttonSettings)
            {
                if (b.Shape != ButtonSetting.ButtonShapes.Image)
                { continue; }
                if (b.RelativeImageDirPath != "")
                { continue; }
                if (!File.Exists(b.ImageDirPath + "\\" + b.ImageFileName))
                { continue; }


                string newImageFileName = b.ImageFileName;
                if (File.Exists(outPath + "\\" + newImageFileName))
                {
                    FileInfo srcFInfo = new FileInfo(b.ImageDirPath + "\\" + b.ImageFileName);
                    FileInfo dstFInfo = new FileInfo(outPath + "\\" + newImageFileName);
                    // A file of the same name and equal length counts as the same image and is
                    // reused without copying; otherwise names conflicted1, conflicted2 and so on,
                    // keeping the extension, are tried until one is free.
                    if (srcFInfo.Length == dstFInfo.Length)
                    {
                        b.ImageDirPath = "";
                        b.RelativeImageDirPath = relativeOutputDir;
                        b.ImageFileName = newImageFileName;
                        continue;
                    }
                    int graphicIndex = 0;
                    while (File.Exists(outPath + "\\" + newImageFileName))
                    {
                        graphicIndex++;
                        newImageFileName = "conflicted" + graphicIndex.ToString() + Path.GetExtension(b.ImageFileName);
                    }
                }
                try
                {
                    // If the copy fails, the button keeps its original full path.
                    File.Copy(b.ImageDirPath + "\\" + b.ImageFileName, outPath + "\\" + newImageFileName);
                    b.ImageDirPath = "";
                    b.RelativeImageDirPath = relativeOutputDir;
                    b.ImageFileName = newImageFileName;
                }
                catch { }
            }

            // The image path changes were made on this instance, so both the saved file and the
            // object now use the relative copies.
            string ioPath = outPath + "\\" + xmlFileName;
            // Write errors reach the caller, so a failed save is not reported as saved.
            SettingSerializer.SaveSettings<LayoutSetting>(ioPath, this);
        }
    }
}

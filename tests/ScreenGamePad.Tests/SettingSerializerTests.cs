using System;
using System.IO;
using System.Runtime.Serialization;
using ScreenGamePad.Util;
using Xunit;

namespace ScreenGamePad.Tests
{
    [DataContract(Name = "Item")]
    public class Item
    {
        [DataMember]
        public string name;
    }

    [DataContract(Name = "ImageItem")]
    public class ImageItem : Item
    {
        [DataMember]
        public string fileName;
    }

    /// <summary>
    /// Holds a subclass in a field typed as its base, as LayoutSetting does with its buttons.
    /// </summary>
    [DataContract(Name = "Holder")]
    [KnownType(typeof(ImageItem))]
    public class Holder
    {
        [DataMember]
        public string layoutName;
        [DataMember]
        public Item item;
    }

    public class SettingSerializerTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own file.
        /// </summary>
        private readonly string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString() + ".xml");

        public void Dispose()
        {
            // File.Delete does nothing when the file is absent, so cleanup after the not-found
            // test passes.
            File.Delete(path);
        }

        [Fact]
        public void SaveThenLoadGivesTheDataBackWithTheSubclassThatTListsAsKnownType()
        {
            Holder saved = new Holder { layoutName = "MyLayout", item = new ImageItem { name = "A", fileName = "a.png" } };

            SettingSerializer.SaveSettings<Holder>(path, saved);
            Holder loaded = SettingSerializer.LoadSettings<Holder>(path);

            Assert.Equal("MyLayout", loaded.layoutName);
            // IsType needs the exact type, so getting back a plain Item fails.
            ImageItem item = Assert.IsType<ImageItem>(loaded.item);
            Assert.Equal("A", item.name);
            Assert.Equal("a.png", item.fileName);
        }

        [Fact]
        public void SavingOverALongerFileLeavesNoneOfItBehind()
        {
            // If saving did not truncate, this leftover text would remain and loading would fail.
            File.WriteAllText(path, new string(' ', 4096) + "<not-xml>");

            SettingSerializer.SaveSettings<Holder>(path, new Holder { layoutName = "short" });

            Assert.Equal("short", SettingSerializer.LoadSettings<Holder>(path).layoutName);
        }

        [Fact]
        public void LoadingAFileThatDoesNotExistThrows()
        {
            Assert.Throws<FileNotFoundException>(() => SettingSerializer.LoadSettings<Holder>(path));
        }
    }
}

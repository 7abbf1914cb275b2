/*
 * Checks that EcoProp reads the shipped EcoProp.xml in the test output folder and that Save writes
 * a changed ProcessName back to that file. The finally block restores the shipped value.
 */
using System.IO;
using System.Xml.Linq;
using GalritraDataLib;
using Xunit;

namespace LanlaRen.Tests
{
    /// <summary>The program's settings.</summary>
    public class ProgramTests
    {
        [Fact]
        public void TheSettingsComeFromTheFileShippedWithTheProgramAndSaveWritesThemBack()
        {
            string file = Path.Combine(System.AppContext.BaseDirectory, "EcoProp.xml");
            string shipped = EcoProp.ProcessName;
            Assert.Equal("LanlaRen", shipped);
            Assert.Equal("RecallSafeSettings.xml", EcoProp.GalritraRecallSafeSettingFile);
            try
            {
                EcoProp.ProcessName = "Left";
                EcoProp.Save();
                // Reads the file itself rather than EcoProp, proving Save reached the disk.
                Assert.Equal("Left", (string)XElement.Load(file).Element(nameof(EcoProp.ProcessName)));
            }
            finally
            {
                // Saving the shipped value again keeps later tests and runs from seeing "Left".
                EcoProp.ProcessName = shipped;
                EcoProp.Save();
            }
        }
    }
}

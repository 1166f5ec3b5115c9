/*
 * Tests the pure helpers on VOP's common class and StatusXmlHelper. Each test feeds a fixed input
 * and compares the output: device status to panel display type, driver name to model features,
 * per-printer toner prompt slots saved to and read from an XML file, and scan paper size to device
 * units.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace VOP.Tests
{
    // The home page's status banner and buttons: the device's status byte -> what the panel shows.
    public class StatusTests
    {
        /// <summary>
        /// Each row pairs a status with the display type expected for it. Both are passed as ints
        /// and cast back to their enums inside the test.
        /// </summary>
        [Theory]
        [InlineData((int)EnumStatus.Ready, (int)StatusDisplayType.Ready)]
        [InlineData((int)EnumStatus.TonerNearEnd, (int)StatusDisplayType.Ready_Info_Show)]
        [InlineData((int)EnumStatus.Restart, (int)StatusDisplayType.Ready_Info)]
        [InlineData((int)EnumStatus.PowerSaving, (int)StatusDisplayType.Sleep)]
        [InlineData((int)EnumStatus.WarmingUp, (int)StatusDisplayType.Busy)]
        [InlineData((int)EnumStatus.PrintCanceling, (int)StatusDisplayType.Busy_Printing)]
        [InlineData((int)EnumStatus.CopyScanNextPage, (int)StatusDisplayType.Busy_Copying)]
        [InlineData((int)EnumStatus.DuplexCopyMode, (int)StatusDisplayType.Busy_Copying_Info)]
        [InlineData((int)EnumStatus.ScannerBusy, (int)StatusDisplayType.Busy_Scaning)]
        [InlineData((int)EnumStatus.FWUpdate, (int)StatusDisplayType.Busy_FWUpdate)]
        [InlineData((int)EnumStatus.PowerOff, (int)StatusDisplayType.Offline)]
        [InlineData((int)EnumStatus.CoverOpen, (int)StatusDisplayType.Warning)]
        [InlineData((int)EnumStatus.MotorThermistorError, (int)StatusDisplayType.Error)]
        public void Status_byte_picks_the_display_type(int status, int expected)
        {
            Assert.Equal((StatusDisplayType)expected, common.GetStatusTypeForUI((EnumStatus)status));
        }

        // The home page reads the driver name once per selected printer to tell print-only and Wi-Fi models.
        [Theory]
        [InlineData("Galvorio X1W MFP", false, true)]
        [InlineData("Galvorio P1 Printer", true, false)]
        [InlineData("Galvorio NEW MFP", false, false)]
        public void Driver_name_gives_the_model_features(string drvName, bool printOnly, bool wifi)
        {
            // Both features come from the name alone. The third row is a name that matches neither
            // print-only nor Wi-Fi.
            Assert.Equal(printOnly, common.IsSFPPrinter(drvName));
            Assert.Equal(wifi, common.IsSupportWifi(drvName));
        }
    }

    // The low-toner prompts: six band slots per printer, kept between runs in one XML file.
    public class TonerPromptTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own folder, and
        /// Dispose removes it.
        /// </summary>
        readonly string m_dir = Path.Combine(Path.GetTempPath(), "voptoner_" + Guid.NewGuid().ToString("N"));

        public void Dispose() { if (Directory.Exists(m_dir)) Directory.Delete(m_dir, true); }

        [Fact]
        public void Each_printer_keeps_its_own_slots()
        {
            // The "sub" folder does not exist yet, so the first save must create the missing
            // directories.
            string path = Path.Combine(m_dir, "sub", "ShowTonerChangeTimes.xml");
            Assert.True(StatusXmlHelper.SetShowTonerChangeTimes("A", new[] { "1", "0", "0", "0", "0", "0" }, path));
            Assert.True(StatusXmlHelper.SetShowTonerChangeTimes("B", new[] { "0", "0", "0", "0", "0", "1" }, path));
            // Saving A again must replace its slots rather than add a second entry, and must leave
            // B's slots as they were.
            Assert.True(StatusXmlHelper.SetShowTonerChangeTimes("A", new[] { "1", "1", "0", "0", "0", "0" }, path));

            string[] times;
            Assert.True(StatusXmlHelper.GetShowTonerChangeTimes("A", out times, path));
            Assert.Equal(new[] { "1", "1", "0", "0", "0", "0" }, times);
            Assert.True(StatusXmlHelper.GetShowTonerChangeTimes("B", out times, path));
            Assert.Equal(new[] { "0", "0", "0", "0", "0", "1" }, times);
        }

        // The band logic indexes slot 0..5 right after reading, so an unknown printer or a first run
        // must still give six "0" slots.
        [Fact]
        public void Unknown_printer_or_missing_file_gives_six_unshown_slots()
        {
            string path = Path.Combine(m_dir, "ShowTonerChangeTimes.xml");
            string[] times;
            // A missing file returns false but still fills the out array.
            Assert.False(StatusXmlHelper.GetShowTonerChangeTimes("A", out times, path));
            Assert.Equal(Enumerable.Repeat("0", 6), times);

            // Now the file exists, but it only holds B, so A takes the same default path.
            StatusXmlHelper.SetShowTonerChangeTimes("B", new[] { "1", "1", "1", "1", "1", "1" }, path);
            Assert.False(StatusXmlHelper.GetShowTonerChangeTimes("A", out times, path));
            Assert.Equal(Enumerable.Repeat("0", 6), times);
        }
    }

    public class ScanAndSettingsTests
    {
        // The scan area sent to the device, in 1/1000 inch.
        [Theory]
        [InlineData((int)EnumPaperSizeScan._A4, 8268, 11693)]
        [InlineData((int)EnumPaperSizeScan._A5, 5827, 8268)]
        [InlineData((int)EnumPaperSizeScan._B5, 7165, 10118)]
        [InlineData((int)EnumPaperSizeScan._Letter, 8500, 11000)]
        public void Scan_size_is_the_paper_in_thousandths_of_an_inch(int size, int width, int height)
        {
            int w = 0, h = 0;
            // The output values start at 0 and must be overwritten through the ref parameters.
            common.GetPaperSize((EnumPaperSizeScan)size, ref w, ref h);
            Assert.Equal(new[] { width, height }, new[] { w, h });
        }
    }
}

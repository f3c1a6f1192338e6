using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Xunit;

namespace Evdarex.BatteryStore.UI.Tests
{
    public class QCodeFileTests
    {
        /// <summary>
        /// The adapter's Q-code slots go to a .qcfg file and come back renumbered from Q01, marked
        /// to be written and padded with empty slots up to Q20; a file changed after export fails
        /// its CRC and leaves the list as it was.
        /// </summary>
        [Fact]
        public void QCodesExportAndImportBackAndAChangedFileIsRefused()
        {
            string file = Path.GetTempFileName();
            using (QSMSModelSelectForm form = new QSMSModelSelectForm())
            {
                ListBox list = (ListBox)UiTest.Member(form, "listQSMSModels");
                list.Items.AddRange(new object[] { "Q01: empty", "*Q02: QS-1,Acme,AC 1,40,1,2000", "Q03: QS-2,Acme,AC 2,40,2,1500" });
                UiTest.Member(form, "ExportQ_Codes", file);
                list.Items.Clear();
                UiTest.Member(form, "ImportQ_Codes", file);
                Assert.Equal(20, list.Items.Count);
                Assert.Equal("*Q01: QS-1,Acme,AC 1,40,1,2000", list.Items[0]);
                Assert.Equal("*Q02: QS-2,Acme,AC 2,40,2,1500", list.Items[1]);
                Assert.Equal("*Q20: empty", list.Items[19]);

                File.WriteAllText(file, File.ReadAllText(file).Replace("AC 2", "AC 3"));
                list.Items.Clear();
                list.Items.Add("Q01: kept");
                UiTest.Member(form, "ImportQ_Codes", file);
                Assert.Equal(new object[] { "Q01: kept" }, list.Items.Cast<object>().ToArray());
            }
            File.Delete(file);
        }

        /// <summary>
        /// Double-click and the Delete menu item with no entry selected leave the list as it is.
        /// </summary>
        [Fact]
        public void DoubleClickAndDeleteWithNothingSelectedChangeNothing()
        {
            using (QSMSModelSelectForm form = new QSMSModelSelectForm())
            {
                ListBox list = (ListBox)UiTest.Member(form, "listQSMSModels");
                UiTest.Member(form, "listQSMSModels_DoubleClick", list, EventArgs.Empty);
                list.Items.Add("Q01: kept");
                UiTest.Member(form, "deleteQCodeToolStripMenuItem_Click", list, EventArgs.Empty);
                Assert.Equal(new object[] { "Q01: kept" }, list.Items.Cast<object>().ToArray());
            }
        }

        /// <summary>
        /// Firmware versions are compared part by part as numbers: 2.10 is newer than a required
        /// 2.9, and 2.8 is older.
        /// </summary>
        [Fact]
        public void FirmwareWithATwoDigitPartIsNewerThanARequiredOneDigitPart()
        {
            object required = OptionsAndUpkeepTests.Setting("FWVersion");
            OptionsAndUpkeepTests.Setting("FWVersion", "2.9");
            try
            {
                using (QSMSModelSelectForm form = new QSMSModelSelectForm())
                {
                    form.C5100 = new C5100Analyzer("/dev/null");
                    form.C5100.C5100Info.Firmware = "2.10";
                    Assert.Empty(OptionsAndUpkeepTests.Dialogs(() => Assert.True((bool)UiTest.Member(form, "CheckC5100Ready"))));
                    form.C5100.C5100Info.Firmware = "2.8";
                    Assert.Equal(new[] { "C5100 Setup" }, OptionsAndUpkeepTests.Dialogs(() => Assert.False((bool)UiTest.Member(form, "CheckC5100Ready"))));
                }
            }
            finally
            {
                OptionsAndUpkeepTests.Setting("FWVersion", required);
            }
        }
    }
}

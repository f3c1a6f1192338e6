using System.IO;
using System.Linq;
using System.Windows.Forms;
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
    }
}

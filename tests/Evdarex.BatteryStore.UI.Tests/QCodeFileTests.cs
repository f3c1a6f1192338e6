using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Evdarex.BatteryStore.UI.Tests
{
    public class QCodeFileTests
    {
        static object Call(QSMSModelSelectForm form, string name, params object[] args)
        {
            return typeof(QSMSModelSelectForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);
        }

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
                ListBox list = (ListBox)typeof(QSMSModelSelectForm).GetField("listQSMSModels", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                list.Items.AddRange(new object[] { "Q01: empty", "*Q02: QS-1,Acme,AC 1,40,1,2000", "Q03: QS-2,Acme,AC 2,40,2,1500" });
                Call(form, "ExportQ_Codes", file);
                list.Items.Clear();
                Call(form, "ImportQ_Codes", file);
                Assert.Equal(20, list.Items.Count);
                Assert.Equal("*Q01: QS-1,Acme,AC 1,40,1,2000", list.Items[0]);
                Assert.Equal("*Q02: QS-2,Acme,AC 2,40,2,1500", list.Items[1]);
                Assert.Equal("*Q20: empty", list.Items[19]);

                File.WriteAllText(file, File.ReadAllText(file).Replace("AC 2", "AC 3"));
                list.Items.Clear();
                list.Items.Add("Q01: kept");
                Call(form, "ImportQ_Codes", file);
                Assert.Equal(new object[] { "Q01: kept" }, list.Items.Cast<object>().ToArray());
            }
            File.Delete(file);
        }
    }
}

/*
 * Tests ProfileTestScript in two parts. ValidateScript parses a script file into Commands and
 * keeps Filename at the last file that passed. Run executes the commands on an attached
 * C5100Analyzer, reports through ProfileTestStatusChangedEvent and ends early when StopProfileTest
 * is called from another thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Evdarex.BatteryStore.BL;
using Xunit;

namespace Evdarex.BatteryStore.BL.Tests
{
    public class ProfileTestScriptTests
    {
        /// <summary>
        /// Writes the text to a new temporary file and returns its path, since ValidateScript takes
        /// a file name.
        /// </summary>
        private static string Script(string text)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, text);
            return file;
        }

        [Fact]
        public void AScriptIsParsedAndABadOneRefusedKeepingTheLastGoodFile()
        {
            ProfileTestScript script = new ProfileTestScript();
            // The good script mixes a "!" comment, a blank line, leading spaces and varied case;
            // the expected list shows those lines dropped, names normalised and absent parameters
            // read as 0.
            string good = Script("! comment\n\n  INITIALIZE\nfrequency 1000 50\ncharge log 2\ncharge\nrest 3\nGetRawData\nfinish\n");
            Assert.True(script.ValidateScript(good));
            Assert.Equal(new[] { "Initialize 0,0", "Frequency 1000,50", "Charge 2,0", "Charge 0,0", "Rest 3,0", "GetRawData 0,0", "Finish 0,0" },
                script.Commands.Cast<ScriptCommand>().Select(c => c.Command + " " + c.Parameter1 + "," + c.Parameter2));
            // Index is the zero-based position, so the seventh command, Finish, has 6.
            Assert.Equal(6, ((ScriptCommand)script.Commands[6]).Index);
            foreach (string bad in new[] { "initialize\njump\n", "frequency 1000\n", "rest soon\n", "charge log 99999\n" })
            {
                // The bad script's text is the assertion message, so a failure names the script
                // that was wrongly accepted.
                Assert.False(script.ValidateScript(Script(bad)), bad);
            }
            Assert.False(script.ValidateScript("/nonexistent/script.txt"));
            Assert.False(script.ValidateScript(""));
            // After every refusal, including a missing path and an empty one, Filename still names
            // the good file.
            Assert.Equal(good, script.Filename);
        }

        /// <summary>
        /// A stop ends a rest within about a second and fails the run; the next run starts afresh.
        /// </summary>
        [Fact]
        public void AStoppedRunFailsAtItsStepAndTheNextRunCompletes()
        {
            ProfileTestScript script = new ProfileTestScript();
            List<string> messages = new List<string>();
            script.ProfileTestStatusChangedEvent += (s, e) => messages.Add(e.Message);
            // Run fails while no analyzer is attached.
            Assert.False(script.Run());
            script.C5100 = new C5100Analyzer("/dev/null");
            Assert.True(script.ValidateScript(Script("rest 30\nfinish\n")));
            // Stops from another thread after half a second, during the 30 s rest; Run returning
            // within 3 s shows the rest checks for the stop instead of sleeping it out.
            new Thread(() => { Thread.Sleep(500); script.StopProfileTest(); }).Start();
            DateTime start = DateTime.Now;
            Assert.False(script.Run());
            Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(3));
            Assert.Contains("Battery Profiling step failed:Rest", messages);
            // A new script on the same object runs to completion, so the stop does not carry over.
            Assert.True(script.ValidateScript(Script("finish\n")));
            Assert.True(script.Run());
            Assert.Equal("Battery profile test completed", messages.Last());
        }
    }
}

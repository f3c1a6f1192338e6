using System;
using System.Text;
using Evdarex.C5100.Communication;
using Xunit;

namespace Evdarex.C5100.Communication.Tests
{
    public class WireProtocolTests
    {
        /// <summary>
        /// The analyzer stand-in that the README's test command starts on /dev/ttyUSB9 (or C5100_PORT).
        /// </summary>
        private static readonly string Port = Environment.GetEnvironmentVariable("C5100_PORT") ?? "/dev/ttyUSB9";

        private static string Wire(Command c)
        {
            // Code page 28591 (ISO-8859-1) maps each byte to the char of the same value, so
            // control bytes survive the comparison unchanged.
            return Encoding.GetEncoding(28591).GetString(c.CommandBytes);
        }

        private static Response Reply(string line)
        {
            return new Response(Encoding.GetEncoding(28591).GetBytes(line));
        }

        /// <summary>
        /// Each row gives a command, the value passed to its constructor and the full expected
        /// line; the pair before the newline is the check value Command computes.
        /// </summary>
        [Theory]
        [InlineData(C5100Command.EnableDebugMessage, 1, "\u001b00,1,FF\n")]
        [InlineData(C5100Command.GetStationStatus, 0, "\u001b09,1,62\n")]
        [InlineData(C5100Command.GetFirmwareVersion, 0, "\u001b24,04\n")]
        [InlineData(C5100Command.SendKeyboardCommand, (int)C5100KeyCommand.Test, "\u001b06,1,1,FD\n")]
        [InlineData(C5100Command.SetActiveCCode, 11, "\u001b07,1,11,C4\n")]
        [InlineData(C5100Command.GetAnalyzerString, 0, "\u001b62,00,E6\n")]
        public void CommandsGoOnTheWireWithTheirFieldsAndCrc(C5100Command cmd, int value, string expected)
        {
            Assert.Equal(expected, Wire(new Command(cmd, value)));
        }

        [Fact]
        public void SetTimeSendsEachPartOfTheChosenTime()
        {
            string wire = Wire(new Command(C5100Command.SetTime, new DateTime(2024, 3, 5, 14, 7, 9)));
            // Every date part is zero-padded: the year to four digits, the rest to two.
            Assert.Equal("\u001b0A,2024,03,05,14,07,09,85\n", wire);
        }

        [Fact]
        public void SetTimeWithoutAChosenTimeSendsThePcClocksYear()
        {
            // A value of 0 means no chosen time, so the PC clock is used; only the year is checked
            // because later parts can change between building and asserting.
            string wire = Wire(new Command(C5100Command.SetTime, 0));
            Assert.StartsWith("\u001b0A," + DateTime.Now.Year.ToString("D4") + ",", wire);
        }

        [Fact]
        public void SetAdapterCCodeSendsTheLayoutOfALithiumCodeWithItsName()
        {
            CCode code = new CCode();
            code.BatteryType = (int)BatteryTypes.LiIon;
            code.Cells = 1;
            code.Rating = 2000;
            code.CRateCharge = 100;
            code.CRateDischarge = 100;
            code.MaxStandbyVoltage_mV = 4100;
            code.MaxChargeVoltage_mV = 4200;
            code.EndofCharge_Idx = 5;
            code.EndDischargeVoltage_mV = 3000;
            code.Name = "BAT1";
            code.Flags = 10;
            string wire = Wire(new Command(C5100Command.SetAdapterCCode, 11, code));
            // Rating is padded to five digits, the name to ten chars with underscores, and Flags
            // 10 is sent as hex "0A"; the tail after Flags is not fixed here.
            Assert.StartsWith("\u001b04,1,11,40,01,02000,100,100,00,00,50,4100,4200,05,3000,80,2,BAT1______,0A,", wire);
            Assert.EndsWith("\n", wire);
        }

        [Fact]
        public void CommandsWithoutABuilderAreRefused()
        {
            // ReadCurrentSetup has no builder, so the constructor throws instead of sending an
            // empty line.
            Assert.Throws<C5100CommException>(() => new Command(C5100Command.ReadCurrentSetup));
        }

        [Fact]
        public void AnAckReplyParsesIntoItsCodeAndFields()
        {
            Response r = Reply("\u000624,0105,0210,D4\n");
            Assert.True(r.Parse());
            Assert.False(r.IsEventResponse());
            Assert.Equal(0x24, r.Command);
            // Fields are the comma-split line without the leading ACK, so the last field still
            // holds the check value and the newline.
            Assert.Equal(new[] { "24", "0105", "0210", "D4\n" }, r.Fields);
        }

        [Fact]
        public void AnUnsolicitedEventIsRecognisedAndParsed()
        {
            // STX marks an unsolicited event; its code 67 maps to PrintReceipt.
            Response r = Reply("\u000267,1.85,0,1,39\n");
            Assert.True(r.IsEventResponse());
            Assert.True(r.Parse());
            Assert.Equal((int)C5100Command.PrintReceipt, r.Command);
            Assert.Equal("1.85", r.Fields[1]);
            Assert.Equal("1", r.Fields[3]);
        }

        [Theory]
        [InlineData("\u001506,D0\n")]
        [InlineData("X24,0105\n")]
        [InlineData("\u0006ZZ,1\n")]
        public void NakForeignAndBadCodeRepliesDoNotParse(string line)
        {
            // A NAK reply, a first byte that is not a reply marker, and a code that is not hex all
            // fail Parse.
            Assert.False(Reply(line).Parse());
        }

        [Fact]
        public void TheDisplayReplyIsKnownByItsCode()
        {
            Assert.True(Reply("\u00060B,76\n").IsReadDisplayData);
            Assert.False(Reply("\u000609,1\n").IsReadDisplayData);
            Assert.True(Reply("\u001506,D0\n").IsNAK);
        }
    
        [Fact]
        public void AnExchangeWithoutAReplyLineFailsAndTheNextOneGetsItsReply()
        {
            CommPort port = new CommPort();
            Assert.True(port.Open(Port, 38400));
            try
            {
                byte[] reply = null;
                // Without its newline the analyzer waits for the rest of the command and answers nothing.
                Assert.False(port.SendAndReadData(Encoding.ASCII.GetBytes("\u001b24,04"), ref reply));
                Assert.Null(reply);
                // Sending the newline alone completes the pending command, so this exchange
                // receives the firmware version reply.
                Assert.True(port.SendAndReadData(new byte[] { 10 }, ref reply));
                Assert.Equal("\u000624,", Encoding.ASCII.GetString(reply, 0, 4));
            }
            finally
            {
                port.Close();
            }
        }

        [Fact]
        public void APingAnswersOnceTheDebugMessagesAreAlreadyOn()
        {
            using (C5100 c5100 = new C5100())
            {
                Assert.True(c5100.Connect(Port));
                Assert.True(c5100.Ping());
                // A second ping still succeeds when the first has already turned debug messages
                // on.
                Assert.True(c5100.Ping());
            }
        }
    }
}

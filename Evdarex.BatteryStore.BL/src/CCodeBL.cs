using System;
using Evdarex.C5100.Communication;

namespace Evdarex.BatteryStore.BL
{
    /// <summary>
    /// A C-code: the battery setup sent to the analyzer, written as one string. Two forms exist,
    /// both starting with the battery type (4 = LiIon):
    /// 18 decimal digits: type(1) resolution(1) cells(2) rating mAh(5) charge C-rate(2)
    /// discharge C-rate(2) end-of-charge index(2) target capacity %(2) program(1);
    /// 7 base-36 characters (0-9, A-Z), one cell: type(1) rating/10 mAh(2) charge C-rate(1)
    /// resolution(1) discharge C-rate(1) end-of-charge index(1). C-rates count tenths of C at
    /// standard resolution. A string of another length, or with other characters, throws
    /// FormatException.
    /// </summary>
    public class CCodeBL : CCode
    {
        /// <summary>
        /// One LiIon cell (3.6 V), 1000 mAh, 0.5 C charge and discharge.
        /// </summary>
        public const string DefaultCCode = "400101000050500802";

        /// <summary>
        /// As DefaultCCode with two cells (7.2 V).
        /// </summary>
        public const string DefaultCCode2Cells = "400201000050500802";

        public CCodeBL(string code)
        {
            _ccodeString = code;
            if (code.Length == 18)
            {
                BatteryType = Number(code, 0, 1, 10);
                Resolution = Number(code, 1, 1, 10);
                Cells = Number(code, 2, 2, 10);
                Rating = Number(code, 4, 5, 10);
                CRateCharge = Number(code, 9, 2, 10);
                CRateDischarge = Number(code, 11, 2, 10);
                EndofCharge_Idx = Number(code, 13, 2, 10);
                TargetCapacity = Number(code, 15, 2, 10);
                Program = Number(code, 17, 1, 10);
            }
            else if (code.Length == 7)
            {
                BatteryType = Number(code, 0, 1, 36);
                Cells = 1;
                Rating = Number(code, 1, 2, 36) * 10;
                CRateCharge = Number(code, 3, 1, 36);
                Resolution = Number(code, 4, 1, 36);
                CRateDischarge = Number(code, 5, 1, 36);
                EndofCharge_Idx = Number(code, 6, 1, 36);
            }
            else
            {
                throw new FormatException("A C-code has 18 or 7 characters: " + code);
            }
        }

        public string CCode
        {
            get { return _ccodeString; }
        }

        private static int Number(string code, int start, int length, int radix)
        {
            int value = 0;
            for (int i = start; i < start + length; i++)
            {
                int digit = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".IndexOf(char.ToUpperInvariant(code[i]));
                if (digit < 0 || digit >= radix)
                {
                    throw new FormatException("Invalid C-code: " + code);
                }
                value = value * radix + digit;
            }
            return value;
        }
    }
}

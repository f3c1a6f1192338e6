/*
 * Keys for SendKeyboardCommand: Enter is 0, and Test through ProfileTest run from 1 to 9.
 */
namespace Evdarex.C5100.Communication
{
    public enum C5100KeyCommand
    {
        Test= 1,
        Charge,
        Cycle,
        Down,
        Up,
        Discharge,
        OhmTest,
        ProfileCharge,
        ProfileTest,
        Enter = 0
    }
}

/*
 * Carries an ID string and a Response together as event data; the constructor sets both, and both
 * stay public fields.
 */
namespace Evdarex.C5100.Communication
{
    using System;

    /// <summary>
    /// Summary description for C5100EventArgs.
    /// </summary>
    public class C5100EventArgs : EventArgs
    {
        public String ID;
        public Response Data;

        public C5100EventArgs(String id, Response data)
        {
            ID = id;
            Data = data;
        }
    }

}

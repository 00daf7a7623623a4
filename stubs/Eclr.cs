// Stand-ins for the two types of the PLC runtime that loads the driver. The runtime does not
// run here; these hold only what the driver uses of them, so that it builds and can be called.
using System;
namespace Eclr
{
    // Summary:
    //     Base class of a driver whose cycle the runtime runs: Prolog, then Change where
    //     Prolog returned true, then Epilog
    public abstract class DcgNonGeneric
    {
        public abstract bool Prolog(Object o);
        public abstract void Change(Object o);
        public abstract void Epilog(Object o);
    }
}
namespace Eclr.Pcos
{
    // Summary:
    //     One IO group of the IO configuration: where it lies in the device's IO memory
    //     and how many bytes it has
    public struct IOGroup
    {
        public int addr;
        public int size;
    }
}

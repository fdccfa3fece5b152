/*
 * Keys the per-resource tables of limits, checkers, readings and display formers.
 */
using System;

namespace AppView
{
    public enum ResourceType
    {
        DiskIO = 0,
        Memory = 1,
        Storage = 2,
        CPU = 3,
        Network = 4
    }
}

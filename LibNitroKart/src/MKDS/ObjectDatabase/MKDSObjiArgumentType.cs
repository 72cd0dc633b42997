/*
 * Argument value kinds, numbered in declaration order from UInt16 = 0 to Itembox = 6.
 */
using System;

namespace LibNitroKart.MKDS.ObjectDatabase
{
    public enum MKDSObjiArgumentType
    {
        UInt16,
        Int16,
        Byte,
        SByte,
        Fx16,
        Boolean,
        Itembox
    }
}

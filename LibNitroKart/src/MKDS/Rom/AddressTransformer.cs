/*
 * Maps an address of the EU main program onto another region's program. A shift applies to every
 * address from its start on, until the next shift's start takes over, so each shift is the whole
 * displacement there and not an increment. Addresses inside an invalid region have no counterpart
 * in the other program and are refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace LibNitroKart.MKDS.Rom
{
    public class AddressTransformer
    {
        private readonly SortedDictionary<long, int> _shifts = new SortedDictionary<long, int>();

        private readonly List<(long Start, int Length)> _invalidRegions = new List<(long Start, int Length)>();

        public void AddShift(long startAddress, int shift) => _shifts[startAddress] = shift;

        public void AddInvalidRegion(long startAddress, int length) => _invalidRegions.Add((startAddress, length));

        public long TransformAddress(long address)
        {
            if (_invalidRegions.Any(r => address >= r.Start && address < r.Start + r.Length))
                throw new ArgumentOutOfRangeException(nameof(address), $"0x{address:X8} has no counterpart in this region.");

            int shift = _shifts.LastOrDefault(s => s.Key <= address).Value;
            return address + shift;
        }
    }
}

/*
 * Reads and writes fixed tables inside the game's main program code, held in a LibNitro ARM9 image
 * that is read and written by RAM address. Every table address is kept as its EU location and
 * passed through the AddressTransformer built in Initialize. The entry offset (index times entry
 * size) is then added, so one set of constants serves both supported regions. Course music takes
 * two steps: a per-course jump table gives an index, and that index selects a four-byte sequence
 * entry. Object names come from scanning code words for pointers. The collision sound-effect
 * tables give each collision type variant an id, and each id its road or wall sequence. Write
 * returns the edited program bytes.
 */
using System;

namespace LibNitroKart.MKDS.Rom
{
    public class MKDSARM9
    {
        /// <summary>
        /// Number of course ids (0x37 is 55); every course accessor throws for ids of 55 or more.
        /// </summary>
        public const int MKDS_NR_COURSES = 0x37;

        /// <summary>
        /// All addresses below are RAM addresses in the EU program; they are only used after
        /// TransformAddress has mapped them for the current region.
        /// </summary>
        private const int MKDS_ADDRESS_GET_SEQUENCE_TABLE_INDEX_AND_DATA_JUMPTABLE_EU = 0x0202554C;
        private const int MKDS_ADDRESS_SEQUENCE_TABLE_EU = 0x0215316C;
        private const int MKDS_ADDRESS_COURSE_PICTURE_TABLE_EU = 0x0215CF8C;
        private const int MKDS_ADDRESS_COURSE_NAME_TABLE_EU = 0x02154224 + 4;
        private const int MKDS_ADDRESS_COURSE_MAP_GLOBAL_COORD_TABLE_EU = 0x021685A4;
        private const int MKDS_ADDRESS_COURSE_MAP_LOCAL_COORD_TABLE_EU = 0x0216875C;
        private const int MKDS_ADDRESS_OBJECT_TABLE_EU = 0x0216B288;

        /// <summary>
        /// Collision sound-effect tables; their addresses and layouts were not checked against a
        /// game image. They are read from the names alone and placed in the gap after the
        /// sequence table. The id table holds a 16-bit sound-effect id for each collision type
        /// up to 0x16 and each of its 8 variants (the variant being bits 5 to 7 of a KCL value),
        /// at (type * 8 + variant) * 2. The road table holds four 32-bit sequence indices per id,
        /// one per driving state (driving, drifting, landing, spin turn), at id * 16 + state * 4.
        /// The wall table holds one 32-bit sequence index per id, at id * 4. Each of the two
        /// holds MKDS_NR_COLLISION_SOUND_EFFECTS ids.
        /// </summary>
        private const int MKDS_ADDRESS_COLLISION_SOUND_EFFECT_ID_TABLE_EU = 0x02153400;
        private const int MKDS_ADDRESS_ROAD_COLLISION_SOUND_EFFECT_TABLE_EU = 0x02153600;
        private const int MKDS_ADDRESS_WALL_COLLISION_SOUND_EFFECT_TABLE_EU = 0x02153800;
        private const int MKDS_NR_COLLISION_TYPES_WITH_SOUND_EFFECT = 0x17;
        private const int MKDS_NR_COLLISION_SOUND_EFFECTS = 0x20;


        private readonly LibNitro.Rom.ARM9 _arm9;

        /// <summary>
        /// Built by Initialize from Region; every table accessor depends on it, so it has to exist
        /// before any accessor runs.
        /// </summary>
        private AddressTransformer _addressTransformer;

        public MKDSRegion Region { get; private set; }

        #region Constructor
        /// <summary>
        /// Region is set before Initialize because Initialize picks the address mapping from it; an
        /// unsupported region throws there, so no instance is returned without a transformer.
        /// </summary>
        public MKDSARM9(byte[] data, uint ramAddress, MKDSRegion region)
        {
            Region = region;
            _arm9 = new LibNitro.Rom.ARM9(data, ramAddress);

            Initialize();
        }

        /// <summary>
        /// Same as the other constructor, but also passes the module parameters offset taken from
        /// the image footer on to the ARM9 reader.
        /// </summary>
        public MKDSARM9(byte[] data, uint ramAddress, uint startModuleParamsOffset, MKDSRegion region)
        {
            Region = region;
            _arm9 = new LibNitro.Rom.ARM9(data, ramAddress, startModuleParamsOffset);

            Initialize();
        }

        private void Initialize()
        {
            _addressTransformer = new AddressTransformer();

            // EU needs no mapping because the constants are EU addresses; US registers shift
            // points and invalid regions so the same constants can be mapped onto its layout.
            switch (Region)
            {
                case MKDSRegion.EU:
                    // Do nothing
                    break;
                case MKDSRegion.US:
                    // Add shift to copied US exclusive modules between staffghosts and advproductinfo.
                    _addressTransformer.AddShift(0x02167F08 - 8, -8);
                    _addressTransformer.AddInvalidRegion(0x02167EE1, 31);

                    // Add shift to copied US exclusive modules between advproductinfo and setupcourse.
                    _addressTransformer.AddShift(0x02169788 - 8, -32);
                    _addressTransformer.AddInvalidRegion(0x02169788 - 32, 24);
                    break;
                default:
                    throw new Exception("This region is not supported (yet): " + Enum.GetName(typeof(MKDSRegion), Region));
            }
        }
        #endregion

        #region COURSE PICTURE TABLE
        /// <summary>
        /// Scans the 32 words of the picture table for one equal to the course id and returns its
        /// slot, or -1 when none matches. For example, if word 5 holds 12, course 12 gets picture
        /// 5. When an id appears twice, the first slot wins.
        /// </summary>
        public int GetCoursePictureForCourse(int id)
        {
            if (id >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_COURSE_PICTURE_TABLE_EU);

            for (int i = 0; i < 32; i++)
            {
                if (_arm9.ReadU32LE((uint)(address + i * 4)) == id)
                {
                    return i;
                }
            }

            // Invalid
            return -1;
        }
        #endregion

        #region SEQUENCE TABLE
        /// <summary>
        /// One four-byte sequence table entry, kept in byte order: unknown byte, sequence id, sound
        /// effects bank id, unknown byte.
        /// </summary>
        public class SequenceTableEntry
        {
            public byte Unknown1;

            public byte SequenceId;

            public byte SoundEffectsBankId;

            public byte Unknown3;
        }

        /// <summary>
        /// Entry index sits at the transformed table base plus index * 4, so index 3 covers base +
        /// 12 to base + 15; indices of 53 and up throw.
        /// </summary>
        public SequenceTableEntry GetSequenceTableEntry(int index)
        {
            if (index >= 53)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_SEQUENCE_TABLE_EU);
            address += (uint)(index * 4);

            SequenceTableEntry result = new SequenceTableEntry()
            {
                Unknown1 = _arm9.ReadByte(address),
                SequenceId = _arm9.ReadByte(address + 1),
                SoundEffectsBankId = _arm9.ReadByte(address + 2),
                Unknown3 = _arm9.ReadByte(address + 3),
            };

            return result;
        }

        /// <summary>
        /// Writes the four bytes in the same order GetSequenceTableEntry reads them. The change
        /// lives in the ARM9 image and reaches a file only through Write and the owner's Save.
        /// </summary>
        public void SetSequenceTableEntry(int index, SequenceTableEntry entry)
        {
            if (index >= 53)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_SEQUENCE_TABLE_EU);
            address += (uint)(index * 4);

            _arm9.WriteByte(address, entry.Unknown1);
            _arm9.WriteByte(address + 1, entry.SequenceId);
            _arm9.WriteByte(address + 2, entry.SoundEffectsBankId);
            _arm9.WriteByte(address + 3, entry.Unknown3);
        }
        #endregion

        #region SEQUENCE TABLE GET INDEX
        /// <summary>
        /// Each course has a four-byte ARM branch instruction in the jump table. Its low 24 bits
        /// times 4, plus 8 for the pipeline offset, give the branch target, and the first byte at
        /// that target is taken as the sequence table index.
        /// </summary>
        public int GetSequenceTableIndexForCourse(int index)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_GET_SEQUENCE_TABLE_INDEX_AND_DATA_JUMPTABLE_EU);
            address += (uint)(index * 4);

            uint jumpOffset = _arm9.ReadU32LE(address);
            // Example: an entry at A holding 0xEA000010 targets A + 0x40 + 8 = A + 0x48.
            jumpOffset = (address + ((jumpOffset & 0xFFFFFF) << 2) + 8);

            // This target marks the stadium, which has no sequence table entry; 54 is returned as
            // a sentinel that the ForCourse methods test for.
            if (jumpOffset == 0x02025740)
                // Stadium
                return 54;

            return _arm9.ReadByte(jumpOffset);
        }
        #endregion

        #region SEQUENCE TABLE FOR COURSE
        /// <summary>
        /// Chains the two lookups, course id to sequence index and then index to entry; returns
        /// null for the stadium, so callers have to check.
        /// </summary>
        public SequenceTableEntry GetSequenceTableEntryForCourse(int index)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            int seqIndex = GetSequenceTableIndexForCourse(index);

            if (seqIndex == 54)
            {
                // Stadium
                return null;
            }
            else
            {
                return GetSequenceTableEntry(seqIndex);
            }
        }

        /// <summary>
        /// Writes to the shared sequence entry, so all courses that resolve to the same index
        /// change together; the stadium is skipped without an error.
        /// </summary>
        public void SetSequenceTableEntryForCourse(int index, SequenceTableEntry entry)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            int seqIndex = GetSequenceTableIndexForCourse(index);

            if (seqIndex != 54)
            {
                SetSequenceTableEntry(seqIndex, entry);
            }
        }
        #endregion

        #region COURSE NAMES
        /// <summary>
        /// One eight-byte course name entry: a pointer to the name and a flags word, both
        /// little-endian.
        /// </summary>
        public class CourseNameEntry
        {
            public UInt32 NameAddress;

            public UInt32 Flags;
        }

        /// <summary>
        /// Entry i sits at the transformed table base plus i * 8, so course 2 starts at base + 16.
        /// </summary>
        public CourseNameEntry GetCourseNameEntry(int index)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_COURSE_NAME_TABLE_EU);
            address += (uint)(index * 8);

            CourseNameEntry result = new CourseNameEntry()
            {
                NameAddress = _arm9.ReadU32LE(address),
                Flags = _arm9.ReadU32LE(address + 4),
            };

            return result;
        }

        /// <summary>
        /// Writes the pointer and flags in place; NameAddress is stored exactly as given.
        /// </summary>
        public void SetCourseNameEntry(int index, CourseNameEntry entry)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_COURSE_NAME_TABLE_EU);
            address += (uint)(index * 8);

            _arm9.WriteU32LE(address, entry.NameAddress);
            _arm9.WriteU32LE(address + 4, entry.Flags);
        }
        #endregion

        #region OBJECT TABLE
        /// <summary>
        /// A 12-byte object table row: the id, a pointer to its ObjectData block and a parameter
        /// word.
        /// </summary>
        public class ObjectTableEntry
        {
            public uint ObjectId;

            public uint ObjectDataPointer;

            public uint Parameter;
        }

        /// <summary>
        /// 52-byte block read from ObjectDataPointer: two 16-bit fields followed by twelve 32-bit
        /// words.
        /// </summary>
        public class ObjectData
        {
            public UInt16 NrOfUse;

            public UInt16 Unknown1;

            public UInt32 MemoryStructSize;

            public uint LoadFunctionPointer;

            public uint CollisionSetupFunctionPointer;

            public uint InitFunctionAPointer;

            public uint InitFunctionBPointer;

            public uint InitFunctionCPointer;

            public uint UnknownFunctionPointer;

            public uint CollisionInfoPointer;

            public uint InitInfoAPointer;

            public uint InitInfoBPointer;

            public uint InitInfoCPointer;

            public uint UnknownPointer;
        }

        /// <summary>
        /// Row i starts at the transformed table base plus i * 12.
        /// </summary>
        public ObjectTableEntry GetObjectTableEntry(int index)
        {
            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_OBJECT_TABLE_EU);
            address += (uint)(index * 12);

            ObjectTableEntry result = new ObjectTableEntry()
            {
                ObjectId = _arm9.ReadU32LE(address),
                ObjectDataPointer = _arm9.ReadU32LE(address + 4),
                Parameter = _arm9.ReadU32LE(address + 8),
            };

            return result;
        }

        /// <summary>
        /// The pointer is a RAM address read from the program itself, so it is used directly
        /// without TransformAddress.
        /// </summary>
        public ObjectData GetObjectData(ObjectTableEntry entry)
        {
            uint address = entry.ObjectDataPointer;

            ObjectData result = new ObjectData()
            {
                NrOfUse = _arm9.ReadU16LE(address),
                Unknown1 = _arm9.ReadU16LE(address + 2),
                MemoryStructSize = _arm9.ReadU32LE(address + 4),
                LoadFunctionPointer = _arm9.ReadU32LE(address + 8),
                CollisionSetupFunctionPointer = _arm9.ReadU32LE(address + 12),
                InitFunctionAPointer = _arm9.ReadU32LE(address + 16),
                InitFunctionBPointer = _arm9.ReadU32LE(address + 20),
                InitFunctionCPointer = _arm9.ReadU32LE(address + 24),
                UnknownFunctionPointer = _arm9.ReadU32LE(address + 28),
                CollisionInfoPointer = _arm9.ReadU32LE(address + 32),
                InitInfoAPointer = _arm9.ReadU32LE(address + 36),
                InitInfoBPointer = _arm9.ReadU32LE(address + 40),
                InitInfoCPointer = _arm9.ReadU32LE(address + 44),
                UnknownPointer = _arm9.ReadU32LE(address + 48)
            };

            return result;
        }

        /// <summary>
        /// Follows pointers from InitFunctionAPointer through code to a file name string and
        /// returns it without its extension, or null when no pattern matches. Each pointer is first
        /// word-aligned, then FindAddress fetches the next pointer-like word. Two known code
        /// addresses select a path that takes a second pointer and then a name pointer. Otherwise a
        /// first pointer to a 0xFFFFFFFF word leads to a name pointer found from the word 8 bytes
        /// past a second pointer.
        /// </summary>
        public string FindObjectName(ObjectData objectData)
        {
            string result;
            //If its 0 or 0xFFFFFFFF, it's not a valid object.
            if (objectData.InitFunctionAPointer != 0 && objectData.InitFunctionAPointer != uint.MaxValue)
            {
                //clear odd bit
                uint addr = objectData.InitFunctionAPointer;
                // Bit 0 is the Thumb marker; clearing it and then adding 2 when bit 1 is set
                // rounds up to a word, e.g. 0x0209C003 becomes 0x0209C002 and then 0x0209C004.
                if ((addr & 1) != 0)
                    addr--;
                if ((addr & 2) != 0)
                    addr += 2; //even bit
                // addr is passed by ref, so the next FindAddress call continues just after the
                // word found here.
                uint codeAddr = FindAddress(ref addr, 0x02000000, 0x0219FFFF);
                if (codeAddr == 0x0209BEF1 || codeAddr == 0x0209BF1D)
                {
                    codeAddr = FindAddress(ref addr, 0x02000000, 0x0219FFFF);
                    //clear odd
                    if ((codeAddr & 1) != 0)
                        codeAddr--;
                    if ((codeAddr & 2) != 0)
                        codeAddr += 2; //even
                    uint nameStr = FindAddress(ref codeAddr, 0x02150000, 0x0219FFFF);
                    if (char.IsLetter((char)_arm9.ReadByte(nameStr)))
                    {
                        result = GetNTString(nameStr);
                        // Drops everything from the last dot, so name.ext becomes name.
                        result = result.Substring(0, result.LastIndexOf('.'));
                        return result;
                    }
                }
                else if (codeAddr != 0x0209BF49 && codeAddr < 0x02180000 && _arm9.ReadU32LE(codeAddr) == uint.MaxValue)
                {
                    // Reached when the first pointer is not the excluded address, lies below
                    // 0x02180000 and points at a 0xFFFFFFFF word; the scan resumes after that
                    // first pointer.
                    codeAddr = FindAddress(ref addr, 0x02000000, 0x0219FFFF);
                    // The name pointer search starts at the word 8 bytes past the second pointer's
                    // target.
                    uint ptrAddr = _arm9.ReadU32LE(codeAddr + 8);
                    //clear odd bit
                    if ((ptrAddr & 1) != 0)
                        ptrAddr--;
                    if ((ptrAddr & 2) != 0)
                        ptrAddr += 2; //even bit
                    uint nameAddr = FindAddress(ref ptrAddr, 0x02150000, 0x0219FFFF);
                    byte test = _arm9.ReadByte(nameAddr);
                    if (test >= 'A' && test <= 'z')
                    {
                        result = GetNTString(nameAddr);
                        result = result.Substring(0, result.LastIndexOf('.'));
                        return result;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Scans forward one word at a time from start and returns the first word whose top byte is
        /// 2 and that lies within minimum to maximum, leaving start just past it. The loop ends
        /// only when such a word is found.
        /// </summary>
        private uint FindAddress(ref uint start, uint minimum, uint maximum)
        {
            uint value;
            do
            {
                value = _arm9.ReadU32LE(start);
                start += 4;
            }
            while ((value >> 24) != 2 || value < minimum || value > maximum);
            return value;
        }
        #endregion

        #region COURSE MAP COORDS
        /// <summary>
        /// Bounds of a course map as four signed 16-bit values, stored in the order MinX, MinY,
        /// MaxX, MaxY.
        /// </summary>
        public class SubMapCoords
        {
            public Int16 MinX { get; set; }
            public Int16 MinY { get; set; }
            public Int16 MaxX { get; set; }
            public Int16 MaxY { get; set; }
        }

        /// <summary>
        /// Entry i is eight bytes at the transformed global table base plus i * 8.
        /// </summary>
        public SubMapCoords GetGlobalMapCoords(int index)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_COURSE_MAP_GLOBAL_COORD_TABLE_EU);
            address += (uint)(index * 8);

            SubMapCoords result = new SubMapCoords()
            {
                MinX = _arm9.ReadS16LE(address),
                MinY = _arm9.ReadS16LE(address + 2),
                MaxX = _arm9.ReadS16LE(address + 4),
                MaxY = _arm9.ReadS16LE(address + 6),
            };

            return result;
        }

        public void SetGlobalMapCoords(int index, SubMapCoords coords)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_COURSE_MAP_GLOBAL_COORD_TABLE_EU);
            address += (uint)(index * 8);

            _arm9.WriteS16LE(address, coords.MinX);
            _arm9.WriteS16LE(address + 2, coords.MinY);
            _arm9.WriteS16LE(address + 4, coords.MaxX);
            _arm9.WriteS16LE(address + 6, coords.MaxY);
        }

        /// <summary>
        /// Same layout and indexing as the global table, read from the local coordinate table.
        /// </summary>
        public SubMapCoords GetLocalMapCoords(int index)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_COURSE_MAP_LOCAL_COORD_TABLE_EU);
            address += (uint)(index * 8);

            SubMapCoords result = new SubMapCoords()
            {
                MinX = _arm9.ReadS16LE(address),
                MinY = _arm9.ReadS16LE(address + 2),
                MaxX = _arm9.ReadS16LE(address + 4),
                MaxY = _arm9.ReadS16LE(address + 6),
            };

            return result;
        }

        public void SetLocalMapCoords(int index, SubMapCoords coords)
        {
            if (index >= MKDS_NR_COURSES)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_COURSE_MAP_LOCAL_COORD_TABLE_EU);
            address += (uint)(index * 8);

            _arm9.WriteS16LE(address, coords.MinX);
            _arm9.WriteS16LE(address + 2, coords.MinY);
            _arm9.WriteS16LE(address + 4, coords.MaxX);
            _arm9.WriteS16LE(address + 6, coords.MaxY);
        }
        #endregion

        #region COLLISION SOUND EFFECTS
        private uint GetCollisionSoundEffectIdAddress(int kclType, int variant)
        {
            if (kclType < 0 || kclType >= MKDS_NR_COLLISION_TYPES_WITH_SOUND_EFFECT || variant < 0 || variant >= 8)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_COLLISION_SOUND_EFFECT_ID_TABLE_EU);
            return address + (uint)((kclType * 8 + variant) * 2);
        }

        /// <summary>
        /// The sound-effect id of one collision type variant: an index into the road or the wall
        /// table, depending on the type.
        /// </summary>
        public ushort GetSoundEffectArchiveIdFromCollisionType(int kclType, int variant)
        {
            return _arm9.ReadU16LE(GetCollisionSoundEffectIdAddress(kclType, variant));
        }

        public void SetSoundEffectArchiveIdFromCollisionType(int kclType, int variant, ushort id)
        {
            _arm9.WriteU16LE(GetCollisionSoundEffectIdAddress(kclType, variant), id);
        }

        /// <summary>
        /// The sequence index, in the sound effects' sequence archive, that a road id plays in a
        /// driving state (0 driving, 1 drifting, 2 landing, 3 spin turn).
        /// </summary>
        public int GetRoadCollisionSoundEffectSequenceById(ushort id, uint drivingState)
        {
            if (id >= MKDS_NR_COLLISION_SOUND_EFFECTS || drivingState >= 4)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_ROAD_COLLISION_SOUND_EFFECT_TABLE_EU);
            address += (uint)(id * 16 + drivingState * 4);

            return (int)_arm9.ReadU32LE(address);
        }

        public int GetWallCollisionSoundEffectSequenceById(ushort id)
        {
            if (id >= MKDS_NR_COLLISION_SOUND_EFFECTS)
                throw new IndexOutOfRangeException();

            uint address = (uint)_addressTransformer.TransformAddress(MKDS_ADDRESS_WALL_COLLISION_SOUND_EFFECT_TABLE_EU);
            address += (uint)(id * 4);

            return (int)_arm9.ReadU32LE(address);
        }
        #endregion

        /// <summary>
        /// Reads bytes from address up to the first zero and turns each byte into one char, so only
        /// single-byte text comes through unchanged; a leading zero gives an empty string.
        /// </summary>
        public string GetNTString(uint address)
        {
            uint addr = address;
            // Find end
            string name = "";
            byte current;
            while ((current = _arm9.ReadByte(addr++)) != 0)
                name += (char)current;
            return name;
        }

        /// <summary>
        /// Returns the program bytes with every change made through the setters; MKDSRomFile.Save
        /// and MKDSRomFolder.Save store them.
        /// </summary>
        public byte[] Write()
        {
            return _arm9.Write();
        }


    }
}

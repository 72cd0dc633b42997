/*
 * A course map (course_map.nkm, MissionRun/*.nkm): "NKMD", u16 version, u16 header size, then one
 * u32 offset per section, counted from the end of the header. Each section starts with its
 * four-letter name, which says what it is, so a map may leave any section out; such a section is
 * null here. Write puts the sections there are in this order: OBJI PATH POIT STAG KTPS KTPJ KTP2
 * KTPC KTPM CPOI CPAT IPOI IPAT EPOI EPAT MEPO MEPA AREA CAME.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using LibEndianBinaryIO;

namespace LibNitroKart.MKDS.NKM
{
    public class NKMD
    {
        public ushort Version { get; set; }

        public Obji ObjectInformation { get; set; }
        public Path Path { get; set; }
        public Poit Point { get; set; }
        public Stag Stage { get; set; }
        public Ktps KartPointStart { get; set; }
        public Ktpj KartPointJugem { get; set; }
        public Ktp2 KartPointSecond { get; set; }
        public Ktpc KartPointCannon { get; set; }
        public Ktpm KartPointMission { get; set; }
        public Cpoi CheckPoint { get; set; }
        public Cpat CheckPointPath { get; set; }
        public Ipoi ItemPoint { get; set; }
        public Ipat ItemPath { get; set; }
        public Epoi EnemyPoint { get; set; }
        public Epat EnemyPath { get; set; }
        public Mepo MiniGameEnemyPoint { get; set; }
        public Mepa MiniGameEnemyPath { get; set; }
        public Area Area { get; set; }
        public Came Camera { get; set; }

        public NKMD(byte[] data)
        {
            var er = new EndianBinaryReaderEx(new MemoryStream(data), Endianness.LittleEndian);
            if (er.ReadString(Encoding.ASCII, 4) != "NKMD") throw new InvalidDataException("Not a course map: NKMD expected.");
            Version = er.ReadUInt16();
            ushort headerSize = er.ReadUInt16();
            foreach (uint offset in er.ReadUInt32s((headerSize - 8) / 4))
            {
                er.BaseStream.Position = headerSize + offset;
                string name = er.ReadString(Encoding.ASCII, 4);
                switch (name)
                {
                    case "OBJI": (ObjectInformation = new Obji()).Read(er); break;
                    case "PATH": (Path = new Path()).Read(er); break;
                    case "POIT": (Point = new Poit()).Read(er); break;
                    case "STAG": (Stage = new Stag()).ReadFrom(er); break;
                    case "KTPS": (KartPointStart = new Ktps()).Read(er); break;
                    case "KTPJ": (KartPointJugem = new Ktpj()).Read(er); break;
                    case "KTP2": (KartPointSecond = new Ktp2()).Read(er); break;
                    case "KTPC": (KartPointCannon = new Ktpc()).Read(er); break;
                    case "KTPM": (KartPointMission = new Ktpm()).Read(er); break;
                    case "CPOI": (CheckPoint = new Cpoi()).Read(er); break;
                    case "CPAT": (CheckPointPath = new Cpat()).Read(er); break;
                    case "IPOI": (ItemPoint = new Ipoi()).Read(er); break;
                    case "IPAT": (ItemPath = new Ipat()).Read(er); break;
                    case "EPOI": (EnemyPoint = new Epoi()).Read(er); break;
                    case "EPAT": (EnemyPath = new Epat()).Read(er); break;
                    case "MEPO": (MiniGameEnemyPoint = new Mepo()).Read(er); break;
                    case "MEPA": (MiniGameEnemyPath = new Mepa()).Read(er); break;
                    case "AREA": (Area = new Area()).Read(er); break;
                    case "CAME": (Camera = new Came()).Read(er); break;
                    default: throw new InvalidDataException($"Unknown course map section {name}.");
                }
            }
        }

        public byte[] Write()
        {
            List<INkmBlock> blocks = new INkmBlock[]
            {
                ObjectInformation, Path, Point, Stage, KartPointStart, KartPointJugem, KartPointSecond,
                KartPointCannon, KartPointMission, CheckPoint, CheckPointPath, ItemPoint, ItemPath,
                EnemyPoint, EnemyPath, MiniGameEnemyPoint, MiniGameEnemyPath, Area, Camera
            }.Where(block => block != null).ToList();

            var stream = new MemoryStream();
            var ew = new EndianBinaryWriterEx(stream, Endianness.LittleEndian);
            int headerSize = 8 + 4 * blocks.Count;
            ew.Write(Encoding.ASCII.GetBytes("NKMD"));
            ew.Write(Version);
            ew.Write((ushort) headerSize);
            var offsets = new uint[blocks.Count];
            stream.Position = headerSize;
            for (int i = 0; i < blocks.Count; i++)
            {
                offsets[i] = (uint) (stream.Position - headerSize);
                blocks[i].WriteBlock(ew);
            }
            stream.Position = 8;
            ew.Write(offsets, 0, offsets.Length);
            return stream.ToArray();
        }

        /// <summary>
        /// The index-th point of a PATH route. POIT holds the routes' points back to back in PATH
        /// order, so the route's first point follows the points of all routes before it.
        /// </summary>
        public Poit.PoitEntry GetPoitOnPath(int route, int index)
        {
            int start = 0;
            for (int i = 0; i < route; i++) start += Path[i].NrPoit;
            return Point[start + index];
        }
    }
}

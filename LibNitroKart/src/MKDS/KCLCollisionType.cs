/*
 * One collision type of the course collision (bits 8 to 12 of a KCL value), with the names of
 * its variants. MKDSConst lists all 32.
 */
using System.Collections.Generic;
using System.Linq;

namespace LibNitroKart.MKDS
{
    public class KCLCollisionType
    {
        private readonly string[] _variants;

        public int Type { get; }
        public string Name { get; }

        public KCLCollisionType(int type, string name, string[] variants)
        {
            Type = type;
            Name = name;
            _variants = variants ?? new string[0];
        }

        /// <summary>
        /// One effect per variant name, numbered from 0; none for an unused type.
        /// </summary>
        public IEnumerable<KCLEffect> BasicEffects => _variants.Select((name, i) => new KCLEffect(i, name));

        /// <summary>
        /// What driving into this type sounds like, read from its name: the roads, off-roads and
        /// pads are driven on, the walls are bumped into, and the triggers and boundaries have
        /// neither sound.
        /// </summary>
        public Effect ExpectedEffect =>
            Name.Contains("Wall") ? Effect.Wall :
            Name.ToLowerInvariant().Contains("road") || Name.Contains("Pad") ? Effect.Road : Effect.None;

        public override string ToString() => Name;

        public class KCLEffect
        {
            public int Type { get; }
            public string Name { get; }

            public KCLEffect(int type, string name)
            {
                Type = type;
                Name = name;
            }

            public override string ToString() => Name;
        }

        public enum Effect
        {
            None,
            Road,
            Wall
        }
    }
}

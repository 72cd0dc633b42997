/*
 * Holds three 64-slot caches of MatAnmResult, ScaleCacheEntry and EvpCacheEntry objects, and the
 * constructor fills every slot, so callers can write into any entry without a null check.
 */
using LibFoundation.Math;

namespace LibNitro.G3D {
	public class RSOnGlb {
		public MatAnmResult[] MatCache = new MatAnmResult[64];
		public ScaleCacheEntry[] ScaleCache = new ScaleCacheEntry[64];
		public EvpCacheEntry[] EvpCache = new EvpCacheEntry[64];

		public class ScaleCacheEntry {
			public Vector3 S;
			public Vector3 Inv;
		}

		public class EvpCacheEntry {
			public Matrix44 M;
			public Matrix33 N;
		}
		
		public RSOnGlb() {
			// 0x40 is 64, the length of each array.
			for (int i = 0; i < 0x40; i++) {
				MatCache[i] = new MatAnmResult();
			}

			for (int i = 0; i < 0x40; i++) {
				ScaleCache[i] = new ScaleCacheEntry();
				EvpCache[i] = new EvpCacheEntry();
			}
		}
	}
}

/*
 * The sound archive's sequence names and records.
 */
using System.Linq;
using System.Text;
using LibNitro.SND;
using Xunit;

namespace Tests
{
    public class SdatTests
    {
        [Fact]
        public void ListsSequencesWithGaps()
        {
            // Three sequence records with the middle one null, which leaves a gap at index 1.
            byte[] info = SampleImage.SdatBlock("INFO", new byte[12], null, new byte[12]);
            var sdat = new SDAT(SampleImage.BuildSdat(SampleImage.SdatBlock("SYMB", Encoding.ASCII.GetBytes("SEQ_A\0"), null, Encoding.ASCII.GetBytes("SEQ_C\0")), info));

            // The gap reads back as a null entry in both the INFO records and the SYMB names, so
            // the indices stay aligned.
            Assert.Equal(new[] {true, false, true}, sdat.InfoBlock.SequenceInfos.Entries.Select(e => e != null));
            Assert.Equal(new[] {"SEQ_A", null, "SEQ_C"}, sdat.SymbolBlock.SequenceSymbols.Entries);
            // An archive built without a SYMB block reads with no symbol block at all.
            Assert.Null(new SDAT(SampleImage.BuildSdat(null, info)).SymbolBlock);
        }
    }
}

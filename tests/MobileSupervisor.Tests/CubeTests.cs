/*
 * Tests CubePresenter's trailer spec lookups, the cube worked out for a four-section trailer, and
 * saving a cube on a manifest. Manifest 1 holds a loaded bill and manifest 2 only a pending one,
 * and that decides whether a zero or a non-zero cube is accepted. Each save checks a cube
 * timestamp and hands back a new one, so a later save must pass the value the previous call
 * returned.
 */
using System;
using System.Data;
using System.Linq;
using Xunit;
using ZaltatecIT.MobileSupervisor.Presenters;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace MobileSupervisor.Tests
{
    public class CubeTests : TestDatabase
    {
        /// <summary>
        /// Cube timestamp for the first save of a manifest. The first Update with it succeeds, and
        /// once a cube is stored it is stale and gives FMA0002.
        /// </summary>
        const string NotCubed = "0001-01-01.00.00.00.000000";
        readonly CubePresenter presenter;

        public CubeTests()
        {
            presenter = new CubePresenter(View);
            // Per length, the spec rows give section count, section feet, width, height, section
            // cube and trailer cube. For example, 13.25 × 8 × 8 = 848 and 4 × 848 = 3392 for the
            // 53-foot trailer.
            DataAccess.Execute(@"
INSERT INTO TRAILERSPEC VALUES (28, 4, 7, 8, 8, 448, 1792), (53, 4, 13.25, 8, 8, 848, 3392);
INSERT INTO MANIFEST (ID, MANIFESTNUMBER, ORIGINID, DESTINATIONID, CURRENTID, UNIT, UPDATETIMESTAMP) VALUES
  (1, '00100001', 10, 20, 10, '530101', @p0), (2, '00100002', 10, 20, 10, '530102', @p0);
INSERT INTO BILL (ID, BILLNUMBER, ORIGINFACILITYID, DESTINATIONFACILITYID, CURRENTFACILITYID, DUEDATETIME, UPDATETIMESTAMP) VALUES
  (1, '1000000017', 10, 20, 10, @p0, @p0), (2, '1000000025', 10, 20, 10, @p0, @p0);
INSERT INTO MANIFESTDETAIL (MANIFESTID, BILLID, DETAILSTATUS, UPDATETIMESTAMP) VALUES (1, 1, 'L', @p0), (2, 2, 'P', @p0);",
                "2026-12-13-06.00.00.000000");
        }

        /// <summary>
        /// Uses the same floor and height percentages for all four sections. The 53 passed here is
        /// stored as the trailer length, as the later check on TRAILERLENGTH shows.
        /// </summary>
        DataTable Update(long manifestId, string timestamp, short floor, short height, out string status, out string newTimestamp)
        {
            status = "";
            newTimestamp = "";
            return presenter.updateManifestCubing(ref status, timestamp, manifestId, floor, height, floor, height, floor, height, floor, height,
                0, 53, 0, ref newTimestamp);
        }

        [Fact]
        public void TrailerLengthsAndSpecs_AreListedAndTyped()
        {
            string status = "";
            DataTable lengths = presenter.getTrailerLengthsDrop(ref status);
            string joined = string.Join(",", lengths.Rows.OfType<DataRow>().Select(x => string.Join(" ; ", x.ItemArray)));
            // Each row's values are joined with " ; " before splitting on commas. Convert.ToInt32
            // only passes if every row has a single column, holding 28 and then 53.
            Assert.Equal(new[] { 28, 53 }, joined.Split(',').Select(p => Convert.ToInt32(p)));

            DataRow spec = presenter.getTrailerSpecsByLength(ref status, 53).Rows[0];
            Assert.Equal("N", status);
            Assert.Equal(13.25m, spec.Field<decimal>("Sectionfeet"));
            Assert.Equal(848m, spec.Field<decimal>("SectionCube"));
            Assert.Equal(3392m, spec.Field<decimal>("TrailerCube"));
            Assert.Equal("FMA0007", presenter.getTrailerSpecsByLength(ref status, 20).Rows[0]["CODE"]);
        }

        [Fact]
        public void CalcManifestCubing_CubesEachSectionAndTheLeg()
        {
            string status = "";
            int count = 0, unload = 0, loaded = 0, thisLegFeet = 0, total = 0, cubeThisLeg = 0;
            // Four sections given as floor/height percentage pairs: 100/80, 100/80, 80/80 and
            // 80/80, on a 53-foot trailer.
            presenter.calcManifestCubing(ref status, ref count, 100, 80, ref unload, 100, 80, ref loaded, 80, 80, ref thisLegFeet,
                80, 80, ref total, ref cubeThisLeg, 53);

            // Sections of 13.25 x 8 x 8 = 848 cu ft: 100% x 80% fills 678, 80% x 80% fills 543.
            Assert.Equal("N", status);
            Assert.Equal(678 + 678 + 543 + 543, total);
            // 2442 of 3392 cubic feet is 71.99%, shown as 72 this leg. The unload figure is the
            // remainder, 3392 − 2442 = 950.
            Assert.Equal(72, cubeThisLeg);
            Assert.Equal(3392 - total, unload);
            Assert.Equal(4, count);

            // A zero length has no spec and is refused with FMA0008.
            Assert.Equal("FMA0008", presenter.calcManifestCubing(ref status, ref count, 0, 0, ref unload, 0, 0, ref loaded, 0, 0,
                ref thisLegFeet, 0, 0, ref total, ref cubeThisLeg, 0).Rows[0]["CODE"]);
        }

        [Fact]
        public void UpdateManifestCubing_StoresTheCubeOnTheManifest()
        {
            string status = "", newTimestamp;
            // A manifest that has never been cubed has no cube row yet, which is reported as
            // FMA0004.
            Assert.Equal("FMA0004", presenter.getManifestCubing(ref status, 1).Rows[0]["CODE"]);

            Update(1, NotCubed, 50, 50, out status, out newTimestamp);
            Assert.Equal("N", status);

            DataRow cube = presenter.getManifestCubing(ref status, 1).Rows[0];
            Assert.Equal("N", status);
            Assert.Equal(newTimestamp, cube["CHARUPDATETIMESTAMP"]);
            Assert.Equal(53, Convert.ToInt32(cube["TRAILERLENGTH"].ToString()));
            Assert.Equal((short)50, cube.Field<short>("TRAILERCFLOORPCT"));
            // 50% floor by 50% height fills 848 × 0.25 = 212 of each section. Four such sections
            // make 848 of 3392, so the cube this leg is 25.
            Assert.Equal((short)212, cube.Field<short>("TRAILERDCUBE"));
            Assert.Equal(25L, cube["TRAILERCUBETHISLEG"]);

            Assert.Equal("FMA0002", Update(1, NotCubed, 60, 60, out status, out _).Rows[0]["CODE"]);
        }

        [Fact]
        public void UpdateManifestCubing_CubeMustMatchLoadedBills()
        {
            string status, ignored, stored;
            Update(1, NotCubed, 50, 50, out status, out stored);
            // Manifest 1 carries a loaded bill, so an all-zero cube is refused (FMA0134). The
            // refusal still writes a timestamp into stored.
            Assert.Equal("FMA0134", Update(1, stored, 0, 0, out status, out stored).Rows[0]["CODE"]);
            // The page keeps the timestamp it gets back and saves the corrected cube.
            Update(1, stored, 40, 40, out status, out ignored);
            Assert.Equal("N", status);
            // Manifest 2 has only a pending detail, so a non-zero cube is refused with FMA0135 and
            // status Y, while a zero cube is saved.
            Assert.Equal("FMA0135", Update(2, NotCubed, 50, 50, out status, out ignored).Rows[0]["CODE"]);
            Assert.Equal("Y", status);
            Update(2, NotCubed, 0, 0, out status, out ignored);
            Assert.Equal("N", status);
        }
    }
}

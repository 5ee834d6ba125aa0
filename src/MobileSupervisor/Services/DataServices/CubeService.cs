using System;
using System.Data;
using System.Linq;
using ZaltatecIT.MobileSupervisor.Services.Entities;

namespace ZaltatecIT.MobileSupervisor.Services.DataServices
{
    /// <summary>
    /// Trailer cubing: the specs of each trailer length, and how full a manifest's trailer is, from the
    /// floor and height % the supervisor enters for its four sections A-D.
    /// </summary>
    public static class CubeService
    {
        static readonly string[] sections = { "A", "B", "C", "D" };

        /// <summary>What a set of floor and height % fills, section by section and in all.</summary>
        class Cubing
        {
            public int[] SectionFeet = new int[4];
            public int TrailerCube;
            public int TotalFeet;
            public int CubeThisLeg;
        }

        public static DataTable GetTrailerLengthsDrop(LoginType login, ref string status)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            status = "N";
            return DataAccess.Query("SELECT TRAILERLENGTH FROM TRAILERSPEC ORDER BY TRAILERLENGTH");
        }

        public static DataTable GetTrailerSpecsByLength(LoginType login, ref string status, int trailerLength)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable spec = Spec(trailerLength);
            if (spec.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0007", "No trailer specs for length " + trailerLength + ".");
            status = "N";
            return spec;
        }

        /// <summary>The manifest's stored cubing, one row; FMA0004 while it has none.</summary>
        public static DataTable GetManifestCubing(LoginType login, ref string status, long manifestId)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            DataTable cube = DataAccess.Query("SELECT *, UPDATETIMESTAMP AS CHARUPDATETIMESTAMP FROM MANIFESTCUBE WHERE MANIFESTID = @p0", manifestId);
            if (cube.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "Manifest " + manifestId + " is not cubed.");
            status = "N";
            return DataAccess.Retype(cube, typeof(short), sections.SelectMany(s => new[]
                { "TRAILER" + s + "FLOORPCT", "TRAILER" + s + "HEIGHTPCT", "TRAILER" + s + "CUBE" }).ToArray());
        }

        /// <summary>
        /// Results: count = sections holding freight, unloadCube = cubic feet left empty, loadedCube,
        /// loadThisLeg and totalCube = cubic feet filled, cubeThisLeg = % of the trailer cube filled.
        /// </summary>
        public static DataTable CalcManifestCubing(LoginType login, ref string status, short[] floorPct, short[] heightPct,
            int trailerLength, ref int count, ref int unloadCube, ref int loadedCube, ref int loadThisLeg, ref int totalCube, ref int cubeThisLeg)
        {
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            Cubing cube;
            DataTable refusal = Calculate(out status, trailerLength, floorPct, heightPct, out cube);
            if (refusal != null)
                return refusal;
            count = cube.SectionFeet.Count(feet => feet > 0);
            unloadCube = cube.TrailerCube - cube.TotalFeet;
            loadedCube = loadThisLeg = totalCube = cube.TotalFeet;
            cubeThisLeg = cube.CubeThisLeg;
            return new DataTable();
        }

        /// <summary>
        /// Cubes the four sections: each fills round(floor% x height% x section cube) cubic feet, where the
        /// section cube is section feet x height x width (as the page's own per-section %); the leg's cube
        /// is the feet filled as a rounded % of the trailer cube. Returns an error table, or null with the result.
        /// </summary>
        static DataTable Calculate(out string status, int trailerLength, short[] floorPct, short[] heightPct, out Cubing result)
        {
            result = null;
            status = null;
            if (trailerLength == 0)
                return DataAccess.Error(out status, "FMA0008", "Trailer length cannot be zero.");
            if (floorPct.Concat(heightPct).Any(p => p < 0 || p > 100))
                return DataAccess.Error(out status, "FMA0027", "Percentages run from 0 to 100.");
            DataTable spec = Spec(trailerLength);
            if (spec.Rows.Count == 0)
                return DataAccess.Error(out status, "FMA0004", "No trailer specs for length " + trailerLength + ".");
            DataRow row = spec.Rows[0];
            double sectionCube = (double)((decimal)row["Sectionfeet"] * (decimal)row["TrailerHeight"] * (decimal)row["TrailerWidth"]);
            result = new Cubing { TrailerCube = (int)(decimal)row["TrailerCube"] };
            for (int i = 0; i < 4; i++)
                result.SectionFeet[i] = (int)Math.Round(floorPct[i] / 100.0 * sectionCube * (heightPct[i] / 100.0));
            result.TotalFeet = result.SectionFeet.Sum();
            result.CubeThisLeg = (int)Math.Round((double)result.TotalFeet / result.TrailerCube * 100);
            status = "N";
            return null;
        }

        /// <summary>
        /// Stores the cubing on the manifest, recomputed from the section figures (the page's totals are
        /// only set on a path it never takes). A trailer with loaded bills must have cube, one without none.
        /// </summary>
        public static DataTable UpdateManifestCubing(LoginType login, ref string status, string updateTimestamp, long manifestId,
            short[] floorPct, short[] heightPct, long trailerLength, ref string newTimestamp)
        {
            // The page keeps whatever comes back as its timestamp, also after a refusal it lets the user correct.
            newTimestamp = updateTimestamp;
            if (!DataAccess.ValidSession(login))
                return DataAccess.SessionError(out status);
            if (DataAccess.Scalar("SELECT ID FROM MANIFEST WHERE ID = @p0", manifestId) == null)
                return DataAccess.Error(out status, "FMA0004", "Manifest " + manifestId + " not found.");
            Cubing cube;
            DataTable refusal = Calculate(out status, (int)trailerLength, floorPct, heightPct, out cube);
            if (refusal != null)
                return refusal;
            long loaded = (long)DataAccess.Scalar("SELECT COUNT(*) FROM MANIFESTDETAIL WHERE MANIFESTID = @p0 AND DETAILSTATUS = 'L'", manifestId);
            if (loaded > 0 && cube.TotalFeet == 0)
                return DataAccess.Error(out status, "FMA0134", "Trailer cube cannot be 0 if bills are loaded.");
            if (loaded == 0 && cube.TotalFeet != 0)
                return DataAccess.Error(out status, "FMA0135", "Trailer cube must be 0 if no bills are loaded.");
            string now = DataAccess.Timestamp();
            object[] values =
            {
                manifestId, trailerLength,
                floorPct[0], heightPct[0], cube.SectionFeet[0], floorPct[1], heightPct[1], cube.SectionFeet[1],
                floorPct[2], heightPct[2], cube.SectionFeet[2], floorPct[3], heightPct[3], cube.SectionFeet[3],
                cube.TotalFeet, cube.CubeThisLeg, now, updateTimestamp
            };
            // The first save of a manifest inserts; later ones must carry the stored timestamp.
            bool saved = DataAccess.InTransaction(() =>
            {
                object stored = DataAccess.Scalar("SELECT UPDATETIMESTAMP FROM MANIFESTCUBE WHERE MANIFESTID = @p0", manifestId);
                if (stored == null)
                    return DataAccess.Execute("INSERT INTO MANIFESTCUBE VALUES (" + string.Join(", ", Enumerable.Range(0, 17).Select(i => "@p" + i)) + ")",
                        values.Take(17).ToArray()) == 1;
                return DataAccess.Execute(@"UPDATE MANIFESTCUBE SET TRAILERLENGTH = @p1,
TRAILERAFLOORPCT = @p2, TRAILERAHEIGHTPCT = @p3, TRAILERACUBE = @p4, TRAILERBFLOORPCT = @p5, TRAILERBHEIGHTPCT = @p6, TRAILERBCUBE = @p7,
TRAILERCFLOORPCT = @p8, TRAILERCHEIGHTPCT = @p9, TRAILERCCUBE = @p10, TRAILERDFLOORPCT = @p11, TRAILERDHEIGHTPCT = @p12, TRAILERDCUBE = @p13,
TRAILERTOTALCUBE = @p14, TRAILERCUBETHISLEG = @p15, UPDATETIMESTAMP = @p16
WHERE MANIFESTID = @p0 AND UPDATETIMESTAMP = @p17", values) == 1;
            });
            if (!saved)
                return DataAccess.Error(out status, "FMA0002", "The manifest's cubing has changed. Please refresh.");
            newTimestamp = now;
            status = "N";
            return new DataTable();
        }

        static DataTable Spec(int trailerLength)
        {
            DataTable spec = DataAccess.Query(@"
SELECT TRAILERLENGTH AS Trailerlength, TRAILERSECTIONS AS Trailersections, SECTIONFEET AS Sectionfeet, TRAILERHEIGHT AS TrailerHeight,
       TRAILERWIDTH AS TrailerWidth, SECTIONCUBE AS SectionCube, TRAILERCUBE AS TrailerCube
FROM TRAILERSPEC WHERE TRAILERLENGTH = @p0", trailerLength);
            return DataAccess.Retype(spec, typeof(decimal), "Trailerlength", "Trailersections", "Sectionfeet", "TrailerHeight",
                "TrailerWidth", "SectionCube", "TrailerCube");
        }
    }
}

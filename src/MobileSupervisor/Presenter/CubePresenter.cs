/*
 * Passes trailer length and spec lookups, and manifest cubing requests, to CubeService with the
 * view's session. Cubing works with four trailer sections, A to D, each with a floor figure and a
 * height figure. Before each call this class packs those figures into two four-element arrays in
 * that order. The calculation returns its count and cube figures through ref arguments.
 */
using System.Data;
using ZaltatecIT.MobileSupervisor.Presenter.ViewInterfaces;
using ZaltatecIT.MobileSupervisor.Services.DataServices;

namespace ZaltatecIT.MobileSupervisor.Presenters
{
    /// <summary>
    /// Trailer lengths and specs, and the cubing of a manifest's trailer: calculating it and storing it.
    /// </summary>
    public class CubePresenter
    {
        readonly ICubeView view;

        public CubePresenter(ICubeView view)
        {
            this.view = view;
        }

        public DataTable getTrailerLengthsDrop(ref string status)
        {
            return CubeService.GetTrailerLengthsDrop(view.objLoginType, ref status);
        }

        public DataTable getTrailerSpecsByLength(ref string status, int trailerLength)
        {
            return CubeService.GetTrailerSpecsByLength(view.objLoginType, ref status, trailerLength);
        }

        public DataTable getManifestCubing(ref string status, long manifestId)
        {
            return CubeService.GetManifestCubing(view.objLoginType, ref status, manifestId);
        }

        public DataTable calcManifestCubing(ref string status, ref int count, short floorA, short heightA, ref int unloadCube,
            short floorB, short heightB, ref int loadedCube, short floorC, short heightC, ref int loadThisLeg,
            short floorD, short heightD, ref int totalCube, ref int cubeThisLeg, int trailerLength)
        {
            // Index 0 of each array is section A and index 3 is section D, so a floor and a height
            // at the same index belong to the same section. Reordering either array would pair the
            // wrong figures, for example section B's floor with section C's height.
            return CubeService.CalcManifestCubing(view.objLoginType, ref status, new[] { floorA, floorB, floorC, floorD },
                new[] { heightA, heightB, heightC, heightD }, trailerLength, ref count, ref unloadCube, ref loadedCube,
                ref loadThisLeg, ref totalCube, ref cubeThisLeg);
        }

        /// <summary>totalCube and cubeThisLeg are recomputed from the section figures by the service.</summary>
        public DataTable updateManifestCubing(ref string status, string updateTimestamp, long manifestId, short floorA, short heightA,
            short floorB, short heightB, short floorC, short heightC, short floorD, short heightD, int totalCube, long trailerLength, short cubeThisLeg,
            ref string newTimestamp)
        {
            // The arrays use the same A to D order as the calculation. newTimestamp is ref so the
            // service can hand back a new timestamp value, while updateTimestamp is sent in as
            // given.
            return CubeService.UpdateManifestCubing(view.objLoginType, ref status, updateTimestamp, manifestId,
                new[] { floorA, floorB, floorC, floorD }, new[] { heightA, heightB, heightC, heightD }, trailerLength, ref newTimestamp);
        }
    }
}

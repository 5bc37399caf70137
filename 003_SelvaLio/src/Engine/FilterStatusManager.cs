/*
 * Reads and sets the engine's filter status through FilterData. GetStatus seeds Disable and 0
 * before the ref call, so those values come back if the engine writes nothing. IsFilterActive uses
 * GetStatus.
 */
namespace SelvaLio.Engine
{
    /// <summary>
    /// The filter's status and pause period (minutes) as the engine keeps them.
    /// </summary>
    public static class FilterStatusManager
    {
        public static void GetStatus(out FilterData.StatusFilter status, out double period)
        {
            status = FilterData.StatusFilter.Disable;
            period = 0;
            FilterData.GetStatusFilter(ref status, ref period);
        }

        public static void SetStatus(FilterData.StatusFilter status, double period = 0)
        {
            FilterData.ChangeStatusFilter(status, period);
        }

        public static bool IsFilterActive()
        {
            GetStatus(out FilterData.StatusFilter status, out _);
            return status == FilterData.StatusFilter.Active;
        }
    }
}

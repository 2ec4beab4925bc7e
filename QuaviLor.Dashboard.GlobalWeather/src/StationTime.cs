/*
 * Internal two-valued enum marking a station as in day or night.
 */
namespace QuaviLor.Dashboard.GlobalWeather
{
    enum StationTime
    {
        Day,
        Night
    }
}

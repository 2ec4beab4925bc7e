/*
 * Converts a weather report from the service into one of the GIF images embedded under
 * QuaviLor.Dashboard.GlobalWeather.Images, along with display text. GlobalWeatherControl calls it
 * on its worker thread after each successful fetch.
 */
using System.Drawing;
using System.Reflection;
using QuaviLor.Dashboard.GlobalWeather.com.capescience.live;

namespace QuaviLor.Dashboard.GlobalWeather
{
	/// <summary>
	/// Summary description for WeatherClass.
	/// </summary>
	public class WeatherClass
	{
		/// <summary>
		/// Turns a report into a picture, temperature text and a condition key. Phen receives the
		/// same key used to pick the picture: the first reported phenomenon, such as "rain", or
		/// the day or night key when the report has none.
		/// </summary>
		public static void RetrieveWeatherInfo(WeatherReport report, out Bitmap weatherBmp, out string Temperature, out string Phen)
		{
			StationTime WeatherTime = StationTime.Day;
			string condition;

			// Day or night comes from the hour of the report's timestamp: hours 0 to 4 and 21 to
			// 23 count as night, and hours 5 to 20 count as day.
			if(report.timestamp.Hour < 5 | report.timestamp.Hour > 20)
			{
				WeatherTime = StationTime.Night;
				condition = "defernight";
			}
			else
			{
				WeatherTime = StationTime.Day;
				condition = "deferday";
			}
				

			
			// When a report has no temperature, the message text goes to the label instead of a
			// value.
			if(report.temperature == null)
			{
				Temperature = "Could not get temperature";
			}
			else
			{
				Temperature = report.temperature.@string;
			}


			if(report.phenomena != null && report.phenomena.Length > 0)
				condition = report.phenomena[0].type.ToString().ToLower();

			string img;
			// For a report at hour 22 whose first phenomenon is rain, WeatherTime is Night, so img
			// is night_showers.gif and Phen is rain. Any key not listed here falls to unknown.gif.
			switch(condition)
			{				
				case "cloud":
					img = "cloud.gif";
					break;
				case "drizzle":
					img = "drizzle.gif";
					break;
				case "dust":
					img = "dust.gif";
					break;
				case "duststorm":
					img = "dust.gif";
					break;
				case "fog":
					img = "fog.gif";
					break;
				case "haze":
					img = "haze.gif";
					break;
				case "ice_pellets":
					img = "hail.gif";
					break;
				case "small_hail":
					img = "hail.gif";
					break;
				case "large_hail":
					img = "hail.gif";
					break;
				case "lightning":
					img = "lightning.gif";
					break;
				case "mist":
					img = "mist.gif";
					break;
				case "partly_cloudy":
					if(WeatherTime == StationTime.Day)
						img = "partly_cloudy.gif";
					else
						img = "night_cloudy.gif";
					break;
				case "precipitation":
					if(WeatherTime == StationTime.Day)
						img = "sunshowers.gif";
					else
						img = "night_showers.gif";
					
					break;
				case "rain":
					if(WeatherTime == StationTime.Day)
						img = "rain.gif";
					else
						img = "night_showers.gif";
					break;
				case "sand":
					img = "sand.gif";
					break;
				case "sandstorm":
					img = "sandstorm.gif";
					break;
				case "showers":
					if(WeatherTime == StationTime.Day)
						img = "rain.gif";
					else
						img = "night_showers.gif";
					break;
				case "smoke":
					img = "smoke.gif";
					break;
				case "snow":
					if(WeatherTime == StationTime.Day)
						img = "snow.gif";
					else
						img = "night_snow.gif";
					break;
				case "snow_grains":
					if(WeatherTime == StationTime.Day)
						img = "snow.gif";
					else
						img = "night_snow.gif";
					break;
				case "squalls":
					img = "squall.gif";
					break;
				case "thunderstorm":
					img = "thunderstorm.gif";
					break;
				case "tornadic":
					img = "tornadic.gif";
					break;
				case "towering_cumulus":
					img = "towering_cumulus.gif";
					break;
				case "defernight":
					img = "night.gif";
					break;
				case "deferday":
					img = "sunny.gif";
					break;
				default:
					img = "unknown.gif";
					break;
			}

			// Each file name chosen above must exist as an embedded resource under this prefix.
			weatherBmp = 
				new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("QuaviLor.Dashboard.GlobalWeather.Images." + img));
			Phen = condition;
			return;
		}
	}
}

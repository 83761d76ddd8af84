/*
 * Holds a date, a summary and a Celsius reading, and derives Fahrenheit from it with truncation.
 */
namespace EvbeLio.GALBEDEX.API
{
    public class WeatherForecast
    {
        public DateTime Date { get; set; }

        public int TemperatureC { get; set; }

        public int TemperatureF => 32 + (int)(TemperatureC / 0.5556);

        public string Summary { get; set; }
    }
}

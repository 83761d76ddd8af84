/*
 * Starts the web API: builds a generic host with default configuration, logging and Kestrel, hands
 * service and pipeline setup to Startup, and runs until shutdown.
 */
using FendaNo.Comun;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;

namespace EvbeLio.GALBEDEX.API
{
    public class Program
    {
        public static void Main(string[] args)
        {
            CreateHostBuilder(args).Build().Run();
        }

        public static IHostBuilder CreateHostBuilder(string[] args) =>
            Host.CreateDefaultBuilder(args)
                .ConfigureWebHostDefaults(webBuilder =>
                {
                    webBuilder.UseStartup<Startup>();
                });
    }
}

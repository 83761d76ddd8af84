/*
 * Entry point that loads the log4net settings from log4net.config first, then builds and runs the
 * ASP.NET Core web host, which is configured by Startup.
 */
using log4net.Repository;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using System.IO;

namespace EvbeLio.PP.API
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Inicializa log4net usando el archivo log4net.config
            var logRepository = log4net.LogManager.GetRepository(System.Reflection.Assembly.GetEntryAssembly());
            // The file name is relative, so it is resolved against the process's current working
            // directory.
            log4net.Config.XmlConfigurator.Configure(logRepository, new FileInfo("log4net.config"));
           


            // Runs after logging is configured, so logging during startup uses those settings.
            CreateWebHostBuilder(args).Build().Run();
        }

        public static IWebHostBuilder CreateWebHostBuilder(string[] args) =>
             WebHost.CreateDefaultBuilder(args)
                .UseStartup<Startup>();
    }

}

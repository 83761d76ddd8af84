/*
 * Entry point of the web API: configures log4net from a file, then builds and runs the default
 * ASP.NET Core host with Startup, blocking until the host shuts down.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using System.IO;

namespace EvbeLio.PE.API
{
    public class Program
    {
        public static void Main(string[] args)
        {
            // Inicializa log4net usando el archivo log4net.config (Motor registra con log4net).
            var logRepository = log4net.LogManager.GetRepository(System.Reflection.Assembly.GetEntryAssembly());
            // The relative path resolves against the process's current directory.
            log4net.Config.XmlConfigurator.Configure(logRepository, new FileInfo("log4net.config"));

            CreateWebHostBuilder(args).Build().Run();
        }

        public static IWebHostBuilder CreateWebHostBuilder(string[] args) =>
             WebHost.CreateDefaultBuilder(args)
                .UseStartup<Startup>();
    }
}

/*
 * Configures the web application's dependency injection and request pipeline. ConfigureServices
 * registers MVC, in-memory session, cookie authentication and a custom authorization policy, then
 * calls ConfigurarServicios. ConfigurarServicios binds the Settings and SettingsTO sections and
 * registers the five EF Core contexts for either SQL Server or Oracle. It also registers
 * per-request Motor and AuditoriaInfo_M objects built from those contexts and the signed-in user's
 * name. Configure then wires the middleware in the order that routing and authorization depend on,
 * and maps the four area routes ahead of the default route.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using FendaNo.Web.Authorization;
using FendaNo.Web.Services;
using Microsoft.AspNetCore.Authentication.Cookies;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Oracle.EntityFrameworkCore;
using System;

namespace FendaNo.Web
{
    public class Startup
    {
        public Startup(Microsoft.Extensions.Configuration.IConfiguration configuration, Microsoft.AspNetCore.Hosting.IWebHostEnvironment environment)
        {
            Configuration = configuration;
            Environment = environment;
        }

        public Microsoft.Extensions.Configuration.IConfiguration Configuration { get; }
        public Microsoft.AspNetCore.Hosting.IWebHostEnvironment Environment { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(Microsoft.Extensions.DependencyInjection.IServiceCollection services)
        {
            // Runtime compilation is added only in Development, so edited Razor views are
            // recompiled without a rebuild; other environments use the views compiled with the
            // project.
            var mvcBuilder = services.AddControllersWithViews();
            if (Environment.IsDevelopment())
                mvcBuilder.AddRazorRuntimeCompilation();

            // Registers IHttpContextAccessor, which the Motor and AuditoriaInfo_M factories in
            // ConfigurarServicios use to read the current user's name.
            services.AddHttpContextAccessor();

            // Session data lives in this process's memory cache, so it is lost on restart and is
            // not shared between server instances.
            services.AddDistributedMemoryCache();
            services.AddSession(options =>
            {
                // Session expires after 30 idle minutes, the same span as the authentication
                // cookie below; IsEssential lets the session cookie be written even where
                // cookie-consent checks would block non-essential cookies.
                options.IdleTimeout = TimeSpan.FromMinutes(30);
                options.Cookie.HttpOnly = true;
                options.Cookie.IsEssential = true;
            });


            // Runs before authentication is registered; it binds settings and registers the data
            // contexts and the per-request services.
            ConfigurarServicios(services);


            // Hosted services start with the host and run for the application's whole lifetime,
            // outside any HTTP request.
            services.AddHostedService<ProcesoHostedService>();

            // The scheme name "Cookies" is the value of
            // CookieAuthenticationDefaults.AuthenticationScheme, and passing it here makes it the
            // default scheme.
            services.AddAuthentication("Cookies")
            .AddCookie(options =>
            {
                options.AccessDeniedPath = "/Home/AccesoDenegado";
                options.Cookie.HttpOnly = true;
                options.ExpireTimeSpan = TimeSpan.FromMinutes(30);
                options.LoginPath = "/Seguridad/Login";
                // With sliding expiration, the 30-minute cookie is reissued when a request arrives
                // after more than half its lifetime has passed, so an active user stays signed in.
                options.SlidingExpiration = true;
            });

            // The handler is a singleton, so any dependency it takes from the container is created
            // once for the application's lifetime.
            services.AddSingleton<IAuthorizationHandler, GalbedexAuthorizationHandler>();
            services.AddAuthorization(options =>
            {
                // Endpoints that name this policy are allowed only when the handler registered
                // above marks GalbedexAuthorizationRequirement as met.
                options.AddPolicy("GalbedexAuthorization", policy =>
                             policy.AddRequirements(new GalbedexAuthorizationRequirement()));
            });
        }

        /// <summary>
        /// Binds configuration, chooses the database provider and registers the contexts. The
        /// connection-string locals are captured by the factory lambdas further down, and those
        /// lambdas read them when a scope resolves the service.
        /// </summary>
        private void ConfigurarServicios(Microsoft.Extensions.DependencyInjection.IServiceCollection services)
        {
            var settings = new Settings_M();
            // Bind fills the existing object from the Settings section; keys missing from
            // configuration leave the object's own defaults.
            Configuration.Bind("Settings", settings);

            var settingsTO = new Settings_M_TO();
            Configuration.Bind("SettingsTO", settingsTO);

            // The retry policy is built once here from IntentosMaximos and TiempoEspera and stored
            // on the settings object before registration, so every consumer of the Settings_M
            // singleton shares the same policy.
            settings.ClienteHttpConfig.PollyConfig.PoliticaReintentos = PollyConfig.ObtenerPoliticaReintentos(settings.ClienteHttpConfig.PollyConfig.IntentosMaximos, settings.ClienteHttpConfig.PollyConfig.TiempoEspera);


            // Registered as ready-made instances, so the values bound at startup hold for the
            // application's lifetime; later configuration reloads do not change them.
            services.AddSingleton(settings);
            services.AddSingleton(settingsTO);

            #region boc - variablescadenaconexion
            // These are assigned only in the Oracle branch below, and Motor and AuditoriaInfo_M
            // receive whatever value they hold.
            string cadenaConexionGN = "";
            string cadenaConexionFM = "";
            string cadenaConexionPen = "";
            #endregion

            #region boc - desencriptarclavebd
            string servidorGN = Configuration.GetConnectionString("GeneralServidor");
            string usuarioGN = Configuration.GetConnectionString("GeneralUsuarioBD");
            string claveGN = Configuration.GetConnectionString("GeneralClave");
            // Each stored password passes through Util.Desencriptar before use; only the Oracle
            // branch puts the results into a connection string.
            claveGN = Util.Desencriptar(claveGN);

            string servidorFM = Configuration.GetConnectionString("FMServidor");
            string usuarioFM = Configuration.GetConnectionString("FMUsuarioBD");
            string claveFM = Configuration.GetConnectionString("FMClave");
            claveFM = Util.Desencriptar(claveFM);

            string servidorPen = Configuration.GetConnectionString("PensionadoServidor");
            string usuarioPen = Configuration.GetConnectionString("PensionadoUsuarioBD");
            string clavePen = Configuration.GetConnectionString("PensionadoClave");
            clavePen = Util.Desencriptar(clavePen);
            #endregion

            // ProveedorBD picks the database. A value of 1 selects SQL Server with complete
            // connection strings taken from configuration, and 3 selects Oracle with strings
            // assembled from server, user and password parts. Any other value stops startup with
            // NotSupportedException.
            if (settings.ProveedorBD == 1)
            {
                // PEContexto and CertificacionContexto share the general database, and FMContexto
                // and AHContexto share the FM database; both the context and its options are
                // scoped, so each request gets its own instances.
                services.AddDbContext<PEContexto>(options
                    => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringGeneral")),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);

                services.AddDbContext<CertificacionContexto>(options
                    => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringGeneral")),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);

                services.AddDbContext<FMContexto>(options
                    => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringFM")),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);

                services.AddDbContext<AHContexto>(options
                    => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringFM")),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);

                services.AddDbContext<PensionadoContexto>(options
                    => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringPen")),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);

            }
            else if (settings.ProveedorBD == 3)
            {
                // Example: server srv1, user APP and password P give "Data Source=srv1;User
                // Id=APP;Password=P".
                cadenaConexionGN = $"Data Source={servidorGN};User Id={usuarioGN};Password={claveGN}";

                // Compatibility "11" makes the provider avoid SQL newer than Oracle 11, such as
                // OFFSET/FETCH paging. The Oracle provider for EF Core 10 takes 19 as its oldest.
                services.AddDbContext<PEContexto>(options => options.UseOracle(cadenaConexionGN, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);

                services.AddDbContext<CertificacionContexto>(options => options.UseOracle(cadenaConexionGN, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);


                cadenaConexionFM = $"Data Source={servidorFM};User Id={usuarioFM};Password={claveFM}";

                services.AddDbContext<FMContexto>(options => options.UseOracle(cadenaConexionFM, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);

                services.AddDbContext<AHContexto>(options => options.UseOracle(cadenaConexionFM, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);


                cadenaConexionPen = $"Data Source={servidorPen};User Id={usuarioPen};Password={clavePen}";

                services.AddDbContext<PensionadoContexto>(options => options.UseOracle(cadenaConexionPen, x => x.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)),
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped,
                    Microsoft.Extensions.DependencyInjection.ServiceLifetime.Scoped);
            }
            else
            {
                throw new System.NotSupportedException("Proveedor de BD no soportado");
            }


            // Motor is built once per scope from the contexts resolved in that same scope, so it
            // shares their instances, change tracking and transactions with anything else in the
            // request that uses them. Usuario is read from the current HttpContext, which exists
            // only while a request is being processed.
            services.AddScoped(serviceProvider =>
            {

                var contextoHttp = serviceProvider.GetService<Microsoft.AspNetCore.Http.IHttpContextAccessor>();
                var motor = new Motor
                {
                    AHContexto = serviceProvider.GetService<AHContexto>(),
                    FMContexto = serviceProvider.GetService<FMContexto>(),
                    PEContexto = serviceProvider.GetService<PEContexto>(),
                    CertificacionContexto = serviceProvider.GetService<CertificacionContexto>(),
                    PensionadoContexto = serviceProvider.GetService<PensionadoContexto>(),
                    Settings = serviceProvider.GetService<Settings_M>(),
                    SettingsTO = serviceProvider.GetService<Settings_M_TO>(),
                    Usuario = contextoHttp.HttpContext.User?.Identity?.Name,
                    CadenaConexionFM = cadenaConexionFM,
                    CadenaConexionGeneral = cadenaConexionGN,
                    CadenaConexionPensionado = cadenaConexionPen,
                };

                return motor;
            });

            // Carries the requesting user's name, the FM connection string and the shared
            // settings, and is built once per scope like Motor.
            services.AddScoped(serviceProvider =>
            {
                var contextoHttp = serviceProvider.GetService<Microsoft.AspNetCore.Http.IHttpContextAccessor>();
                var auditoriaInfo = new AuditoriaInfo_M
                {
                    Usuario = contextoHttp.HttpContext.User?.Identity?.Name,
                    CadenaConexion = cadenaConexionFM,
                    Settings = serviceProvider.GetService<Settings_M>()
                };

                return auditoriaInfo;
            });


            #region boc - configuraciones diversas

            // Request body limits for IIS, Kestrel and multipart forms are raised to the maximum
            // of their types, so large uploads and form values are not rejected by the servers'
            // default caps.
            services.Configure<Microsoft.AspNetCore.Builder.IISServerOptions>(options =>
            {
                options.MaxRequestBodySize = int.MaxValue;
            });
            services.Configure<Microsoft.AspNetCore.Server.Kestrel.Core.KestrelServerOptions>(options =>
            {
                options.Limits.MaxRequestBodySize = int.MaxValue;
            });
            services.Configure<Microsoft.AspNetCore.Http.Features.FormOptions>(options =>
            {
                options.ValueLengthLimit = int.MaxValue;
                options.MultipartBodyLengthLimit = long.MaxValue;
                options.MultipartHeadersLengthLimit = int.MaxValue;
            });

            #endregion
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline
        public void Configure(Microsoft.AspNetCore.Builder.IApplicationBuilder app)
        {

            // Development shows full exception details; other environments send errors to
            // /Home/Error and add HSTS headers so browsers keep using HTTPS.
            if (Environment.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Home/Error");
                app.UseHsts();
            }

            app.UseHttpsRedirection();
            app.UseStaticFiles();
            // Session and authentication run before routing, so later middleware and controllers
            // can read both the session and the signed-in user.
            app.UseSession();
            app.UseAuthentication();

            app.UseRouting();

            // Must sit between UseRouting and UseEndpoints, so it sees the selected endpoint's
            // authorization metadata, including the GalbedexAuthorization policy, before the
            // endpoint runs.
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // Area routes are registered before the default route because conventional routes
                // are tried in registration order; a path such as AH/Cliente/Index matches
                // AH_route and sets area AH.
                endpoints.MapAreaControllerRoute(
                    name: "AH_route",
                    areaName: "AH",
                    pattern: "AH/{controller}/{action}/{id?}"
                );
                endpoints.MapAreaControllerRoute(
                    name: "FM_route",
                    areaName: "FM",
                    pattern: "FM/{controller}/{action}/{id?}"
                );
                endpoints.MapAreaControllerRoute(
                    name: "PE_route",
                    areaName: "PE",
                    pattern: "PE/{controller}/{action}/{id?}"
                );
                endpoints.MapAreaControllerRoute(
                name: "Pensionado_route",
                areaName: "Pensionado",
                pattern: "Pensionado/{controller}/{action}/{id?}"
                );



                // Catch-all for controllers outside areas; an empty path resolves to Home/Index.
                endpoints.MapControllerRoute(
                    name: "default",
                    pattern: "{controller=Home}/{action=Index}/{id?}");


            });
        }
    }
}

/*
 * Configures the API's services and request pipeline. The host calls ConfigureServices first; it
 * delegates to helpers that register JWT bearer authentication, Swagger generation, a CORS policy,
 * the database contexts with per-request Motor and AuditoriaInfo_M objects, and then the scoped
 * business services. Configure then orders the middleware that uses those registrations. The
 * database provider, connection parts, Swagger text and signing key are all read from
 * IConfiguration once at startup. The connection strings assembled in ConfigurarMotor are captured
 * by the scoped factories, so each request's Motor carries them.
 */
using FendaNo.BD;
using FendaNo.BD.Contexto;
using FendaNo.Comun;
using FendaNo.Modelo.AH;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Http;
using Microsoft.IdentityModel.Tokens;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using EvbeLio.GALBEDEX.Interfaces;
using EvbeLio.GALBEDEX.Recursos;
using EvbeLio.GALBEDEX.Recursos.Utilidades;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using EvbeLio.GALBEDEX.Interfaces.ServiciosEntidad;
using EvbeLio.GALBEDEX.Negocio.ServiciosEntidad;
using SL.FendaNo.Negocio.ServiciosEntidad;
using Microsoft.EntityFrameworkCore;
using Oracle.EntityFrameworkCore;
using Microsoft.OpenApi.Models;

namespace EvbeLio.GALBEDEX.API
{
    public class Startup
    {
        public IConfiguration Configuration { get; }
        /// <summary>
        /// Name of the CORS policy: ConfigurarCors registers it under this string and Configure
        /// passes the same string to UseCors, so both must stay in step or no policy is applied.
        /// </summary>
        private readonly string MyAllowSpecificOrigins = "AllowAll";
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }
        

        /// <summary>
        /// Each Configurar step only adds registrations, so their order matters little, except that
        /// ConfigurarMotor can throw and abort startup before the business services are registered.
        /// </summary>
        public void ConfigureServices(IServiceCollection services)
        {

            // Names stay as written and case tells them apart: error bodies such as { error, Error, message }
            // otherwise collide and answer 500.
            services.AddControllers().AddJsonOptions(o => { o.JsonSerializerOptions.PropertyNamingPolicy = null; o.JsonSerializerOptions.PropertyNameCaseInsensitive = false; });
            services.AddHttpContextAccessor();
            services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();
            // Logging and exception handling are singletons, so one instance serves every request
            // and must not keep per-request state.
            services.AddSingleton<ILogService, LogService>();
            services.AddSingleton<IExceptionHandler, EvbeLio.GALBEDEX.Recursos.Utilidades.ExceptionHandler>();
            ConfigurarJwtBearer(services);
            ConfigurarSwagger(services);
            ConfigurarCors(services);
            ConfigurarMotor(services);
            ConfigurarServicios(services);
        }
        /// <summary>
        /// Makes JWT bearer the default for both authenticating and challenging, so endpoints that
        /// require authorization without naming a scheme use it, and unauthenticated calls receive
        /// its 401 challenge.
        /// </summary>
        public void ConfigurarJwtBearer(IServiceCollection services)
        {
           
            services.AddAuthentication(x =>
            {
                x.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
                x.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
            })
               .AddJwtBearer(x =>
               {
                   x.RequireHttpsMetadata = false;
                   // SaveToken keeps the raw token in the authentication properties, where it can
                   // later be read with GetTokenAsync("access_token").
                   x.SaveToken = true;
                   // The signing key is the ASCII bytes of Jwt:Key, so tokens must be signed with
                   // exactly those bytes; non-ASCII characters become '?', and a missing setting
                   // makes GetBytes throw when these options are first built.
                   var key = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Configuration["Jwt:Key"]));
                   // Token expiry and the signing key are checked, so an expired token or one
                   // signed with a different key fails validation.
                   x.TokenValidationParameters = new TokenValidationParameters
                   {
                       ValidateIssuer = false,
                       ValidateAudience = false,
                       ValidateLifetime = true,
                       ValidateIssuerSigningKey = true,
                       IssuerSigningKey = key,           
                   };

                   // When validation fails, NoResult keeps the handler from failing the request
                   // outright, and the OnStarting callback writes the exception message as a
                   // plain-text body just before the response, usually the 401 challenge, starts.
                   x.Events = new JwtBearerEvents
                   {
                       OnAuthenticationFailed = c =>
                       {
                           c.NoResult();
                           c.Response.OnStarting(async () =>
                           {
                               c.Response.ContentType = "text/plain";
                               await c.Response.WriteAsync(c.Exception.Message);
                           });
                           return Task.CompletedTask;
                       }
                   };
               });
        }
        private void ConfigurarMotor(IServiceCollection services)
        {
            // Binds the Settings section into one instance and computes the retry policy once from
            // IntentosMaximos and TiempoEspera. That same object is then registered as a
            // singleton, so every consumer shares the policy.
            var settings = new Settings_M();
            Configuration.Bind("Settings", settings);
            settings.ClienteHttpConfig.PollyConfig.PoliticaReintentos = PollyConfig.ObtenerPoliticaReintentos(settings.ClienteHttpConfig.PollyConfig.IntentosMaximos, settings.ClienteHttpConfig.PollyConfig.TiempoEspera);
            services.AddSingleton<Settings_M>(settings);

            string cadenaConexionGN = "";
            string cadenaConexionFM = "";
            string cadenaConexionPen = "";
            var gnServidor = Configuration.GetConnectionString("GeneralServidor");
            var gnUsuario = Configuration.GetConnectionString("GeneralUsuarioBD");
            var gnClaveEncriptada = Configuration.GetConnectionString("GeneralClave");
            // Credentials for all three databases are read and passed through Util.Desencriptar
            // before the provider is checked, so these calls run under either provider.
            var gnClave = Util.Desencriptar(gnClaveEncriptada);

            var fmServidor = Configuration.GetConnectionString("FMServidor");
            var fmUsuario = Configuration.GetConnectionString("FMUsuarioBD");
            var fmClaveEncriptada = Configuration.GetConnectionString("FMClave");
            var fmClave = Util.Desencriptar(fmClaveEncriptada);
            
            var penServidor = Configuration.GetConnectionString("PensionadoServidor");
            var penUsuario = Configuration.GetConnectionString("PensionadoUsuarioBD");
            var penClaveEncriptada = Configuration.GetConnectionString("PensionadoClave");
            var penClave = Util.Desencriptar(penClaveEncriptada);


            // Provider 1 uses SQL Server with whole connection strings taken from configuration,
            // and 3 uses Oracle with strings built from the parts above. Any other value, for
            // example 2, throws here and the host fails to start.
            if (settings.ProveedorBD == 1)
            {
                // PE and Certificacion share the General database, FM and AH share the FM
                // database, and Pensionado has its own.
                services.AddDbContext<PEContexto>(options => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringGeneral")));
                services.AddDbContext<CertificacionContexto>(options => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringGeneral")));
                services.AddDbContext<FMContexto>(options => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringFM")));
                services.AddDbContext<AHContexto>(options => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringFM")));
                services.AddDbContext<PensionadoContexto>(options => options.UseSqlServer(Configuration.GetConnectionString("ConnectionStringPen")));

            }
            else if (settings.ProveedorBD == 3)
            {
                // The format is Data Source=<server>;User Id=<user>;Password=<password>. The three
                // cadenaConexion variables are assigned only in this branch, so under provider 1
                // Motor and AuditoriaInfo_M receive their initial values.
                cadenaConexionGN = $"Data Source={gnServidor};User Id={gnUsuario};Password={gnClave}";
                // Compatibility "11" makes EF Core generate SQL that Oracle 11 accepts, for
                // example paging without OFFSET/FETCH. The Oracle provider for EF Core 10 takes 19 as its oldest.
                services.AddDbContext<PEContexto>(options => options.UseOracle(cadenaConexionGN, c => c.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)));
                services.AddDbContext<CertificacionContexto>(options => options.UseOracle(cadenaConexionGN, c => c.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)));

                cadenaConexionFM = $"Data Source={fmServidor};User Id={fmUsuario};Password={fmClave}";
                services.AddDbContext<FMContexto>(options => options.UseOracle(cadenaConexionFM, c => c.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)));
                services.AddDbContext<AHContexto>(options => options.UseOracle(cadenaConexionFM, c => c.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)));
                
                cadenaConexionPen = $"Data Source={penServidor};User Id={penUsuario};Password={penClave}";
                services.AddDbContext<PensionadoContexto>(options => options.UseOracle(cadenaConexionPen, c => c.UseOracleSQLCompatibility(OracleSQLCompatibility.DatabaseVersion19)));

            }
            else throw new NotSupportedException("Proveedor de BD no soportado");

            // Builds a new Motor per request scope that holds that scope's contexts, the shared
            // settings and the caller's id. First throws when the principal has neither claim
            // type, and a null HttpContext throws too, so Motor can only be resolved inside a
            // request whose user carries one of those claims.
            services.AddScoped(serviceProvider =>
            {
                var httpContextAccessor = serviceProvider.GetService<IHttpContextAccessor>();
                // Both claim types are checked because the JWT handler either maps the token's
                // nameid claim to ClaimTypes.NameIdentifier or keeps the short name, depending on
                // its claim-mapping setting.
                var usuario = httpContextAccessor.HttpContext.User.Claims.First(c => c.Type == ClaimTypes.NameIdentifier || c.Type == "nameid").Value;
                var inyectarMotor = new Motor() 
                {                         
                    AHContexto = serviceProvider.GetService<AHContexto>(),
                    FMContexto = serviceProvider.GetService<FMContexto>(),
                    PEContexto = serviceProvider.GetService<PEContexto>(),
                    CertificacionContexto = serviceProvider.GetService<CertificacionContexto>(),
                    PensionadoContexto = serviceProvider.GetService<PensionadoContexto>(),
                    Settings= serviceProvider.GetService <Settings_M>(),
                    Usuario= usuario,
                    CadenaConexionFM= cadenaConexionFM,
                    CadenaConexionGeneral = cadenaConexionGN,
                    CadenaConexionPensionado = cadenaConexionPen
                };
                return inyectarMotor;
            });
            // Unlike the Motor factory, every step here tolerates null, so AuditoriaInfo_M also
            // resolves outside a request or for an anonymous caller, with an empty Usuario. It
            // always uses the FM connection string.
            services.AddScoped(serviceProvider =>
            {
                var httpContextAccessor = serviceProvider.GetService<IHttpContextAccessor>();
                var usuario = httpContextAccessor?.HttpContext?.User?.Claims.FirstOrDefault(c => c.Type == ClaimTypes.NameIdentifier || c.Type == "nameid")?.Value ?? "";
                var inyectarMotor = new AuditoriaInfo_M() { Usuario = usuario, CadenaConexion = cadenaConexionFM, Settings = serviceProvider.GetService<Settings_M>() };
                return inyectarMotor;
            });
        }
        /// <summary>
        /// Scoped lifetime matches the Motor and DbContext registrations, so a service that depends
        /// on them gets the current request's instances, and a new set is built for each request.
        /// </summary>
        private void ConfigurarServicios(IServiceCollection services)
        {
            services.AddScoped< IResponseService , ResponseService>();
            services.AddScoped< IExpedienteService, ExpedienteService>();
            services.AddScoped< INovedadService, NovedadService>();
            services.AddScoped< IEmbargoService, EmbargoService>();
            services.AddScoped< IAfiliadoService, AfiliadoService>();
            services.AddScoped< IRespuestaService, RespuestaService>();
            services.AddScoped< IBuscarService, BuscarService>();
            services.AddScoped< ICronogramaService, CronogramaService>();
            services.AddScoped<ICronogramaOTService, CronogramaOTService>();
            services.AddScoped<IProcesoNovedadService, ProcesoNovedadService>();
            services.AddScoped<IConsultaPrestacionService, ConsultaPrestacionService>();
            services.AddScoped<IBeneficiarioNovedadService, BeneficiarioNovedadService>();
            services.AddScoped<IServicioExternoService, ServicioExternoService>();
            services.AddScoped<IPadreCotizanteNovedadService, PadreCotizanteNovedadService>();
            services.AddScoped<IUtilService, UtilService>();
            services.AddScoped<IEscalamientoService, EscalamientoService > ();
            services.AddScoped<IAdministraciontService, AdministracionService > ();
            services.AddScoped<IRespuestaOTService, RespuestaOTService > ();
            services.AddScoped<ICronogramaAuxiliosService, CronogramaAuxiliosService > ();
            services.AddScoped<ICertificadoIngRetService, CertificadoIngRetService > ();


            
        }
        /// <summary>
        /// Middleware runs in the order added here.
        /// </summary>
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // The detailed exception page appears only in the Development environment.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            app.UseHttpsRedirection();

            app.UseAuthentication();
            app.UseRouting();
            // UseCors sits after UseRouting and before UseAuthorization, the position ASP.NET Core
            // requires with endpoint routing.
            app.UseCors(MyAllowSpecificOrigins);
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                endpoints.MapControllers();
            });

            // UseEndpoints passes requests that match no endpoint on to the next middleware, so
            // the Swagger JSON and UI added after it are still reached.
            app.UseSwagger();
            app.UseSwaggerUI(c =>
            {
                // Swagger:Carpeta prefixes the JSON path so the UI works under a virtual
                // directory. With "/galbedex" the path becomes "/galbedex/swagger/v1/swagger.json".
                // The UI itself is served at /api.
                c.SwaggerEndpoint(Configuration["Swagger:Carpeta"] + "/swagger/v1/swagger.json", "Humano GALBEDEX");
                c.RoutePrefix = "api";
                // Operations start collapsed in the UI.
                c.DocExpansion(Swashbuckle.AspNetCore.SwaggerUI.DocExpansion.None);
            });
        }

        private void ConfigurarCors(IServiceCollection services)
        {
            // Registers the policy under the name held in MyAllowSpecificOrigins, accepting any
            // origin, header and method.
            services.AddCors(options =>
            {
                options.AddPolicy(name: MyAllowSpecificOrigins,
                                  builder =>
                                  {
                                      builder.AllowAnyOrigin().AllowAnyHeader().AllowAnyMethod();

                                  });
            });
        }
        private void ConfigurarSwagger(IServiceCollection services)
        {
            services.AddSwaggerGen(c =>
            {
                // Title, version, description and contact come from the Swagger section; a missing
                // key leaves that field null.
                c.SwaggerDoc("v1", new OpenApiInfo
                {
                    Title = Configuration["Swagger:Title"],
                    Version = Configuration["Swagger:Version"],
                    Description = Configuration["Swagger:Description"],
                    Contact = new OpenApiContact
                    {
                        Name = Configuration["Swagger:NameContact"],
                        Email = Configuration["Swagger:EmailContact"],
                    }
                });
                // Because the scheme is declared as ApiKey in the Authorization header, Swagger UI
                // sends the typed value unchanged, so the user must enter "Bearer " followed by
                // the token.
                c.AddSecurityDefinition("Bearer", new OpenApiSecurityScheme
                {
                    Name = "Authorization",
                    Type = SecuritySchemeType.ApiKey,
                    Scheme = "Bearer",
                    BearerFormat = "JWT",
                    In = ParameterLocation.Header,
                    Description = "Ingrese el Token JWT Bearer para obtener resultados"
                });
                // The requirement refers to the definition by Id "Bearer", which must equal the
                // name given above, and lists no scopes, so the UI attaches the header to every
                // operation.
                c.AddSecurityRequirement(new OpenApiSecurityRequirement
                {
                     {
                        new OpenApiSecurityScheme
                        {
                            Reference = new OpenApiReference
                            {
                                Type = ReferenceType.SecurityScheme,
                                Id = "Bearer"
                            }
                        },
                        new string[] {}
                    }
                });
            });
        }
    }
}

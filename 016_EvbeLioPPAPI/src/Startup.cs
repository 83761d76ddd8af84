/*
 * Sets up the ASP.NET Core host for the API: Swagger with a Bearer scheme, an open CORS policy,
 * JWT bearer authentication, scoped repositories and services, and a per-request database
 * connection. ConfigureServices runs first and registers everything, then Configure builds the
 * middleware pipeline in the order written. The HumanoDbContext options callback reads the
 * caller's JWT claims and looks up the client database through ConexionDB. It stores the result as
 * a Conexion in the static HumanoDbContext.Conexion, so creating the context needs an HTTP request
 * with a valid token. ObtenerDataSource rewrites a connection string from the TnsNames
 * configuration section for one connection type.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Claims;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.IdentityModel.Tokens;
using EvbeLio.PP.Datos;
using EvbeLio.PP.Entidades;
using EvbeLio.PP.Interfaces;
using EvbeLio.PP.Interfaces.ServiciosEntidad;
using EvbeLio.PP.Negocio;
using EvbeLio.PP.Negocio.ServiciosEntidad;
using EvbeLio.PP.Recursos;

namespace EvbeLio.PP.API
{
    public class Startup
    {
        // Variable que usaremos para el CORS
        readonly string MyAllowSpecificOrigins = "AllowAll";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configuration">IConfiguration</param>
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        /// <summary>
        /// Obtenemos la configuración de appsettings.json
        /// </summary>
        public IConfiguration Configuration { get; }

        /// <summary>
        /// Obtener los servicios registrados en la inyección de dependencias.
        /// </summary>
        public static IServiceCollection Services { get; set; }

        /// <summary>
        /// Configuramos los servicios 
        /// </summary>
        /// <param name="services">IServiceCollection</param>
        public void ConfigureServices(IServiceCollection services)
        {
            // Keeps the collection being built in a static property, so code elsewhere can read
            // it. It is the same instance, so registrations added after this line also appear in
            // it.
            Services = services;
            services.AddHttpContextAccessor();
            // TryAdd registers the accessor only when no IActionContextAccessor has been
            // registered yet.
            services.TryAddSingleton<IActionContextAccessor, ActionContextAccessor>();

            // Inicializamos el Swagger
            services.AddSwaggerGen(c =>
            {
                // Title, version, description and contact come from the Swagger section of
                // appsettings, so changing them needs no rebuild.
                c.SwaggerDoc("v1",
                    new Microsoft.OpenApi.Models.OpenApiInfo
                    {
                        Title = Configuration["Swagger:Title"],
                        Version = Configuration["Swagger:Version"],
                        Description = Configuration["Swagger:Description"],
                        Contact =
                            new Microsoft.OpenApi.Models.OpenApiContact
                            {
                                Name = Configuration["Swagger:NameContact"],
                                Email = Configuration["Swagger:EmailContact"]
                            }
                    });
                // With the ApiKey type, Swagger UI sends the typed value verbatim in the
                // Authorization header, so users must include the "Bearer " prefix themselves for
                // the JWT handler to accept it.
                c.AddSecurityDefinition("Bearer",
                    new Microsoft.OpenApi.Models.OpenApiSecurityScheme
                    {
                        In = Microsoft.OpenApi.Models.ParameterLocation.Header,
                        Description = "Ingrese el Token JWT Bearer para obtener resultados",
                        Name = "Authorization",
                        Type = Microsoft.OpenApi.Models.SecuritySchemeType.ApiKey
                    });
                // Applies the Bearer scheme to every operation in the document. The scopes array
                // is empty because API-key schemes have no scopes.
                c.AddSecurityRequirement(new Microsoft.OpenApi.Models.OpenApiSecurityRequirement
                {
                    {
                        new Microsoft.OpenApi.Models.OpenApiSecurityScheme
                        {
                            Reference = new Microsoft.OpenApi.Models.OpenApiReference
                            {
                                Type = Microsoft.OpenApi.Models.ReferenceType.SecurityScheme,
                                Id = "Bearer"
                            }
                        },
                        new string[] { }
                    }
                });
                // Loads the XML documentation file named after this assembly from the app's base
                // directory. This file is what makes the summary and example tags on the models
                // appear in Swagger, so the build must produce it.
                string xmlFile = $"{Assembly.GetExecutingAssembly().GetName().Name}.xml";
                string xmlPath = Path.Combine(AppContext.BaseDirectory, xmlFile);
                c.IncludeXmlComments(xmlPath);
                // When two actions share the same route and verb, Swagger keeps the first
                // description instead of failing document generation.
                c.ResolveConflictingActions(apiDescriptions => apiDescriptions.First());
            });

            // Inicializamos el Cors
            services.AddCors(options =>
            {
                // The policy name must match the one passed to app.UseCors in Configure. It allows
                // any origin, header and method.
                options.AddPolicy(name: MyAllowSpecificOrigins,
                                    builder =>
                                    {
                                        builder.AllowAnyOrigin()
                                              .AllowAnyHeader()
                                              .AllowAnyMethod();
                                    });

            });

            // Inicializamos el Servicio de Autenticación con los parametros de configuración dados en el appsettings.json
            services.AddAuthentication(x =>
            {
                // Both authenticate and challenge default to JWT bearer, so ChallengeAsync and
                // [Authorize] produce Bearer 401 responses.
                x.DefaultAuthenticateScheme = Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerDefaults.AuthenticationScheme;
                x.DefaultChallengeScheme = Microsoft.AspNetCore.Authentication.JwtBearer.JwtBearerDefaults.AuthenticationScheme;
            }).AddJwtBearer(x =>
            {
                x.RequireHttpsMetadata = false;
                x.SaveToken = true;
                // The signing key is the ASCII bytes of Jwt:SecretPassword. Any non-ASCII
                // character in that setting becomes '?' and changes the key.
                var key = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Configuration["Jwt:SecretPassword"]));
                // Only the signature and expiry are checked. Issuer and audience are ignored, so
                // any token signed with this key and still in date is accepted.
                x.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = key,
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ValidateLifetime = true
                };
                x.Events = new JwtBearerEvents
                {
                    OnAuthenticationFailed = c =>
                    {
                        // NoResult marks the request as unauthenticated without throwing. The
                        // exception text is sent as a plain-text body through OnStarting, which
                        // runs just before the response headers go out.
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

            services.AddSingleton<IHttpContextAccessor, HttpContextAccessor>();
            // These services are singletons, so one instance is shared across all requests for the
            // life of the app.
            services.AddSingleton<IResponseService, ResponseService>();
            services.AddSingleton<ILogService, LogService>();
            services.AddSingleton<IExceptionHandler, ExceptionHandler>();

            // Captured by the DbContext options callback below and overwritten each time that
            // callback runs.
            string sCadenaConexion = "";

            // The callback runs when a HumanoDbContext's options are built for a scope, normally
            // once per request. It never calls a provider method on options. The connection
            // details reach the context only through the static HumanoDbContext.Conexion.
            services.AddDbContext<HumanoDbContext>((serviceProvider, options) =>
            {
                //Obtenemos el HttContext
                HttpContext httpContext = serviceProvider.GetService<IHttpContextAccessor>().HttpContext;
                HttpRequest request = httpContext.Request;
                // Authenticates again, synchronously, against the JWT scheme regardless of what
                // the middleware decided. A context can therefore only be built for a request that
                // carries a valid token.
                AuthenticateResult resultadoAutenticacion = httpContext
                    .AuthenticateAsync(JwtBearerDefaults.AuthenticationScheme).GetAwaiter().GetResult();
                if (!resultadoAutenticacion.Succeeded || resultadoAutenticacion.Principal == null)
                {
                    throw new UnauthorizedAccessException("Token JWT no válido.");
                }
                ClaimsPrincipal principal = resultadoAutenticacion.Principal;
                // First throws InvalidOperationException when the token lacks a CodConexion or
                // Usuario claim. Both values drive the connection lookup below.
                string sCodConexion = principal.Claims.First(c => c.Type == "CodConexion").Value.ToString();
                string sUsuario = principal.Claims.First(c => c.Type == "Usuario").Value.ToString();
                string sPathArchivoClaveMaestra = "";
                // Host.Value includes the port when one is present, for example "server:5001".
                string sServidorCliente = request.Host.Value;
                string sIpClienteRemoto = httpContext.Connection.RemoteIpAddress.ToString();
                string sIpClienteLocal = httpContext.Connection.LocalIpAddress.ToString();
                // The lookup gets the connection code, the user, an empty master-key path, the
                // host and both IP addresses. Its esCorrecto flag decides whether the rest runs.
                var cm = new ConexionDB(Configuration).ObtenerDatosConexionBDCliente(
                    sCodConexion, sUsuario, sPathArchivoClaveMaestra, sServidorCliente, sIpClienteRemoto, sIpClienteLocal);
                // On a failed lookup the callback returns quietly and leaves
                // HumanoDbContext.Conexion unchanged.
                if (!cm.esCorrecto) return;

                sCadenaConexion = cm.CadenaConexion;
                // The stored Clave passes through ToolkitSt.Desencriptar before it is handed to
                // Conexion.
                string newClave = ToolkitSt.Desencriptar(cm.Clave);
                string sBdProvider = cm.Proveedor;
                string sBdTipo = cm.Tipo;
                string sBdUsuario = cm.Usuario;
                string sBdEntidad = cm.Entidad;
                // Integrated security comes from the app's own configuration, not from the
                // per-client lookup result.
                string sSeguridadIntegrada = Configuration["HumanoConfig:SeguridadIntegrada"];
                var empresaSO = cm.Empresa;
                // The data source is rewritten from TnsNames only when the type code is exactly
                // the string "3". Any other value keeps the looked-up string as it is.
                if (sBdTipo.Equals("3"))
                {
                    sCadenaConexion = this.ObtenerDataSource(sCadenaConexion);
                }
                try
                {
                    // Convert.ToInt32 throws FormatException if the provider or type code is not
                    // numeric. The catch below writes the exception to the console and rethrows,
                    // so context creation still fails.
                    var conexion = new Conexion(sBdUsuario, newClave, sCadenaConexion, Convert.ToInt32(sBdProvider),
                        Convert.ToInt32(sBdTipo), sBdEntidad, sServidorCliente, sSeguridadIntegrada,
                        httpContext.Connection.RemoteIpAddress.ToString(), httpContext.Connection.LocalIpAddress.ToString(), empresaSO);
                    // The JWT user is recorded on the connection's certificate, separately from
                    // the database user sBdUsuario.
                    conexion.Certificado.Usuario = sUsuario;
                    // HumanoDbContext.Conexion is static, so it is shared by all requests and
                    // holds whatever the most recently configured context set.
                    HumanoDbContext.Conexion = conexion;
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    throw;
                }
            });

            // inyección de dependencias.
            ConfigurarServicios(services);

            // Configuraciones para la respuesta de la API
            services.Configure<ApiBehaviorOptions>(options =>
            {
                // Invalid model binding returns 400 with the ModelState errors as the body. Both
                // JSON and XML content types are allowed, so the output formatter can match the
                // client's Accept header.
                options.InvalidModelStateResponseFactory = context =>
                {
                    BadRequestObjectResult result = new BadRequestObjectResult(context.ModelState);
                    result.ContentTypes.Add("application/json");
                    result.ContentTypes.Add("application/xml");
                    return result;
                };
            });
            // Endpoint routing is switched off so that the route-based app.UseMvc in Configure can
            // be used. Behaviour follows the 2.1 compatibility setting.
            services.AddMvc(o => o.EnableEndpointRouting = false).SetCompatibilityVersion(CompatibilityVersion.Version_2_1);
        }

        /// <summary>
        /// Configuramos el Enrutamiento y el Middleware
        /// </summary>
        /// <param name="app">IApplicationBuilder</param>
        /// <param name="env">IHostingEnvironment</param>
        public void Configure(IApplicationBuilder app, Microsoft.AspNetCore.Hosting.IHostingEnvironment env)
        {
            // Development shows full exception pages. Other environments route errors to /Error
            // and send HSTS headers.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Error");
                app.UseHsts();
            }
            app.UseStaticFiles();

            app.UseHttpsRedirection();

            // MVC handles requests that match a controller route, and the middleware registered
            // after it only sees requests MVC did not handle.
            app.UseMvc();

            // Replaces the connection's remote IP and the request scheme with the X-Forwarded-For
            // and X-Forwarded-Proto values for the middleware that follows.
            app.UseForwardedHeaders(new ForwardedHeadersOptions
            {
                ForwardedHeaders = Microsoft.AspNetCore.HttpOverrides.ForwardedHeaders.XForwardedFor | Microsoft.AspNetCore.HttpOverrides.ForwardedHeaders.XForwardedProto
            });

            app.UseSwagger();
            app.UseSwaggerUI(c =>
            {
                // The JSON endpoint is prefixed with Swagger:Carpeta so the UI still finds it when
                // the app is hosted under a sub-path. RoutePrefix "api" serves the UI at /api, and
                // DocExpansion None starts with every operation collapsed.
                c.SwaggerEndpoint(Configuration["Swagger:Carpeta"] + "/swagger/v1/swagger.json", "Humano PP");
                c.RoutePrefix = "api";
                c.DocExpansion(Swashbuckle.AspNetCore.SwaggerUI.DocExpansion.None);
            });
            app.UseCors(MyAllowSpecificOrigins);

            // Fills ctx.User from the bearer token, which the gate below reads.
            app.UseAuthentication();

            // Authenticated requests continue, and so do requests whose path starts with the
            // /swagger segment. Everything else is stopped with a JWT challenge, a 401 with a
            // Bearer WWW-Authenticate header, and next is never called.
            app.Use(next => ctx =>
            {
                if (ctx.User.Identity.IsAuthenticated)
                {
                    return next(ctx);
                }
                var swaggerAuthorizationUrl = new PathString("/swagger");

                if (ctx.Request.Path.StartsWithSegments(swaggerAuthorizationUrl))
                {
                    return next(ctx);
                }
                return ctx.ChallengeAsync(JwtBearerDefaults.AuthenticationScheme);
            });

            app.UseForwardedHeaders(new ForwardedHeadersOptions
            {
                ForwardedHeaders = Microsoft.AspNetCore.HttpOverrides.ForwardedHeaders.XForwardedFor | Microsoft.AspNetCore.HttpOverrides.ForwardedHeaders.XForwardedProto
            });
        }

        /// <summary>
        /// Configuración de la inyección de dependencias.
        /// </summary>
        /// <param name="services">IServiceCollection</param>
        private static void ConfigurarServicios(IServiceCollection services)
        {
            // Each entity gets the generic HumanoRepositorio. Scoped lifetime gives one repository
            // instance per type per request, sharing that request's HumanoDbContext.
            services.AddScoped<IRepositorio<Cargo_TPP>, HumanoRepositorio<Cargo_TPP>>();
            services.AddScoped<IRepositorio<CargoClase_TPP>, HumanoRepositorio<CargoClase_TPP>>();
            services.AddScoped<IRepositorio<CargoNivel_TPP>, HumanoRepositorio<CargoNivel_TPP>>();
            services.AddScoped<IRepositorio<CargoTipo_TPP>, HumanoRepositorio<CargoTipo_TPP>>();
            services.AddScoped<IRepositorio<CargoEmpresa_TPP>, HumanoRepositorio<CargoEmpresa_TPP>>();
            services.AddScoped<IRepositorio<VinculacionDetalle_TPP>, HumanoRepositorio<VinculacionDetalle_TPP>>();
            services.AddScoped<IRepositorio<Ciudad_TH>, HumanoRepositorio<Ciudad_TH>>();
            services.AddScoped<IRepositorio<Departamento_TH>, HumanoRepositorio<Departamento_TH>>();
            services.AddScoped<IRepositorio<Empresa_TPP>, HumanoRepositorio<Empresa_TPP>>();
            services.AddScoped<IRepositorio<EmpleadosActivosWelvatec_VPP>, HumanoRepositorio<EmpleadosActivosWelvatec_VPP>>();
            services.AddScoped<IRepositorio<CausaRetiro_TPP>, HumanoRepositorio<CausaRetiro_TPP>>();
            services.AddScoped<IRepositorio<Dependencia_TEO>, HumanoRepositorio<Dependencia_TEO>>();
            services.AddScoped<IRepositorio<Empleado_TPP>, HumanoRepositorio<Empleado_TPP>>();
            services.AddScoped<IRepositorio<EstadoEmpleado_TPP>, HumanoRepositorio<EstadoEmpleado_TPP>>();
            services.AddScoped<IRepositorio<EstadoCivil_TPP>, HumanoRepositorio<EstadoCivil_TPP>>();
            services.AddScoped<IRepositorio<Familiar_TPP>, HumanoRepositorio<Familiar_TPP>>();
            services.AddScoped<IRepositorio<HistoriaLaboral_TPP>, HumanoRepositorio<HistoriaLaboral_TPP>>();
            services.AddScoped<IRepositorio<NivelEducacion_TPP>, HumanoRepositorio<NivelEducacion_TPP>>();
            services.AddScoped<IRepositorio<Pais_TH>, HumanoRepositorio<Pais_TH>>();
            services.AddScoped<IRepositorio<Profesion_TPP>, HumanoRepositorio<Profesion_TPP>>();
            services.AddScoped<IRepositorio<Parentesco_TPP>, HumanoRepositorio<Parentesco_TPP>>();
            services.AddScoped<IRepositorio<Sucursal_TPP>, HumanoRepositorio<Sucursal_TPP>>();
            services.AddScoped<IRepositorio<TipoDocumento_TPP>, HumanoRepositorio<TipoDocumento_TPP>>();
            // Administrar Información del Empleado
            services.AddScoped<IBancoTramiteSe, BancoTramiteSe>();
            // Each business service is scoped, so its lifetime matches the repositories and the
            // DbContext it depends on.
            services.AddScoped<ICargoSe, CargoSe>();
            services.AddScoped<IEmpleadoSe, EmpleadoSe>();
            services.AddScoped<IFondoTramiteSe, FondoTramiteSe>();
            services.AddScoped<IPresupuestoSe, PresupuestoSe>();
            // Contratación del Empleado
            services.AddScoped<ICargoEmpresaSe, CargoEmpresaSe>();
            services.AddScoped<IVinculacionTramiteSe, VinculacionTramiteSe>();
            services.AddScoped<ICargoEmpresaValorSe, CargoEmpresaValorSe>();
            // Trasladar Empleado
            services.AddScoped<ISicofSe, SicofSe>();
            services.AddScoped<ITrasladoSe, TrasladoSe>();
            // Editar Información del Empleado
            services.AddScoped<iWelvatec, Welvatec>();
            services.AddScoped<IGcc, GccSe>();
            services.AddScoped<IConsultasCNSCSe, ConsultasCNSCSe>();
            // Servicios
            services.AddScoped<IFondoEmpleadoSe, FondoEmpleadoSe>();
            services.AddScoped<IInformacionBancariaSe, InformacionBancariaSe>();
            services.AddScoped<IDependenciaSe, DependenciaSe>();
            services.AddScoped<IPosicionContratacionSe, PosicionContratacionSe>();
            services.AddScoped<ICentroCostoSe, CentroCostoSe>();
            services.AddScoped<IEquipoTrabajoSe, EquipoTrabajoSe>();
            services.AddScoped<IRetiroEmpleadoSe, RetiroEmpleadoSe>();
            //Consultas
            services.AddScoped<IPlantaActivaSe, PlantaActivaSe>();
            services.AddScoped<IDocentesDirectivosDocentesInactivosSe, DocentesDirectivosDocentesInactivosSe>();
            //Toolkit
            services.AddScoped<IToolkitSt, ToolkitSt>();
        }

        /// <summary>
        /// Finds the first TnsNames configuration key that appears in the connection string and
        /// replaces every occurrence of that key with the key's value. For example, a key "PROD"
        /// with value "host:1521/svc" turns "Data Source=PROD;User Id=x" into "Data
        /// Source=host:1521/svc;User Id=x".
        /// </summary>
        private string ObtenerDataSource(string cadena)
        {
            try
            {
                // A missing TnsNames section yields no children, so the string comes back
                // unchanged.
                IConfigurationSection tnsNamesSection = Configuration.GetSection("TnsNames");

                foreach (var child in tnsNamesSection.GetChildren())
                {
                    // Contains is a case-sensitive ordinal match. Keys are tried in configuration
                    // enumeration order, and only the first match is applied.
                    if (cadena.Contains(child.Key))
                        return cadena.Replace(child.Key, child.Value);
                }
                return cadena;
            }
            catch (Exception)
            {
                // Any exception, including a null input string, returns the input as given.
                return cadena;
            }
        }
    }
}

/*
 * Wires the API's dependency injection and request pipeline. It sets up JWT Bearer authentication,
 * a per-request Contexto built from the token's claims, the scoped business services and the
 * controllers. Configure orders the middleware so that routing, authentication and authorization
 * run before requests are dispatched to controller endpoints.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.IdentityModel.Tokens;
using EvbeLio.FM.Interfaces;
using EvbeLio.FM.Interfaces.ServiciosEntidad;
using EvbeLio.FM.Negocio;
using EvbeLio.FM.Negocio.ServiciosEntidad;
using EvbeLio.FM.Recursos;

namespace EvbeLio.FM.API
{
    public class Startup
    {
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
        /// Configuramos los servicios
        /// </summary>
        /// <param name="services">IServiceCollection</param>
        public void ConfigureServices(IServiceCollection services)
        {
            // Required by the Contexto factory below, which reads the current HttpContext through
            // IHttpContextAccessor.
            services.AddHttpContextAccessor();

            // Autenticación "Bearer": firma (Jwt:Key) y vigencia del token, sin emisor ni audiencia.
            services.AddAuthentication(x =>
            {
                x.DefaultAuthenticateScheme = JwtBearerDefaults.AuthenticationScheme;
                x.DefaultChallengeScheme = JwtBearerDefaults.AuthenticationScheme;
            }).AddJwtBearer(x =>
            {
                x.RequireHttpsMetadata = false;
                // Keeps the raw token in the authentication properties after it has been
                // validated.
                x.SaveToken = true;
                x.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuerSigningKey = true,
                    IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Configuration["Jwt:Key"])),
                    ValidateIssuer = false,
                    ValidateAudience = false,
                    ValidateLifetime = true
                };
            });

            // El contexto de la petición: la conexión que traen los claims del token (los datos que el
            // cliente envía al pedirlo: CadenaConexion, UsuarioBD, ClaveBD, ProveedorBD, TipoBD, Entidad, Usuario).
            services.AddScoped(sp =>
            {
                // Resolved once per scope; outside a request HttpContext is null, so every
                // claim-derived value becomes null, or 0 for the numeric ones.
                HttpContext http = sp.GetRequiredService<IHttpContextAccessor>().HttpContext;
                // Returns the value of the first claim of that type, or null when there is no
                // HttpContext or no such claim.
                string Claim(string tipo) => http?.User.Claims.FirstOrDefault(c => c.Type == tipo)?.Value;
                // Convert.ToInt32 of a null claim yields 0, so a token without ProveedorBD or
                // TipoBD gives 0 instead of failing; a non-numeric value throws.
                return new Contexto(Claim("UsuarioBD"), Claim("ClaveBD"), Claim("CadenaConexion"), Convert.ToInt32(Claim("ProveedorBD")),
                    Convert.ToInt32(Claim("TipoBD")), Claim("Entidad"), http?.Request.Host.Host, Configuration["SeguridadIntegrada"],
                    http?.Connection.RemoteIpAddress?.ToString(), http?.Connection.LocalIpAddress?.ToString(), Claim("Usuario"));
            });

            // All registrations are scoped, giving one instance per request, so ResponseService's
            // Estado and Errores start fresh for each request.
            services.AddScoped<IResponseService, ResponseService>();
            services.AddScoped<IExceptionHandler, ExceptionHandler>();
            services.AddScoped<IEscalamientoService, EscalamientoService>();
            services.AddScoped<IProcesoNovedadService, ProcesoNovedadService>();
            services.AddScoped<IBeneficiarioAfiliacionService, BeneficiarioAfiliacionService>();
            services.AddScoped<ICesantiasService, CesantiasService>();
            services.AddScoped<IUtilService, UtilService>();
            // Resolved for ProcesoGALBEDEXController's constructor.
            services.AddScoped<IProcesoGALBEDEXService, ProcesoGALBEDEXService>();

            // Controllers can only be constructed if their constructor dependencies are among the
            // registrations above.
            services.AddControllers();
        }

        /// <summary>
        /// Configuramos la canalización de la petición
        /// </summary>
        public void Configure(IApplicationBuilder app)
        {
            // UseRouting must come before UseAuthentication and UseAuthorization so that
            // [Authorize] on the matched endpoint is seen; UseEndpoints comes last.
            app.UseRouting();
            app.UseAuthentication();
            app.UseAuthorization();
            app.UseEndpoints(endpoints => endpoints.MapControllers());
        }
    }
}

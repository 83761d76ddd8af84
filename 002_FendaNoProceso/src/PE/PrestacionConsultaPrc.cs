/*
 * Looks up economic benefit records and their process history by merging local database results
 * with a remote API, and renders a benefit report as HTML and then PDF. CargarFiltro loads local
 * matches first and then appends remote matches. CargarProceso reads the benefit's entity flag and
 * then fills the model either through CargarProcesoLocal or from the remote response. The local
 * path builds a step timeline from recorded steps, the remaining catalogue steps and a closing
 * payment step. CargarHtmlContent and ObtenerArchivo both use report code 1, and ObtenerArchivo
 * stamps HEADER and FOOTER images that it gets through ObtenerReporteImagen.
 */
using FendaNo.Comun.Enums;
using FendaNo.BD;
using FendaNo.BD.AH;
using FendaNo.BD.PE;
using FendaNo.Modelo;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.AH;
using FendaNo.Modelo.PE;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;  
using RepositorioNAS = FendaNo.Proceso.HG.TO.RepositorioNASPrc;

namespace FendaNo.Proceso.PE
{
    /// <summary>
    /// Every query and report helper here is created on demand from the shared Motor, so the class
    /// itself keeps no state between calls.
    /// </summary>
    public class PrestacionConsultaPrc : BasePrc
    {

        #region ConstructorBase

        public PrestacionConsultaPrc(Motor motor) : base(motor)
        {

        }

        #endregion

        #region FuncionesPublicas

        /// <summary>
        /// The filter passes when a document type is present together with a non-blank document
        /// number, or when a benefit code is given. For example, a type with number "  " and no
        /// code throws, while a code alone is accepted.
        /// </summary>
        public async Task CargarFiltro(ConsultaPrestacionFiltro_M modelo)
        {
            //metodo api dorlenex
            if ((!modelo.CodTipoDocumento.HasValue || string.IsNullOrWhiteSpace(modelo.NumeroDocumento)) && !modelo.CodPrestacionEconomica.HasValue)
                throw new ApplicationException("Debe filtrar tipo y número de documento o código de prestación");

            #region local

            // The local query overwrites FiltroLista, so any list the caller passed in is
            // discarded before remote results are merged.
            await CargarFiltroLocal(modelo);

            #endregion

            #region multientidad

            // A null or empty local result is replaced with a new list so that AddRange below has
            // a target.
            if (modelo.FiltroLista == null || modelo.FiltroLista.Any() == false)
                modelo.FiltroLista = new List<ConsultaPrestacionFiltroItem>();

            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            // Only the first entity whose USARAPI is exactly "S" is queried. Other flagged
            // entities contribute nothing to the filter.
            var entidad = (await prestacionEconomicaPrc.SeleccionarEntidadListaAsync()).FirstOrDefault(x => x.USARAPI == "S");
            if (entidad is not null)
            {
                var request = new ConsultaPrestacionFiltroRequest()
                {
                    CodTipoDocumento = modelo.CodTipoDocumento,
                    NumeroDocumento = modelo.NumeroDocumento,
                    CodPrestacionEconomica = modelo.CodPrestacionEconomica,
                };

                // The request repeats the three filter fields. Remote rows are appended only when
                // the response list is non-null and non-empty.
                var response = await ClienteHttp.ApiDorlenex.ClienteApiDorlenex.ConsumirApi<ConsultaPrestacionFiltroResponse, ConsultaPrestacionFiltroRequest>(MetodosHttpEnum.Post, request, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.Settings.ClienteHttpConfig.UriConsultaPrestacionCargarFiltro);
                if (response.FiltroLista is not null && response.FiltroLista.Any())
                    modelo.FiltroLista.AddRange(response.FiltroLista);
            }

            // Sorting after the merge interleaves local and remote rows by FechaOrden, newest
            // first. It also runs when no entity uses the API.
            modelo.FiltroLista = modelo.FiltroLista.OrderByDescending(x => x.FechaOrden).ToList();

            #endregion
        }

        /// <summary>
        /// Returns whatever the database layer gives, which may be null. CargarFiltro handles that
        /// case before merging.
        /// </summary>
        public async Task CargarFiltroLocal(ConsultaPrestacionFiltro_M modelo)
        {
            var bd = new PrestacionEconomicaBD(Motor);
            modelo.FiltroLista = await bd.CargarConsultaFiltro(modelo);
        }

        public async Task CargarProceso(ConsultaPrestacionProceso_M modelo)
        {
            //metodo api dorlenex
            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            // A missing benefit stops the whole load before any entity lookup.
            var prestacionEconomica = await prestacionEconomicaPrc.SeleccionarAsyncAPI(modelo.CodPrestacionEconomica);
            if (prestacionEconomica == null)
                throw new ApplicationException("No fue posible encontrar la prestación. Consulte con su proveedor");


            var entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(prestacionEconomica.CODENTIDAD);
            // The entity name is set before branching, so both the local and the remote path
            // return it.
            modelo.Entidad = entidad.ENTIDAD;
            // Any USARAPI value other than exactly "S", including null, takes the local path.
            if (entidad.USARAPI != "S")
            {
                await CargarProcesoLocal(modelo);
            }
            else
            {
                var request = new ConsultaPrestacionProcesoRequest()
                {
                    CodPrestacionEconomica = modelo.CodPrestacionEconomica,
                };

                var response = await ClienteHttp.ApiDorlenex.ClienteApiDorlenex.ConsumirApi<ConsultaPrestacionProcesoResponse, ConsultaPrestacionProcesoRequest>(MetodosHttpEnum.Post, request, Motor, Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl, Motor.Settings.ClienteHttpConfig.UriConsultaPrestacionCargarProceso);

                #region complete

                // Each field is copied one to one. The remote side delivers ProcesoPasoLista
                // already built, whereas the local path assembles it below.
                modelo.FechaRadicacion = response.FechaRadicacion;
                modelo.FechaActoAdministrativo = response.FechaActoAdministrativo;
                modelo.FechaRecepcionGALBEDEX = response.FechaRecepcionGALBEDEX;
                modelo.FechaPago = response.FechaPago;
                modelo.ProcesoPasoLista = response.ProcesoPasoLista;
                modelo.Nombres = response.Nombres;
                modelo.TipoDocumento = response.TipoDocumento;
                modelo.NumeroDocumento = response.NumeroDocumento;
                modelo.TipoPrestacion = response.TipoPrestacion;
                modelo.NumeroActoAdministrativo = response.NumeroActoAdministrativo;
                modelo.NumeroRadicado = response.NumeroRadicado;
                modelo.ProcesoPrestacionLista = response.ProcesoPrestacionLista;

                #endregion 
            }

        }

        /// <summary>
        /// Fills the same fields as the remote branch of CargarProceso, but from the benefit's own
        /// connection and catalogue.
        /// </summary>
        public async Task CargarProcesoLocal(ConsultaPrestacionProceso_M modelo)
        {
            #region prestacion

            var prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            // The catalogue steps and recorded process rows are read through an entity-bound
            // helper that uses the connection resolved for this benefit.
            var cod = await prestacionEconomicaPrc.ObtenerConexionAsync(modelo.CodPrestacionEconomica);
            var conexion = cod;

            var cpe = new PrestacionEconomicaEntidadPrc(Motor, conexion, Motor.Settings);
            var prestacionEconomica = await prestacionEconomicaPrc.SeleccionarAsync(modelo.CodPrestacionEconomica);

            // The step catalogue depends on the pair of benefit type and procedure type taken from
            // the benefit record.
            var procesoPasoLista = await cpe.SeleccionarProcesoPasos(prestacionEconomica.CODTIPOPRESTACION, prestacionEconomica.CODTIPOTRAMITE);
            var procesoPrestacionLista = await cpe.SeleccionarProcesoPrestacion(modelo.CodPrestacionEconomica);

            #endregion

            #region reemplazo

            var procesoPasoMDLista = new List<ProcesoPasoMD>();
            var viewModel = new ProcesoPrestacionViewModel();

            #region procesopasomd

            if (procesoPrestacionLista is not null && procesoPrestacionLista.Any())
            {
                // Recorded rows are walked in CODPROCESOPRESTACION order so the timeline follows
                // recording order. Each row is joined to its catalogue step by CODPROCESOPASO and
                // marked Existe true. The state name is fetched with one awaited call per row.
                foreach (var item in procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION))
                {
                    var procesoPaso = procesoPasoLista.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                    var estadoPrestacion = await cpe.TraerEstadoPresacionAsync(item.CODESTADOPRESTACION);
                    // CodEstadoPaso holds the name of the EstadoPAsoEnum entry whose Id matches
                    // the row's numeric CODESTADOPASO. The date is formatted as a short date
                    // string.
                    procesoPasoMDLista.Add(new ProcesoPasoMD
                    {
                        CodProcesoPaso = item.CODPROCESOPASO,
                        ProcesoPaso = procesoPaso.PROCESOPASO,
                        Descripcion = procesoPaso.DESCRIPCION,
                        CodResponsable = procesoPaso.CODRESPONSABLE,
                        Rol = procesoPaso.ROL,
                        Usuario = item.USUARIO,
                        CodTipoPaso = procesoPaso.CODTIPOPASO,
                        UrlPaso = procesoPaso.URLPASO,
                        Existe = true,
                        CodProcesoPrestacion = item.CODPROCESOPRESTACION,
                        CodEstadoPaso = FendaNo.Comun.Enums.EstadoPAsoEnum.List().FirstOrDefault(x => (decimal)x.Id == item.CODESTADOPASO).Nombre,
                        Fecha = item.FECHA.ToShortDateString(),
                        EstadoPrestacion = estadoPrestacion,
                    });
                }
            }

            // With no recorded rows this stays 0, so every catalogue step with a positive code is
            // treated as pending.
            var ultimoCodProcesoPaso = default(decimal);
            if (procesoPrestacionLista is not null && procesoPrestacionLista.Any())
                ultimoCodProcesoPaso = procesoPrestacionLista.OrderBy(x => x.CODPROCESOPRESTACION).Last().CODPROCESOPASO;
            // Pending steps are chosen by comparing step codes, not ORDEN, and are then ordered by
            // ORDEN. For example, if the last recorded row is at step code 5, catalogue steps 6
            // and 7 are appended with Existe false and blank role, user, state and date.
            if (procesoPasoLista.Any(x => x.CODPROCESOPASO > ultimoCodProcesoPaso))
            {
                foreach (var procesoPaso in procesoPasoLista.Where(x => x.CODPROCESOPASO > ultimoCodProcesoPaso).OrderBy(x => x.ORDEN))
                {
                    procesoPasoMDLista.Add(new ProcesoPasoMD
                    {
                        CodProcesoPaso = procesoPaso.CODPROCESOPASO,
                        ProcesoPaso = procesoPaso.PROCESOPASO,
                        Descripcion = procesoPaso.DESCRIPCION,
                        CodResponsable = procesoPaso.CODRESPONSABLE,
                        Rol = null,
                        Usuario = null,
                        CodTipoPaso = procesoPaso.CODTIPOPASO,
                        UrlPaso = procesoPaso.URLPASO,
                        Existe = false,
                        CodProcesoPrestacion = null,
                        CodEstadoPaso = null,
                        Fecha = "",
                        EstadoPrestacion = "",
                    });
                }
            }

            #endregion

            // For state code 44, the last timeline entry is overwritten as "Resuelto" and the
            // payment step shows the payment date and "Pagado". Otherwise the payment step is
            // appended with every status field null.
            if (prestacionEconomica.CODESTADOPRESTACION == 44)
            {
                var ultimoProcesoPasoMD = procesoPasoMDLista.LastOrDefault();
                if (ultimoProcesoPasoMD != null)
                    ultimoProcesoPasoMD.CodEstadoPaso = "Resuelto";
                procesoPasoMDLista.Add(new ProcesoPasoMD
                {
                    ProcesoPaso = "Pago de la prestación",
                    CodEstadoPaso = "Resuelto",
                    Usuario = null,
                    Fecha = prestacionEconomica.FECHAPAGO?.ToShortDateString(),
                    EstadoPrestacion = "Pagado",
                });
            }
            else
            {
                procesoPasoMDLista.Add(new ProcesoPasoMD
                {
                    ProcesoPaso = "Pago de la prestación",
                    CodEstadoPaso = null,
                    Usuario = null,
                    Fecha = null,
                    EstadoPrestacion = null
                });
            }
            // The payment step is always last, after the recorded and pending steps.
            modelo.ProcesoPasoLista = procesoPasoMDLista;

            // The response record may be absent, in which case NumeroActoAdministrativo ends up
            // null.
            var respuesta = await prestacionEconomicaPrc.SeleccionarRespuestaAsync(modelo.CodPrestacionEconomica);

            modelo.FechaRadicacion = prestacionEconomica.FECHANURF;
            // Each date comes from the last row in recording order that has state 34 or 35
            // respectively. It is null when the list is null or no row has that state.
            modelo.FechaActoAdministrativo = procesoPrestacionLista?.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault(x => x.CODESTADOPRESTACION == 34)?.FECHAMODIFICACION;
            modelo.FechaRecepcionGALBEDEX = procesoPrestacionLista?.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault(x => x.CODESTADOPRESTACION == 35)?.FECHAMODIFICACION;
            modelo.FechaPago = prestacionEconomica.FECHAPAGO;

            var prestacionEncabezado = await prestacionEconomicaPrc.SeleccionarPrestacionEncabezadoAsync(modelo.CodPrestacionEconomica);

            // First and last names are joined with a single space, so a null surname leaves a
            // trailing space.
            modelo.Nombres = prestacionEncabezado.NOMBRES + " " + prestacionEncabezado.APELLIDOS;
            modelo.TipoDocumento = prestacionEncabezado.TIPODOCUMENTO;
            modelo.NumeroDocumento = prestacionEncabezado.NUMDOCUMENTO;
            modelo.TipoPrestacion = prestacionEncabezado.TIPOPRESTACION;
            modelo.NumeroActoAdministrativo = respuesta?.NUMEROACTOADMINISTRATIVO;
            modelo.NumeroRadicado = prestacionEconomica.NUMERONURF;
            modelo.ProcesoPrestacionLista = procesoPrestacionLista;

            #endregion 
        }

        /// <summary>
        /// The connection string is resolved per benefit, so the report runs against that benefit's
        /// database. The caller's texts are passed under the PARAM- keys next to the benefit code
        /// and the current user.
        /// </summary>
        public async Task<string> CargarHtmlContent(decimal codPrestacionEconomica, string destino, string numeroRadicado, string elaboroFicha, string revisoFicha)
        {
            #region reporte

            var cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXPrestacion(Motor, codPrestacionEconomica);
            // The same report code is hardcoded in ObtenerArchivo to find the images, so both
            // values must change together.
            var codReporte = 1.0m;

            var parametros = new Dictionary<string, object>();
            parametros.Add("CODPRESTACIONECONOMICA", codPrestacionEconomica);
            parametros.Add("USUARIO", Motor.Usuario);
            parametros.Add("PARAM-DESTINO", destino);
            parametros.Add("PARAM-NUMERORADICADO", numeroRadicado);
            parametros.Add("PARAM-ELABOROFICHA", elaboroFicha);
            parametros.Add("PARAM-REVISOFICHA", revisoFicha);

            #endregion

            var reportePrc = new AH.ReportePrc(Motor);
            return await reportePrc.CargarHtmlContent(codReporte, cadenaConexion, parametros);
        }

        /// <summary>
        /// Takes HTML produced by CargarHtmlContent and returns the PDF with optional header and
        /// footer images stamped on it.
        /// </summary>
        public async Task<Stream> ObtenerArchivo(string htmlContent)
        {
            var codReporte = 1.0m;
            var reportePrc = new AH.ReportePrc(Motor);
            var bytes = reportePrc.ObtenerPDFStream(htmlContent);

            #region imagen

            var reporteImagenLista = await reportePrc.SeleccionarReporteImagenLista(codReporte);
            // The header is applied before the footer. Each AgregarImagen result is fed into the
            // next call, and only the first image with each name is used.
            if (reporteImagenLista != null && reporteImagenLista.Any(x => x.NOMBRE == "HEADER"))
            {
                ReporteImagen_M reporteImagen = ObtenerReporteImagen(reporteImagenLista.FirstOrDefault(x => x.NOMBRE == "HEADER"));
                bytes = reportePrc.AgregarImagen(bytes, reporteImagen);
            }
            if (reporteImagenLista != null && reporteImagenLista.Any(x => x.NOMBRE == "FOOTER"))
            {
                ReporteImagen_M reporteImagen = ObtenerReporteImagen(reporteImagenLista.FirstOrDefault(x => x.NOMBRE == "FOOTER"));
                bytes = reportePrc.AgregarImagen(bytes, reporteImagen);
            }

            #endregion

            // The position is reset to 0 so the caller reads the PDF from its start. The caller
            // receives the stream and is responsible for disposing it.
            var ms = new MemoryStream(); ms.Write(bytes, 0, bytes.Length); ms.Position = 0; return ms;
        }

        /// <summary>
        /// Downloads the image file from the Reporte/Imagen folder of the NAS repository. A null
        /// file name is passed on as an empty string.
        /// </summary>
        public  ReporteImagen_M ObtenerReporteImagen(ReporteImagen_MFM modelo)
        {
            var repositorio = new RepositorioNAS(Motor);

            #region Imagen

            var nombreArchivo = modelo.NOMBREARCHIVO ?? "";
            var careta = System.IO.Path.Combine("Reporte", "Imagen");
            var stream = repositorio.DescargarDocumento(careta, nombreArchivo);
            byte[] buffer;
            using (var streamBase = new System.IO.MemoryStream())
            {
                // The downloaded content is fully copied into a byte array so the image can be
                // embedded from memory.
                stream.CopyTo(streamBase); buffer = streamBase.ToArray();
            }

            #endregion

            // INVERTIRCOORDENADA is true only for "S". Position, size and opacity are converted to
            // float for the PDF image call.
            return new ReporteImagen_M
            {
                ARCHIVO = buffer,
                INVERTIRCOORDENADA = (modelo.INVERTIRCOORDENADA == "S"),
                X = (float)(float)modelo.X,
                Y = (float)(float)modelo.Y,
                WIDTH = (float)(float)modelo.WIDTH,
                HEIGHT = (float)(float)modelo.HEIGHT,
                OPACITY = (float)(float)modelo.OPACITY,
            };
        } //metodo local

        /// <summary>
        /// Returns an empty Conexion_MH when no entity matches the code. Otherwise it returns the
        /// connection whose CODCONEXION matches the first entity found, which is null if no
        /// connection matches.
        /// </summary>
        public async Task<Conexion_MH> CargarConexiones(decimal codEntidad)
        {
            var validarMetodosPrc = new OperacionesMultientidadPrc(Motor);
            var conexiones = validarMetodosPrc.CargarConexiones();
            var entidades = validarMetodosPrc.CargarEntidades(codEntidad);

            if (!entidades.Any()) return new Conexion_MH();
            var entidad = entidades.First();
            var conexion = conexiones.FirstOrDefault(x => x.CODCONEXION == entidad.CODCONEXION);
            return conexion;
        }

        #endregion
    }
}

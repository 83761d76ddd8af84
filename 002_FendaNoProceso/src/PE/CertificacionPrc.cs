/*
 * Builds certification search results and detail views from local database queries through
 * CertificacionBD, or from an external HTTP API when an entity's USARAPI flag equals "S".
 * FiltroAsyncAPI joins the local rows, whose term state ListaFiltroTerminos works out, with the
 * API rows whenever any entity has the flag set. DetalleApi and
 * SeleccionarDocumentoCertificacionApi check the flag of the given entity and send the call either
 * to CertificacionApi or to the local Detalle and SeleccionarDocumentoCertificacion. Detalle fills
 * each section of the model only when its configuration key reads "S". CertificacionApi puts the
 * operation code on the request and posts it, so one endpoint serves every API operation.
 */
using FendaNo.BD;
using FendaNo.BD.PE;
using FendaNo.Comun.Enums;
using FendaNo.Modelo.PE;
using FendaNo.Proceso.ClienteHttp.ApiDorlenex;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace FendaNo.Proceso.PE
{
    /// <summary>
    /// Motor comes from BasePrc and is shared by the database helper, the configuration helper, the
    /// connection string lookup and the HTTP client used below.
    /// </summary>
    public class CertificacionPrc : BasePrc
    {
        private readonly CertificacionBD _certificacionBD;
        private readonly UtilPrc _utilPrc;

        public CertificacionPrc(Motor motor) : base(motor) 
        {
            // Both helpers are built on the same Motor, so they share the settings and connection
            // that this instance was created with.
            _certificacionBD = new CertificacionBD(motor);
            _utilPrc = new UtilPrc(motor);
        }

        /// <summary>
        /// Local rows are added first and API rows after them, and nothing removes rows that appear
        /// in both sources. OrderBy is a stable sort, so rows with equal FechaSolicitud keep local
        /// rows ahead of API rows.
        /// </summary>
        public async Task<List<CertificacionFiltroItem>> FiltroAsyncAPI(CertificacionFiltroViewModel model)
        {
            List<CertificacionFiltroItem> lista = new List<CertificacionFiltroItem>();

            List<CertificacionFiltroItem> query = await FiltroAsync(model);
            if (query != null && query.Any()) lista.AddRange(query);

            bool usarApi = await UsarApiFiltro();
            if (usarApi)
            {
                CertificacionApiResponse response = await CertificacionApi(EnumCertificacionApiMetodo.Filtro, new CertificacionApiRequest
                {
                    FiltroRequest = new FiltroRequest() { Modelo = model }
                });
                List<CertificacionFiltroItem> listaApi = response.FiltroResponse.Lista;
                // A null or empty API list adds nothing, leaving only the local rows.
                if (listaApi != null && listaApi.Any()) lista.AddRange(listaApi);
            }

            return lista.OrderBy(x => x.FechaSolicitud).ToList();
        }

        /// <summary>
        /// Runs one database query for the list and then, inside ListaFiltroTerminos, one more
        /// query per row, so the cost grows with the number of rows returned.
        /// </summary>
        public async Task<List<CertificacionFiltroItem>> FiltroAsync(CertificacionFiltroViewModel model)
        {
            List<CertificacionFiltroItem> lista = await this._certificacionBD.FiltroAsync(model);
            var listaTerminos = await ListaFiltroTerminos(lista);
            return listaTerminos;
        }

        /// <summary>
        /// Changes the items in place and returns the same list instance. An item whose time list
        /// is empty is left exactly as the database returned it.
        /// </summary>
        private async Task<List<CertificacionFiltroItem>> ListaFiltroTerminos(List<CertificacionFiltroItem> lista)
        {         
            foreach (var item in lista)
            {
                var tiempoLista = await ListaPrestacionTiempoAuxilio(item.CodCertificacion, item.CodEstadoProceso);
                if (tiempoLista.Count() > 0)
                {
                    // These fields are cleared before the dates are checked, so an item that lacks
                    // any one of the three dated states ends up with no term and no due date.
                    item.Terminos = string.Empty;
                    item.FechaVencimiento = null;

                    // Each field keeps one segment of a '|'-separated value: Lab keeps the part
                    // before the first '|' and Sal keeps the second part. For "a|b", Lab becomes
                    // "a" and Sal becomes "b". A Sal value with no '|' has no second part, so it
                    // becomes empty.
                    item.UsuarioCertificadorLab = item.UsuarioCertificadorLab?.Split('|')[0] ?? string.Empty;
                    item.UsuarioCertificadorSal = item.UsuarioCertificadorSal?.Split('|').ElementAtOrDefault(1) ?? string.Empty;

                    // Takes the first row for each state, counting only rows that carry a date.
                    // Extra rows with the same state are ignored.
                    var enTerminos = tiempoLista.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoCertificacionEnum.EnTerminos.Id &&  x.FECHATIEMPOXESTADO != null);
                    var porVencer = tiempoLista.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoCertificacionEnum.PorVencer.Id && x.FECHATIEMPOXESTADO != null);
                    var vencida = tiempoLista.FirstOrDefault(x => x.CODESTADOTIEMPO == (decimal)EstadoTiempoCertificacionEnum.Vencida.Id && x.FECHATIEMPOXESTADO != null);
                    if (enTerminos != null && porVencer != null && vencida != null)
                    {
                        // Only the date part is compared, so a due date on the 10th still counts
                        // as in terms for the whole of the 10th, whatever its stored time.
                        DateTime hoy = DateTime.Now.Date;
                        DateTime enTerminosFecha = enTerminos.FECHATIEMPOXESTADO.Value.Date;
                        DateTime porVencerFecha = porVencer.FECHATIEMPOXESTADO.Value.Date;
                        DateTime vencidaFecha = vencida.FECHATIEMPOXESTADO.Value.Date;

                        // Example with dates on the 10th, 15th and 20th. Today the 8th gives
                        // EnTerminos, the 12th to the 20th give PorVencer, the 21st gives Vencida.
                        if (hoy <= enTerminosFecha)
                        {
                            item.Terminos = enTerminos.ESTADOTIEMPO;
                            item.FechaVencimiento = enTerminos.FECHATIEMPOXESTADO;
                        }
                        else if (hoy > enTerminosFecha && (hoy <= porVencerFecha || hoy <= vencidaFecha))
                        {
                            item.Terminos = porVencer.ESTADOTIEMPO;
                            item.FechaVencimiento = porVencer.FECHATIEMPOXESTADO;
                        }
                        else if (hoy > vencidaFecha)
                        {
                            item.Terminos = vencida.ESTADOTIEMPO;
                            item.FechaVencimiento = vencida.FECHATIEMPOXESTADO;
                        }
                        else
                        {
                            item.Terminos = string.Empty;
                            item.FechaVencimiento = null;
                        }
                    }
                }
            }
            return lista;
        }

        /// <summary>
        /// Filters by both the certification code and its current process state, so the same
        /// certification can return different time rows as its state changes.
        /// </summary>
        private async Task<List<CertificacionTiempo_MVPP>> ListaPrestacionTiempoAuxilio(decimal codCertificacion, decimal codEstadoCertificacion)
        {
            return await this._certificacionBD.ListaTiempoCertificacion(codCertificacion, codEstadoCertificacion);
        }

        /// <summary>
        /// The API branch returns the model exactly as the response holds it. The local branch
        /// builds the model in Detalle.
        /// </summary>
        public async Task<DetalleViewModel> DetalleApi(decimal codCertificacion, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codCertificacion, codEntidad);
            if (usarApi)
            {
                CertificacionApiResponse response = await CertificacionApi(EnumCertificacionApiMetodo.Detalle, new CertificacionApiRequest
                {
                    DetalleRequest = new DetalleRequest() { CodCertificacion = codCertificacion }
                });
                return response.DetalleResponse.Modelo;
            }
            else
            {
                return await Detalle(codCertificacion);
            }
        }

        /// <summary>
        /// CargarCertificacion is always called here, because it supplies CodEntidad even when no
        /// section is shown. The configuration keys are loaded one by one, and any value other than
        /// "S" leaves that section unset. Every section after the contact section reads
        /// modelo.Certificacion.CodEmpleado, so each of them needs DETCERMOSCERT to be "S", since
        /// that is the only flag that loads Certificacion.
        /// </summary>
        public async Task<DetalleViewModel> Detalle(decimal codCertificacion)
        {
            DetalleViewModel modelo = new DetalleViewModel();
            modelo.CodCertificacion = codCertificacion;
            var certificacion = await CargarCertificacion(codCertificacion);
            modelo.CodEntidad = certificacion.CODENTIDAD;

            modelo.MostrarCertificacion = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSCERT");
            if (modelo.MostrarCertificacion == "S")
            {
                modelo.Certificacion = await SeleccionarCertificacion(codCertificacion);
            }
            modelo.MostrarInfoContacto = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSINFCON");
            if (modelo.MostrarInfoContacto == "S")
            {
                modelo.Empleado = await SeleccionarEmpleado(codCertificacion);
            }
            modelo.MostrarSituacionLaboral = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSSITLAB");
            if (modelo.MostrarSituacionLaboral == "S")
            {
                modelo.SituacionLaboral = await SeleccionarSituacionLaboralEmpleado(modelo.Certificacion.CodEmpleado, modelo.CodCertificacion);
            }
            modelo.MostrarEscalafon = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSESC");
            if (modelo.MostrarEscalafon == "S")
            {
                modelo.Escalafon = await SeleccionarInformacionEscalafon(modelo.Certificacion.CodEmpleado, modelo.CodCertificacion);
            }
            modelo.MostrarNovedadesAdmon = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSNOVADM");
            if (modelo.MostrarNovedadesAdmon == "S")
            {
                // The same employee history is split by EsNovedadVinculacion: "S" rows go to
                // NovedadesAdmon, and the "N" rows below go to NovedadesLab.
                modelo.NovedadesAdmon = await SeleccionarSituacionesLaboral(modelo.Certificacion.CodEmpleado, "S");
            }
            modelo.MostrarNovedadesLab = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSNOVLAB");
            if (modelo.MostrarNovedadesLab == "S")
            {
                modelo.NovedadesLab = await SeleccionarSituacionesLaboral(modelo.Certificacion.CodEmpleado, "N");
            }
            modelo.MostrarHistoriaSalarial = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSHISSAL");
            if (modelo.MostrarHistoriaSalarial == "S")
            {
                modelo.HistoriaSalarial = await SeleccionarHistoriaSalarial(modelo.Certificacion.CodEmpleado);
            }
            modelo.MostrarDocumentos = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSDOC");
            if (modelo.MostrarDocumentos == "S")
            {
                modelo.Documentos = await SeleccionarDocumentosCertificacion(modelo.CodCertificacion);
            }
            modelo.MostrarProcesoPaso = await _utilPrc.CargarConfiguracionConvertTo<string>("DETCERMOSPROPAS");
            if (modelo.MostrarProcesoPaso == "S")
            {
                modelo.ProcesoPaso = await SeleccionarProcesoCertificacion(modelo.CodCertificacion);
            }
            return modelo;
        }

        private async Task<List<LogProcesoCertificacion_M>> SeleccionarProcesoCertificacion(decimal codCertificacion)
        {   
            return await this._certificacionBD.SeleccionarProcesoCertificacion(codCertificacion);
        }

        private async Task<List<CertificacionDocumento_M>> SeleccionarDocumentosCertificacion(decimal codCertificacion)
        {
            return await this._certificacionBD.SeleccionarDocumentosCertificacion(codCertificacion);
        }

        public async Task<CertificacionDocumento_M> SeleccionarDocumentoCertificacionApi(decimal codCertificacion, decimal codTipodocumento, decimal codEntidad)
        {
            bool usarApi = await UsarApi(codCertificacion, codEntidad);
            if (usarApi)
            {
                CertificacionApiResponse response = await CertificacionApi(EnumCertificacionApiMetodo.SeleccionarDocumentoCertificacion, new CertificacionApiRequest
                {
                    SeleccionarDocumentoCertificacionRequest = new SeleccionarDocumentoCertificacionRequest() { CodCertificacion = codCertificacion, CodTipoDocumento = codTipodocumento }
                });
                return response.SeleccionarDocumentoCertificacionResponse.Modelo;
            }
            else
            {
                return await SeleccionarDocumentoCertificacion(codCertificacion, codTipodocumento);
            }
        }

        public async Task<CertificacionDocumento_M> SeleccionarDocumentoCertificacion(decimal codCertificacion, decimal codTipodocumento)
        {
            return await this._certificacionBD.SeleccionarDocumentoCertificacion(codCertificacion, codTipodocumento);
        }

        /// <summary>
        /// Rows sharing entity, period, month and concept are merged into one row. Valor is summed,
        /// the date span runs from the earliest start to the latest end, and the other fields come
        /// from the first row of the group. For example, two rows with values 100 and 50 covering
        /// the 1st to 15th and the 16th to 30th merge into one row of 150 covering the 1st to the
        /// 30th. The result is sorted by concept, start date, month, period and entity.
        /// </summary>
        private async Task<List<HistoriaSalConsolidada_M>> SeleccionarHistoriaSalarial(decimal codEmpleado)
        {
            var historia = await this._certificacionBD.SeleccionarHistoriaSalConsolidadaXEmpleado(codEmpleado);
            return historia
                .GroupBy(x => new { x.Entidad, x.Periodo, x.Mes, x.CodConcepto })
                .Select(x => new HistoriaSalConsolidada_M()
                {
                    CodHistoriaSalarial = x.FirstOrDefault().CodHistoriaSalarial,
                    Entidad = x.Key.Entidad,
                    Periodo = x.Key.Periodo,
                    Mes = x.Key.Mes,
                    MesLetras = this._utilPrc.MesLetras(x.Key.Mes),
                    CodConcepto = x.Key.CodConcepto,
                    Concepto = x.FirstOrDefault().Concepto,
                    Valor = x.Sum(y => y.Valor),
                    FechaIni = x.Min(a => a.FechaIni),
                    FechaFin = x.Max(c => c.FechaFin),
                    Estado = x.FirstOrDefault().Estado,
                    EstadoTiempo = x.FirstOrDefault().EstadoTiempo,
                })
                .OrderBy(x => x.CodConcepto)
                .ThenBy(x => x.FechaIni)
                .ThenBy(x => x.Mes)
                .ThenBy(x => x.Periodo)
                .ThenBy(x => x.Entidad)
                .ToList();
        }

        /// <summary>
        /// When novedadVinculacion is null, the full history is returned. Any other value keeps
        /// only the rows whose flag matches it exactly.
        /// </summary>
        private async Task<List<HistoriaLabConsolidada_M>> SeleccionarSituacionesLaboral(decimal codEmpleado, string novedadVinculacion = null)
        {
            var lista = await this._certificacionBD.SeleccionarHistoriaLabConsolidadaXEmpleado(codEmpleado);
            if (novedadVinculacion == null)
            {
                return lista;
            }

            return lista.Where(x => x.EsNovedadVinculacion == novedadVinculacion).ToList();
        }

        /// <summary>
        /// The connection string is chosen for each certification, so the detail is read from the
        /// database tied to that certificate and not from the default connection. Grado uses
        /// GRADOENCARGO when it is not null and GRADO otherwise.
        /// </summary>
        private async Task<InformacionEscalafon_M> SeleccionarInformacionEscalafon(decimal codEmpleado, decimal codCertificado)
        {
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXCertificacion(Motor, codCertificado);
            var modelo = await this._certificacionBD.SeleccionarVinculacionDet(codEmpleado, cadenaConexion);
            return new InformacionEscalafon_M()
            {
                Grado = modelo.GRADOENCARGO ?? modelo.GRADO,
                FechaEfectosFiscales = modelo.FECHAINI,
                NumeroActoAdministrativo = modelo.NUMEROACTOADMINISTRATIVO,
                FechaActoAdministrativo = modelo.FECHAACTOADMINISTRATIVO,
            };
        }

        /// <summary>
        /// Uses the same per-certification connection string as SeleccionarInformacionEscalafon and
        /// copies the row's fields into the view model.
        /// </summary>
        private async Task<SituacionLaboral_M> SeleccionarSituacionLaboralEmpleado(decimal codEmpleado, decimal codCertificado)
        {
            string cadenaConexion = Particular.Conexion.ObtenerCadenaConexionXCertificacion(Motor, codCertificado);
            var modelo = await this._certificacionBD.SeleccionarSituacionLaboralEmpleado(codEmpleado, cadenaConexion);
            return new SituacionLaboral_M()
            {
                RegimenCesantia = modelo.REGIMENCESANTIA,
                RegimenPension = modelo.REGIMENPENSION,
                CargoEmpresa = modelo.CARGOEMPRESA,
                CargoNivel = modelo.CARGONIVEL,
                Dependencia = modelo.DEPENDENCIA,
                Ciudad = modelo.CIUDAD,
                Departamento = modelo.DEPARTAMENTO,
            };
        }

        /// <summary>
        /// Telefono is taken from the MOVIL column.
        /// </summary>
        private async Task<CertificacionEmpleado_M> SeleccionarEmpleado(decimal codCertificacion)
        {
            var modelo = await this._certificacionBD.SeleccionarEmpleado(codCertificacion);
            return new CertificacionEmpleado_M()
            {
                Nombres = modelo.NOMBRES,
                Apellidos = modelo.APELLIDOS,
                TipoDocumento = modelo.TIPODOCUMENTO,
                NumeroDocumento = modelo.NUMERODOCUMENTO,
                FechaNacimiento = modelo.FECHANACIMIENTO,
                Telefono = modelo.MOVIL,
                Email = modelo.EMAIL,
            };
        }

        private async Task<Certificacion_M> SeleccionarCertificacion(decimal codCertificacion)
        {
            return await this._certificacionBD.SeleccionarCertificacion(codCertificacion);
        }

        private async Task<List<Entidad_MH>> CargarEntidades()
        {  
            return await this._certificacionBD.SeleccionarEntidades();
        }

        /// <summary>
        /// Detalle calls this to read CODENTIDAD before it loads any section.
        /// </summary>
        public async Task<Certificacion_MPP> CargarCertificacion(decimal codCertificacion)
        {
            return await this._certificacionBD.CargarCertificacion(codCertificacion);
        }

        /// <summary>
        /// Returns true as soon as any listed entity has USARAPI set to "S". An empty list returns
        /// false, and the search then uses only local data.
        /// </summary>
        public async Task<bool> UsarApiFiltro()
        {
            var lista = await this.SeleccionarEntidadListaAsync();
            var entidad = lista.FirstOrDefault(x => x.USARAPI == "S");
            return entidad != null;
        }

        /// <summary>
        /// The decision rests only on the entity looked up by codEntidad, and only the exact value
        /// "S" turns the API on. A new PrestacionEconomicaPrc sharing this Motor is created on each
        /// call.
        /// </summary>
        public async Task<bool> UsarApi(decimal codCertificacion, decimal codEntidad)
        {
            PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            var entidad = await prestacionEconomicaPrc.SeleccionarEntidadAsync(codEntidad);
            return entidad.USARAPI == "S";
        }

        public async Task<CertificacionApiResponse> CertificacionApi(EnumCertificacionApiMetodo certificacionApiMetodo, CertificacionApiRequest request)
        {
            // Stores the enum's numeric value on the caller's request object, which changes that
            // object, so the single endpoint can tell which operation is wanted.
            request.CertificacionApiMetodo = (decimal)certificacionApiMetodo;
            // Sends a POST to the base URL and certification path taken from Motor's HTTP client
            // settings.
            var response = await ClienteApiDorlenex.ConsumirApi<CertificacionApiResponse, CertificacionApiRequest>(MetodosHttpEnum.Post, request,
                Motor,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUrl,
                Motor.Settings.ClienteHttpConfig.ApiDorlenexUriCertificacion,
                null,
                "");

            return response;
        }

        /// <summary>
        /// Unlike the other methods, this one runs synchronously and returns the database result
        /// unchanged.
        /// </summary>
        public List<Certificacion_MPP> SeleccionarXEmpleado(decimal codEmpleado)
        {
            return _certificacionBD.SeleccionarXEmpleado(codEmpleado);
        }
    }
}

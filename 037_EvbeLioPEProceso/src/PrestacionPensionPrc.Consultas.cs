/*
 * Assembles the pension settlement data for a benefit request, builds view rows from an employee's
 * consolidated work history, and sends benefit and fund e-mails. ObtenerLiquidacionPension reads
 * the benefit and pension records first, fills dates and status, and returns early for
 * substitution or heirs' requests. Only then does it add the salary history, base salary and
 * manual-factor permissions. The e-mail methods pick a template and a recipient, insert a mail
 * record under a global sequence, and send the highest-sequence mail for that address. The helpers
 * share this instance's Motor and the _prestacionPensionBD data object.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.BD.Contexto;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.BD;
using EvbeLio.PE.BD.Contexto;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.PP.BD.Contexto;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using FendaNo.Modelo.PE;
using HistoriaLabConsolidadaViewModel = FendaNo.Modelo.PE.HistoriaLabConsolidadaViewModel;
using HistoriaSalarialPensionListas = EvbeLio.PE.Modelo.HistoriaSalarialPensionListas;
using PensionReconocidaPensionado = EvbeLio.PE.Modelo.PensionReconocidaPensionado;
using ModeloEnvioCorreo = FendaNo.Modelo.PE.TO.ModeloEnvioCorreo_TO;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;
using HistoriaLaboralPreViewModel = EvbeLio.PE.Modelo.HistoriaLaboralPreViewModel;
using HistoriaSalConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaSalConsolidada_MPP;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionPensionPrc: BasePrc
    {
        #region Consultas

        /// <summary>
        /// Obtiene una entidad con todos los datos
        /// para realizar la simulacion de pension
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public HistoriaSalarialPensionListas ObtenerLiquidacionPension(decimal codPrestacion)
        {
            // The model starts with only the benefit code set; every later field is filled step by
            // step, and some stay unset when the method returns early.
            HistoriaSalarialPensionListas modelo = new HistoriaSalarialPensionListas();
            modelo.CodPrestacion = codPrestacion;

            // Both records are read up front because later steps read fields from each of them:
            // employee, link number and possession date from one; status, dates and request flags
            // from the other.
            var prestacionInfo = this.SeleccionarPrestacionInfo(codPrestacion);
            var prestacionPension = this.SeleccionarPrestacionPension(codPrestacion);

            modelo.FechaStatus = prestacionPension.FECHASTATUS;
            // The effective date comes from its own lookup by benefit code rather than from the
            // pension record loaded above.
            modelo.FechaEfectividad = this.ObtenerFechaEfectiva(codPrestacion);
            modelo.FechaPrescripcion = prestacionPension.FECHAPRESCRIPCION;
            using (PrestacionBD pBD = new PrestacionBD(this.Motor))
            {
                // Uses the possession date stored on the benefit when it has one, and otherwise
                // asks the database for the employee's possession date; the model's date stays
                // null if neither exists.
                modelo.FechaPosesion = prestacionInfo.FECHAPOSESION ??
                    pBD.ObtenerFechaPosesion(prestacionInfo.CODEMPLEADO) ?? null;
            }
            modelo.CodEstadoPrestacion = prestacionPension.CODESTADOPRESTACIONPENSION;
            // Requires NUMVINCULACION to have a value, since .Value on a null nullable throws
            // InvalidOperationException before any retirement date is read.
            modelo.FechaRetiro = SeleccionarVinculacion(prestacionInfo.NUMVINCULACION.Value).RETIROFECHA;
            // The recognized-pension data is loaded only when the pension record points to one, so
            // PensionReconocida stays unset otherwise.
            if (prestacionPension.CODIDENTIFICADORRECONOCIDA != null)
                modelo.PensionReconocida = this.ObtenerDatosPensionReconocida(
                    prestacionPension.CODIDENTIFICADORRECONOCIDA.Value);

            modelo.FechaDeceso = prestacionPension.FECHADECESO;
            // The request object is created on every call, but the heirs' monthly payment is read
            // only when the heirs flag is "S".
            using (SolicitudPrestacionPensionPrc spBD = new SolicitudPrestacionPensionPrc(this.Motor))
            {
                if(prestacionPension.ESSOLICITUDMESADAHEREDEROS == "S")
                    modelo.PensionMesada = spBD.ObtenerPensionMesadaHerederos(codPrestacion);
            }

            // Substitution and heirs' requests stop here, so their model carries no salary
            // history, base salary, detail list or manual-factor settings.
            if (prestacionPension.ESSOLICITUDSUSTITUCION == "S" || prestacionPension.ESSOLICITUDMESADAHEREDEROS == "S")
                return modelo;
            
            using (var hsaBD = new HistoriaSalConsolidadaPrc(this.Motor))
            {
                // Reads every consolidated salary row for the employee. The filter below keeps
                // only rows of the benefit's own link number, so other links of the same person
                // are left out.
                List<HistoriaSalConsolidada_MPP> hsa = hsaBD.SeleccionarListaXEmpleado(prestacionInfo.CODEMPLEADO);
                
                // Carga la historia Laboral
                modelo.HistoriaSalarialLista = hsa
                                                .Where(w => w.NUMVINCULACION == prestacionInfo.NUMVINCULACION)
                                                .GroupBy(g=> new { g.CODCONCEPTO, g.CONCEPTO, g.TIPO, g.VALOR})
                                                .Select(x => new HistoriaLaboralPreViewModel()
                                                {
                                                    CODCONCEPTO = x.Key.CODCONCEPTO,
                                                    CONCEPTO = x.Key.CONCEPTO,
                                                    TIPO = x.Key.TIPO,
                                                    VALOR = x.Key.VALOR,
                                                }).ToList();

                // Carga Salario Base
                var ultimoSalario = this.ObtenerBasicoPromedio(prestacionInfo.CODEMPLEADO, prestacionPension.FECHACORTE);
                // ObtenerBasicoPromedio returns a pair: Item1 is the last salary and Item2 the
                // detail rows. A null Item2 leaves LiqVinculacionDetLista null instead of an empty
                // list.
                modelo.LiqVinculacionDetLista = ultimoSalario.Item2?.ToList();
                modelo.UltimoSalario = ultimoSalario.Item1;
            }

            // Runs last, and only for requests that did not return early, so only full settlements
            // get the manual-factor configuration and permission.
            this.ValidarFactoresManuales(modelo, prestacionPension);

            return modelo;
        }

        /// <summary>
        /// Valida la configuración para modificar el calculo de la pensión o auxilio y si la prestación lo permite
        /// </summary>
        /// <param name="modelo"></param>
        private void ValidarFactoresManuales(HistoriaSalarialPensionListas modelo, PrestacionPension_MPE prestacionPension)
        {
            // Fills two fields on the caller's model: the manual-factor configuration for the
            // pension type and procedure type, and whether this benefit allows changing it.
            using(LiquidacionPrestacionProcesoBD miBD = new LiquidacionPrestacionProcesoBD(this.Motor))
            {
                // The configuration is loaded whether or not the permission check below passes, so
                // the view can show it in either case.
                modelo.FactorManualConfig = miBD.FactorManualConfiguracion(FactorManualTipo.Pension, prestacionPension.CODTIPOPENSION, prestacionPension.CODTIPOTRAMITEPENSION);
                try
                {
                    // ValidarAccionXPrestacion signals refusal by throwing. A normal return grants
                    // the permission, and any exception at all, including a database error, is
                    // turned into false.
                    ValidarAccionXPrestacion(this.Motor, prestacionPension.CODPRESTACION, "VALACCCALLIQ");
                    modelo.PuedeModificarFactorManual = true;
                }
                catch
                {
                    modelo.PuedeModificarFactorManual = false;
                }
            }
        }

        /// <summary>
        /// Carga los datos relacionados con la pensión reconocida.
        /// </summary>
        /// <param name="codIdentificadorReconocida">Código de la pensión reconocida</param>
        /// <returns>Datos de la pensión Reconocida</returns>
        private PensionReconocidaPensionado ObtenerDatosPensionReconocida(decimal codIdentificadorReconocida)
        {
            // Calls the pension-scheme action with the PensionReconocidaDatos action code and
            // returns only the matching property of the response.
            using (PrestacionPrc prestaBD = new PrestacionPrc(this.Motor))
            {
                // The recognized-pension identifier is passed as NumvinculacionRef, which is the
                // only field set on the action model.
                AccionEsquemaPensionados_M modelo = new AccionEsquemaPensionados_M
                {
                    NumvinculacionRef = codIdentificadorReconocida,
                };

                PensionReconocidaPensionado pensionReconocida = prestaBD
                    .AccionEsquemaPensionadosApi(
                        (int)EvbeLio.PE.Modelo.EnumAccionEsquemaPensionados.PensionReconocidaDatos, 
                        modelo
                    ).PensionReconocidaDatos;

                return pensionReconocida;
            }
        }

        /// <summary>
        /// Toma los datos del registro laboral para la prestación seleccionada
        /// y carga los tiempos de servicio (Días,Años,Meses)
        /// </summary>
        /// <param name="numVinculacion"></param>
        /// <returns></returns>
        public DatosEmpleadoInfo CargarDatosEmpleadoInfoTiemposServicio(decimal numVinculacion)
        {
            // Passes the link number straight to the data layer, which returns the employee data
            // with the service time.
            return _prestacionPensionBD.CargarDatosEmpleadoInfoTiemposServicio(numVinculacion);
        }

        #endregion




        #region Correos

        /// <summary>
        ///  Envía el correo electrónico al solicitante o herederos según el motivo
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <param name="emailExterno"></param>
        public void EnviarCorreo(decimal codPrestacion, string emailExterno)
        {
            // Reads the pension record only for its state and recipient fields, and then builds
            // the mail from the template for that state.
            PrestacionPension_MPE prestacionPension = _prestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);
            // Throws for any state without a mapped template, before a recipient is worked out or
            // anything is written.
            CorreoPlantilla_MH correoPlantilla = ObtenerCorreoPlantilla(prestacionPension.CODESTADOPRESTACIONPENSION);

            // A non-empty external address wins; otherwise CorreoDestinatario picks among the
            // requester, the alternate and the employee address.
            var correo = ModeloEnvioCorreo.Add(String.IsNullOrEmpty(emailExterno)? CorreoDestinatario(prestacionPension) : emailExterno,
                correoPlantilla.ASUNTO,
                correoPlantilla.PLANTILLACUERPO);

            // If no address could be found, the method returns without inserting or sending
            // anything and without raising an error.
            if (!String.IsNullOrWhiteSpace(correo.Para))
            {
                EnviarCorreo(correo);
            }
        }

        /// <summary>
        /// Envía correo electrónico con la cuota parte a la que se debe pagar
        /// </summary>
        /// <param name="codFondo">Cod del fondo</param>
        /// <param name="codPrestacion">Cod de la prestación</param>
        /// <param name="soloValidar">Si es true, no envía el correo, solo valida que todos los datos estén correctos</param>
        public void EnviarCorreoCuotaParte(decimal codFondo, decimal codPrestacion, bool soloValidar = false)
        {
            // With soloValidar set, every lookup below still runs and any failure is thrown back
            // to the caller. Without it, failures are logged against the benefit and swallowed.
            try
            {
                // The fund must have a non-blank e-mail address; otherwise this throws before the
                // template or report is loaded.
                FondoPrivado_MPE fondoPriv = ObtenerAdministradoraPension(codFondo);
                if (String.IsNullOrWhiteSpace(fondoPriv.EMAIL))
                    throw new ApplicationException(string.Format("No fue posible cargar el correo del fondo {0}", codFondo));

                // Cargar la plantilla de CuotaParte
                CorreoPlantilla_MH correoPlantilla = ObtenerCorreoPlantillaCuotaParte();
                // A CodReporte of zero or less is taken to mean the report was not produced, so
                // there is nothing to attach and the method throws.
                CuotasPartesReporte cuotaReporte = CargarCuotasPartesReporte(codPrestacion);

                if (cuotaReporte.CodReporte <= 0)
                    throw new ApplicationException("No fue posible cargar el reporte de cuotas partes que se debe adjuntar al correo");

                // Only this block depends on soloValidar. The fund, template and report have
                // already been checked, so a validation-only call fails in the same cases as a
                // real send, short of the send itself.
                if (!soloValidar)
                {
                    var correo = ModeloEnvioCorreo.Add(fondoPriv.EMAIL,
                            correoPlantilla.ASUNTO,
                            correoPlantilla.PLANTILLACUERPO);

                    // The report bytes are attached under the report name, which becomes the file
                    // name of the attachment.
                    EnviarCorreoConAdjunto(correo, cuotaReporte.ArchivoByte, cuotaReporte.Reporte);
                }
            }
            catch (Exception ex)
            {
                // In validation mode the caller gets the exception itself, so it can show the
                // reason.
                if (soloValidar)
                    throw ex;

                // In send mode the error text is stored with the key "CuotaParte_EnvioCorreo"
                // against the benefit, and the method returns normally.
                string strError = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                using (PrestacionPrc pBD = new PrestacionPrc(Motor))
                {
                    pBD.InsertarPrestacionError(codPrestacion, "CuotaParte_EnvioCorreo", strError);
                }
            }
        }
        #endregion

        
        /// <summary>
        /// Selecciona las pensiones relacionadas con el estado
        /// </summary>
        /// <param name="estadoTiempo">1: No cumplen tiempos , 2: pendientes por tramitar</param>
        /// <returns></returns>
        public List<ValidarSolicitudPension_M> SeleccionarPensionesXEstado(decimal estadoTiempo)
        {
            // The caller passes 1 for requests that do not meet the time requirements or 2 for
            // those pending processing; the value goes to the data layer unchanged.
            return _prestacionPensionBD.SeleccionarPensionesXEstado(estadoTiempo);
        }

        #region Métodos privados
        /// <summary>
        /// Carga las entidades EPS y AFP que ha vinculado la entidad en los ultimos 10 años
        /// </summary>
        /// <param name="codPrestacion"></param>
        /// <returns></returns>
        public EntidadesPrivadasViewModel CargarEntidadesPrivadasViewModel(decimal codPrestacion)
        {            
            // Days are the plain sum over the fund entries. Weeks come from that sum cast to int
            // and divided by 7m, rounded to two places; 100 days gives 14.2857, stored as 14.29.
            EntidadesPrivadasViewModel modelo = new EntidadesPrivadasViewModel();
            modelo.Entidades = CargarHistoriaFondosPrivados(codPrestacion);
            modelo.DiasCotizadas = modelo.Entidades.Sum(x => x.Dias);
            modelo.SemanasCotizadas = decimal.Round((int)modelo.Entidades.Sum(x => x.Dias) / 7m, 2);
            return modelo;
        }

        /// <summary>
        /// Carga las entidades relacionadas a la persona
        /// </summary>
        /// <returns></returns>
        private List<EntidadPrivada> CargarEntidadadesPrivadas()
        {
            // Builds four entries with the same entity name and dates, differing only in
            // TotalSemanasCotizadas.
            List<EntidadPrivada> lista = new List<EntidadPrivada>();
            // Desde gets the date two years before now and Hasta the date two months after now,
            // both formatted with the current culture's short date.
            DateTime hastaFecha = DateTime.Now.AddYears(-2);
            DateTime desdeFecha = DateTime.Now.AddMonths(2);

            lista.Add(new EntidadPrivada()
            {
                Entidad = "Beta",
                Desde = hastaFecha.ToShortDateString(),
                Hasta = desdeFecha.ToShortDateString(),
                TotalSemanasCotizadas = 3500,
            });

            lista.Add(new EntidadPrivada()
            {
                Entidad = "Beta",
                Desde = hastaFecha.ToShortDateString(),
                Hasta = desdeFecha.ToShortDateString(),
                TotalSemanasCotizadas = 6200,
            });

            lista.Add(new EntidadPrivada()
            {
                Entidad = "Beta",
                Desde = hastaFecha.ToShortDateString(),
                Hasta = desdeFecha.ToShortDateString(),
                TotalSemanasCotizadas = 7200,
            });

            lista.Add(new EntidadPrivada()
            {
                Entidad = "Beta",
                Desde = hastaFecha.ToShortDateString(),
                Hasta = desdeFecha.ToShortDateString(),
                TotalSemanasCotizadas = 10547,
            });

            return lista;
        }

        /// <summary>
        /// Calcula los tiempos en dias o en semanas
        /// </summary>
        /// <param name="novedades"></param>
        /// <param name="sumarEnSemanas"></param>
        /// <returns></returns>
        private decimal CalcularTiempoAusencia(List<HistoriaLabConsolidadaViewModel> novedades, bool sumarEnSemanas = false)
        {
            // Without sumarEnSemanas it returns the plain sum of absence days. With it, each entry
            // is divided by 7 and rounded to two places before summing, so the total can differ
            // slightly from converting the summed days once.
            if(!sumarEnSemanas)
                return novedades.Sum(x => x.DiasAusencia);
            else
                return novedades.Sum(x => decimal.Round(x.DiasAusencia / 7, 2));
        }

        /// <summary>
        /// Valida que el estado de las certificaciones esté finalizada.
        /// </summary>
        /// <param name="codCertificacion"></param>
        private void ValidarCertificacion(decimal? codCertificacion)
        {
            // Both null and zero count as no linked certification, and the method throws before
            // any database read.
            if (codCertificacion == null || codCertificacion == 0)
                throw new ApplicationException("La prestacion no tiene una certificacion vinculada, por favor solicitar una certificacion antes de continuar");

            using (CertificacionPrc pBD = new CertificacionPrc(this.Motor))
            {
                Certificacion_MPP certificacion = pBD.Seleccionar(codCertificacion.Value);

                // Only state 2, marked as finalized, passes; any other state of the loaded
                // certification throws.
                if(certificacion.CODESTADOCERTIFICACION != 2) // Finalizada
                    throw new ApplicationException("La certificacion se encuentra en tramite");                
            }
        }

        /// <summary>
        /// Carga de la historias laborales las de tipo Situación administrativa y las convierte a Modelo view
        /// </summary>
        /// <param name="codSolicitante"></param>
        /// <returns></returns>
        private List<HistoriaLabConsolidadaViewModel> CargarSituacionesAdministrativasViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            // Reads every consolidated work-history row for the requester and keeps only those
            // flagged ESNOVEDADVINCULACION "S", in start-date order.
            using (var hsa = new HistoriaLabConsolidadaPrc(this.Motor))
            {
                List<HistoriaLabConsolidada_MPP> novedades = hsa.SeleccionarListaXEmpleado(codSolicitante);
                List<HistoriaLabConsolidadaViewModel> misNovedades = new List<HistoriaLabConsolidadaViewModel>();

                // The entity and state lists are loaded only when the employee has rows, and an
                // empty list is returned otherwise.
                if (novedades.Count > 0)
                {
                    using (var pPrc = new ProcesoCertificacionPrc(this.Motor))
                    {
                        var entidades = pPrc.CargarEntidades();
                        var estados = hsa.SeleccionarEstadoLista();

                        // Entity and state names are matched from the preloaded lists; a code with
                        // no match gives a null name instead of an error.
                        misNovedades = novedades.Where(x => x.ESNOVEDADVINCULACION == "S")
                            .OrderBy(x => x.FECHAINI)
                            .Select(x => {
                                // An open period, with no FECHAFIN, is closed at fechaCorte for
                                // Hasta, Dias and Semanas alike, so the same row can yield
                                // different counts for different cut-off dates.
                                HistoriaLabConsolidadaViewModel novedad = new HistoriaLabConsolidadaViewModel()
                                {
                                    CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                                    CodEntidad = x.CODENTIDAD.ToString(),
                                    Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                                    CodNovedad = x.CODNOVEDAD.ToString(),
                                    Novedad = x.NOVEDAD,
                                    TipoAA = x.ACTOADMINISTRATIVO,
                                    NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                                    FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                                    FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                                    Desde = x.FECHAINI.ToShortDateString() ?? "",
                                    Hasta = x.FECHAFIN?.ToShortDateString() ?? fechaCorte.ToShortDateString(),
                                    CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                                    PosesionNumero = x.POSESIONNUMERO,
                                    Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                                    Dias = Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                                    Semanas = decimal.Round(Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte) / 7, 2),
                                    DiasAusencia = x.DIASAUSENCIAS ?? 0,
                                    FechaAfiliacion = FechaAfiliacionFondo(x.CODENTIDAD, x.CODEMPLEADO, x.NUMVINCULACION),
                                };
                                // FechaAfiliacion runs one data-layer query per row, so the number
                                // of queries grows with the number of rows.
                                return novedad;
                            }).ToList();
                    }
                }

                return misNovedades;
            }
        }

        /// <summary>
        /// Returns the fund affiliation date for the entity, employee and link number; the result
        /// is nullable, so a row may carry no date.
        /// </summary>
        private DateTime? FechaAfiliacionFondo(decimal codEntidad, decimal codEmpleado, decimal numVinculacion)
        {
            return _prestacionPensionBD.FechaAfiliacionFondo(codEntidad, codEmpleado, numVinculacion);
        }

        /// <summary>
        /// Carga de la historias laborales las que NO sean looas de tipo Situación administrativa y las convierte a Modelo view
        /// </summary>
        /// <param name="codSolicitante"></param>
        /// <returns></returns>
        private List<HistoriaLabConsolidadaViewModel> CargarHistoriaLaboralConsolidadaViewModel(decimal codSolicitante, DateTime fechaCorte)
        {
            // Same steps as the administrative-situation loader, but it keeps rows flagged "N" and
            // leaves Semanas, PosesionNumero and FechaAfiliacion unset.
            using (var hsa = new HistoriaLabConsolidadaPrc(this.Motor))
            {
                List<HistoriaLabConsolidada_MPP> novedades = hsa.SeleccionarListaXEmpleado(codSolicitante);
                List<HistoriaLabConsolidadaViewModel> misNovedades = new List<HistoriaLabConsolidadaViewModel>();

                if (novedades.Count > 0)
                {
                    using (var pPrc = new ProcesoCertificacionPrc(this.Motor))
                    {
                        var entidades = pPrc.CargarEntidades();
                        var estados = hsa.SeleccionarEstadoLista();

                        // Rows are sorted by start date before mapping, so the view list is in
                        // chronological order.
                        misNovedades = novedades.Where(x => x.ESNOVEDADVINCULACION == "N")
                            .OrderBy(x => x.FECHAINI)
                            .Select(x => {
                                HistoriaLabConsolidadaViewModel novedad = new HistoriaLabConsolidadaViewModel()
                                {
                                    CodHistoriaLabConsolidada = x.CODHISTORIALABCONSOLIDADA.ToString(),
                                    CodEntidad = x.CODENTIDAD.ToString(),
                                    Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD)?.NOMBRECORTE,
                                    CodNovedad = x.CODNOVEDAD.ToString(),
                                    Novedad = x.NOVEDAD,
                                    TipoAA = x.ACTOADMINISTRATIVO,
                                    NumeroAA = x.NUMEROACTOADMINISTRATIVO ?? "",
                                    FechaAA = x.FECHAACTOADMINISTRATIVO?.ToShortDateString() ?? "",
                                    FechaPosesion = x.POSESIONFECHA?.ToShortDateString() ?? "",
                                    Desde = x.FECHAINI.ToShortDateString(),
                                    Hasta = x.FECHAFIN?.ToShortDateString() ?? fechaCorte.ToShortDateString(),
                                    CodEstado = x.CODESTADOHISTORIALAB.ToString(),
                                    Estado = estados.FirstOrDefault(y => y.CODESTADOHISTORIALAB == x.CODESTADOHISTORIALAB)?.ESTADOHISTORIALAB,
                                    Dias = Fecha.DiferenciaDias(x.FECHAINI, x.FECHAFIN ?? fechaCorte),
                                    DiasAusencia = x.DIASAUSENCIAS ?? 0,
                                };
                                return novedad;
                            }).ToList();
                    }
                }

                return misNovedades;
            }
        }

        /// <summary>
        /// Chooses the address in three steps. When the requester is not the employee and has an
        /// address, that address is used. Otherwise a non-empty alternate address is used.
        /// Otherwise the employee's own address is used, which may itself be empty.
        /// </summary>
        private string CorreoDestinatario(PrestacionPension_MPE prestacionPension)
        {
            // Toma la información del solicitante
            PrestacionInfo_MPE solicitante = _prestacionPensionBD.SeleccionarPrestacionInfo(prestacionPension.CODPRESTACION);

            // Validar a quién se debe enviar el correo
            if (prestacionPension.CODSOLICITANTE != solicitante.CODEMPLEADO && !String.IsNullOrEmpty(prestacionPension.EMAILSOLICITANTE))
                return prestacionPension.EMAILSOLICITANTE;

            // Reached when the requester is the employee, or has no address.
            if (!String.IsNullOrEmpty(prestacionPension.EMAILALTERNO))
                return prestacionPension.EMAILALTERNO;

            return solicitante.EMAIL;
        }

        /// <summary>
        /// Stores the mail first, then sends it. The send step looks the mail up by the highest
        /// sequence for the recipient, so it relies on the row just inserted being that maximum.
        /// </summary>
        private void EnviarCorreo(ModeloEnvioCorreo correo)
        {
            using (var correoPrc = new CorreoPrc(this.Motor))
            {
                using (var correoBD = new CorreoBD(this.Motor))
                {
                    // The mail id comes from the "Correo" global sequence, and every mail from
                    // this method is stored with the "H" flag.
                    correoBD.InsertarCorreo((decimal)this.Motor.ValorSecuenciaGlobal("Correo"), correo.Para, correo.Asunto, correo.Mensaje, "H");
                    correoPrc.Enviar(correoPrc.ObtenerMaximaSecuenciaCorreo(correo.Para));
                    // CorreoPrc reports send failures through MensajeError rather than by
                    // throwing, so the text is checked here and raised as an ApplicationException.
                    if (!String.IsNullOrWhiteSpace(correoPrc.MensajeError))
                        throw new ApplicationException(correoPrc.MensajeError);
                }
            }
        }

        /// <summary>
        /// Same insert, lookup and error steps as EnviarCorreo, but it sends through the attachment
        /// path with the given bytes and file name.
        /// </summary>
        public void EnviarCorreoConAdjunto(ModeloEnvioCorreo correo, byte[] archivo, string nombreArchivo)
        {
            using (var correoPrc = new CorreoPrc(this.Motor))
            {
                using (var correoBD = new CorreoBD(this.Motor))
                {
                    correoBD.InsertarCorreo((decimal)this.Motor.ValorSecuenciaGlobal("Correo"), correo.Para, correo.Asunto, correo.Mensaje, "H");
                    correoPrc.EnviarCorreoConAdjunto(correoPrc.ObtenerMaximaSecuenciaCorreo(correo.Para), archivo, nombreArchivo);
                    if (!String.IsNullOrWhiteSpace(correoPrc.MensajeError))
                        throw new ApplicationException(correoPrc.MensajeError);
                }
            }
        }

        /// <summary>
        /// Carga la informacion de la plantilla de correo
        /// </summary>
        /// <param name="codEstadoPrestacion"></param>
        /// <returns></returns>
        private CorreoPlantilla_MH ObtenerCorreoPlantilla(decimal codEstadoPrestacion)
        {
            using (ProcesoPrestacionPrc assistBD = new ProcesoPrestacionPrc(this.Motor))
            {
                string categoria = string.Empty;

                // Returned and modified-returned requests share the return template; denied and
                // informative requests each have their own, and every other state throws.
                if (codEstadoPrestacion == (decimal)EstadoPrestacionPension.Devuelta ||
                    codEstadoPrestacion == (decimal)EstadoPrestacionPension.ModificadaDevuelta)
                    categoria = "PREPENSOLDEV";
                else if (codEstadoPrestacion == (decimal)EstadoPrestacionPension.Negada)
                    categoria = "PREPENSOLRECH";
                else if (codEstadoPrestacion == (decimal)EstadoPrestacionPension.SolicitudPrestacionInformativa)
                    categoria = "PREPENCIESOL";
                else
                    throw new ApplicationException("No hay configuración de plantillas de correo para ese Estado");

                // Categories are looked up by code, and a missing template is reported with its
                // category code in the message.
                var plantillaCorreo = assistBD.SeleccionarCorreoPlantilla(categoria);

                if (plantillaCorreo == null)
                    throw new ApplicationException("No pudo cargar la plantilla " + categoria + " para el envío de correo");

                return plantillaCorreo;
            }
        }
        #endregion

    }
}

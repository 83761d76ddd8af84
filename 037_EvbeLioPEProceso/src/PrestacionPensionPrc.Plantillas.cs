/*
 * Turns pension benefit records into queued report requests, files a finished
 * administrative-silence document in the repository, marks overdue quota parts, and recomputes
 * service-time totals. The two template methods read a report code from configuration, find the
 * user who substantiated the benefit, build an XML parameter block, insert a petition row and then
 * store that petition's code on the benefit. AdjuntarPlantillaAProceso later takes the generated
 * file, but only once its state is "T". RecargarTiempos builds several work-history lists from
 * employer history, private funds and Cetil records, counts days for each list and, if asked,
 * saves the totals. It keeps its log writers in the instance fields _ms and _sw, so calls on one
 * instance must not overlap. Most other methods pass straight through to _prestacionPensionBD.
 */
using ParametroReporte_M = FendaNo.Modelo.PE.PEParticular.ParametroReporte_M;
using Newtonsoft.Json;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EvbeLio.PP.Modelo.Cetil;
using EvbeLio.PP.Modelo.Cetil.Entity;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using FendaNo.Modelo.PE;
using PensionMesada_MPE = EvbeLio.PE.Modelo.PensionMesada_MPE;
using PensionSustitucion_MPE = EvbeLio.PE.Modelo.PensionSustitucion_MPE;
using PensionSustitucion = FendaNo.Modelo.PE.TO.PensionSustitucion_TO;
using HistoriaLabConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaLabConsolidada_MPP;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionPensionPrc : BasePrc
    {
        #region Métodos públicos

        /// <summary>        
        /// Genera la plantilla de cuotas partes y adiciona la petición al proceso de Reportes        
        /// </summary>        
        /// <param name="codPrestacion">Id de la prestación</param>        
        /// <returns>Código de la petición adicionada</returns>        
        public decimal GenerarPlantillaCuotasPartes(decimal codPrestacion)
        {
            //Obtener configuración            
            decimal codReporte = Convert.ToDecimal(Motor.LeerConfiguracion2("PREPEN_CUOPAR_REP", "0"));
            // The setting defaults to "0", so a missing key and an explicit "0" both stop here. A
            // value that is not numeric makes Convert.ToDecimal throw before this check is
            // reached.
            if (codReporte == 0) throw new ApplicationException("No ha configurado el reporte de cuotas partes. Configuración: PREPEN_CUOPAR_REP");

            using (var repPrc = new ReportePrc(Motor))
            using (var prestacionBD = new EvbeLio.PE.BD.PensionRespuestaBD(Motor))
            {
                //Obtener el reporte                
                FendaNo.Modelo.PE.TO.Reporte_MPE_TO reporte = repPrc.Seleccionar(codReporte);
                // The configured code must match an existing report; otherwise nothing is
                // inserted.
                if (reporte == null) throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));

                // Obtenemos el usuario que sustancó la prestación
                var pensionAsignacionDet = prestacionBD.SeleccionarPensionAsignacionDet(codPrestacion, 2);
                // The substantiating user is needed for parameters 3 to 5 below, so a missing
                // detail row aborts the method before any petition exists.
                if (pensionAsignacionDet == null) throw new ApplicationException("No fue posible cargar al usuario sustanciador");

                List<ParametroReporte_M> parametros = repPrc.SeleccionarParametroConTipo(reporte.CODREPORTE);
                // Each report parameter gets a value according to its code: 1 is the benefit code,
                // 2 is "0", and 3, 4 and 5 are the substantiating user. Any other code gets an
                // empty string. For example, a report with parameters 1, 3 and 7 for benefit 123
                // gets "123", the user and "". The query is lazy and is enumerated twice below.
                var lstparametros = parametros.Select(a => new { CodParametro = a.Parametro.CODPARAMETRO, TipoDato = a.ParametroTipo.TIPODATO, Valor = a.Parametro.CODPARAMETRO == 1 ? codPrestacion.ToString() : a.Parametro.CODPARAMETRO == 2 ? "0" : a.Parametro.CODPARAMETRO == 3 ? pensionAsignacionDet.USUARIO : a.Parametro.CODPARAMETRO == 4 ? pensionAsignacionDet.USUARIO : a.Parametro.CODPARAMETRO == 5 ? pensionAsignacionDet.USUARIO : "" });

                // Parameters are written as Param elements ordered by code, each with Cod, Valor
                // and TipoDato. The output format is fixed to PDF. The declaration says utf-16
                // because a StringWriter serialises as UTF-16.
                var xml = new XDocument(new XDeclaration("1.0", "utf-16", null), new XElement("PeticionReporte", new XElement("CodReporte", reporte.CODREPORTE), new XElement("Formato", "PDF"), new XElement("Params", from o in lstparametros.OrderBy(o => o.CodParametro) select new XElement("Param", new XElement("Cod", o.CodParametro), new XElement("Valor", o.Valor), new XElement("TipoDato", o.TipoDato)))));

                var sw2 = new StringWriter();

                var xtw = new XmlTextWriter(sw2);
                xml.WriteTo(xtw);

                // After serialisation the declaration reads encoding='ISO-8859-1' and every double
                // quote becomes a single quote. Replace works on the whole text, so a parameter
                // value containing "utf-16" or a double quote changes as well.
                string xmlparametros = sw2.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                var a1 = lstparametros.OrderBy(a => a.CodParametro).Select(a => a.Valor);
                // The values are joined in the same code order as the XML. For example, report
                // "Cuotas" with parameters 1, 2 and 3 for benefit 123 gets the description "Cuotas
                // (123,0,U)", where U is the user.
                string parametroLista = string.Join(",", a1.ToArray());
                string descripcion = reporte.REPORTE + " (" + parametroLista + ")";

                // The new petition starts in state "I" ("Iniciado") with type "JR". Its weight and
                // report code come from the report, and its user, connection and IP come from the
                // caller's certificate.
                Peticion_MPE peticion = new Peticion_MPE
                {
                    PETICION = descripcion,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = xmlparametros,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP
                };

                // The insert returns the new petition code. Only after that can the benefit be
                // linked to it.
                decimal codPeticion = prestacionBD.InsertarPeticion(peticion);
                // The code is stored as the benefit's quota-parts petition. This runs through the
                // class-level BD object, not the one created in this using block.
                _prestacionPensionBD.ActualizarCodPeticionCuotasPartes(codPrestacion, codPeticion);
                
                return codPeticion;
            }
        }

        /// <summary>        
        /// Genera la plantilla de silencio administrativo y adiciona la petición al proceso de Reportes        
        /// </summary>        
        /// <param name="codPrestacion">Id de la prestación</param>        
        /// <returns>Código de la petición adicionada</returns>        
        public decimal GenerarPlantillaSilencioAdmin(decimal codPrestacion)
        {
            //Obtener configuración            
            decimal codReporte = Convert.ToDecimal(Motor.LeerConfiguracion2("PREPEN_REP_SILADM", "0"));
            // Same flow as GenerarPlantillaCuotasPartes, but with its own configuration key. Only
            // the final update differs.
            if (codReporte == 0) throw new ApplicationException("No ha configurado el reporte de silencio administrativo. Configuración: PREPEN_REP_SILADM");

            using (var repPrc = new ReportePrc(Motor))
            using (var prestacionBD = new EvbeLio.PE.BD.PensionRespuestaBD(Motor))
            {
                //Obtener el reporte                
                FendaNo.Modelo.PE.TO.Reporte_MPE_TO reporte = repPrc.Seleccionar(codReporte);
                if (reporte == null) throw new ApplicationException(string.Format("No existe el reporte con código {0}", codReporte));

                // Obtenemos el usuario que sustancó la prestación
                var pensionAsignacionDet = prestacionBD.SeleccionarPensionAsignacionDet(codPrestacion, 2);
                if (pensionAsignacionDet == null) throw new ApplicationException("No fue posible cargar al usuario sustanciador");

                List<ParametroReporte_M> parametros = repPrc.SeleccionarParametroConTipo(reporte.CODREPORTE);
                // Uses the same parameter mapping as the quota-parts template: 1 is the benefit, 2
                // is "0", 3 to 5 are the substantiating user, and any other code is empty.
                var lstparametros = parametros.Select(a => new { CodParametro = a.Parametro.CODPARAMETRO, TipoDato = a.ParametroTipo.TIPODATO, Valor = a.Parametro.CODPARAMETRO == 1 ? codPrestacion.ToString() : a.Parametro.CODPARAMETRO == 2 ? "0" : a.Parametro.CODPARAMETRO == 3 ? pensionAsignacionDet.USUARIO : a.Parametro.CODPARAMETRO == 4 ? pensionAsignacionDet.USUARIO : a.Parametro.CODPARAMETRO == 5 ? pensionAsignacionDet.USUARIO : "" });

                var xml = new XDocument(new XDeclaration("1.0", "utf-16", null), new XElement("PeticionReporte", new XElement("CodReporte", reporte.CODREPORTE), new XElement("Formato", "PDF"), new XElement("Params", from o in lstparametros.OrderBy(o => o.CodParametro) select new XElement("Param", new XElement("Cod", o.CodParametro), new XElement("Valor", o.Valor), new XElement("TipoDato", o.TipoDato)))));

                var sw2 = new StringWriter();

                var xtw = new XmlTextWriter(sw2);
                xml.WriteTo(xtw);

                // Quote and encoding replacements are the same as in the quota-parts template, so
                // both petitions carry the same XML shape.
                string xmlparametros = sw2.ToString().Replace("utf-16", "ISO-8859-1").Replace("\"", "'");

                var a1 = lstparametros.OrderBy(a => a.CodParametro).Select(a => a.Valor);
                string parametroLista = string.Join(",", a1.ToArray());
                string descripcion = reporte.REPORTE + " (" + parametroLista + ")";

                Peticion_MPE peticion = new Peticion_MPE
                {
                    PETICION = descripcion,
                    USUARIO = Motor.Certificado.Usuario,
                    PETICIONTIPO = "JR",
                    PARAMXML = xmlparametros,
                    ESTADO = "I",
                    ESTADODESCRIPCION = "Iniciado",
                    PROPIETARIO = "ND",
                    CODCONEXION = Motor.Certificado.Entidad,
                    PESO = reporte.PESO,
                    CODREPORTE = reporte.CODREPORTE,
                    USUARIOIP = Motor.Certificado.UsuarioIP
                };

                decimal codPeticion = prestacionBD.InsertarPeticion(peticion);                
                // The two-argument overload records the silence petition.
                // AdjuntarPlantillaAProceso later uses the three-argument overload to store the
                // resulting file name and folder.
                _prestacionPensionBD.ActualizarPensionSilencioAdmin(codPrestacion, codPeticion);                

                return codPeticion;
            }
        }

        /// <summary>
        /// A partir de los datos de un objeto CuotasPartesReporte adjunta la plantilla al proceso.
        /// </summary>
        /// <param name="codPrestacion">Código de la prestación</param>
        public void AdjuntarPlantillaAProceso(decimal codPrestacion)
        {
            // Loads the generation result for the silence template. It must exist, have a
            // non-blank Archivo and be in state "T" before anything is uploaded.
            CuotasPartesReporte cpr = CargarCuotasPartesReporteSilencioAdmin(codPrestacion);

            if (cpr == null || string.IsNullOrWhiteSpace(cpr.Archivo) || cpr.Estado != "T") throw new ApplicationException("No puede adjuntar la plantilla de silencio administrativo al proceso hasta que finalice satisfactoriamente su generación");

            try
            {
                using (ReportePrc repPrc = new ReportePrc(Motor))
                {
                    // Debe calcular primero el nombre de la plantilla resuelto                    
                    #region Resolver el nombre del documento adjunto

                    string[] nombreCortado = cpr.Reporte.Split('.');
                    // The extension is the text after the last dot of the report name. A name with
                    // no dot becomes the extension as a whole.
                    string extensionArchivo = nombreCortado[nombreCortado.Length - 1];

                    // "#0" writes the benefit code without decimals. For example, 123 and
                    // "plantilla.docx" give "SILADM-123.docx".
                    string nombreArchivo = String.Format("SILADM-{0:#0}.{1}", codPrestacion, extensionArchivo);

                    #endregion

                    // The upload reads from the byte content, not from the Archivo text checked
                    // above.
                    MemoryStream documentoEntrada = new MemoryStream(cpr.ArchivoByte);

                    RepositorioNASPrc repeNASPrc = new RepositorioNASPrc();
                    

                    // The folder is Pension, then the benefit code, then SilencioAdmin, joined
                    // with the platform path separator.
                    string prestacionCarpeta = Path.Combine("Pension", codPrestacion.ToString("#0"), "SilencioAdmin");

                    repeNASPrc.CargarDocumento(prestacionCarpeta, documentoEntrada, nombreArchivo);

                    // The name and folder are saved only after CargarDocumento returns. A failed
                    // upload therefore leaves the benefit unchanged.
                    _prestacionPensionBD.ActualizarPensionSilencioAdmin(codPrestacion, nombreArchivo, prestacionCarpeta);                    
                }
            }
            catch (Exception ex)
            {
                // Every failure in the block, including the database update, surfaces with this
                // prefix. Only the original message is kept, not the exception itself.
                throw new ApplicationException("Error guardando el documento en el repositorio: " + ex.Message);
            }
        }

        /// <summary>
        /// Valida la fecha de entrega de la cuota parte vs la fecha del día. Si es superior a lo configurado, lo actualiza el estado a Silencio negativo.
        /// </summary>
        public void CuotaParteSilencioAdministrativo()
        {
            // The list is loaded before the setting is checked, so a disabled setting still costs
            // the query.
            var listaCuotaParte = _prestacionPensionBD.CargarCuotaParteEnConsultaLista();
            int numDiasSilencioAdmin = Convert.ToInt32(Motor.LeerConfiguracion2("PREPEN_CUOPAR_SILADM", "0"));

            // Zero, a negative value or a missing setting turns the whole check off.
            if (numDiasSilencioAdmin <= 0) return;

            using (var prestacionPrc = new PrestacionPrc(Motor))
            {
                foreach (CuotasPartesPension_MPE cp in listaCuotaParte)
                {
                    try
                    {
                        // Compares the delivery date with today. For example, with 30 configured
                        // days, a difference of 31 sets state 5, while exactly 30 leaves the quota
                        // part as it is.
                        int diferenciasDias = Fecha.DiferenciaDias(cp.FECHAENTREGA, System.DateTime.Today);
                        if ((diferenciasDias > numDiasSilencioAdmin))
                        {
                            _prestacionPensionBD.ActualizarEstadoCuotaParte(cp.CODPRESTACION, cp.CODFONDO, 5);
                        }
                    }
                    catch (Exception ex)
                    {
                        string strMsg = UtilHGPrc.ObtenerCadenaMensajeException(ex);
                        // A failure on one quota part is logged against its benefit and the loop
                        // goes on with the next one.
                        prestacionPrc.InsertarPrestacionError(cp.CODPRESTACION, "CuotaParteSilencioAdministrativo", strMsg);
                    }
                }
            }
        }

        public void ActualizarFechaPrescripcion(decimal codPrestacion, DateTime? fechaPrescripcion)
        {
            _prestacionPensionBD.ActualizarFechaPrescripcion(codPrestacion, fechaPrescripcion);
        }
        
        public void ActualizarHistoriaFondoPrivado(decimal codPensionFondoPrivado, decimal salario)
        {
            _prestacionPensionBD.ActualizarHistoriaFondoPrivado(codPensionFondoPrivado, salario);
        }

        /// <summary>
        /// Called by ValidarFechaRetiroYActualizar with a null date and "S" when a retirement date
        /// is missing.
        /// </summary>
        public void ActualizarPensionSuspendidoHastaRetiro(decimal codPrestacion, DateTime? fechaEfectividad, string suspendido)
        {
            _prestacionPensionBD.ActualizarPensionSuspendidoHastaRetiro(codPrestacion, fechaEfectividad, suspendido);
        }

        public List<PensionSustitucion> ObtenerPensionSustitucionPrevia(string numDocumento, decimal codTipoDocumento)
        {
            List<decimal> codTipoPrestacion;
            // The configured codes default to an empty list and are passed unchanged to the API as
            // the benefit types to consider.
            codTipoPrestacion = ObtenerArrayDecimal("PENSUSNOTIPOPREST", "").ToList();
            using (var prestacionPrc = new PrestacionPrc(Motor))
            {
                AccionEsquemaPensionadosResult accion = prestacionPrc.AccionEsquemaPensionadosApi((int)EvbeLio.PE.Modelo.EnumAccionEsquemaPensionados.SustitucionPrevia, new AccionEsquemaPensionados_M()
                {
                    NumeroDocumento = numDocumento,
                    CodTipoDocumento = codTipoDocumento,
                    TipoPrestacionLista = codTipoPrestacion
                });

                // The API result's list is returned as is, without further filtering here.
                return accion.PensionSustitucionLista;
            }
        }

        /// <summary>
        /// Asks the API first and returns its list if it has any entries. Only when it is empty are
        /// the two database queries run and their results appended in order.
        /// </summary>
        public List<PensionMesadaHerederos> ObtenerPensionMesadaHerederosPrevia(string numDocumento, decimal codTipoDocumento)
        {
            //Obtener la configuracion del parámetro
            List<PensionMesadaHerederos> lst = new List<PensionMesadaHerederos>();

            List<decimal> codTipoPrestacion;            
            using(var prestacionPrc = new PrestacionPrc(Motor))
            {
                // This setting applies only to the API call. The fallback queries below read their
                // own type and state settings.
                codTipoPrestacion = ObtenerArrayDecimal("PENMHNOTIPOPREST", "").ToList();
                AccionEsquemaPensionadosResult accion = prestacionPrc.AccionEsquemaPensionadosApi((int)EvbeLio.PE.Modelo.EnumAccionEsquemaPensionados.MesadaHerederosPrevia, new AccionEsquemaPensionados_M()
                {
                    NumeroDocumento = numDocumento,
                    CodTipoDocumento = codTipoDocumento,
                    TipoPrestacionLista = codTipoPrestacion
                });

                if (accion.PensionesMesadaHerederos.Any())
                    return accion.PensionesMesadaHerederos;
            }

            List<decimal> codTipoPrestacionMH;
            List<decimal> codEstadoPrestacionMH;
            

            // The fallback reads separate type and state lists, each defaulting to empty.
            codTipoPrestacionMH = ObtenerArrayDecimal("PREMHNOTIPOPREST", "").ToList();
            codEstadoPrestacionMH = ObtenerArrayDecimal("PREMHESTAPREST", "").ToList();

            lst.AddRange(PrestacionMesadaHerederosPrevia(numDocumento, codTipoDocumento, codTipoPrestacionMH, codEstadoPrestacionMH));

            
            List<decimal> codTipoPrestacionMHOT;
            List<decimal> codEstadoPrestacionMHOT;
            


            // The second fallback source uses its own pair of settings, so the two queries can be
            // tuned independently.
            codTipoPrestacionMHOT = ObtenerArrayDecimal("PREOTMHNOTIPOPREST", "").ToList();
            codEstadoPrestacionMHOT = ObtenerArrayDecimal("PREOTMHESTAPREST", "").ToList();
            lst.AddRange(PrestacionOTMesadaHerederosPrevia(numDocumento, codTipoDocumento, codTipoPrestacionMHOT, codEstadoPrestacionMHOT));

            return lst;
        }

        /// <summary>
        /// The lists default to null when omitted, and the BD call receives them as given.
        /// </summary>
        private List<PensionMesadaHerederos> PrestacionMesadaHerederosPrevia(string numDocumento, decimal codTipoDocumento, List<decimal> listaTipoprestacion = null, List<decimal> listaEstadoprestacion = null)
        {
            return _prestacionPensionBD.ObtenerPrestacionMesadaHerederosPrevia(numDocumento, codTipoDocumento, listaTipoprestacion, listaEstadoprestacion);
        }

        private List<PensionMesadaHerederos> PrestacionOTMesadaHerederosPrevia(string numDocumento, decimal codTipoDocumento, List<decimal> listaTipoprestacion = null, List<decimal> listaEstadoprestacion = null)
        {
            return _prestacionPensionBD.ObtenerPrestacionOTMesadaHerederosPrevia(numDocumento, codTipoDocumento, listaTipoprestacion, listaEstadoprestacion);
        }

        /// <summary>
        /// Returns "N" only when the pension type is in the configured list (default 8, 9, 10, 11,
        /// 16) and no retirement date is found; in that case the benefit is also marked suspended
        /// with no effective date. For example, type 9 with no date gives "N", while type 3 always
        /// gives "S".
        /// </summary>
        public string ValidarFechaRetiroYActualizar(decimal codPrestacion)
        {
            List<decimal> codTipoPension;
            PrestacionPension_MPE prestacionPension;

            codTipoPension = PrestacionPrc.ObtenerListaDecimalConfig(Motor, "PREPEN_TIPOPENRETIRO", "8,9,10,11,16");
            prestacionPension = SeleccionarPrestacionPension(codPrestacion);
            // SeleccionarPrestacionPension must return a record; its CODTIPOPENSION decides
            // whether the retirement date is checked at all.
            if (codTipoPension.Contains(prestacionPension.CODTIPOPENSION))
            {
                using (var solicitudPrestacionPensionPrc = new SolicitudPrestacionPensionPrc(Motor))
                {
                    DateTime? fechaRetiro = solicitudPrestacionPensionPrc.ObtenerFechaRetiro(codPrestacion);
                    if (fechaRetiro == null)
                    {
                        ActualizarPensionSuspendidoHastaRetiro(codPrestacion, null, "S");
                        return "N";
                    }
                }
            }

            return "S";
        }

        public List<PensionSustitucion_MPE> ObtenerPensionSustitucion(decimal codEmpleado)
        {
            return _prestacionPensionBD.ObtenerPensionSustitucion(codEmpleado);
        }

        public List<PensionSustitucion_MPE> ObtenerPensionSustitucionOT(decimal codEmpleado)
        {
            return _prestacionPensionBD.ObtenerPensionSustitucionOT(codEmpleado);
        }

        public List<PensionMesada_MPE> ObtenerPensionMesada(decimal codEmpleado)
        {
            return _prestacionPensionBD.ObtenerPensionMesada(codEmpleado);
        }

        public void ActualizarSuspendido(decimal codPensionBeneficiario, string suspendido)
        {
            _prestacionPensionBD.ActualizarSuspendido(codPensionBeneficiario, suspendido);
        }

        public void ActualizarSuspendidoDocente(decimal codPrestacion, string suspendido)
        {
            _prestacionPensionBD.ActualizarSuspendidoDocente(codPrestacion, suspendido);
        }

        /// <summary>
        /// Recargar tiempos y recalcular fechas
        /// </summary>
        public string RecargarTiempos(decimal codPrestacion, bool actualizarTiempos = true, bool generarLog = false)
        {
            try
            {
                // The log writers are fresh for each call and are disposed and cleared in finally,
                // so they exist only while this method runs.
                _ms = new MemoryStream();
                _sw = new StreamWriter(_ms);

                using (HistoriaLabConsolidadaPrc historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor))
                {
                    //Validaciones de negocio
                    PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);
                    // The benefit's cut-off date bounds every normalisation and day count below.
                    PrestacionPension_MPE prestacion = SeleccionarPrestacionPension(codPrestacion);
                    DateTime fechaFinPrestacion = prestacion.FECHACORTE;

                    // Keeps the employer history rows flagged as hiring events that are not
                    // retirement events.
                    List<HistoriaLabConsolidada_MPP> listaHistorialAporteEliminar = historiaLabPrc.SeleccionarListaXEmpleado(prestacionInfo.CODEMPLEADO)
                        .FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

                    //Fondos privados
                    List<HistoriaFondoPrivado_M> listaHistoriFondosPrivadosTodos = CargarHistoriaFondosPrivados(codPrestacion, null);
                    List<HistoriaFondoPrivado_M> listaHistoriFondosPrivados = CargarHistoriaFondosPrivados(codPrestacion, null);
                    decimal[] codRegimenAExcluirFondosPrivados = ObtenerArrayDecimal("LEY33DE1985", "202");
                    decimal[] fondosprivados = ObtenerArrayDecimal("CODFONPRIVADO", "");
                    // When the pension regime is in the LEY33DE1985 list (default 202), funds
                    // whose code is in CODFONPRIVADO are dropped from the filtered list. A null
                    // regime skips the filter.
                    if ((prestacionInfo.CODREGIMENPENSION.HasValue == true) && (codRegimenAExcluirFondosPrivados.Contains((decimal)prestacionInfo.CODREGIMENPENSION)))
                    {                        
                        listaHistoriFondosPrivados = listaHistoriFondosPrivados.FindAll(x => !(fondosprivados.Contains(x.CodFondoPrivado)));
                    }

                    List<CetilHistoriaLaboral_MPP> listaErrorCetil = CargarHistoriaLaboralCetil(prestacionInfo.CODEMPLEADO);

                    // The raw combined list puts employer, filtered fund and Cetil rows together
                    // without any normalisation.
                    List<HistoriaLabConsolidada_MPP> listaTodoHistoriaLab = new List<HistoriaLabConsolidada_MPP>();
                    listaTodoHistoriaLab.AddRange(listaHistorialAporteEliminar);
                    listaTodoHistoriaLab.AddRange(HistoriaFondoAHistoriaLab(listaHistoriFondosPrivados));
                    listaTodoHistoriaLab.AddRange(HistoriaCetilAHistoriaLab(listaErrorCetil));

                    ////////// SED ////////////
                    List<HistoriaLabConsolidada_MPP> listaHistorialAporteSinSuspErrores = historiaLabPrc.CargarHistoriaLabNormalizada(listaHistorialAporteEliminar, fechaFinPrestacion);
                    List<HistoriaLabConsolidada_MPP> listaHistorialAporte = historiaLabPrc.CargarHistoriaLabNormalizada(listaHistorialAporteEliminar, fechaFinPrestacion);

                    /////////// OTROS /////////                    
                    List<HistoriaFondoPrivado_M> listaHistFondosNormalizaColpensiones = CargarHistoriaFondosNormalizadasColpensiones(listaHistoriFondosPrivadosTodos, fechaFinPrestacion);
                    List<HistoriaFondoPrivado_M> listaHistFondosNormalizada = CargarHistoriaFondosNormalizadas(listaHistFondosNormalizaColpensiones, fechaFinPrestacion);
                    List<CetilHistoriaLaboral_MPP> listaHistCetilNormalizada = CargarHistoriaCetilNormalizada(listaErrorCetil, fechaFinPrestacion);

                    List<HistoriaLabConsolidada_MPP> listaHistorialAporteOtrosNormalizados = new List<HistoriaLabConsolidada_MPP>();
                    listaHistorialAporteOtrosNormalizados.AddRange(listaHistorialAporte);
                    listaHistorialAporteOtrosNormalizados.AddRange(HistoriaFondoAHistoriaLab(listaHistFondosNormalizada));
                    listaHistorialAporteOtrosNormalizados.AddRange(HistoriaCetilAHistoriaLab(listaHistCetilNormalizada));

                    // Applies the Colpensiones step to the merged list when it is enabled and any
                    // row belongs to a Colpensiones fund; otherwise the list is returned as it
                    // was.
                    listaHistorialAporteOtrosNormalizados = CargarHistoriaLabNormalizadaColpensiones(listaHistorialAporteOtrosNormalizados, fechaFinPrestacion);

                    // A final general normalisation runs over all sources together.
                    List<HistoriaLabConsolidada_MPP> listaTodoNormalizados = historiaLabPrc.CargarHistoriaLabNormalizada(listaHistorialAporteOtrosNormalizados, fechaFinPrestacion);

                    decimal numDiasSEDOtros = ObtenerCantidadDias("Historia SED y Otros", listaTodoHistoriaLab, fechaFinPrestacion, generarLog);
                    decimal numDiasSED = ObtenerCantidadDias("Historia SED Normalizada", listaHistorialAporteSinSuspErrores, fechaFinPrestacion, false);
                    // Sums the absence days, treating null as 0. A null list gives 0.
                    decimal numDiasAus = (listaHistorialAporteSinSuspErrores != null) ? listaHistorialAporteSinSuspErrores.Sum(x => x.DIASAUSENCIAS.GetValueOrDefault()) : 0;

                    decimal numDiasOtros = ObtenerCantidadDias("Historia Otros Normalizada", HistoriaFondoAHistoriaLab(listaHistFondosNormalizada), fechaFinPrestacion, false);
                    decimal numdiasPublico = ObtenerCantidadDias("Historia Cetil Normalizada", HistoriaCetilAHistoriaLab(listaHistCetilNormalizada), fechaFinPrestacion, false);
                    decimal numDiasSEDOtroNormalizadoDivididos = ObtenerCantidadDias("Historia SED y Otros Normalizada", listaTodoNormalizados, fechaFinPrestacion, generarLog);

                    // The combined absence total is the same as the employer-only absence total.
                    decimal numDiasSEDOtrosAus = numDiasAus;

                    if (actualizarTiempos == true)
                    {
                        // Saves the totals first; RecalcularFechaStatus runs afterwards and only
                        // when actualizarTiempos is true.
                        _prestacionPensionBD.ActualizarTiempos(codPrestacion, numDiasSED, numDiasAus, numDiasOtros,
                            numDiasSEDOtroNormalizadoDivididos, numDiasSEDOtrosAus, numdiasPublico);
                        RecalcularFechaStatus(codPrestacion);
                    }
                    // Runs whether or not times are saved, with raw employer history and the
                    // regime-filtered funds. The flag is passed on.
                    CalcularTiemposDivididos(listaHistorialAporteEliminar, HistoriaFondoAHistoriaLab(listaHistoriFondosPrivados), fechaFinPrestacion, actualizarTiempos, generarLog);

                    // Builds the return text from generarLog before finally disposes the writers.
                    string textoArchivo = ObtenerArchivo(generarLog);
                    return textoArchivo;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (_sw != null) _sw.Dispose();
                if (_ms != null) _ms.Dispose();
                _sw = null;
                _ms = null;
            }
        }



        /// <summary>
        /// Determina si la tabla Colpensiones se encarga de realizar los calculos de historia Laboral. Se retornan la historia laboral recibida en la lista del parametro
        /// o nueva historia laboral a partir de la historia Colpensiones.
        /// </summary>
        /// <param name="lista">Lista de historial laboral</param>
        /// <param name="fechaFinPrestacion">Fecha de corte de la prestacion</param>
        public List<HistoriaLabConsolidada_MPP> CargarHistoriaLabNormalizadaColpensiones(List<HistoriaLabConsolidada_MPP> lista, DateTime? fechaFinPrestacion = null)
        {
            // Any value other than exactly "S" turns the step off. The default is "S".
            string cachilaColpe = Motor.LeerConfiguracion2("PRE_CAHILANO_COLPE", "S");
            if (cachilaColpe != "S") return lista;

            // Empty pieces are dropped. Every remaining piece must be numeric; a non-numeric
            // piece makes Convert.ToDecimal throw.
            List<decimal> codFondoColpensionesLista = CodigosFondoColpensiones(Motor).ToList();

            // Rows with a null fund code are ignored. Only one matching row is needed for the
            // whole list to be handed over.
            bool esColpenesiones = lista.Any(x => x.CodFondoPrivado != null && codFondoColpensionesLista.Contains((decimal)x.CodFondoPrivado));
            if (esColpenesiones == false) return lista;

            using (HistoriaLabConsolidadaPrc historiaLabPrc = new HistoriaLabConsolidadaPrc(Motor))
            {
                // The fund codes read above are passed along, so the delegate works with the same
                // set used for the check.
                return historiaLabPrc.CargarHistoriaLabNormalizadaColpensiones(lista, codFondoColpensionesLista, fechaFinPrestacion);
            }
        }

        #endregion
    }
}

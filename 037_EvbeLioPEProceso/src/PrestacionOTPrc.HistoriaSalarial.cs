/*
 * Builds the salary-history screen model for an OT prestación, the step-by-step process timeline
 * shown for it, and two lookups of pensioner data. SeleccionarHistoriaSalarialOT reads the OT
 * record once and passes it to the section loaders. Their on/off flags come from the form control,
 * which is computed first. It then derives reload rights, reference dates, salary-history rows and
 * manual-factor rights on the same model. CargarProcesoOT merges recorded process rows with the
 * step catalog and, for rows in the configured act state, loads act details through
 * SeleccionarPresOTActoDetListaXProceso and an AutoMapper map to the view types. Motor supplies
 * database, security and configuration access, and most helpers are created and disposed per use
 * in using blocks.
 */
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;
using System.Data.SqlClient;
using EvbeLio.PP.Modelo;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.HG.Modelo;
using EvbeLio.FM.Modelo;
using System.Data;
using EVROLIN.HG.Comun;


using System.Collections;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using InformacionGeneralOT = FendaNo.Modelo.PE.TO.InformacionGeneralOT_TO;
using ProcesoPrestacionOTViewModel = FendaNo.Modelo.PE.TO.ProcesoPrestacionOTViewModel_TO;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using ProcesoPasoOTMD = FendaNo.Modelo.PE.TO.ProcesoPasoOTMD_TO;
using HistoriaSalarialOTListas = EvbeLio.PE.Modelo.HistoriaSalarialOTListas;
using PensionadoOTDatos = EvbeLio.PE.Modelo.PensionadoOTDatos;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using HistoriaLaboralPreViewModel = EvbeLio.PE.Modelo.HistoriaLaboralPreViewModel;
using HistoriaSalConsolidada_MPP = EvbeLio.PP.Modelo.HistoriaSalConsolidada_MPP;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : BasePrc
    {
        #region HistoriaSalarialOT
        /// <summary>
        /// Fills the caller's model in place rather than returning a new one, so any field it does
        /// not reach keeps whatever value the caller put there.
        /// </summary>
        public void SeleccionarHistoriaSalarialOT(decimal codPrestacion, HistoriaSalarialOTListas modelo)
        {
            modelo.CodPrestacion = codPrestacion;
            // The OT record read here is the single source for the header fields below and is also
            // passed to several later steps, so it must be loaded before anything else.
            PrestacionOT_VPE prestacionOT = SeleccionarPrestacionOT(codPrestacion);

            modelo.liquidacionDatosFormulario.CodSolicitante = prestacionOT.CODSOLICITANTE;
            modelo.liquidacionDatosFormulario.TipoPrestacion = prestacionOT.PRESTACION;
            modelo.liquidacionDatosFormulario.CodTipoPrestacion = prestacionOT.CODTIPOPRESTACIONPADRE;
            modelo.liquidacionDatosFormulario.SubTipoPrestacion = prestacionOT.TIPOPRESTACION;
            modelo.liquidacionDatosFormulario.CodSubTipoPrestacion = prestacionOT.CODTIPOPRESTACION;
            modelo.liquidacionDatosFormulario.TipoTramite = prestacionOT.TIPOTRAMITE;
            modelo.liquidacionDatosFormulario.CodTipoTramite = prestacionOT.CODTIPOTRAMITE;
            modelo.CodPrestacionRef = prestacionOT.CODPRESTACIONREF;//OT
            modelo.Liquidar = prestacionOT.LIQUIDAR;
            modelo.CodEstadoPrestacion = prestacionOT.CODESTADOPRESTACION;

            modelo.liquidacionDatosFormulario.Docente = DatosBasicosDocenteOT(codPrestacion);
            modelo.liquidacionDatosFormulario.SituacionLaboral = DatosSituacionLaboralOT(codPrestacion, prestacionOT);
            // FormCtrl has to be computed before the section loaders that follow, because each of
            // them receives its own FormOnOff flag from it; null subtype or tramite codes are sent
            // as 0.
            modelo.liquidacionDatosFormulario.FormCtrl = DatosFormSolicitudCtrlOT(modelo.liquidacionDatosFormulario.CodSubTipoPrestacion.GetValueOrDefault(), modelo.liquidacionDatosFormulario.CodTipoTramite.GetValueOrDefault(), prestacionOT.CODEMPLEADO, modelo.liquidacionDatosFormulario.CodSolicitante);
            modelo.liquidacionDatosFormulario.PensionReferencia = DatosPensionReferenciaOT(modelo.CodPrestacion, modelo.liquidacionDatosFormulario.FormCtrl.FormOnOff.PENSION);
            modelo.liquidacionDatosFormulario.CesantiaReferencia = DatosCesantiaReferenciaOT(modelo.CodPrestacion, modelo.liquidacionDatosFormulario.FormCtrl.FormOnOff.CESANTIA);
            modelo.liquidacionDatosFormulario.Cesantia = DatosCesantiaOT(modelo.CodPrestacion, modelo.liquidacionDatosFormulario.FormCtrl.FormOnOff.CESANTIA);
            modelo.liquidacionDatosFormulario.AuxilioReferencia = DatosAuxilioReferenciaOT(modelo.CodPrestacion, modelo.liquidacionDatosFormulario.FormCtrl.FormOnOff.AUXILIO);
            modelo.liquidacionDatosFormulario.InformacionFinanciera = DatosInformacionFinancieraOT(prestacionOT, modelo.liquidacionDatosFormulario.FormCtrl.FormOnOff.INFOFINANCIERA);
            modelo.liquidacionDatosFormulario.RepresentanteLegal = DatosRepresentanteLegalOT(modelo.CodPrestacion, modelo.liquidacionDatosFormulario.FormCtrl.FormOnOff.RPTEXAPODERADO);
            modelo.liquidacionDatosFormulario.Fallo = DatosFalloOT(modelo.CodPrestacion, modelo.liquidacionDatosFormulario.FormCtrl.FormOnOff.FALLO);

            // The three flags come from one type string, so at most one of them is true; any other
            // value leaves all three false, and the pension and cesantía date blocks are skipped.
            string tipoPrestacion = SelectTipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);
            modelo.EsCes = tipoPrestacion == "CES";
            modelo.EsPen = tipoPrestacion == "PEN";
            modelo.EsAux = tipoPrestacion == "AUX";

            if (modelo.EsCes)
            {
                using (LiquidacionPrestacionProcesoBD liquidacionPrestacionProcesoBD = new LiquidacionPrestacionProcesoBD(Motor))
                {
                    // The reference prestación code is passed as 0 when it is null, together with
                    // a fixed argument of 36.
                    modelo.FechaRecurso = liquidacionPrestacionProcesoBD.SeleccionarFechaProcesoCesantias(prestacionOT.CODPRESTACIONREF.GetValueOrDefault(), 36);

                }
            }
             
            //////////////********** RECARGA LIQUIDACION ********************/////////////////

            bool validarPermiso = false;
            if (modelo.CodEstadoPrestacion == 3 || modelo.CodEstadoPrestacion == 7) //3=LIQUIDADA,7=RE-LIQUIDADA
            {
                //SE AGREGO ESTA VALIDACION PORQUE SE DECIDIO QUE SOLO LOS DE LA FIRMA PUEDEN APLICAR EL PARAMETRO.
                
                try
                {
                    // The permission call is used as a test. A normal return leaves validarPermiso
                    // false and reload is allowed, while any exception sets it true and narrows
                    // reload to the user who asked for the reopening.
                    Motor.Seguridad.Permiso("FiltroOTValDoc", "S");
                    validarPermiso = false;
                }
                catch (Exception ex)
                {
                    validarPermiso = true;
                }

                if (validarPermiso)
                {
                    using (PresOTRespuestaBD presOTRespuestaBD = new PresOTRespuestaBD(Motor))
                    { 
                        //VALIDA QUE SEA EL MISMO QUE SOLICITO APS_0003	REAPERTURA DE LIQUIDACION PARA RECARGARLA
                        PresOTAsignacionDet_MPE presOTAsignacionDet_MPE = presOTRespuestaBD.SeleccionarPresOTAsignacionDet(codPrestacion, 2);
                        // Reload is allowed only when the user on the assignment detail row (type
                        // 2) equals the certificate's user; a missing row is compared as an empty
                        // name.
                        modelo.PuedeRecargar = (presOTAsignacionDet_MPE?.USUARIO ?? "") == Motor.Certificado.Usuario;
                    }
                }
                else
                {
                    modelo.PuedeRecargar = true;
                }  
            }
                /////////////************** RECARGA LIQUIDACION **********************//////////////////
            PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);

            using (PrestacionBD prestacionBD = new PrestacionBD(Motor))
            {
                // The possession date stored on the prestación info wins, and the employee's date
                // from PrestacionBD is used only when that one is null.
                modelo.FechaPosesionRef = prestacionInfo.FECHAPOSESION ?? prestacionBD.ObtenerFechaPosesion(prestacionInfo.CODEMPLEADO) ?? null;
            }
             

            using (HistoriaSalConsolidadaPrc historiaSalConsolidadaPrc = new HistoriaSalConsolidadaPrc(Motor))
            {
                List<HistoriaSalConsolidada_MPP> histList = historiaSalConsolidadaPrc.SeleccionarListaXEmpleado(prestacionInfo.CODEMPLEADO);

                // Only rows of the prestación's own vinculación are kept, and grouping on all four
                // fields merges exact repeats; for example, three period rows with the same
                // concept, type and value become a single row.
                modelo.HistoriaSalarialLista = histList.Where(w => w.NUMVINCULACION == prestacionInfo.NUMVINCULACION)
                                            .GroupBy(g => new { g.CODCONCEPTO, g.CONCEPTO, g.TIPO, g.VALOR })
                                            .Select(x => new HistoriaLaboralPreViewModel
                                            {
                                                CODCONCEPTO = x.Key.CODCONCEPTO,
                                                CONCEPTO = x.Key.CONCEPTO,
                                                TIPO = x.Key.TIPO,
                                                VALOR = x.Key.VALOR
                                            })
                                            .ToList();
                
            }

            // Holds the cut date later used for the basic average. It stays null for auxilio, so
            // no vinculación detail list is built in that case.
            DateTime? fechaStatusTemp = null;

            if (modelo.EsPen)
            {
                modelo.FechaStatus = prestacionOT.FECHASTATUS;
                modelo.FechaEfectividad = prestacionOT.FECHAEFECTIVIDAD;
                modelo.FechaPrescripcion = prestacionOT.FECHAPRESCRIPCION;

                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {

                    // Starts from the OT's own status date, which a positive reference prestación
                    // then overrides with its cut date (FECHACORTE).
                    fechaStatusTemp = prestacionOT.FECHASTATUS; //DateTime? fechaStatusTemp = null; se sube ya que se necesita en la tabla de certificados

                    // A null or zero reference counts as no reference, and the reference dates are
                    // then copied from the OT record's *REF columns instead.
                    if (modelo.CodPrestacionRef.HasValue && modelo.CodPrestacionRef.Value > 0)
                    {
                        PrestacionPension_MPE prestacionPension_MPE = prestacionPensionPrc.SeleccionarPrestacionPension(modelo.CodPrestacionRef.Value);

                        modelo.FechaStatusRef = prestacionPension_MPE.FECHASTATUS;
                        modelo.FechaEfectividadRef = prestacionPension_MPE.FECHAEFECTIVIDAD;
                        modelo.FechaPrescripcionRef = prestacionPension_MPE.FECHAPRESCRIPCION;

                        fechaStatusTemp = prestacionPension_MPE.FECHACORTE;
                        
                    }
                    else
                    {
                        modelo.FechaStatusRef = prestacionOT.FECHASTATUSREF;
                        modelo.FechaEfectividadRef = prestacionOT.FECHAEFECTIVIDADREF;
                        modelo.FechaPrescripcionRef = prestacionOT.FECHAPRESCRIPCIONREF;
                    }

                }
            }

            if (modelo.EsCes)
            {
                modelo.FechaInicial = prestacionOT.FECHAINICIAL;
                modelo.FechaFinal = prestacionOT.FECHAFINAL;

                // For cesantía the cut date is the OT's final date, and a positive reference
                // replaces it with the service-time end date of that reference.
                fechaStatusTemp = prestacionOT.FECHAFINAL;

                if (modelo.CodPrestacionRef.HasValue && modelo.CodPrestacionRef.Value > 0)
                {
                    TiempoServicio_MPE tiempoServicioMPE = SeleccionarTiempoServicio(modelo.CodPrestacionRef.Value);

                    modelo.FechaInicialRef = tiempoServicioMPE.FECHAINI;
                    modelo.FechaFinalRef = tiempoServicioMPE.FECHAFIN;

                    fechaStatusTemp = tiempoServicioMPE.FECHAFIN;
                }
                else
                {
                    modelo.FechaInicialRef = prestacionOT.FECHAINICIALREF;
                    modelo.FechaFinalRef = prestacionOT.FECHAFINALREF;
                }
            }


            bool esValidaCertificacionReq = ValidarCertificacionReq(prestacionOT.CODTIPOPRESTACION,prestacionOT.CODTIPOTRAMITE);
            if (esValidaCertificacionReq)
            {
                // Reached only when the tramite requires certification and a cut date was found
                // above.
                if (fechaStatusTemp != null)
                {
                    using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                    {
                        // Only the detail rows (Item2) are kept and the average value in Item1 is
                        // dropped; a null Item2 leaves LiqVinculacionDetLista null.
                        Tuple<decimal, IEnumerable<LiqVinculacionPreDet>> tuple = prestacionPensionPrc.ObtenerBasicoPromedio(prestacionInfo.CODEMPLEADO, fechaStatusTemp.Value);
                        modelo.LiqVinculacionDetLista = tuple.Item2?.ToList();
                    }
                }
            }


            modelo.EsSancionMora = EsSancionMora(prestacionOT.CODTIPOTRAMITE);
            if (modelo.EsSancionMora)
            {
                // Both maximum payment dates are computed only for sanción-por-mora tramites;
                // otherwise they keep their prior values.
                modelo.FechaMaximaPagoSED = ObtenerFechaMaximaPagoSED(prestacionOT);
                modelo.FechaMaximaPagoGALBEDEX = ObtenerFechaMaximaPagoGALBEDEX(prestacionOT);
            }
            // True only when the PRESINREF_FACMAN setting reads "S", the prestación is a pension
            // or cesantía, and it has no reference (null or 0).
            modelo.EsPrestacionSinReferencia = Motor.LeerConfiguracion2EF("PRESINREF_FACMAN", "S") == "S" && (modelo.EsPen || modelo.EsCes) && (modelo.CodPrestacionRef == null || modelo.CodPrestacionRef == 0);
            ValidarFactoresManuales(modelo,prestacionOT);
        }

        /// <summary>
        /// Sets the manual-factor configuration for this prestación type and tramite and decides
        /// whether the current user may edit manual factors.
        /// </summary>
        void ValidarFactoresManuales(HistoriaSalarialOTListas modelo, PrestacionOT_VPE prestacion)
        {
            using (LiquidacionPrestacionProcesoBD liquidacionPrestacionProcesoBD = new LiquidacionPrestacionProcesoBD(Motor))
            { 
                modelo.FactorManualConfig = liquidacionPrestacionProcesoBD.FactorManualConfiguracion(FactorManualTipo.OT, prestacion.CODTIPOPRESTACION, prestacion.CODTIPOTRAMITE);

                try
                {
                    // The action check signals refusal by throwing. Every exception, including a
                    // database failure, is caught and turns into "cannot modify".
                    ValidarAccionXPrestacion(Motor,prestacion.CODPRESTACION, "VALACCCALLIQ");
                    modelo.PuedeModificarFactorManual = true;
                }
                catch
                {
                    modelo.PuedeModificarFactorManual = false;
                }
            }
        }

        #endregion


        /// <summary>
        /// Thin pass-through to the data layer; CargarProcesoOT uses it to fill the header.
        /// </summary>
        public InformacionGeneralOT CargarInformacionGeneral(decimal codPrestacion)
        {
            return _prestacionOTBD.CargarInformacionGeneral(codPrestacion);
        }

        /// <summary>
        /// The timeline is made of the recorded rows in CODPROCESOPRESTACION order, marked Existe,
        /// followed by the catalog steps whose code is above the last recorded step, marked as
        /// pending.
        /// </summary>
        public ProcesoPrestacionOTViewModel CargarProcesoOT(ProcesoPrestacionOTViewModel procesoprestacion)
        {
            Prestacion_MPE prestacion;
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                prestacion = prestacionPrc.Seleccionar(procesoprestacion.CodPrestacion);
                procesoprestacion.InformacionGeneral = CargarInformacionGeneral(procesoprestacion.CodPrestacion);
            }
            

            List<ProcesoPasoOT_MPE> procesoPasos = SeleccionarProcesoPasos();
            List<ProcesoPrestacionOT_MPE> procesoPrestacions = SeleccionarProcesoPrestacion(prestacion.CODPRESTACION);

            List<ProcesoPasoOTMD> procesoPasoVMs = new List<ProcesoPasoOTMD>();

            // The process state that carries acts is read from the OT_ESTPROACT setting, with "13"
            // as the default text, and is then parsed to a decimal for comparison.
            string EstProActa = Motor.LeerConfiguracion2("OT_ESTPROACT", "13");
            decimal? EstProActaDecimal = UtilHG.TextoXDecimal(EstProActa);

            foreach (var item in procesoPrestacions.OrderBy(x => x.CODPROCESOPRESTACION))
            {
                ProcesoPasoOT_MPE procesoPaso = procesoPasos.FirstOrDefault(x => x.CODPROCESOPASO == item.CODPROCESOPASO);
                // The state name is read with one query per recorded row.
                string estadoPrestacion = _prestacionOTBD.SeleccionarEstadoOT(item.CODESTADOPRESTACION).ESTADOPRESTACION;

                ProcesoPasoOTMD procesoPrestacionVM = new ProcesoPasoOTMD
                {
                    CodProcesoPaso = item.CODPROCESOPASO,
                    ProcesoPaso = procesoPaso.PROCESOPASO,
                    Descripcion = procesoPaso.DESCRIPCION,
                    CodResponsable = procesoPaso.CODRESPONSABLE,
                    Existe = true,
                    Fecha = item.FECHA.ToShortDateString(),
                    CodProcesoPrestacion = item.CODPROCESOPRESTACION,
                    CodEstadoPaso = item.CODESTADOPASO,
                    EstadoPrestacion = estadoPrestacion,
                    Usuario = item.USUARIOMODIFICACION
                };

                procesoPrestacionVM.EsEstadoProcesoActo = false;
                if (item.CODESTADOPRESTACION == EstProActaDecimal)
                {
                    procesoPrestacionVM.EsEstadoProcesoActo = true;
                    // Only rows in the act state get act details; the PE items are converted to
                    // the view's TO types through MapeoActoDet.
                    procesoPrestacionVM.PresOTActoDetLista = MapeoActoDet.Map<List<FendaNo.Modelo.PE.TO.PresOTActoDetItem_M_TO>>(this.SeleccionarPresOTActoDetListaXProceso(prestacion.CODPRESTACION, item.CODPROCESOPRESTACION, item.CODESTADOPRESTACION));
                }

                procesoPasoVMs.Add(procesoPrestacionVM);
            }

            // The last recorded row is the one with the highest CODPROCESOPRESTACION, and its step
            // code marks where pending steps begin.
            ProcesoPrestacionOT_MPE ultimoPasoExistente = procesoPrestacions.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();

            if (procesoPasos.Any(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO))
            {
                // Example: catalog steps 1 to 5 with last recorded step 3 appends steps 4 and 5,
                // ordered by ORDEN, with no process row or step state.
                foreach (var item in procesoPasos.Where(x => x.CODPROCESOPASO > ultimoPasoExistente.CODPROCESOPASO).OrderBy(x => x.ORDEN))
                {
                    procesoPasoVMs.Add(new ProcesoPasoOTMD
                    {
                        CodProcesoPaso = item.CODPROCESOPASO,
                        ProcesoPaso = item.PROCESOPASO,
                        Descripcion = item.DESCRIPCION,
                        CodResponsable = item.CODRESPONSABLE,
                        Existe = false,
                        CodProcesoPrestacion = null,
                        CodEstadoPaso = null
                    });
                }
            }

            using (PrestacionOTPrc prestacionOTPrc = new PrestacionOTPrc(Motor))
            {
                procesoprestacion.ProcesoPasos = procesoPasoVMs;
                // PuedeDesistir comes from the prestación's state effect "DESISTIR".
                procesoprestacion.PuedeDesistir = ValidarEstadoEfecto(procesoprestacion.CodPrestacion, "DESISTIR");

            }

            return procesoprestacion;
        }

        /// <summary>Copia el historial de actos (modelo PE) al de la vista (FendaNo.Modelo TO), que tiene los mismos nombres.</summary>
        private static readonly AutoMapper.IMapper MapeoActoDet = new AutoMapper.MapperConfiguration(x =>
        {
            // Maps the item type and the two nested detail and flow types. The mapper is built
            // once per class and shared by all instances.
            x.CreateMap<PresOTActoDetItem_M, FendaNo.Modelo.PE.TO.PresOTActoDetItem_M_TO>();
            x.CreateMap<EvbeLio.PE.Modelo.PresOTActoDet_MPE, FendaNo.Modelo.PE.TO.PresOTActoDet_MPE_TO>();
            x.CreateMap<EvbeLio.PE.Modelo.PresOTActoFlujo_MPE, FendaNo.Modelo.PE.TO.PresOTActoFlujo_MPE_TO>();
        }).CreateMapper();

        /// <summary>
        /// <inheritdoc cref="PEP.SeleccionarPresOTActoDetListaXProceso"/>
        /// </summary>
        public List<PresOTActoDetItem_M> SeleccionarPresOTActoDetListaXProceso(decimal codPrestacion, decimal codProcesoPrestacion, decimal codEstadoPrestacion)
        {
            //Primero valida que para este proceso ya exista información guardada, si existe lo carga.
            List<PresOTActoDetItem_M> PresOTActoDetListaXProceso = _prestacionOTBD.SeleccionarPensionActoDetListaXProceso(codPrestacion);

            // Saved details for the prestación take priority, and the fallback below runs only
            // when none exist.
            if (PresOTActoDetListaXProceso != null && PresOTActoDetListaXProceso.Any())
            {
                return PresOTActoDetListaXProceso;
            }
            else
            {
                //Como es la primera vez, carga la información del ultimo paso.
                //Solo se burocratiza la información de la tabla
                List<ProcesoPrestacionOT_MPE> procesoPrestacionPresOTLista = _prestacionOTBD.SeleccionarProcesoPrestacionPresOTLista(codPrestacion, codEstadoPrestacion);
                List<PresOTActoItem_M> presOTActoLista = _prestacionOTBD.SeleccionarPresOTActoLista(codPrestacion, "");

                if (procesoPrestacionPresOTLista != null && procesoPrestacionPresOTLista.Any() &&
                    presOTActoLista != null && presOTActoLista.Any())
                {

                    // The row's position among the prestación's process rows for this state picks
                    // the act at the same position by CodPresOTActo. Example: rows 10, 14 and 20
                    // with codProcesoPrestacion 14 give index 1, which selects the second act.
                    int ultimo = procesoPrestacionPresOTLista.OrderBy(x => x.CODPROCESOPRESTACION).ToList().FindIndex(x => x.CODPROCESOPRESTACION == codProcesoPrestacion);
                    List<PresOTActoItem_M> lista = presOTActoLista.OrderBy(x => x.CodPresOTActo).ToList();

                    // An unknown row (-1) or fewer acts than the index needs falls through to the
                    // empty list; with one act and index 1, 1 < 1 fails.
                    if (ultimo != -1 && ultimo < lista.Count)
                    {
                        decimal codPresOTActo = lista[ultimo].CodPresOTActo;

                        return _prestacionOTBD.SeleccionarPresOTActoDetLista(codPresOTActo);
                    }
                }

                // Returns an empty list rather than null, so callers can enumerate the result
                // without a check.
                return new List<PresOTActoDetItem_M>();
            }
        }

        /// <summary>
        /// Looks up pensioner data by vinculación reference through the pensioner-scheme API with
        /// action code 6, and returns only the PensionadoOTDatos part of the result.
        /// </summary>
        public PensionadoOTDatos ConsultarPensionadosOT(decimal numVinculacionRef)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                AccionEsquemaPensionadosResult resultado = prestacionPrc.AccionEsquemaPensionadosApi(6, new AccionEsquemaPensionados_M { NumvinculacionRef = numVinculacionRef });
                return resultado.PensionadoOTDatos;
            }
        }

        /// <summary>
        /// Same lookup keyed by radicado number, using action code 8; the PrestacionPrc is disposed
        /// after the result is read.
        /// </summary>
        public PensionadoOTDatos ConsultarPensionadosOT(string numeroRadicado)
        {
            using (PrestacionPrc prestacionPrc = new PrestacionPrc(Motor))
            {
                AccionEsquemaPensionadosResult resultado = prestacionPrc.AccionEsquemaPensionadosApi(8, new AccionEsquemaPensionados_M { NumeroRadicado = numeroRadicado });
                return resultado.PensionadoOTDatos;
            }
        }
    }   
}

/*
 * Builds a navigation menu by turning panels and links on or off for the signed-in user. OnInit
 * signs out and redirects when the session holds no certificate. Otherwise it creates the Motor
 * that the later queries use, and Page_Load then calls MostrarMenu and decides whether the
 * dotación delivery panel is shown. MostrarMenu takes one of three paths: pensioners, external
 * users (routed by access reason through MostrarMenuUsuarioExterno), or employees, who get the
 * full set of checks driven by numbered settings read through LeerConfiguracion. Many checks cache
 * their result in Session, so their lookups run once per session and later requests only reapply
 * the stored flags, and the order of the ValidarMenu helpers matters because several of them write
 * the same tramite-prestaciones panel.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using EvbeLio.ED.BD;
using EvbeLio.ED.Proceso;
using EvbeLio.EL.Proceso;
using EvbeLio.HG.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.TR.Proceso;
using Panel = System.Web.UI.WebControls.Panel;

namespace EvbeLio.EL
{
    /// <summary>
    /// Abstract code-behind for the menu user control; the markup supplies the panels, labels and
    /// links declared below, and this class only changes their Visible, CssClass, Style, Text and
    /// NavigateUrl values.
    /// </summary>
    public abstract class PanelIzquierdoUC : System.Web.UI.UserControl
    {
        /// <summary>
        /// Menu sections. The Visible value that holds when rendering starts is whatever the last
        /// step of MostrarMenu or Page_Load set, so a section that no branch touches keeps the
        /// value it had before these steps ran.
        /// </summary>
        protected Panel pnlConsultarLiquidacion;
        protected Panel pnlTramites;
        protected Panel pnlBoletinCeseActividades;
        protected Panel pnlDepuracionPlanta;
        protected Panel pnlValidacionPlanta;
        protected Panel pnlEvaluacion;
        protected Panel pnlReportes;
        protected Panel pnlInformeVacaciones;
        protected Panel pnlLibranzas;
        protected Panel pnlInscripcionActividades;
        protected Panel pnlViaticos;
        protected Panel pnlSeguridadVial;
        protected Panel pnlReporteNovedades;
        protected Panel pnlPrestacionesEconomicas;
        protected Panel pnlOrganigrama;
        protected Panel pnlEvaluacionGerentes;
        protected Panel pnlDonacion;
        protected Panel pnlTramitesEL;
        protected Label lblMenuDonacion;
        protected Panel pnlNovedadesGALBEDEX;
        protected Panel pnlTramitePrestaciones;
        protected Panel pnlPadresCotizantes;
        protected Panel pnlTramiteCertificaciones;
        protected Panel pnlPensionadoDocumentos;
        protected Panel pnlCotizante;
        protected Panel pnlOtrosTramites;
        protected Panel pnlSolicitudAFP;
        protected Panel pnlConsultaAFP;
        protected Panel pnlDotacionEntrega;
        protected Panel pnlGestionHoras;
        protected Panel pnlGestionHorasEmpleado;
        protected Panel pnlReporteNovedadesPlanta;
        protected Panel pnlPrestacionesPensionados;
        protected Panel pnlCertIngRetGalbedex;
        protected Panel pnlCertIntyCesantias;
        protected HyperLink lkCertificadoIngRet;
        protected HyperLink lkReportesGeneral;
        protected HyperLink lkTramiteSolicitud;
        protected HyperLink lkTramiteValidacion;
        protected HyperLink lkViaticoSolicitud;
        protected HyperLink lkViativoGestionar;
        protected HyperLink lkEvaluacionDocente;
        protected HyperLink lkEvaluacionAdmin;
        protected HyperLink lkEvaluacionAdmProvisional;
        protected HyperLink lkEvaluacionAdmTempProvEvaluador;
        protected HyperLink lkEvaluacionAdmTempProvEvaluado;
        protected HyperLink lkEvaluacionEvidencias;
        protected HyperLink lkEvaluacionGerentesEmpleado;
        protected HyperLink lkEvaluacionGerentesEvaluador;
        protected HyperLink lkCotizanteNovedad;
        protected HyperLink lkTramiteValidarPrestacion;
        protected HyperLink lkTramiteAfiliacion;
        protected HyperLink lkBeneficiariosRegistrados;
        protected HyperLink hlPadresCotizantesFiltro;
        protected HyperLink lkSolicitudBono;
        protected HyperLink lkSolicitudTranslado;
        protected HyperLink lkConsultaBono;
        protected HyperLink lkConsultaTranslado;
        protected HyperLink lkTramitesFiltro;
        protected HyperLink lkTramitesAprobar;
        protected HyperLink lnkEncuestaPESV;
        protected HyperLink lnkInspeccionPreop;
        protected HyperLink lkProgramacionHoras;
        protected HyperLink lkProgramacionHorasEjecutadas;
        protected HyperLink lkReportesPublicados;
        protected HyperLink lkTramiteCesantias;
        protected HyperLink lkTramitePension;
        protected HyperLink lkTramireMora;
        protected HyperLink lkSolicitudAuxilio;
        protected HyperLink hlTramiteCertificaciones;
        protected HyperLink hlTramiteCertificacionCesantias;
        protected Panel pnlUsuario;
        protected Table htbEstado;
        protected HtmlGenericControl MenuPrincipal;

        /// <summary>
        /// Data access entry point built in OnInit from the session certificate; every lookup in
        /// this control goes through it, so it must exist before Page_Load runs.
        /// </summary>
        private EVROLIN.HG.BD.Motor obMotor;


        /// <summary>
        /// Counts how many of the three evaluation links (docente, admin, provisional) ended up
        /// visible in the employee branch; it is not reset inside MostrarMenu, so calling
        /// MostrarMenu twice on one instance adds to the same count.
        /// </summary>
        public int contadorED = 0;

        /// <summary>
        ///    Página principal de carga.
        /// </summary>
        /// <param name="sender">Un Object que representa el evento que activó este manejador.</param>
        /// <param name="e">Un EventArgs que contiene los datos del evento.</param>
        private void Page_Load(Object sender, EventArgs e)
        {
            // The menu is built before the dotación check so that this handler has the last word
            // on pnlDotacionEntrega, which MostrarMenu itself never sets.
            this.MostrarMenu("");

            // The process object is disposed at the end of the block; bEsHumanoEL is set before
            // the pending-delivery query so the query runs in that mode.
            using (EvbeLio.PP.Proceso.DotacionPrc prc = new EvbeLio.PP.Proceso.DotacionPrc(obMotor))
            {
                prc.bEsHumanoEL = true;

                // The session value works as a cache with "***" as the marker for a period that is
                // known to be empty. A real period is not stored here, so the lookup runs again on
                // every load until it comes back empty.
                string Periodo = Session["PeriodoDotacionHumanoEL"] as string;
                if (string.IsNullOrWhiteSpace(Periodo))
                {
                    // The certificate user must be numeric because it is parsed to decimal as the
                    // employee key; a non-numeric value throws here.
                    Periodo = prc.ExisteEntregaDetPendiente(decimal.Parse(obMotor.Certificado.Usuario));
                    if (string.IsNullOrWhiteSpace(Periodo)) Session["PeriodoDotacionHumanoEL"] = "***";
                }

                // The panel shows only for a real period: null, blank or the "***" marker
                // (compared ignoring case) all hide it, so after one empty answer the panel stays
                // hidden for the rest of the session without a new query.
                if (!string.IsNullOrWhiteSpace(Periodo) &&
                    string.Compare(Periodo, "***", true) != 0)
                {
                    pnlDotacionEntrega.Visible = true;
                }
                else
                {
                    pnlDotacionEntrega.Visible = false;
                }
            }
        }


        /// <summary>
        /// Mostrar menú.
        /// </summary>
        public void MostrarMenu(string sCadena)
        {
            // Per-section switches start as "show" and are narrowed below, first by user type and
            // then by the depuración rules; docente/admin evaluation start false and only become
            // true when their checks succeed.
            bool bMostrarEvaluacionDesempenio = true;
            bool bMostrarBoletinCeseAct = true;
            bool bMostrarDepuracionPlanta = true;
            bool bMostrarEvaluacion = true;
            bool bMostrarReportes = true;
            bool bMostrarInformeVacaciones = true;
            bool bMostrarLibranzas = true;
            bool bMostrarInscripcionActividades = true;
            bool bMostrarViaticos = true;
            bool bMostrarReporteNovedades = true;
            bool bMostrarPrestacionesEconomicas = true;
            bool bMostrarSeguridadVial = true;

            bool bMostrarTramites = true;
            bool bEsJefeInmediato = false;

            bool bMostrarEvaluacionDocente = false;
            bool bMostrarEvaluacionAdmin = false;

            bool bMostrarPrestaciones = true;

            bool bMostrarOtrosTramites = true;

            bool mostrarTramitesEL = false;

            // Setting 8113 is read once here and only passed on to ValidarTramitesEL at the end of
            // the employee branch; pensioners and external users never use it.
            if (obMotor.LeerConfiguracion(8113, "N") == "S")
            {
                mostrarTramitesEL = true;
            }

            // Same cache pattern as the dotación period, but with "*" as the marker for an empty
            // user type. On a later request "*" is stripped back to "", so a cached empty type
            // behaves as "" and does not trigger a new lookup.
            string sUsuarioTipo = Session["HumanoELUsuarioTipo"] as string;
            if (string.IsNullOrWhiteSpace(sUsuarioTipo))
            {
                sUsuarioTipo = this.LeerUsuarioTipo();
                if (string.IsNullOrWhiteSpace(sUsuarioTipo)) Session["HumanoELUsuarioTipo"] = "*";
                else Session["HumanoELUsuarioTipo"] = sUsuarioTipo;
            }
            else
            {
                sUsuarioTipo = sUsuarioTipo.Replace("*", "");
            }

            // The jefe-inmediato flag follows the same "*" cache pattern. After stripping, only
            // the exact value "S" counts as true; "*" becomes "" and so gives false.
            string sJefeInmediato = Session["HumanoELJefeInmediato"] as string;
            if (string.IsNullOrWhiteSpace(sJefeInmediato))
            {
                sJefeInmediato = this.EsJefeInmediato();
                if (string.IsNullOrWhiteSpace(sJefeInmediato)) Session["HumanoELJefeInmediato"] = "*";
                else Session["HumanoELJefeInmediato"] = sJefeInmediato;
            }
            else
            {
                sJefeInmediato = sJefeInmediato.Replace("*", "");
            }
            
            bEsJefeInmediato = sJefeInmediato.Equals("S");


            // Report process type passed in the report URL; it stays "G" unless the evaluation
            // region later finds the user is a jefe inmediato and switches it to "E", so that
            // region must run before the Reportes region.
            string sProceso = "G";

            // User type "S" turns off eight sections in one place. Boletín, evaluation, reports,
            // inscripción, viáticos, seguridad vial and prestaciones económicas stay allowed,
            // although reports then offer only the general report because bMostrarOtrosTramites is
            // false.
            if (sUsuarioTipo == "S")
            {
                bMostrarInformeVacaciones = false;
                bMostrarTramites = false;
                bMostrarEvaluacionDesempenio = false;
                bMostrarDepuracionPlanta = false;
                bMostrarLibranzas = false;
                bMostrarReporteNovedades = false;
                bMostrarPrestaciones = false;
                bMostrarOtrosTramites = false;
            }


            // Pensioner status is checked before external status, so a session flagged as both
            // gets only the pensioner menu; both flags must hold a bool when present.
            if (Session["EsUsuarioPensionado"] != null && (bool)Session["EsUsuarioPensionado"])
            {
                // The pensioner sub-menu is applied first; the blocks below add liquidación,
                // reports, libranzas and GALBEDEX on top of it, using the switches already
                // narrowed by user type.
                MostrarMenuPensionado();

                if (bMostrarTramites)
                    pnlConsultarLiquidacion.Visible = true;

                if (bMostrarReportes)
                {
                    // The reports panel opens only if at least one of its links was enabled.
                    // Example: setting 1074 is "N" and the user type is "S", so neither link is on
                    // and pnlReportes stays as it was.
                    bool reporteGeneral = false, certificadoRetencion = false;


                    if (obMotor.LeerConfiguracion(1074, "N") == "S")
                    {
                        // In this branch sProceso is always "G", because the evaluation region
                        // that can change it only runs for employees.
                        lkReportesGeneral.NavigateUrl = "Default.aspx?IdControl=SolicitarReporteUC&TipoProceso=" + sProceso;
                        lkReportesGeneral.Visible = true;
                        reporteGeneral = true;
                    }
                    if (bMostrarOtrosTramites)
                    {
                        lkCertificadoIngRet.Visible = true;
                        certificadoRetencion = true;
                    }

                    if (reporteGeneral || certificadoRetencion)
                        pnlReportes.Visible = true;

                }

                if (bMostrarLibranzas)
                {
                    if (obMotor.LeerConfiguracion(1185, "N") == "S")
                    {
                        pnlLibranzas.Visible = true;
                    }
                }

                // For pensioners, setting 6303 shows the GALBEDEX panel and its two links directly;
                // employees go through ValidarMenuNovedadesGALBEDEX instead.
                if (bMostrarPrestaciones)
                {
                    if (obMotor.LeerConfiguracion(6303, "N") == "S")
                    {
                        pnlNovedadesGALBEDEX.Visible = true;
                        lkTramiteAfiliacion.Visible = true;
                        lkBeneficiariosRegistrados.Visible = true;
                    }
                }

            }
            else if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
            {
                MostrarMenuUsuarioExterno();
            }
            else
            {
                if (bMostrarTramites)
                {
                    pnlConsultarLiquidacion.Visible = true;
                }

                #region Tramites

                if (bMostrarEvaluacionDesempenio)
                {
                    // Setting 1178 gates both tramite links; the solicitud link is shown as soon
                    // as the setting is on, and validación needs the extra checks below.
                    if (obMotor.LeerConfiguracion(1178, "N") == "S")
                    {
                        bool bExisteTramite = true; // Valida si el empleado tiene soicitudes realizadas, y sus respectivos tramites desde la creación de la solicitud.
                        lkTramiteSolicitud.Visible = true;

                        bool bExisteTramiteValidacion = false;
                        // Works out the user's current vinculación, its latest detail and the
                        // dependency, and offers validación only to an active employee who is a
                        // jefe of that dependency.
                        using (TramitePrc _tramitePrc = new TramitePrc(this.obMotor, true))
                        {
                            bool _validarEmp = false;
                            string _codDependenciaActual = "";
                            string _codVinculacionActual;
                            string _codVinculacionDetActual = "";

                            using (VinculacionBD _vinculacionBD = new VinculacionBD(this.obMotor))
                            {
                                // ObtieneVinculacionActual returns a number that is turned into
                                // text here; "-1" is the value the next line treats as no current
                                // vinculación.
                                _codVinculacionActual = _vinculacionBD.ObtieneVinculacionActual(decimal.Parse(this.obMotor.Certificado.Usuario)).ToString();
                            }
                            if (_codVinculacionActual == "-1")
                                _validarEmp = false;

                            using (VinculacionDetBD _vincDetBD = new VinculacionDetBD(this.obMotor))
                            {
                                // The detail lookup still runs after a "-1" vinculación because
                                // the earlier checks only leave _validarEmp false and do not stop
                                // the flow; the codes must parse as decimals.
                                _codVinculacionDetActual = _vincDetBD.ObtenerVinculacionDetUltima(decimal.Parse(_codVinculacionActual)).ToString();
                                if (_codVinculacionDetActual == "0")
                                    _validarEmp = false;

                                // Only a non-empty dependency code switches _validarEmp on, so in
                                // the end it is decided by whether a dependency was found for the
                                // parsed vinculación and detail codes.
                                _codDependenciaActual = _tramitePrc.ObtenerDependencia(decimal.Parse(_codVinculacionActual), decimal.Parse(_codVinculacionDetActual));
                                if (_codDependenciaActual != "")
                                    _validarEmp = true;
                            }

                            if (_validarEmp)
                            {
                                // Two gates in order: the employee state must validate, then the
                                // jefe test chosen by setting 6161 must pass.
                                if (_tramitePrc.ValidarEstadoEmpleado(decimal.Parse(obMotor.Certificado.Usuario)))
                                {
                                    // With 6161 = "S" the user counts as jefe if EsJefe returns
                                    // non-zero for the dependency with either argument 1 or 2;
                                    // otherwise a single per-employee check is used. The chosen
                                    // result decides whether the validación link is shown.
                                    if (obMotor.LeerConfiguracion(6161, "N").Equals("S")
                                        ? (_tramitePrc.EsJefe(_codDependenciaActual, 1) != 0 || _tramitePrc.EsJefe(_codDependenciaActual, 2) != 0)
                                        : _tramitePrc.EsJefeXEmpleadoGobierna(decimal.Parse(this.obMotor.Certificado.Usuario)) != 0)
                                    {
                                        lkTramiteValidacion.Visible = true;
                                        bExisteTramiteValidacion = true;
                                    }
                                }
                            }

                        }
                        // The non-short-circuit OR evaluates both flags; the panel opens when
                        // either tramite link was enabled above.
                        if (bExisteTramite | bExisteTramiteValidacion)
                            pnlTramites.Visible = true;

                    }
                }

                #endregion

                #region Boletín Cese de Actividades

                if (bMostrarBoletinCeseAct)
                {
                    // The boletín needs a non-empty user type. Example: a user whose empty type
                    // was cached as "*" reaches this point with "", so the panel stays hidden.
                    if (sUsuarioTipo != "")
                    {
                        pnlBoletinCeseActividades.Visible = true;
                    }

                }

                #endregion

                #region Depuración planta

                if (bMostrarDepuracionPlanta)
                {

                    // Any failure in the depuración lookups is handed to UtilHG.EventoCatch and
                    // menu building continues with the switches as they were at that moment.
                    try
                    {
                        // This region keys on Session["Usuario"] rather than the certificate user;
                        // Convert.ToDecimal turns a null session value into 0.
                        decimal vCodUsuario = Convert.ToDecimal(Session["Usuario"]);
                        using (DepuracionPlantaProcesoPrc vDepuracionPlantaProcesoPrc = new DepuracionPlantaProcesoPrc(this.obMotor, true, vCodUsuario))
                        {
                            // A depuración process in progress for the user is enough to show the
                            // depuración panel, independently of the validación check that
                            // follows.
                            string vCodDepuracionProceso = vDepuracionPlantaProcesoPrc.ObtenerProcesoDepuracionEnCurso(vCodUsuario);
                            if (!string.IsNullOrEmpty(vCodDepuracionProceso))
                            {
                                pnlDepuracionPlanta.Visible = true;
                            }

                            // A non-empty dictionary must carry both the CodDepuracionProceso and
                            // CodDependencia keys, since they are read by indexer and a missing
                            // key throws into the catch.
                            Dictionary<string, string> vProceso = vDepuracionPlantaProcesoPrc.ObtenerProcesoValidacionIniciado(vCodUsuario);
                            if (vProceso.Count > 0)
                            {
                                vCodDepuracionProceso = vProceso["CodDepuracionProceso"];
                                string vCodDependencia = vProceso["CodDependencia"];

                                bool vValidarPlanta = false;
                                using (DepuracionEmpleadoPrc vDepuracionEmpleadoPrc = new DepuracionEmpleadoPrc(this.obMotor, true, vCodUsuario))
                                {
                                    vDepuracionEmpleadoPrc.SeleccionarSimple(vCodDepuracionProceso, vCodDependencia, vCodUsuario);
                                    // Validación planta is offered only when the employee's
                                    // depuración state code is exactly 1.
                                    vValidarPlanta = vDepuracionEmpleadoPrc.CodDepuracionEstadoEmp == 1;
                                }

                                if (vValidarPlanta)
                                {
                                    pnlValidacionPlanta.Visible = true;
                                    // Reloads the process so EsRestrictivo reflects this process
                                    // code; a restrictive process hides liquidación and reports
                                    // and clears the report switches, so the Reportes and Reporte
                                    // Novedades regions below cannot show them again.
                                    vDepuracionPlantaProcesoPrc.SeleccionarSimple(vCodDepuracionProceso);
                                    if (vDepuracionPlantaProcesoPrc.EsRestrictivo == "S")
                                    {
                                        if (this.pnlConsultarLiquidacion != null)
                                        {
                                            this.pnlConsultarLiquidacion.Visible = false;
                                        }
                                        if (this.pnlReportes != null)
                                        {
                                            this.pnlReportes.Visible = false;
                                        }
                                        bMostrarReportes = false;
                                        bMostrarReporteNovedades = false;
                                    }
                                }
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        UtilHG.EventoCatch(ex);
                    }
                }

                #endregion

                #region Evaluación Desempeño
                if (bMostrarEvaluacion)
                {
                    try
                    {
                        // The bool cached under "EsJefeInmediato" is separate from the string
                        // cached under "HumanoELJefeInmediato"; it is filled once per session by
                        // EvaluacionEmpleado2Prc.
                        if (Session["EsJefeInmediato"] == null)
                        {
                            using (EvaluacionEmpleado2Prc evaluacionEmpleado2Prc = new EvaluacionEmpleado2Prc(this.obMotor))
                            {
                                bool EsJefeInmediato = evaluacionEmpleado2Prc.EsJefeInmediato(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
                                Session["EsJefeInmediato"] = EsJefeInmediato;
                            }
                        }

                        if ((bool)Session["EsJefeInmediato"])
                        {
                            using (EvaluacionEmpleado2BD evaluacionEmpleado2BD = new EvaluacionEmpleado2BD(this.obMotor))
                            {
                                // Each link follows its own Cargar check, and the local switches
                                // keep the result for the pnlEvaluacion and counter logic further
                                // down.
                                if (evaluacionEmpleado2BD.CargarEvaluacionDocente())
                                {
                                    lkEvaluacionDocente.Visible = true;
                                    bMostrarEvaluacionDocente = true;
                                }
                                else
                                {
                                    lkEvaluacionDocente.Visible = false;
                                    bMostrarEvaluacionDocente = false;
                                }

                                if (evaluacionEmpleado2BD.CargarEvaluacionAdmi())
                                {
                                    lkEvaluacionAdmin.Visible = true;
                                    bMostrarEvaluacionAdmin = true;
                                }
                                else
                                {
                                    lkEvaluacionAdmin.Visible = false;
                                    bMostrarEvaluacionAdmin = false;
                                }
                            }

                            // Switches the report URL built in the next region to TipoProceso=E,
                            // as in "Default.aspx?IdControl=SolicitarReporteUC&TipoProceso=E".
                            sProceso = "E";
                        }
                    }
                    catch (Exception ex)
                    {
                        UtilHG.EventoCatch(ex);
                    }
                }
                #endregion

                #region Reportes

                // Same report rules as the pensioner branch, plus the published-reports link; a
                // restrictive depuración process has already turned this switch off.
                if (bMostrarReportes)
                {
                    bool reporteGeneral = false, certificadoRetencion = false;


                    if (obMotor.LeerConfiguracion(1074, "N") == "S")
                    {
                        lkReportesGeneral.NavigateUrl = "Default.aspx?IdControl=SolicitarReporteUC&TipoProceso=" + sProceso;
                        lkReportesGeneral.Visible = true;
                        reporteGeneral = true;
                    }
                    if (bMostrarOtrosTramites)
                    {
                        lkCertificadoIngRet.Visible = true;
                        certificadoRetencion = true;
                    }

                    if (reporteGeneral || certificadoRetencion)
                        pnlReportes.Visible = true;


                    // Setting 1226 only needs to be non-empty. The published-reports link is set
                    // on its own, whether or not pnlReportes was opened just above.
                    if (!string.IsNullOrEmpty(obMotor.LeerConfiguracion(1226, "")))
                        lkReportesPublicados.Visible = true;

                }

                #endregion

                #region Informe de Vacaciones

                if (bMostrarInformeVacaciones)
                {
                    if (obMotor.LeerConfiguracion(1075, "N") == "S")
                    {
                        pnlInformeVacaciones.Visible = true;
                    }
                }

                #endregion

                #region Libranzas

                // Libranzas, inscripción, viáticos and seguridad vial each need their switch still
                // on and their own setting (1185, 1250, 5050, 6311) equal to "S"; no other
                // condition applies.
                if (bMostrarLibranzas)
                {
                    if (obMotor.LeerConfiguracion(1185, "N") == "S")
                    {
                        pnlLibranzas.Visible = true;
                    }
                }


                #endregion

                #region Inscripción de actividades

                if (bMostrarInscripcionActividades)
                {
                    if (obMotor.LeerConfiguracion(1250, "N") == "S")
                    {
                        pnlInscripcionActividades.Visible = true;
                    }
                }

                #endregion

                #region Viaticos

                if (bMostrarViaticos)
                {
                    if (obMotor.LeerConfiguracion(5050, "N") == "S")
                    {
                        // Both viático links are shown together with the panel; neither is gated
                        // separately.
                        pnlViaticos.Visible = true;
                        lkViaticoSolicitud.Visible = true;
                        lkViativoGestionar.Visible = true;
                    }
                }

                #endregion

                #region Seguridad Vial

                if (bMostrarSeguridadVial)
                {
                    if (obMotor.LeerConfiguracion(6311, "N") == "S")
                    {
                        pnlSeguridadVial.Visible = true;
                        lnkEncuestaPESV.Visible = true;
                        lnkInspeccionPreop.Visible = true;
                    }
                }

                #endregion

                #region Reporte Novedades

                if (bMostrarReporteNovedades)
                {
                    if (obMotor.LeerConfiguracion(5122, "N") == "S")
                    {
                        // Setting 5121 supplies the process number. Null or empty, "0", or a user
                        // without access to that process leaves the panel alone, and a positive
                        // answer reuses pnlReportes rather than a dedicated panel.
                        string numProceso = obMotor.LeerConfiguracion(5121, "");
                        ELProceso.ReporteNovedadesPrc repoNovedadePrc = new ELProceso.ReporteNovedadesPrc(obMotor);
                        if (!string.IsNullOrEmpty(numProceso) && !numProceso.Equals("0") && repoNovedadePrc.AccesoEmpleado(Session["Usuario"].ToString(), numProceso))
                        {
                            pnlReportes.Visible = true;
                        }
                    }

                }

                #endregion


                // Uses the string flag from the "HumanoELJefeInmediato" cache, not the bool from
                // the evaluation region. When true, both evaluation links are set again from the
                // same two Cargar checks, whatever the evaluation region decided.
                if (bEsJefeInmediato)
                {
                    using (EvaluacionEmpleado2BD evaluacionEmpleado2BD = new EvaluacionEmpleado2BD(this.obMotor))
                    {
                        if (evaluacionEmpleado2BD.CargarEvaluacionDocente())
                        {
                            lkEvaluacionDocente.Visible = true;
                            bMostrarEvaluacionDocente = true;
                        }
                        else
                        {
                            lkEvaluacionDocente.Visible = false;
                            bMostrarEvaluacionDocente = false;
                        }

                        if (evaluacionEmpleado2BD.CargarEvaluacionAdmi())
                        {
                            lkEvaluacionAdmin.Visible = true;
                            bMostrarEvaluacionAdmin = true;
                        }
                        else
                        {
                            lkEvaluacionAdmin.Visible = false;
                            bMostrarEvaluacionAdmin = false;
                        }
                    }
                }



                #region Prestaciones Económicas

                if (bMostrarPrestacionesEconomicas)
                {
                    if (obMotor.LeerConfiguracion(6181, "N") == "S")
                    {
                        pnlPrestacionesEconomicas.Visible = true;
                    }
                }

                #endregion



                #region Donación

                // The donación menu needs setting 6241 equal to "S" (any case), a current
                // vinculación above zero and an active cargo of the type named in setting 6245.
                string vMostrarDonacion = obMotor.LeerConfiguracion(6241, "N");
                if (string.Compare(vMostrarDonacion, "S", true) == 0)
                {
                    decimal vCodVinculacion = default(decimal);
                    using (UtilCLBD _utilBD = new UtilCLBD(this.obMotor))
                    {
                        vCodVinculacion = _utilBD.ObtieneVinculacionActual2(Convert.ToDecimal((this.obMotor).Certificado.Usuario));
                    }

                    bool vValidarCargo = false;
                    using (VinculacionDetBD vVinculacionDetBD = new VinculacionDetBD(this.obMotor))
                    {
                        vValidarCargo = vVinculacionDetBD.EsVinculacionActivaCargoTipo(vCodVinculacion, obMotor.LeerConfiguracion(6245, string.Empty));
                    }

                    // Setting vMostrarDonacion to "N" only records the outcome; the panel is
                    // simply not made visible, so it keeps its prior state.
                    if (vCodVinculacion <= 0 || !vValidarCargo) vMostrarDonacion = "N";
                    else
                    {
                        using (EVROLIN.HG.Proceso.EmpleadoAccionPrc _empleadoAccion = new EVROLIN.HG.Proceso.EmpleadoAccionPrc(this.obMotor))
                        {
                            EvbeLio.HG.Modelo.EmpleadoAccion_MTH _donacionExitosa =
                                _empleadoAccion.Seleccionar(new EvbeLio.HG.Modelo.EmpleadoAccion_MTH
                                {
                                    CODEMPLEADO = Convert.ToDecimal((this.obMotor).Certificado.Usuario),
                                    CODACCION = "DONACION_EXITOSA"
                                });

                            // Adds a CSS class when a DONACION_EXITOSA action exists for the
                            // employee and its FECHA falls on today's server date. A null FECHA
                            // compares as not equal, so no class is added.
                            if (_donacionExitosa != null && _donacionExitosa.FECHA?.Date == DateTime.Now.Date)
                                pnlDonacion.CssClass += " hg-icono-resultado";
                        }


                        pnlDonacion.Visible = true;

                        string vTexto = null;
                        // The chained assignment stores the label text in Session and in vTexto in
                        // one step, so the lookup runs once per session; "Tu lado Humano" is
                        // passed as the fallback value.
                        if (Session["HG_ETIQUETA_DonacionMenu"] == null) Session["HG_ETIQUETA_DonacionMenu"] = vTexto = (string)this.obMotor.LeerEscalar("ETIQUETA", "ETIQUETA_TH", "CODETIQUETA=" + this.obMotor.Sql.Cadena("ELDonacion_Menu"), "Tu lado Humano");
                        else vTexto = Session["HG_ETIQUETA_DonacionMenu"].ToString();
                        this.lblMenuDonacion.Text = vTexto;
                    }
                }

                #endregion

                if (obMotor.LeerConfiguracion(6193, "N") == "S")
                {
                    pnlOrganigrama.Visible = true;
                }

                #region Evaluacion Administrativa Provisional
                // Four evaluation roles, each computed once per session and stored as a bool; the
                // reads below cast them directly, so these blocks must fill all four first.
                if (Session["EsJefeAdmProvisional"] == null)
                {
                    bool esJefeAdmProvisional = EsJefeAdmProvisional();
                    Session["EsJefeAdmProvisional"] = esJefeAdmProvisional;
                }

                if (Session["EsEvaluadoAdmProvisional"] == null)
                {
                    bool esEvaluadoAdmProvisional = EsEvaluadoAdmProvisional();
                    Session["EsEvaluadoAdmProvisional"] = esEvaluadoAdmProvisional;
                }

                if (Session["EsEvaluadorAdmTempProv"] == null)
                {
                    bool esEvaluadorAdmTempProv = EsEvaluadorAdmTempProv();
                    Session["EsEvaluadorAdmTempProv"] = esEvaluadorAdmTempProv;
                }

                if (Session["EsEvaluadoAdmTempProv"] == null)
                {
                    bool esEvaluadoAdmTempProv = EsEvaluadoAdmTempProv();
                    Session["EsEvaluadoAdmTempProv"] = esEvaluadoAdmTempProv;
                }


                lkEvaluacionAdmProvisional.Visible = (bool)Session["EsJefeAdmProvisional"];
                lkEvaluacionEvidencias.Visible = (bool)Session["EsEvaluadoAdmProvisional"];
                lkEvaluacionAdmTempProvEvaluador.Visible = (bool)Session["EsEvaluadorAdmTempProv"];
                lkEvaluacionAdmTempProvEvaluado.Visible = (bool)Session["EsEvaluadoAdmTempProv"];

                // The evaluation panel shows if any of the six role or link flags is true; the
                // single-bar OR evaluates all six casts.
                if (bMostrarEvaluacionAdmin | bMostrarEvaluacionDocente | (bool)Session["EsJefeAdmProvisional"] | (bool)Session["EsEvaluadoAdmProvisional"] | (bool)Session["EsEvaluadorAdmTempProv"] | (bool)Session["EsEvaluadoAdmTempProv"])
                    pnlEvaluacion.Visible = true;
                else pnlEvaluacion.Visible = false;

                // Only the docente, admin and provisional links are counted, so the count ranges
                // from 0 to 3.
                if (lkEvaluacionDocente.Visible)
                    contadorED++;
                if (lkEvaluacionAdmin.Visible)
                    contadorED++;
                if (lkEvaluacionAdmProvisional.Visible)
                    contadorED++;

                // A count above 2 means all three links are visible. Example: docente, admin and
                // provisional all on gives 3, and the docente link gets a 4px top margin.
                if (contadorED > 2)
                    lkEvaluacionDocente.Style.Add("margin-top", "4px");

                #endregion

                // With setting 6475 on, team-lead or cargo rights show the programación panel with
                // both links, and separately any programación assigned to the user (count above 0)
                // shows the employee panel.
                if (obMotor.LeerConfiguracion(6475, "N") == "S")
                {
                    ProgramacionHorasPrc Programacion = new ProgramacionHorasPrc(this.obMotor);
                    if (Programacion.ValidarCargoProgramacion(Session["Usuario"].ToString()) || Programacion.EsJefeEquipoTrabajo(Session["Usuario"].ToString()))
                    {
                        pnlGestionHoras.Visible = true;
                        lkProgramacionHoras.Visible = true;
                        lkProgramacionHorasEjecutadas.Visible = true;
                    }

                    using (ProgramacionHorasDetPrc ProgramacionDet = new ProgramacionHorasDetPrc(this.obMotor))
                    {
                        // Session["Usuario"] must be present and numeric here, since ToString and
                        // decimal.Parse run on it directly.
                        int result = ProgramacionDet.CountProgramacionesEmpleado(decimal.Parse(Session["Usuario"].ToString()));
                        if (result > 0)
                            pnlGestionHorasEmpleado.Visible = true;
                    }
                }

                // With setting 6484 on, the same cargo-or-team-lead rule decides whether the
                // planta novelties panel is shown.
                if (obMotor.LeerConfiguracion(6484, "N") == "S")
                {
                    ReporteNovedadPrc Programacion = new ReporteNovedadPrc(this.obMotor);
                    if (Programacion.ValidarCargoReporteNovedad(Session["Usuario"].ToString()) || Programacion.EsJefeEquipoTrabajo(Session["Usuario"].ToString()))
                    {
                        pnlReporteNovedadesPlanta.Visible = true;
                    }
                }

                // The shared helpers run in this order: Mora comes after Pension and Auxilio, so
                // its wider condition, the only one that includes the Mora flag, decides the final
                // visibility of pnlTramitePrestaciones.
                ValidarMenuEDGerentes();
                ValidarMenuNovedadesGALBEDEX();
                ValidarMenuTramitePrestaciones();
                ValidarMenuTramitePadresCotizantes();
                ValidarMenuSolicitudCertificacion();
                ValidarMenuPension();
                ValidarMenuPensionadoDocumentos();
                ValidarMenuAuxilio();
                ValidarMenuMora();
                ValidarMenuTramitesCotizante();
                ValidarMenuOtrosTramites();
                // Applies the setting 8113 value read at the start of MostrarMenu.
                ValidarTramitesEL(mostrarTramitesEL);
                ValidarMenuCertIngresoRetencionGalbedex();
                ValidarMenuMenuCertIntyCesantias();
            }

        }


        /// <summary>
        /// Mostrar menú pensionado
        /// </summary>
        public void MostrarMenuPensionado()
        {
            // Pensioners get the documentos, prestaciones and GALBEDEX certificate sections, each
            // gated by its own setting cached in Session.
            ValidarMenuPensionadoDocumentos();
            ValidarMenuPrestacionesPensionados();
            ValidarMenuCertIngresoRetencionGalbedex();
        }

        /// <summary>
        /// Mostrar menú usuario externo
        /// </summary>
        public void MostrarMenuUsuarioExterno()
        {
            // Session["MovitoAcceso"] must hold an EnumMotivoAcceso; a missing value or a value of
            // another type fails at this cast.
            EnumMotivoAcceso motivoAcceso = (EnumMotivoAcceso)Session["MovitoAcceso"];
            switch (motivoAcceso)
            {
                // Each access reason shows only the sections tied to it; several reasons also add
                // Otros Trámites and the GALBEDEX certificate.
                case EnumMotivoAcceso.Prestacion:
                    ValidarMenuTramitePrestaciones();
                    ValidarMenuOtrosTramites();
                    ValidarMenuCertIngresoRetencionGalbedex();
                    break;
                case EnumMotivoAcceso.SolicitudCertificacion:
                    ValidarMenuSolicitudCertificacion();
                    break;
                case EnumMotivoAcceso.Pension:
                    ValidarMenuPension();
                    ValidarMenuOtrosTramites();
                    ValidarMenuPrestacionesPensionados();
                    ValidarMenuCertIngresoRetencionGalbedex();
                    break;
                case EnumMotivoAcceso.Auxilio:
                    ValidarMenuAuxilio();
                    ValidarMenuOtrosTramites();
                    ValidarMenuCertIngresoRetencionGalbedex();
                    break;
                case EnumMotivoAcceso.Mora:
                    ValidarMenuMora();
                    break;
                case EnumMotivoAcceso.Bonos:
                    ValidarMenuBonosTraslados();
                    break;
                case EnumMotivoAcceso.PrestPensionados:
                    ValidarMenuPrestacionesPensionados();
                    break;
                default:
                    // Any enum value without a case stops the request with an exception that names
                    // the value, so a new access reason needs its own case here.
                    throw new ApplicationException("No se reconoce el motivo de acceso, configurar MostrarMenuUsuarioExterno para motivo de acceso: " + motivoAcceso);
            }
        }

        /// <summary>
        /// Identifica el usuario tipo, para ver si se tiene procesos en curso.
        /// </summary>
        public string LeerUsuarioTipo()
        {
            // Returns the process object's EmpleadoTipo; the object is disposed once the value has
            // been read.
            using (EvbeLio.EL.Proceso.EstadoOperacionDependenciaPrc prc = new Proceso.EstadoOperacionDependenciaPrc(this.obMotor))
            {
                return prc.EmpleadoTipo;
            }
        }


        /// <summary>
        /// Same lookup pattern as LeerUsuarioTipo, reading JefeInmediato; the try/finally disposes
        /// the process object as a using block would.
        /// </summary>
        public string EsJefeInmediato()
        {
            EvbeLio.EL.Proceso.EstadoOperacionDependenciaPrc prc = new Proceso.EstadoOperacionDependenciaPrc(this.obMotor);
            try
            {
                return prc.JefeInmediato;
            }
            finally
            {
                if (prc != null) prc.Dispose();
            }
        }

        /// <summary>
        /// These four role checks each open their own process object and pass the certificate user
        /// converted to decimal; MostrarMenu calls each at most once per session.
        /// </summary>
        public bool EsJefeAdmProvisional()
        {
            using (EvaluacionAdmProvisionalELPrc evaluacionPrc = new EvaluacionAdmProvisionalELPrc(obMotor))
            {
                return evaluacionPrc.EsJefeAdmProvisional(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
            }
        }

        public bool EsEvaluadoAdmProvisional()
        {
            using (EvaluacionAdmProvisionalELPrc evaluacionPrc = new EvaluacionAdmProvisionalELPrc(obMotor))
            {
                return evaluacionPrc.EsEvaluadoAdmProvisional(Convert.ToDecimal((this.obMotor).Certificado.Usuario));
            }
        }

        public bool EsEvaluadorAdmTempProv()
        {
            using (EvaluacionAdmProvisionalELPrc evaluacionPrc = new EvaluacionAdmProvisionalELPrc(obMotor))
            {
                return evaluacionPrc.EsEvaluadorAdmTempProv(Convert.ToDecimal((this.obMotor).Certificado.Usuario));
            }
        }

        public bool EsEvaluadoAdmTempProv()
        {
            using (EvaluacionAdmProvisionalELPrc evaluacionPrc = new EvaluacionAdmProvisionalELPrc(obMotor))
            {
                return evaluacionPrc.EsEvaluadoAdmTempProv(Convert.ToDecimal((this.obMotor).Certificado.Usuario));
            }
        }

        private void ValidarMenuEDGerentes()
        {
            // If either gerente flag is missing both are recomputed, so the pair is always stored
            // together before the casts below.
            if (Session["EsEDGerenteEmpleado"] == null || Session["EsEDGerenteEvaluador"] == null)
            {
                using (EvaluacionEmpleado3Prc evaluacionEmpleado3Prc = new EvaluacionEmpleado3Prc(this.obMotor))
                {
                    bool EsEDGerenteEmpleado = evaluacionEmpleado3Prc.EsEDGerenteEmpleado(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
                    Session["EsEDGerenteEmpleado"] = EsEDGerenteEmpleado;

                    bool EsEDGerenteEvaluador = evaluacionEmpleado3Prc.EsEDGerenteEvaluador(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
                    Session["EsEDGerenteEvaluador"] = EsEDGerenteEvaluador;
                }
            }

            lkEvaluacionGerentesEmpleado.Visible = (bool)Session["EsEDGerenteEmpleado"];
            lkEvaluacionGerentesEvaluador.Visible = (bool)Session["EsEDGerenteEvaluador"];
            pnlEvaluacionGerentes.Visible = (bool)Session["EsEDGerenteEmpleado"] || (bool)Session["EsEDGerenteEvaluador"];

            // When the user is both employee and evaluator, the employee link gets a 4px top
            // margin to separate the two stacked links.
            if ((bool)Session["EsEDGerenteEmpleado"] && (bool)Session["EsEDGerenteEvaluador"]) lkEvaluacionGerentesEmpleado.Style.Add("margin-top", "4px");

        }

        /// <summary>
        /// Flag cached once per session; the panel and every direct HyperLink child follow it. The
        /// exact type test skips subclasses of HyperLink and controls nested deeper.
        /// </summary>
        private void ValidarMenuNovedadesGALBEDEX()
        {
            if (Session["MostrarNovedadesGALBEDEX"] == null)
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.obMotor))
                {
                    Session["MostrarNovedadesGALBEDEX"] = prestacionEconomicaPrc.MostrarMenuNovedadesGALBEDEX();
                }
            }

            pnlNovedadesGALBEDEX.Visible = (bool)Session["MostrarNovedadesGALBEDEX"];

            foreach (Control item in pnlNovedadesGALBEDEX.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    ((HyperLink)item).Visible = (bool)Session["MostrarNovedadesGALBEDEX"];
                }
            }
        }

        private void ValidarMenuTramitePrestaciones()
        {
            if (Session["MostrarPrestaciones"] == null)
            {
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.obMotor))
                {
                    Session["MostrarPrestaciones"] = prestacionEconomicaPrc.MostrarMenuPrestaciones(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
                }
            }

            // The panel shows if any of the three prestación flags is true; flags not yet stored
            // count as false through ValorSession.
            pnlTramitePrestaciones.Visible = (ValorSession("MostrarPrestaciones") || ValorSession("MostrarPrestacionesPension") || ValorSession("MostrarPrestacionesAuxilio"));

            foreach (Control item in pnlTramitePrestaciones.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    // Only direct HyperLink children whose ID contains "Cesantias" follow this
                    // flag, leaving the Pension, Auxilio and Mora links to their own helpers.
                    if (((HyperLink)item).ID.Contains("Cesantias"))
                        ((HyperLink)item).Visible = (bool)Session["MostrarPrestaciones"];
                }
            }
        }

        /// <summary>
        /// Reads a cached flag without failing when it is missing: null gives false, and a stored
        /// value must be a bool.
        /// </summary>
        private bool ValorSession(string name)
        {
            return Session[name] != null && (bool)Session[name];
        }

        private void ValidarMenuTramitePadresCotizantes()
        {
            if (Session["MostrarTramitePadresCotizantes"] == null)
            {
                using (NovedadPrc novedadPrc = new NovedadPrc(this.obMotor))
                {
                    Session["MostrarTramitePadresCotizantes"] = novedadPrc.MostrarMenuPadresCotizantes();
                }
            }

            // Panel and every direct HyperLink child follow the padres-cotizantes flag cached in
            // Session.
            pnlPadresCotizantes.Visible = (bool)Session["MostrarTramitePadresCotizantes"];

            foreach (Control item in pnlPadresCotizantes.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    ((HyperLink)item).Visible = (bool)Session["MostrarTramitePadresCotizantes"];
                }
            }
        }

        private void ValidarMenuSolicitudCertificacion()
        {
            // Each certificación flag is computed once per session with its own process object;
            // the two checks are independent.
            if (Session["MostrarCertificacion"] == null)
            {
                using (CertificacionPrc certificacionPrc = new CertificacionPrc(this.obMotor))
                {
                    Session["MostrarCertificacion"] = certificacionPrc.MostrarMenuCertificacion();
                }
            }

            if (Session["MostrarCertificacionCesantias"] == null)
            {
                using (CertificacionPrc certificacionPrc = new CertificacionPrc(this.obMotor))
                {
                    Session["MostrarCertificacionCesantias"] = certificacionPrc.MostrarMenuCertificacionCesantias();
                }
            }

            bool mostrar = (ValorSession("MostrarCertificacion") || ValorSession("MostrarCertificacionCesantias"));
            pnlTramiteCertificaciones.Visible = mostrar;
            // Inner links are set only when the panel shows; each follows its own flag and gets an
            // 11px font size.
            if (mostrar)
            {
                hlTramiteCertificaciones.Visible = ValorSession("MostrarCertificacion");
                hlTramiteCertificaciones.Style.Add("font-size", "11px");

                hlTramiteCertificacionCesantias.Visible = ValorSession("MostrarCertificacionCesantias");
                hlTramiteCertificacionCesantias.Style.Add("font-size", "11px");
            }

        }

        private void ValidarMenuPension()
        {
            if (Session["MostrarPrestacionesPension"] == null)
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.obMotor))
                {
                    Session["MostrarPrestacionesPension"] = prestacionPrc.MostrarMenuPrestacionesPension(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
                }
            }

            // Pension flag is the only one this helper writes; the panel uses the same three-flag
            // rule as the other prestación helpers.
            pnlTramitePrestaciones.Visible = (ValorSession("MostrarPrestaciones") || ValorSession("MostrarPrestacionesPension") || ValorSession("MostrarPrestacionesAuxilio"));

            foreach (Control item in pnlTramitePrestaciones.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    // Any direct HyperLink child whose ID contains "Pension" follows the pension
                    // flag.
                    if (((HyperLink)item).ID.Contains("Pension"))
                        ((HyperLink)item).Visible = (bool)Session["MostrarPrestacionesPension"];
                }
            }
        }

        private void ValidarMenuMora()
        {
            if (Session["MostrarPrestacionesMora"] == null)
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.obMotor))
                {
                    Session["MostrarPrestacionesMora"] = prestacionPrc.MostrarMenuPrestacionesMora(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
                }
            }

            // The only one of these helpers that also counts the Mora flag; since MostrarMenu
            // calls it after the others, its result is the one that stands for the panel.
            pnlTramitePrestaciones.Visible = (ValorSession("MostrarPrestaciones") || ValorSession("MostrarPrestacionesPension") || ValorSession("MostrarPrestacionesAuxilio") || ValorSession("MostrarPrestacionesMora"));

            foreach (Control item in pnlTramitePrestaciones.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    if (((HyperLink)item).ID.Contains("Mora"))
                        ((HyperLink)item).Visible = (bool)Session["MostrarPrestacionesMora"];
                }
            }

            // With the mora link visible, the auxilio link gets a 5px top margin.
            if ((bool)Session["MostrarPrestacionesMora"])
            {
                lkSolicitudAuxilio.Style.Add("margin-top", "5px");
            }
        }


        private void ValidarMenuPensionadoDocumentos()
        {
            if (Session["MostrarPensionadoDocumentos"] == null)
            {
                // Pensioner documents depend only on setting 6425, evaluated once per session.
                Session["MostrarPensionadoDocumentos"] = obMotor.LeerConfiguracion(6425, "N") == "S";
            }

            pnlPensionadoDocumentos.Visible = (bool)Session["MostrarPensionadoDocumentos"];

            foreach (Control item in pnlPensionadoDocumentos.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    ((HyperLink)item).Visible = (bool)Session["MostrarPensionadoDocumentos"];
                }
            }
        }

        private void ValidarMenuPrestacionesPensionados()
        {
            if (Session["MostrarPrestacionesPensionados"] == null)
            {
                // Setting 5200 alone decides the pensioners' prestaciones panel, cached once per
                // session.
                Session["MostrarPrestacionesPensionados"] = obMotor.LeerConfiguracion(5200, "N") == "S";
            }

            pnlPrestacionesPensionados.Visible = (bool)Session["MostrarPrestacionesPensionados"];

            foreach (Control item in pnlPrestacionesPensionados.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    ((HyperLink)item).Visible = (bool)Session["MostrarPrestacionesPensionados"];
                }
            }
        }


        private void ValidarMenuCertIngresoRetencionGalbedex()
        {
            if (Session["MostrarCertIngRetGalbedex"] == null)
            {
                // Setting 5201 decides the GALBEDEX income certificate panel; only the panel is
                // set, and its links are left untouched.
                Session["MostrarCertIngRetGalbedex"] = obMotor.LeerConfiguracion(5201, "N") == "S";
            }


            pnlCertIngRetGalbedex.Visible = (bool)Session["MostrarCertIngRetGalbedex"];


        }

        private void ValidarMenuMenuCertIntyCesantias()
        {
            if (Session["MostrarCertIntyCesantias"] == null)
            {
                // Setting 5205 decides the intereses y cesantías certificate panel, cached once
                // per session.
                Session["MostrarCertIntyCesantias"] = obMotor.LeerConfiguracion(5205, "N") == "S";
            }


            pnlCertIntyCesantias.Visible = (bool)Session["MostrarCertIntyCesantias"];
        }
        private void ValidarMenuAuxilio()
        {
            if (Session["MostrarPrestacionesAuxilio"] == null)
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.obMotor))
                {
                    Session["MostrarPrestacionesAuxilio"] = prestacionPrc.MostrarMenuPrestacionesAuxilio(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
                }
            }

            // Auxilio flag written here; the panel rule is the same three-flag OR used by the
            // Cesantias and Pension helpers.
            pnlTramitePrestaciones.Visible = (ValorSession("MostrarPrestaciones") || ValorSession("MostrarPrestacionesPension") || ValorSession("MostrarPrestacionesAuxilio"));

            foreach (Control item in pnlTramitePrestaciones.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    // Any direct HyperLink child whose ID contains "Auxilio" follows the auxilio
                    // flag.
                    if (((HyperLink)item).ID.Contains("Auxilio"))
                        ((HyperLink)item).Visible = (bool)Session["MostrarPrestacionesAuxilio"];
                }
            }
        }

        private void ValidarMenuTramitesCotizante()
        {
            if (Session["MostrarTramiteCotizantes"] == null)
            {
                using (NovedadPrc novedadPrc = new NovedadPrc(this.obMotor))
                {
                    Session["MostrarTramiteCotizantes"] = novedadPrc.MostrarMenuNovedadesCotizante();
                }
            }

            // Panel and every direct HyperLink child follow the cotizante flag cached in Session.
            pnlCotizante.Visible = (bool)Session["MostrarTramiteCotizantes"];

            foreach (Control item in pnlCotizante.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    ((HyperLink)item).Visible = (bool)Session["MostrarTramiteCotizantes"];
                }
            }
        }

        private void ValidarMenuOtrosTramites()
        {
            if (Session["MostrarOtrosTramitesOT"] == null)
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.obMotor))
                {
                    Session["MostrarOtrosTramitesOT"] = prestacionPrc.MostrarMenuPrestacionesOT(Convert.ToDecimal(this.obMotor.Certificado.Usuario));
                }
            }


            // Panel and every direct HyperLink child follow the otros-trámites flag, cached once
            // per session from the certificate user.
            pnlOtrosTramites.Visible = (bool)Session["MostrarOtrosTramitesOT"];
            foreach (Control item in pnlOtrosTramites.Controls)
            {
                if (item.GetType() == typeof(HyperLink))
                {
                    ((HyperLink)item).Visible = (bool)Session["MostrarOtrosTramitesOT"];
                }
            }
        }

        private void ValidarMenuBonosTraslados()
        {
            // Starts from an empty user object and replaces it with the session's external user
            // only when the session is flagged external.
            UsuarioExterno_MH oUsuario = new UsuarioExterno_MH();
            if (Session["EsUsuarioExterno"] != null && (bool)Session["EsUsuarioExterno"])
            {
                oUsuario = (UsuarioExterno_MH)Session["UsuarioExterno"];
            }

            if (Session["MostrarBonos"] == null || Session["MostrarTraslados"] == null)
            {
                using (PrestacionPrc prestacionPrc = new PrestacionPrc(this.obMotor))
                {
                    // The same call runs twice with true and false to get separate bono and
                    // traslado answers for the user's document number; both are stored together.
                    Session["MostrarBonos"] = prestacionPrc.MostrarMenuBonosTraslados(oUsuario.NUMERODOCUMENTO, true);
                    Session["MostrarTraslados"] = prestacionPrc.MostrarMenuBonosTraslados(oUsuario.NUMERODOCUMENTO, false);
                }
            }

            // Both AFP panels show if either kind is allowed, while each pair of links follows its
            // own flag.
            pnlSolicitudAFP.Visible = (bool)Session["MostrarBonos"] || (bool)Session["MostrarTraslados"];
            pnlConsultaAFP.Visible = (bool)Session["MostrarBonos"] || (bool)Session["MostrarTraslados"];

            lkSolicitudBono.Visible = (bool)Session["MostrarBonos"];
            lkConsultaBono.Visible = (bool)Session["MostrarBonos"];

            lkSolicitudTranslado.Visible = (bool)Session["MostrarTraslados"];
            lkConsultaTranslado.Visible = (bool)Session["MostrarTraslados"];
        }

        private void ValidarTramitesEL(bool mostrarTramitesEL)
        {
            // The panel and both links share the single value passed in.
            pnlTramitesEL.Visible = mostrarTramitesEL;
            lkTramitesFiltro.Visible = mostrarTramitesEL;
            lkTramitesAprobar.Visible = mostrarTramitesEL;
        }

        /// <summary>
        /// Inicialización de los componentes.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            // CODEGEN: El Diseñador de Web Forms requiere esta llamada.
            InitializeComponent();

            // Runs after InitializeComponent has attached Page_Load, so a Motor exists before Load
            // unless the session has expired.
            base.OnInit(e);

            // With no certificate in Session the user is signed out, sent to the login page and
            // the response is ended, so Page_Load does not run with a null Motor.
            if (Session["Certificado"] == null)
            {
                System.Web.Security.FormsAuthentication.SignOut();
                System.Web.Security.FormsAuthentication.RedirectToLoginPage();
                Response.End();
            }
            else
                this.obMotor = new Motor((EVROLIN.HG.BD.Certificado)Page.Session["Certificado"]);

        }

        /// <summary>
        ///    Método necesario para admitir el Diseñador. No se debe modificar
        ///    el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
    }
}

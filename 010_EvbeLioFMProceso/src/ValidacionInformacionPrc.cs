/*
 * Loads and saves the validation screen for two kinds of request: an economic benefit (prestación
 * económica) and a severance certification (cesantías). The load methods build an EditarViewModel.
 * They open short-lived helper processes on the shared Motor and read the record, its process
 * steps, employee data, labor and salary history, advances and FNA balances. They also work out
 * whether the current user may edit. The save methods check the ValidarCertificado/U permission
 * and, when the consolidated history applies, require it to be complete. They then approve or
 * return the request if both certifier flags are set, and otherwise store just the partial
 * approval flags. The save methods read CodPrestacionEconomica, CodProcesoPrestacion and
 * PrestacionAsignacion from the model, which Cargar and CargarCes fill. The two fields are helpers
 * created in the constructor and released in Dispose, and only the inconsistency and entity
 * lookups use them.
 */
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.Modelo;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.Proceso;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using System;
using System.Collections.Generic;
using System.Linq;

using Inconsistencia_MPE = FendaNo.Modelo.PE.TO.Inconsistencia_MPE_TO;
using PrestacionEconomica_MPE = FendaNo.Modelo.PE.PrestacionEconomica_MPE;
using PrestacionAsignacion_MPE = FendaNo.Modelo.PE.PrestacionAsignacion_MPE;
using EnumEstadoPaso = EvbeLio.PE.Modelo.EnumEstadoPaso;
using Empleado = EvbeLio.PP.Modelo.Empleado;
using Entidad_MH = EvbeLio.PP.Modelo.Entidad_MH;
using CoordinarPrestacion = FendaNo.Modelo.PE.TO.CoordinarPrestacion_TO;
namespace EvbeLio.FM.Proceso
{
    /// <summary>
    /// Motor, handed to BasePrc, gives database access, security checks, configuration reads and
    /// the current certificate user to every method and helper here.
    /// </summary>
    public class ValidacionInformacionPrc : BasePrc
    {
        /// <summary>
        /// Long-lived helper used only by CargarInconsistencias; the other methods create their own
        /// scoped PrestacionEconomicaPrc instances.
        /// </summary>
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;
        /// <summary>
        /// Long-lived helper used only by CargarListaEntidad.
        /// </summary>
        private ProcesoPrestacionPrc _procesoPrestacionPrc;

        /// <summary>
        /// Inicia una nueva instancia del proceso.
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public ValidacionInformacionPrc(Motor MotorBD)
            : base(MotorBD)
        {
            // Both helpers are built on the same Motor as this instance and stay alive until
            // Dispose.
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
        }

        /// <summary>
        /// Libera los recursos no administrados y desecha los recursos administrados utilizados por el proceso.
        /// </summary>
        /// <param name="disposing">true para liberar los recursos administrados y no administrados; false para liberar solo los recursos no administrados.</param>
        protected override void Dispose(bool disposing)
        {
            // The helpers are disposed only on an explicit Dispose; on every path both references
            // are cleared before the base class releases its own resources.
            if (disposing)
            {
                _prestacionEconomicaPrc.Dispose();
                _procesoPrestacionPrc.Dispose();
            }
            _prestacionEconomicaPrc = null;
            _procesoPrestacionPrc = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Carga el modelo cargar filtro.
        /// </summary>
        /// <param name="filtro">Parámetros de selección para la consulta</param>
        public void CargarFiltro(FiltroViewModel filtro)
        {
            // The ValidarCertificado/S permission check runs before the filter list is queried.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "ValidarCertificado", "S");
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                // The result is written into the caller's FiltroViewModel; nothing is returned.
                filtro.FiltroLista = prestacionEconomicaPrc.CargarFiltroValidacionInformacion(filtro);
            }
        }

        /// <summary>
        /// Carga el modelo editar view model.
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo Prestacion Economica</param>
        /// <returns>Lista de registros encontrados</returns>
        public EditarViewModel Cargar(decimal codPrestacionEconomica)
        {
            // Filled in a fixed order from several helpers that are disposed when the nested using
            // blocks end.
            EditarViewModel editar = new EditarViewModel();

            #region Lógica
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                {
                    // Fully qualified because this class has the same name in EvbeLio.FM.Proceso;
                    // this is the PE version, which supplies employee, history and situation data.
                    using (EvbeLio.PE.Proceso.ValidacionInformacionPrc validacionInformacionPrc = new EvbeLio.PE.Proceso.ValidacionInformacionPrc(Motor))
                    {
                        //Busco la prestacion economica del codigo dado
                        PrestacionEconomica_MPE prestacionEconomica_MPE = prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                        //Se asigna la prestación a editar
                        editar.CodPrestacionEconomica = codPrestacionEconomica;

                        //Busco el proceso de la prestacion, de aqui se necesita el codigo para actualizar el estado en la tabla y tambien la respuesta
                        List<ProcesoPrestacion_MPE> listaProcesoPrestacion_MPE = procesoPrestacionPrc.SeleccionarProcesoPrestacion(codPrestacionEconomica);
                        // The latest step is the one with the highest CODPROCESOPRESTACION; for
                        // codes 3, 7 and 5 it is 7. The request must have at least one process
                        // row, because the next line dereferences the result.
                        ProcesoPrestacion_MPE procesoPrestacion_MPE = listaProcesoPrestacion_MPE.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault();
                        // This code is what Editar later passes to ValidarInformacionPrestacion as
                        // the step to approve or return.
                        editar.CodProcesoPrestacion = procesoPrestacion_MPE.CODPROCESOPRESTACION;
                        editar.CodEmpleado = prestacionEconomica_MPE.CODEMPLEADO;
                        // Respuesta is true only when the most recent Empleado step is Aprobado,
                        // so Rechazado or any other state gives false. With no Empleado step,
                        // Respuesta is not assigned.
                        ProcesoPrestacion_MPE primerProceso = listaProcesoPrestacion_MPE.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault(x => x.CODPROCESOPASO == (decimal)EnumProcesoPaso.Empleado);
                        if (primerProceso != null)
                            editar.Respuesta = primerProceso.CODESTADOPASO == (decimal)EnumEstadoPaso.Aprobado;

                        // Employee and labor situation are derived from the PrestacionInformacion
                        // record of the benefit. CargarCes and Cargar(EditarViewModel) instead
                        // read them by employee code through the PE helper.
                        PrestacionInformacion_MPE prestacionInformacion_MPE = prestacionEconomicaPrc.ObtenerPrestacionInformacion(prestacionEconomica_MPE.CODPRESTACIONECONOMICA);
                        editar.Empleado = prestacionEconomicaPrc.ObtenerEmpleadoInfo(prestacionInformacion_MPE);
                        editar.SituacionLaboral = prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(prestacionInformacion_MPE);

                        // Escalafon, anticipos and pagos de cesantías are keyed by employee. The
                        // labor and salary histories below are keyed by the benefit code.
                        editar.InformacionEscalafon = prestacionEconomicaPrc.CargarInformacionEscalafon(prestacionEconomica_MPE.CODEMPLEADO);

                        editar.HistoriaLaboral = validacionInformacionPrc.SeleccionarHistoriaLaboral(prestacionEconomica_MPE.CODPRESTACIONECONOMICA);
                        // Whether the consolidated labor history applies is a check on Motor
                        // alone, yet the consolidated list on the next line is loaded either way.
                        editar.MostrarHistoriaLabConsolidada = HistoriaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);
                        editar.HistoriaLabConsolidada = validacionInformacionPrc.SeleccionarHistoriaLabConsolidada(prestacionEconomica_MPE.CODEMPLEADO);
                        editar.HistoriaSalarialListas = validacionInformacionPrc.SeleccionarHistoriaSalarialListas(prestacionEconomica_MPE.CODPRESTACIONECONOMICA);
                        editar.Anticipos2 = prestacionEconomicaPrc.CargarAnticipos2(prestacionEconomica_MPE.CODEMPLEADO, prestacionEconomica_MPE.CODPRESTACIONECONOMICA);
                        editar.PagosCesantias2 = prestacionEconomicaPrc.CargarPagosCesantias2(prestacionEconomica_MPE.CODEMPLEADO);
                        // The FNA balance is looked up by benefit code, with null and false passed
                        // as the remaining arguments.
                        editar.SaldoFNA = prestacionEconomicaPrc.SaldoFNA(codPrestacionEconomica, null, false);

                        //Sí el uusario no tiene permisos para editar el usuario es validador y no debería editar.
                        bool soloValidador;
                        // Any exception from the CoordinarCertificado/U check marks the user as
                        // validator-only, and passing it marks a coordinator.
                        try
                        {
                            Motor.Seguridad.Permiso("CoordinarCertificado", "U");
                            soloValidador = false;
                        }
                        catch
                        {
                            soloValidador = true;
                        }
                        editar.ValidarUsuario = soloValidador;

                        // Passes true here, while CargarCes passes false for the same lookup. The
                        // assignment feeds the edit rule below. Coordinators, or validators named
                        // as USUARIOCERLABORAL or USUARIOCERSALARIAL, may edit only while the
                        // benefit is Validacion_Pendiente or
                        // Devuelto_fallo_al_validar_Informacion_de_Cesantias. For example, a
                        // validator assigned as salary certifier can edit a pending benefit but
                        // not one in any other state.
                        editar.PrestacionAsignacion = prestacionEconomicaPrc.SeleccionarPrestacionAsignacion(codPrestacionEconomica, true);

                        //Sí el uusario no tiene permisos para editar el usuario es validador y no debería editar. Además solo se podrá editar si el usuario es igual al asignado en el registro
                        editar.Editar = (!soloValidador || editar.PrestacionAsignacion.USUARIOCERLABORAL == Motor.Certificado.Usuario
                            || editar.PrestacionAsignacion.USUARIOCERSALARIAL == Motor.Certificado.Usuario)
                            && (prestacionEconomica_MPE.CODESTADOPRESTACION == (decimal)EnumPrestacionEstado.Validacion_Pendiente
                            || prestacionEconomica_MPE.CODESTADOPRESTACION == (decimal)EnumPrestacionEstado.Devuelto_fallo_al_validar_Informacion_de_Cesantias);

                        // The order check uses the certificate coordination object and order
                        // alias, and its result is only stored for the view.
                        editar.EsOrdenValido = prestacionEconomicaPrc.EsOrdenValido(prestacionEconomica_MPE.CODPRESTACIONECONOMICA,
                            CoordinarPrestacion.CoordinarCertificadoObjeto, CoordinarPrestacion.AliasCertificadoOrden, false);

                        editar.Usuario = Motor.Certificado.Usuario;

                        #region Información FNA

                        // The FNA interest block runs only when the ACTISALDOFNAINT setting reads
                        // "S"; a missing setting falls back to "N", leaving the FNA fields unset.
                        editar.ActivarFNASaldoInt = Motor.LeerConfiguracion2("ACTISALDOFNAINT", "N") == "S";
                        if (editar.ActivarFNASaldoInt)
                        {
                            InteresesCesantiasPrc interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
                            // The employee is re-read for document type and number. NUMDOCUMENTO
                            // must parse as a decimal, because decimal.Parse throws
                            // FormatException otherwise.
                            Empleado empleado = validacionInformacionPrc.SeleccionarEmpleado(prestacionEconomica_MPE.CODEMPLEADO);
                            ValoresInteresesFNAVM valoresInteresesFNAVM = interesesCesantiasPrc.ObtenerInteresesFNA(empleado.CODTIPODOCUMENTO,
                                decimal.Parse(empleado.NUMDOCUMENTO), null, false);
                            editar.AnticiposFNA = valoresInteresesFNAVM.AnticiposFNA;
                            editar.ValoresReportadosFNA = valoresInteresesFNAVM.ValoresReportadosFNA;
                            editar.SaldoTotalFNA = valoresInteresesFNAVM.SaldoTotalFNA;
                            // Copies each interest row field by field into ValorInteresFNA_M,
                            // keeping the order ObtenerInteresesFNA returned.
                            List<ValorInteresFNA_M> valoresFNA = valoresInteresesFNAVM.ListaValoresIntereses.Select(v => new ValorInteresFNA_M
                            {
                                Periodo = v.Periodo,
                                ValorFNA = v.ValorFNA,
                                ValorInteres = v.ValorInteres,
                                AnticipoPeriodo = v.AnticipoPeriodo,
                                PrestacionAnticipo = v.PrestacionAnticipo,
                            }).ToList();
                            editar.ValoresFNA = valoresFNA;
                        }
                        #endregion
                    }
                }
            }
            #endregion
            return editar;
        }

        /// <summary>
        /// Carga la cesantías.
        /// </summary>
        /// <param name="codPrestacionEconomica">Código prestación económica</param>
        /// <returns></returns>
        public EditarViewModel CargarCes(decimal codPrestacionEconomica)
        {
            // Same model as Cargar, but the code identifies a CertificacionCesantias record. Its
            // steps come from that certification's process list, and the edit state check uses
            // EnumCerCesanEstado.
            EditarViewModel editar = new EditarViewModel();

            #region Lógica
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                using (EvbeLio.PE.Proceso.ValidacionInformacionPrc validacionInformacionPrc = new EvbeLio.PE.Proceso.ValidacionInformacionPrc(Motor))
                {
                    using (CertificacionCesantiasPrc certificacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
                    {
                        //Busco la prestacion economica del codigo dado
                        CertificacionCesantias_MPE objCert = certificacionCesantiasPrc.Seleccionar(codPrestacionEconomica);
                        //Se asigna la prestación a editar
                        editar.CodPrestacionEconomica = codPrestacionEconomica;

                        //Busco el proceso de la prestacion, de aqui se necesita el codigo para actualizar el estado en la tabla y tambien la respuesta
                        List<CertificacionCesProceso_MPE> listaProceso = certificacionCesantiasPrc.CertificacionCesProcesoLista(codPrestacionEconomica);
                        // Unlike Cargar, the list is not sorted, so the latest step is simply the
                        // last row in the order CertificacionCesProcesoLista returns. At least one
                        // row is required.
                        CertificacionCesProceso_MPE ultimoProceso = listaProceso.LastOrDefault();
                        // Here CodProcesoPrestacion holds the step's CONSECUTIVO, and EditarCes
                        // passes it to AprobarDevolverCertificacion.
                        editar.CodProcesoPrestacion = ultimoProceso.CONSECUTIVO;
                        editar.CodEmpleado = objCert.CODEMPLEADO;
                        // Same Respuesta rule as Cargar, using the Empleado step of
                        // EnumCerCesanPaso; if there is no such step, Respuesta is not assigned.
                        CertificacionCesProceso_MPE procesoEmpleado = listaProceso.LastOrDefault(x => x.CODCERTIFICACIONCESPASO == (decimal)EnumCerCesanPaso.Empleado);
                        if (procesoEmpleado != null)
                            editar.Respuesta = procesoEmpleado.CODESTADOPASO == (decimal)EnumEstadoPaso.Aprobado;

                        // Employee and situation are read by employee code. The employee loaded
                        // here must stay before the SaldoFNACes call, which takes its document
                        // type and number.
                        editar.Empleado = validacionInformacionPrc.SeleccionarEmpleado(editar.CodEmpleado);
                        editar.SituacionLaboral = validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(editar.CodEmpleado, false);

                        editar.InformacionEscalafon = prestacionEconomicaPrc.CargarInformacionEscalafon(editar.CodEmpleado);

                        // The histories, advances and payments use the benefit code and employee
                        // stored on the certification record.
                        editar.HistoriaLaboral = validacionInformacionPrc.SeleccionarHistoriaLaboral(objCert.CODPRESTACIONECONOMICA);
                        editar.MostrarHistoriaLabConsolidada = HistoriaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);
                        editar.HistoriaLabConsolidada = validacionInformacionPrc.SeleccionarHistoriaLabConsolidada(objCert.CODEMPLEADO);
                        editar.HistoriaSalarialListas = validacionInformacionPrc.SeleccionarHistoriaSalarialListas(objCert.CODPRESTACIONECONOMICA);
                        editar.Anticipos2 = prestacionEconomicaPrc.CargarAnticipos2(objCert.CODEMPLEADO, objCert.CODPRESTACIONECONOMICA);
                        editar.PagosCesantias2 = prestacionEconomicaPrc.CargarPagosCesantias2(objCert.CODEMPLEADO);
                        // The FNA balance is found by document type and number rather than by
                        // benefit code as in Cargar.
                        editar.SaldoFNA = prestacionEconomicaPrc.SaldoFNACes(editar.Empleado.CODTIPODOCUMENTO, editar.Empleado.NUMDOCUMENTO, null, false);

                        //Sí el uusario no tiene permisos para editar el usuario es validador y no debería editar.
                        bool soloValidador;
                        // Same permission probe as Cargar: any exception from the
                        // CoordinarCertificado/U check means validator-only.
                        try
                        {
                            Motor.Seguridad.Permiso("CoordinarCertificado", "U");
                            soloValidador = false;
                        }
                        catch
                        {
                            soloValidador = true;
                        }
                        editar.ValidarUsuario = soloValidador;

                        // With no assignment, Editar becomes false rather than failing. Otherwise
                        // the rule matches Cargar, except that the allowed states are En_revision
                        // and Devuelto_a_revision. For example, a coordinator viewing a
                        // certification in any other state gets Editar false.
                        editar.PrestacionAsignacion = prestacionEconomicaPrc.SeleccionarPrestacionAsignacion(codPrestacionEconomica, false);

                        //Sí el uusario no tiene permisos para editar el usuario es validador y no debería editar. Además solo se podrá editar si el usuario es igual al asignado en el registro
                        editar.Editar = editar.PrestacionAsignacion != null && (!soloValidador || editar.PrestacionAsignacion.USUARIOCERLABORAL == Motor.Certificado.Usuario
                            || editar.PrestacionAsignacion.USUARIOCERSALARIAL == Motor.Certificado.Usuario) && (objCert.CODCERTIFICACIONCESESTADO == (decimal)EnumCerCesanEstado.En_revision
                            || objCert.CODCERTIFICACIONCESESTADO == (decimal)EnumCerCesanEstado.Devuelto_a_revision);

                        // The order check uses the certification's benefit code and is stored for
                        // the view only.
                        editar.EsOrdenValido = prestacionEconomicaPrc.EsOrdenValido(objCert.CODPRESTACIONECONOMICA,
                            CoordinarPrestacion.CoordinarCertificadoObjeto, CoordinarPrestacion.AliasCertificadoOrden, false);

                        editar.Usuario = Motor.Certificado.Usuario;

                        #region Información FNA

                        // Same FNA interest block as Cargar, gated by ACTISALDOFNAINT = "S";
                        // NUMDOCUMENTO must be numeric.
                        editar.ActivarFNASaldoInt = Motor.LeerConfiguracion2("ACTISALDOFNAINT", "N") == "S";
                        if (editar.ActivarFNASaldoInt)
                        {
                            InteresesCesantiasPrc interesesCesantiasPrc = new InteresesCesantiasPrc(Motor);
                            Empleado empleado = validacionInformacionPrc.SeleccionarEmpleado(objCert.CODEMPLEADO);
                            ValoresInteresesFNAVM valoresInteresesFNAVM = interesesCesantiasPrc.ObtenerInteresesFNA(empleado.CODTIPODOCUMENTO,
                                decimal.Parse(empleado.NUMDOCUMENTO), null, false);
                            editar.AnticiposFNA = valoresInteresesFNAVM.AnticiposFNA;
                            editar.ValoresReportadosFNA = valoresInteresesFNAVM.ValoresReportadosFNA;
                            editar.SaldoTotalFNA = valoresInteresesFNAVM.SaldoTotalFNA;
                            List<ValorInteresFNA_M> valoresFNA = valoresInteresesFNAVM.ListaValoresIntereses.Select(v => new ValorInteresFNA_M
                            {
                                Periodo = v.Periodo,
                                ValorFNA = v.ValorFNA,
                                ValorInteres = v.ValorInteres,
                                AnticipoPeriodo = v.AnticipoPeriodo,
                                PrestacionAnticipo = v.PrestacionAnticipo,
                            }).ToList();
                            editar.ValoresFNA = valoresFNA;
                        }
                        #endregion
                    }
                }
            }
            #endregion
            return editar;
        }

        /// <summary>
        /// Carga el modelo cargar.
        /// </summary>
        /// <param name="editar">modelo a editar</param>
        public void Cargar(EditarViewModel editar)
        {
            #region Lógica
            // Refills only display data in a model that already carries CodEmpleado and
            // CodPrestacionEconomica. Permission flags, process codes, the assignment, the
            // consolidated history and the FNA interest data keep whatever values the model has.
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                using (EvbeLio.PE.Proceso.ValidacionInformacionPrc validacionInformacionPrc = new EvbeLio.PE.Proceso.ValidacionInformacionPrc(Motor))
                {
                    editar.Empleado = validacionInformacionPrc.SeleccionarEmpleado(editar.CodEmpleado);

                    editar.SituacionLaboral = validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(editar.CodEmpleado, false);

                    editar.InformacionEscalafon = prestacionEconomicaPrc.CargarInformacionEscalafon(editar.CodEmpleado);

                    editar.HistoriaLaboral = validacionInformacionPrc.SeleccionarHistoriaLaboral(editar.CodPrestacionEconomica);
                    editar.HistoriaSalarialListas = validacionInformacionPrc.SeleccionarHistoriaSalarialListas(editar.CodPrestacionEconomica);
                    editar.Anticipos2 = prestacionEconomicaPrc.CargarAnticipos2(editar.CodEmpleado, editar.CodPrestacionEconomica);
                    editar.PagosCesantias2 = prestacionEconomicaPrc.CargarPagosCesantias2(editar.CodEmpleado);
                    // The balance is by benefit code, as in Cargar, and not the document-based
                    // SaldoFNACes.
                    editar.SaldoFNA = prestacionEconomicaPrc.SaldoFNA(editar.CodPrestacionEconomica, null, false);
                }
            }
            #endregion
        }

        /// <summary>
        /// Carga el modelo cargar inconsistencia.
        /// </summary>
        /// <param name="codInconsistencia">Codigo Inconsistencia</param>
        /// <returns>Objeto encontrado con el filtro indicado en caso de existir, de lo contrario retorna null</returns>
        public Inconsistencia_MPE CargarInconsistencia(decimal codInconsistencia)
        {
            // Returns whatever SeleccionarInconsistencia yields; the helper is disposed after the
            // value is obtained.
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                return prestacionEconomicaPrc.SeleccionarInconsistencia(codInconsistencia);
            }
        }

        /// <summary>
        /// Edita el modelo editar inconsistencia.
        /// </summary>
        /// <param name="codInconsistencia">Codigo Inconsistencia</param>
        /// <param name="ajusteAplicado">Texto Ajuste Aplicado</param>
        /// <param name="observacionesAjuste">Texto Observaciones Ajuste</param>
        public void EditarInconsistencia(decimal codInconsistencia, string ajusteAplicado, string observacionesAjuste)
        {
            // Needs ValidarCertificado/U. Only the two adjustment texts change, and every other
            // column of the inconsistency is written back as read.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "ValidarCertificado", "U");
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                Inconsistencia_MPE inconsistencia_MPE = prestacionEconomicaPrc.SeleccionarInconsistencia(codInconsistencia);
                inconsistencia_MPE.AJUSTEAPLICADO = ajusteAplicado;
                inconsistencia_MPE.OBSERVACIONESAJUSTE = observacionesAjuste;
                prestacionEconomicaPrc.ActualizarInconsistencia(inconsistencia_MPE);
            }
        }

        /// <summary>
        /// Edita el modelo editar.
        /// </summary>
        /// <param name="editar">modelo a editar</param>
        /// <param name="aprobar">texto aprobar</param>
        /// <param name="reportarObservaciones">texto reportar observaciones</param>
        /// <exception cref="System.ApplicationException">
        /// No se pudo cargar la información laboral consolidada o tiene registros pendientes de revisión externa
        /// or
        /// No se ha seleccionado ningún registro de historia laboral para este proceso de prestación
        /// or
        /// Acción desconocida.
        /// </exception>
        public void Editar(EditarViewModel editar, string aprobar, string reportarObservaciones)
        {
            // The permission is checked before any data is touched, so a user without
            // ValidarCertificado/U changes nothing.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "ValidarCertificado", "U");
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                // Recomputed here instead of relying on the value posted in the model, because it
                // decides whether the history checks below run.
                editar.MostrarHistoriaLabConsolidada = HistoriaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);
                if (editar.MostrarHistoriaLabConsolidada)
                {
                    using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                    {
                        using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                        {
                            // Saving is blocked when there are no consolidated labor-history rows
                            // for the benefit, or when any row is in Pendiente_Externo.
                            var consolidada = historiaLabConsolidadaPrc.SeleccionarListaXPrestacion(editar.CodPrestacionEconomica);
                            if (consolidada == null || !consolidada.Any() || consolidada.Any(x => x.CODESTADOHISTORIALAB == (decimal)EnumHisLabConsEstado.Pendiente_Externo))
                                throw new ApplicationException("No se pudo cargar la información laboral consolidada o tiene registros pendientes de revisión externa");

                            // At least one labor-history row must also be selected for the process
                            // before the benefit can be approved or returned.
                            var data = procesoPrestacionPrc.SeleccionarHistoriaLaboral(editar.CodPrestacionEconomica);
                            if (data == null || !data.Any())
                                throw new ApplicationException("No se ha seleccionado ningún registro de historia laboral para este proceso de prestación");
                        }
                    }
                }

                // Only when both certifier approvals are set does the benefit move on. A non-blank
                // aprobar wins over reportarObservaciones, since only non-blankness is tested. For
                // example, aprobar " " with reportarObservaciones "x" returns the benefit as
                // Devuelto with flag false. Both blank throws.
                if (editar.PrestacionAsignacion.ESAPROBADOCERLABORAL && editar.PrestacionAsignacion.ESAPROBADOCERSALARIAL)
                {
                    if (!string.IsNullOrWhiteSpace(aprobar))
                    {
                        prestacionEconomicaPrc.ValidarInformacionPrestacion(editar.CodPrestacionEconomica, editar.CodProcesoPrestacion, EnumEstadoPaso.Aprobado, true);
                    }
                    else if (!string.IsNullOrWhiteSpace(reportarObservaciones))
                    {
                        prestacionEconomicaPrc.ValidarInformacionPrestacion(editar.CodPrestacionEconomica, editar.CodProcesoPrestacion, EnumEstadoPaso.Devuelto, false);
                    }
                    else
                    {
                        throw new ApplicationException("Acción desconocida.");
                    }
                }
                else
                {
                    // Partial approval: the assignment is re-read and only its two flags are set
                    // to "S" or "N" from the posted booleans, so the other stored fields are kept.
                    // For example, labor true and salary false stores "S" and "N", and no approve
                    // or return call is made.
                    PrestacionAsignacion_MPE prestacionAsignacion = prestacionEconomicaPrc.SeleccionarPrestacionAsignacion(editar.CodPrestacionEconomica, true);
                    prestacionAsignacion.APROBADOCERLABORAL = editar.PrestacionAsignacion.ESAPROBADOCERLABORAL ? "S" : "N";
                    prestacionAsignacion.APROBADOCERSALARIAL = editar.PrestacionAsignacion.ESAPROBADOCERSALARIAL ? "S" : "N";
                    prestacionEconomicaPrc.EditarPrestacionAsignacion(prestacionAsignacion);
                }
            }
        }

        /// <summary>
        /// Edita el cesantías.
        /// </summary>
        /// <param name="editar">The editar.</param>
        /// <param name="aprobar">The aprobar.</param>
        /// <param name="reportarObservaciones">The reportar observaciones.</param>
        /// <exception cref="System.ApplicationException">No se pudo cargar la información laboral consolidada o tiene registros pendientes de revisión externa
        /// or
        /// No se ha seleccionado ningún registro de historia laboral para este proceso de prestación
        /// or
        /// Acción desconocida.</exception>
        public void EditarCes(EditarViewModel editar, string aprobar, string reportarObservaciones)
        {
            // Same permission and consolidated-history checks as Editar, all keyed by the benefit
            // code.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "ValidarCertificado", "U");
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
            {
                editar.MostrarHistoriaLabConsolidada = HistoriaLabConsolidadaPrc.AplicaHistoriaLabConsolidada(Motor);
                if (editar.MostrarHistoriaLabConsolidada)
                {
                    using (HistoriaLabConsolidadaPrc historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(Motor))
                    {
                        using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                        {
                            // Blocks saving on an empty consolidated history or any
                            // Pendiente_Externo row, exactly as Editar does.
                            var consolidada = historiaLabConsolidadaPrc.SeleccionarListaXPrestacion(editar.CodPrestacionEconomica);
                            if (consolidada == null || !consolidada.Any() || consolidada.Any(x => x.CODESTADOHISTORIALAB == (decimal)EnumHisLabConsEstado.Pendiente_Externo))
                                throw new ApplicationException("No se pudo cargar la información laboral consolidada o tiene registros pendientes de revisión externa");

                            var data = procesoPrestacionPrc.SeleccionarHistoriaLaboral(editar.CodPrestacionEconomica);
                            if (data == null || !data.Any())
                                throw new ApplicationException("No se ha seleccionado ningún registro de historia laboral para este proceso de prestación");
                        }
                    }
                }

                // With both approvals set, the step goes through AprobarDevolverCertificacion,
                // using the CONSECUTIVO that CargarCes stored as CodProcesoPrestacion. The
                // precedence of aprobar over reportarObservaciones matches Editar.
                if (editar.PrestacionAsignacion.ESAPROBADOCERLABORAL && editar.PrestacionAsignacion.ESAPROBADOCERSALARIAL)
                {
                    using (CertificacionCesantiasPrc prestacionCesantiasPrc = new CertificacionCesantiasPrc(Motor))
                    {
                        if (!string.IsNullOrWhiteSpace(aprobar))
                        {
                            prestacionCesantiasPrc.AprobarDevolverCertificacion(editar.CodPrestacionEconomica, editar.CodProcesoPrestacion,
                                EnumEstadoPaso.Aprobado, true);
                        }
                        else if (!string.IsNullOrWhiteSpace(reportarObservaciones))
                        {
                            prestacionCesantiasPrc.AprobarDevolverCertificacion(editar.CodPrestacionEconomica, editar.CodProcesoPrestacion,
                                EnumEstadoPaso.Devuelto, false);
                        }
                        else
                        {
                            throw new ApplicationException("Acción desconocida.");
                        }
                    }
                }
                else
                {
                    // Partial approval is stored as in Editar, with the assignment re-read using
                    // true.
                    PrestacionAsignacion_MPE prestacionAsignacion = prestacionEconomicaPrc.SeleccionarPrestacionAsignacion(editar.CodPrestacionEconomica, true);
                    prestacionAsignacion.APROBADOCERLABORAL = editar.PrestacionAsignacion.ESAPROBADOCERLABORAL ? "S" : "N";
                    prestacionAsignacion.APROBADOCERSALARIAL = editar.PrestacionAsignacion.ESAPROBADOCERSALARIAL ? "S" : "N";
                    prestacionEconomicaPrc.EditarPrestacionAsignacion(prestacionAsignacion);
                }
            }
        }

        /// <summary>
        /// Carga el modelo cargar inconsistencias.
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo Prestacion Economica</param>
        /// <returns>Lista de registros encontrados</returns>
        public List<Inconsistencia> CargarInconsistencias(decimal codPrestacionEconomica)
        {
            // Uses the constructor's long-lived helper. A null or empty result yields an empty
            // list, so callers never receive null.
            List<Inconsistencia_MPE> listInconsistencia_MPE = _prestacionEconomicaPrc.CargarInconsistencias(codPrestacionEconomica);
            List<Inconsistencia> inconsistencias = new List<Inconsistencia>();
            if (listInconsistencia_MPE != null && listInconsistencia_MPE.Count > 0)
            {
                List<Entidad_MH> entidades;
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                {
                    // The entity catalog is queried only when there is at least one inconsistency,
                    // and the helper is disposed right after.
                    entidades = procesoPrestacionPrc.SeleccionarEntidades();
                }
                // Each row's entity name comes from the first catalog entry with the same
                // CODENTIDAD. Every inconsistency's entity code must exist in the catalog, because
                // .ENTIDAD is read from FirstOrDefault's result.
                inconsistencias = listInconsistencia_MPE.Select(x => new Inconsistencia
                {
                    CodInconsistencia = x.CODINCONSISTENCIA,
                    Entidad = entidades.FirstOrDefault(y => y.CODENTIDAD == x.CODENTIDAD).ENTIDAD,
                    Descripcion = x.DESCRIPCION,
                    Ruta = x.RUTA,
                    AjusteAplicado = x.AJUSTEAPLICADO,
                    ObservacionesAjuste = x.OBSERVACIONESAJUSTE,
                }).ToList();
            }
            return inconsistencias;
        }

        /// <summary>
        /// Carga el modelo cargar lista entidad.
        /// </summary>
        /// <param name="codPrestacionEconomica">Codigo Prestacion Economica</param>
        /// <returns>Lista de registros encontrados</returns>
        public Dictionary<string, string> CargarListaEntidad(decimal codPrestacionEconomica)
        {
            // Builds a map from code to name for the distinct entities in the benefit's selected
            // labor history. For example, history rows with entities 10, 10 and 12 give the keys
            // "10" and "12".
            var restult1 = _procesoPrestacionPrc.SeleccionarHistoriaLaboral(codPrestacionEconomica);
            var entidades = restult1.Select(x => x.CODENTIDAD).Distinct();
            var result2 = _procesoPrestacionPrc.SeleccionarEntidades();
            // Keys are each code's ToString(), and every code must exist in SeleccionarEntidades,
            // because the name is read from FirstOrDefault's result. An empty history gives an
            // empty dictionary.
            Dictionary<string, string> listaEntidad = entidades.ToDictionary(x => x.ToString(), x => result2.FirstOrDefault(y => y.CODENTIDAD == x).ENTIDAD);

            return listaEntidad;
        }
    }
}

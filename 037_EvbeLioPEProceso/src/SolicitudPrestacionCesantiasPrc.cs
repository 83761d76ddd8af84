/*
 * Loads, saves and moves through approval the cesantías requests of an economic benefit, in three
 * variants: definitive, partial for housing and partial for education. Each Cargar method checks
 * the select permission and reads the process record and then the benefit record. It fills a
 * SolicitudPrestacionCesantiasViewModel with employee, bank, garnishment or housing data and the
 * texts shared by all three variants. GuardarSolicitudPrestacionCesantias picks the matching
 * Guardar method from TipoSolicitudCesantias and, for a new submission, advances the workflow
 * step. The approval methods choose the next step state from which action strings are non-blank,
 * and may assign a filing number first. Education beneficiaries are checked against configurable
 * rules before insertion, and CopiarCesantiasInformacion copies the related rows of a reference
 * benefit inside one transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PE.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Modelo;
using System.Data;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Pensionado;
using BeneficiarioPrestacion_M = FendaNo.Modelo.PE.TO.BeneficiarioPrestacion_M_TO;
using GestionarFalloViewModel = FendaNo.Modelo.PE.TO.GestionarFalloViewModel_TO;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using BeneficiarioRegla_MPE = EvbeLio.PE.Modelo.BeneficiarioRegla_MPE;
using EnumTipoDescuento = EvbeLio.PE.Modelo.EnumTipoDescuento;
using InformacionBancaria_MPP = EvbeLio.FM.Modelo.InformacionBancaria_MPP;
using Empleado_MPP = FendaNo.Modelo.Particular.FM.Empleado_MPP;
using CoordinarPrestacion = FendaNo.Modelo.PE.TO.CoordinarPrestacion_TO;
using PrestacionDocumentoObs_MPE = FendaNo.Modelo.PE.TO.PrestacionDocumentoObs_MPE_TO;
using PrestacionRecurso_MPE = FendaNo.Modelo.PE.TO.PrestacionRecurso_MPE_TO;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;
using HistoriaLaboral_MPE = FendaNo.Modelo.PE.TO.HistoriaLaboral_MPE_TO;
using HistoriaSalarial_MPE = FendaNo.Modelo.Particular.PE.HistoriaSalarial_MPE;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Clase de procesos de solicitud prestación cesantias
    /// </summary>
    public class SolicitudPrestacionCesantiasPrc : BasePrc
    {
        /// <summary>
        /// Acceso a los datos para la solicitud de prestación de cesantías
        /// </summary>
        private SolicitudPrestacionCesantiasBD _solicitudPrestacionCesantiasBD;
        /// <summary>
        /// Atributo de procesos de prestación documento
        /// </summary>
        private PrestacionDocumentoPrc _prestacionDocumentoPrc;
        /// <summary>
        /// Atributo de procesos de Prestación Económica
        /// </summary>
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;
        /// <summary>
        /// Constructor clase de procesos de solicitud prestación cesantias
        /// </summary>
        /// <param name="MotorBD">Motor de base de datos</param>
        public SolicitudPrestacionCesantiasPrc(Motor MotorBD) : base(MotorBD)
        {
            // The three collaborators get the same Motor instance as the base class, so every read
            // and write in this class goes through that one engine object.
            _solicitudPrestacionCesantiasBD = new SolicitudPrestacionCesantiasBD(MotorBD);
            _prestacionDocumentoPrc = new PrestacionDocumentoPrc(MotorBD);
            // This long-lived instance serves the save, approval, validation and copy methods. The
            // Cargar methods instead create and dispose their own PrestacionEconomicaPrc for each
            // call.
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(MotorBD);
        }

        /// <summary>
        /// Recupera la información financiera del empleado
        /// </summary>
        /// <param name="codEmpleado">Código del Empleado</param>
        /// <returns>InformacionBancaria_MPP</returns>
        public InformacionBancaria_MPP ObtenerInformacionFinanciera(decimal codEmpleado)
        {
            // Pass-through to the data layer. The Cargar methods call it only as a fallback when
            // no request-specific account is stored, and they check the result for null before
            // copying its account number, bank and account type.
            return _solicitudPrestacionCesantiasBD.ObtenerInformacionFinanciera(codEmpleado);
        }

        /// <summary>
        /// Obtiene la información financiera de un tercero
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        /// <returns>Información bancaria de un tercero</returns>
        public InfoBancariaTercero_MPE ObtenerInformacionFinancieraTercero(decimal codPrestacionEconomica)
        {
            // The data layer's result is returned as is, null included.
            // CargarSolicitudCesantiasParcialesVivienda treats null as "no third-party account
            // yet" and then falls back to the employee's own account.
            var informacionFinancieraTercero = _solicitudPrestacionCesantiasBD.ObtenerInfoBancariaTercero(codPrestacionEconomica);
            return informacionFinancieraTercero;
        }

        /// <summary>
        /// Obtiene la información de vivienda
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        /// <returns>Información de vivienda</returns>
        public InformacionVivienda_MPE ObtenerInformacionVivienda(decimal codPrestacionEconomica)
        {
            var informacionVivienda = _solicitudPrestacionCesantiasBD.ObtenerInformacionVivienda(codPrestacionEconomica);
            // Unlike the third-party lookup, a missing housing row is replaced by an empty model.
            // Callers can therefore set or normalize its flag properties right away, as
            // CargarSolicitudCesantiasParcialesVivienda does on the next lines after calling it.
            if (informacionVivienda == null)
                informacionVivienda = new InformacionVivienda_MPE();
            return informacionVivienda;
        }

        /// <summary>
        /// Obtiene la información para el registro de la solicitud de cesantías
        /// </summary>
        /// <param name="codProcesoPrestacion">Código del proceso de la prestación</param>
        /// <param name="esHumanoEL">Indica sí es un humano EL</param>
        /// <returns>Solicitud prestación cesantías</returns>
        public SolicitudPrestacionCesantiasViewModel CargarSolicitudCesantiasDefinitivas(decimal codProcesoPrestacion, bool esHumanoEL = false)
        {
            // The select permission on PrestacionEconomica is checked before any record is read.
            // The same check opens the other two loaders.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", Permiso.Seleccionar);
            SolicitudPrestacionCesantiasViewModel solicitarPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel() { CODPROCESOPRESTACION = codProcesoPrestacion };
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                // The chain of lookups starts here: the process code gives the process record,
                // whose CODPRESTACIONECONOMICA then selects the benefit. The benefit supplies the
                // employee, filing number (NUMERONURF), type, procedure and state used for the
                // rest of the model.
                ProcesoPrestacion_MPE procesoPrestacion = procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);
                    solicitarPrestacionCesantiasViewModel.CODPRESTACIONECONOMICA = procesoPrestacion.CODPRESTACIONECONOMICA;
                    solicitarPrestacionCesantiasViewModel.CODEMPLEADO = prestacionEconomica.CODEMPLEADO;
                    solicitarPrestacionCesantiasViewModel.CODRADICADO = prestacionEconomica.NUMERONURF;
                    solicitarPrestacionCesantiasViewModel.CODTIPOPRESTACION = prestacionEconomica.CODTIPOPRESTACION;
                    using (ValidacionInformacionPrc validacionInformacionPrc = new ValidacionInformacionPrc(Motor))
                    {
                        solicitarPrestacionCesantiasViewModel.Empleado = validacionInformacionPrc.SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO);
                        solicitarPrestacionCesantiasViewModel.SituacionLaboral = validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(prestacionEconomica.CODEMPLEADO, false);
                        // A bank account already saved for this benefit and employee takes
                        // priority over the employee's registered account.
                        solicitarPrestacionCesantiasViewModel.InformacionFinancieraAlternativa = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODEMPLEADO);
                        // When no request-specific account exists, the employee's registered
                        // account is copied into a new, unsaved InformacionBancariaSolicitud_MPE
                        // so the form starts from it. It is only written later, by the
                        // insert-or-update in GuardarSolicitudPrestacionCesantiasDefinitivas. If
                        // the employee has no account either, the property stays null.
                        if (solicitarPrestacionCesantiasViewModel.InformacionFinancieraAlternativa == null)
                        {
                            var informacionBancaria = ObtenerInformacionFinanciera(prestacionEconomica.CODEMPLEADO);
                            if (informacionBancaria != null)
                                solicitarPrestacionCesantiasViewModel.InformacionFinancieraAlternativa = new InformacionBancariaSolicitud_MPE() { CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA, CODEMPLEADO = prestacionEconomica.CODEMPLEADO, NUMCUENTA = informacionBancaria.NUMCUENTA, CODBANCO = informacionBancaria.CODBANCO, CODCUENTATIPO = informacionBancaria.CODCUENTATIPO };
                        }

                        // Only a discount of type Embargo is read as the pledged-cesantías data.
                        // Its bank and amount are copied, and a null CODBANCO becomes 0 through
                        // GetValueOrDefault. With no such discount, InformacionCesantiasPignoradas
                        // is not set by this method.
                        var informacionCesantiasPignoradas = _solicitudPrestacionCesantiasBD.ObtenerDescuentoPrestacion(prestacionEconomica.CODPRESTACIONECONOMICA, (decimal)EnumTipoDescuento.Embargo);
                        if (informacionCesantiasPignoradas != null)
                        {
                            solicitarPrestacionCesantiasViewModel.InformacionCesantiasPignoradas = new InformacionCesantiasPignoradas()
                            {
                                CODBANCO = informacionCesantiasPignoradas.CODBANCO.GetValueOrDefault(),
                                MONTO = informacionCesantiasPignoradas.VALOR
                            };
                        }
                        using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                        {
                            // The same type-resolution block appears in all three loaders. The
                            // parent type is used for TIPOPRESTACION only when it belongs to the
                            // fixed set checked below; otherwise the benefit's own type is used.
                            var tipoPrestacionPadre = clasesGeneralesPrc.ObtenerTipoPrestacionPadre(prestacionEconomica.CODTIPOPRESTACION);
                            // Wrapping both the value and the list in commas makes this an
                            // exact-element test rather than a substring test. A parent of 5 gives
                            // ",5," and is found. A parent of 15 gives ",15,", which does not
                            // occur in ",5,6,7,", so the benefit's own type is used instead.
                            if (!",5,6,7,".Contains(string.Format(",{0},", tipoPrestacionPadre)))
                                tipoPrestacionPadre = prestacionEconomica.CODTIPOPRESTACION;
                            // TIPOPRESTACION comes from the resolved parent, while
                            // SUBTIPOPRESTACION is always taken from the benefit's own type. When
                            // the parent falls outside the set, both are resolved from the same
                            // code.
                            solicitarPrestacionCesantiasViewModel.TIPOPRESTACION = clasesGeneralesPrc.ValidarTipoPrestacion(tipoPrestacionPadre.ToString());
                            solicitarPrestacionCesantiasViewModel.SUBTIPOPRESTACION = clasesGeneralesPrc.ValidarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION.ToString());
                            solicitarPrestacionCesantiasViewModel.TIPOTRAMITE = clasesGeneralesPrc.ValidarTipoTramite(prestacionEconomica.CODTIPOTRAMITE.ToString());
                            solicitarPrestacionCesantiasViewModel.CODTIPOTRAMITE = prestacionEconomica.CODTIPOTRAMITE;
                        }
                    }
                    // The esHumanoEL argument is passed straight through to EsOrdenValido together
                    // with the document-coordination object and alias; this method does not use it
                    // otherwise.
                    solicitarPrestacionCesantiasViewModel.EsOrdenValido = prestacionEconomicaPrc.EsOrdenValido(procesoPrestacion.CODPRESTACIONECONOMICA, CoordinarPrestacion.CoordinarDocumentosObjeto, CoordinarPrestacion.AliasDocumentosOrden, esHumanoEL);
                    // Both texts are read from MENSAJE_TPE by fixed message codes, with the code
                    // quoted through Motor.Sql.Cadena. The other two loaders read the same pair of
                    // codes.
                    solicitarPrestacionCesantiasViewModel.CERTIFICATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("SOCEPRCER"), "Configurar mensaje").ToString();
                    solicitarPrestacionCesantiasViewModel.AUTORIZATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("SOCEPRAUT"), "Configurar mensaje").ToString();
                    // CESANTIAS DEFINITIVAS
                    solicitarPrestacionCesantiasViewModel.TipoSolicitudCesantias = EnumTipoSolicitudCesantias.Definitiva;
                    // Mensaje1 is an empty string unless the benefit is an independent
                    // certification and its state is listed in configuration; see CargarMensaje1.
                    solicitarPrestacionCesantiasViewModel.Mensaje1 = CargarMensaje1(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODESTADOPRESTACION);
                    solicitarPrestacionCesantiasViewModel.MensajeEstado = prestacionEconomicaPrc.ObtenerMensajeEstado(prestacionEconomica.CODESTADOPRESTACION);
                }
            }
            return solicitarPrestacionCesantiasViewModel;
        }

        /// <summary>
        /// Returns the PRECES_MEN1 message only when two conditions hold. The benefit must be an
        /// independent certification, and its state code must appear in the comma-separated list
        /// read for PRECES_ESTMEN1. In every other case it returns an empty string, never null.
        /// </summary>
        private string CargarMensaje1(decimal codPrestacionEconomica, decimal codEstadoPrestacion)
        {
            bool esCertificacionIndependiente = CertificacionCesantiasPrc.EsCertificacionIndependiente(Motor, codPrestacionEconomica);
            string mensajeRetorno = string.Empty;
            if (esCertificacionIndependiente)
            {
                // Split does not trim, so the configured list must hold bare codes: an entry " 23"
                // with a leading space never matches.
                string[] estadosMensajeCertificadoIndependiente1 = Motor.LeerConfiguracion2("PRECES_ESTMEN1", "23").Split(',');
                // The "#0" format turns the decimal state into a whole-number string, so 23.00m
                // becomes "23". That text can then equal an entry of the split list, and the array
                // Contains requires an exact element match.
                bool mostrarMensajeCertificacionIndependiente1 = estadosMensajeCertificadoIndependiente1.Contains(codEstadoPrestacion.ToString("#0"));
                if (mostrarMensajeCertificacionIndependiente1)
                    mensajeRetorno = _prestacionEconomicaPrc.ObtenerMensaje("PRECES_MEN1");
            }
            return mensajeRetorno;

        }

        /// <summary>
        /// Recupera la información de la solicitud de prestación de cesantías parciales educación
        /// </summary>
        /// <param name="solicitudPrestacionCesantias">Solcitud de información de cesantías parciales</param>
        public void CargarSolicitudCesantias(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            // Refreshes the employee and labor situation on a view model the caller already holds.
            // The model's InformacionVivienda must not be null, since its flags are dereferenced
            // below.
            using (ValidacionInformacionPrc validacionInformacionPrc = new ValidacionInformacionPrc(Motor))
            {
                solicitudPrestacionCesantias.Empleado = validacionInformacionPrc.SeleccionarEmpleado(solicitudPrestacionCesantias.CODEMPLEADO);
                solicitudPrestacionCesantias.SituacionLaboral = validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(solicitudPrestacionCesantias.CODEMPLEADO, false);
                // Each of the four housing flags becomes an empty string only when it is null, and
                // a flag that already has a value is kept. This is the same normalization applied
                // at the end of CargarSolicitudCesantiasParcialesVivienda.
                solicitudPrestacionCesantias.InformacionVivienda.ESLIBREEMBARGO = solicitudPrestacionCesantias.InformacionVivienda.ESLIBREEMBARGO ?? "";
                solicitudPrestacionCesantias.InformacionVivienda.ESPATRIMONIOFAMILIAR = solicitudPrestacionCesantias.InformacionVivienda.ESPATRIMONIOFAMILIAR ?? "";
                solicitudPrestacionCesantias.InformacionVivienda.ESRESGUARDO = solicitudPrestacionCesantias.InformacionVivienda.ESRESGUARDO ?? "";
                solicitudPrestacionCesantias.InformacionVivienda.ESVIVIENDAFAMILIAR = solicitudPrestacionCesantias.InformacionVivienda.ESVIVIENDAFAMILIAR ?? "";

            }
        }

        /// <summary>
        /// Obtiene la información para el registro de la solicitud de cesantías parciales vivienda
        /// </summary>
        /// <param name="codProcesoPrestacion">Código del proceso de la prestación</param>
        /// <param name="esHumanoEL">Indica sí es un humano EL</param>
        /// <returns>Solicitud prestación cesantías</returns>
        public SolicitudPrestacionCesantiasViewModel CargarSolicitudCesantiasParcialesVivienda(decimal codProcesoPrestacion, bool esHumanoEL = false)
        {
            // Same permission check and lookup chain as the definitive loader. The differences are
            // third-party bank data instead of request bank data, housing data, and no garnishment
            // section.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", Permiso.Seleccionar);
            SolicitudPrestacionCesantiasViewModel solicitarPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel() { CODPROCESOPRESTACION = codProcesoPrestacion };
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                ProcesoPrestacion_MPE procesoPrestacion = procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);
                    solicitarPrestacionCesantiasViewModel.CODPRESTACIONECONOMICA = procesoPrestacion.CODPRESTACIONECONOMICA;
                    solicitarPrestacionCesantiasViewModel.CODEMPLEADO = prestacionEconomica.CODEMPLEADO;
                    solicitarPrestacionCesantiasViewModel.CODRADICADO = prestacionEconomica.NUMERONURF;
                    solicitarPrestacionCesantiasViewModel.CODTIPOPRESTACION = prestacionEconomica.CODTIPOPRESTACION;
                    using (ValidacionInformacionPrc validacionInformacionPrc = new ValidacionInformacionPrc(Motor))
                    {
                        solicitarPrestacionCesantiasViewModel.Empleado = validacionInformacionPrc.SeleccionarEmpleado(prestacionEconomica.CODEMPLEADO);
                        solicitarPrestacionCesantiasViewModel.SituacionLaboral = validacionInformacionPrc.ObtenerSituacionLaboralEmpleado(prestacionEconomica.CODEMPLEADO, false);

                        // The housing variant pays to a third-party account stored for the
                        // benefit. When none is stored, the block below builds one from the
                        // employee's account and identity.
                        solicitarPrestacionCesantiasViewModel.InformacionFinancieraTercero = ObtenerInformacionFinancieraTercero(procesoPrestacion.CODPRESTACIONECONOMICA);
                        if (solicitarPrestacionCesantiasViewModel.InformacionFinancieraTercero == null)
                        {
                            // The fallback fills the holder name as NOMBRES + " " + APELLIDOS and
                            // takes the employee's document type and number. Convert.ToDecimal
                            // turns a null document number into 0 and throws a FormatException for
                            // text that is not a number. Nothing is written here; the model is
                            // only shown until saved.
                            var informacionBancaria = ObtenerInformacionFinanciera(prestacionEconomica.CODEMPLEADO);
                            if (informacionBancaria != null)
                                solicitarPrestacionCesantiasViewModel.InformacionFinancieraTercero = new InfoBancariaTercero_MPE() { CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA, NUMCUENTA = informacionBancaria.NUMCUENTA, CODBANCO = informacionBancaria.CODBANCO, CODCUENTATIPO = informacionBancaria.CODCUENTATIPO, NOMBRETITULAR = solicitarPrestacionCesantiasViewModel.Empleado.NOMBRES + " " + solicitarPrestacionCesantiasViewModel.Empleado.APELLIDOS, CODTIPODOCUMENTO = solicitarPrestacionCesantiasViewModel.Empleado.CODTIPODOCUMENTO, NUMERODOCUMENTO = Convert.ToDecimal(solicitarPrestacionCesantiasViewModel.Empleado.NUMDOCUMENTO) };
                        }

                        // ObtenerInformacionVivienda never returns null, so the flag assignments
                        // that follow can dereference the result safely.
                        solicitarPrestacionCesantiasViewModel.InformacionVivienda = ObtenerInformacionVivienda(procesoPrestacion.CODPRESTACIONECONOMICA);
                        solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESVIVIENDAFAMILIAR = solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESVIVIENDAFAMILIAR ?? "";
                        solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESPATRIMONIOFAMILIAR = solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESPATRIMONIOFAMILIAR ?? "";
                        using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                        {
                            var tipoPrestacionPadre = clasesGeneralesPrc.ObtenerTipoPrestacionPadre(prestacionEconomica.CODTIPOPRESTACION);
                            if (!",5,6,7,".Contains(string.Format(",{0},", tipoPrestacionPadre)))
                                tipoPrestacionPadre = prestacionEconomica.CODTIPOPRESTACION;
                            solicitarPrestacionCesantiasViewModel.TIPOPRESTACION = clasesGeneralesPrc.ValidarTipoPrestacion(tipoPrestacionPadre.ToString());
                            solicitarPrestacionCesantiasViewModel.SUBTIPOPRESTACION = clasesGeneralesPrc.ValidarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION.ToString());
                            solicitarPrestacionCesantiasViewModel.TIPOTRAMITE = clasesGeneralesPrc.ValidarTipoTramite(prestacionEconomica.CODTIPOTRAMITE.ToString());
                            solicitarPrestacionCesantiasViewModel.CODTIPOTRAMITE = prestacionEconomica.CODTIPOTRAMITE;
                        }
                    }
                    // CESANTIAS PARCIALES VIVIENDA
                    solicitarPrestacionCesantiasViewModel.EsOrdenValido = prestacionEconomicaPrc.EsOrdenValido(procesoPrestacion.CODPRESTACIONECONOMICA, CoordinarPrestacion.CoordinarDocumentosObjeto, CoordinarPrestacion.AliasDocumentosOrden, esHumanoEL);
                    solicitarPrestacionCesantiasViewModel.CERTIFICATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("SOCEPRCER"), "Configurar mensaje").ToString();
                    solicitarPrestacionCesantiasViewModel.AUTORIZATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("SOCEPRAUT"), "Configurar mensaje").ToString();
                    solicitarPrestacionCesantiasViewModel.TipoSolicitudCesantias = EnumTipoSolicitudCesantias.Vivienda;
                    // By the time the model is returned, all four housing flags are non-null,
                    // matching what CargarSolicitudCesantias guarantees for an existing model.
                    solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESLIBREEMBARGO = solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESLIBREEMBARGO ?? "";
                    solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESPATRIMONIOFAMILIAR = solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESPATRIMONIOFAMILIAR ?? "";
                    solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESRESGUARDO = solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESRESGUARDO ?? "";
                    solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESVIVIENDAFAMILIAR = solicitarPrestacionCesantiasViewModel.InformacionVivienda.ESVIVIENDAFAMILIAR ?? "";

                    solicitarPrestacionCesantiasViewModel.Mensaje1 = CargarMensaje1(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODESTADOPRESTACION);
                    solicitarPrestacionCesantiasViewModel.MensajeEstado = prestacionEconomicaPrc.ObtenerMensajeEstado(prestacionEconomica.CODESTADOPRESTACION);
                }
            }
            return solicitarPrestacionCesantiasViewModel;
        }

        /// <summary>
        /// Obtiene la información para el registro de la solicitud de cesantías parciales educación
        /// </summary>
        /// <param name="codProcesoPrestacion">Código del proceso de la prestación</param>
        /// <param name="esHumanoEL">Indica sí es un humano EL</param>
        /// <returns>Solicitud prestación cesantías</returns>
        public SolicitudPrestacionCesantiasViewModel CargarSolicitudCesantiasParcialesEducacion(decimal codProcesoPrestacion, bool esHumanoEL = false)
        {
            // Same permission check and lookup chain as the other loaders. This variant keeps the
            // request bank data and adds no housing or garnishment section.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", Permiso.Seleccionar);
            SolicitudPrestacionCesantiasViewModel solicitarPrestacionCesantiasViewModel = new SolicitudPrestacionCesantiasViewModel() { CODPROCESOPRESTACION = codProcesoPrestacion };
            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                ProcesoPrestacion_MPE procesoPrestacion = procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
                using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor))
                {
                    PrestacionEconomica_MPE prestacionEconomica = prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);
                    solicitarPrestacionCesantiasViewModel.CODPRESTACIONECONOMICA = procesoPrestacion.CODPRESTACIONECONOMICA;
                    solicitarPrestacionCesantiasViewModel.CODEMPLEADO = prestacionEconomica.CODEMPLEADO;
                    solicitarPrestacionCesantiasViewModel.CODRADICADO = prestacionEconomica.NUMERONURF;
                    solicitarPrestacionCesantiasViewModel.CODTIPOPRESTACION = prestacionEconomica.CODTIPOPRESTACION;
                    using (ValidacionInformacionPrc validacionInformacionPrc = new ValidacionInformacionPrc(Motor))
                    {
                        // Unlike the other two loaders, the employee and labor situation come from
                        // the information stored with the benefit (PrestacionInformacion_MPE).
                        // They do not come from the live employee lookup in
                        // ValidacionInformacionPrc.
                        PrestacionInformacion_MPE prestacionInformacion = prestacionEconomicaPrc.ObtenerPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);
                        solicitarPrestacionCesantiasViewModel.Empleado = prestacionEconomicaPrc.ObtenerEmpleadoInfo(prestacionInformacion);
                        solicitarPrestacionCesantiasViewModel.SituacionLaboral = prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(prestacionInformacion);

                        // Same priority as the definitive loader: a saved request account first,
                        // otherwise an unsaved copy of the employee's registered account,
                        // otherwise null.
                        solicitarPrestacionCesantiasViewModel.InformacionFinancieraAlternativa = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODEMPLEADO);
                        if (solicitarPrestacionCesantiasViewModel.InformacionFinancieraAlternativa == null)
                        {
                            var informacionBancaria = ObtenerInformacionFinanciera(prestacionEconomica.CODEMPLEADO);
                            if (informacionBancaria != null)
                                solicitarPrestacionCesantiasViewModel.InformacionFinancieraAlternativa = new InformacionBancariaSolicitud_MPE() { CODPRESTACIONECONOMICA = prestacionEconomica.CODPRESTACIONECONOMICA, CODEMPLEADO = prestacionEconomica.CODEMPLEADO, NUMCUENTA = informacionBancaria.NUMCUENTA, CODBANCO = informacionBancaria.CODBANCO, CODCUENTATIPO = informacionBancaria.CODCUENTATIPO };
                        }
                        // The single-beneficiary slot starts empty. The beneficiaries already
                        // attached to the benefit can be read separately through
                        // CargarBeneficiariosEducacion.
                        solicitarPrestacionCesantiasViewModel.BeneficiarioEducacion = null;
                        using (ClasesGeneralesPrc clasesGeneralesPrc = new ClasesGeneralesPrc(Motor))
                        {
                            var tipoPrestacionPadre = clasesGeneralesPrc.ObtenerTipoPrestacionPadre(prestacionEconomica.CODTIPOPRESTACION);
                            if (!",5,6,7,".Contains(string.Format(",{0},", tipoPrestacionPadre)))
                                tipoPrestacionPadre = prestacionEconomica.CODTIPOPRESTACION;
                            solicitarPrestacionCesantiasViewModel.TIPOPRESTACION = clasesGeneralesPrc.ValidarTipoPrestacion(tipoPrestacionPadre.ToString());
                            solicitarPrestacionCesantiasViewModel.SUBTIPOPRESTACION = clasesGeneralesPrc.ValidarTipoPrestacion(prestacionEconomica.CODTIPOPRESTACION.ToString());
                            solicitarPrestacionCesantiasViewModel.TIPOTRAMITE = clasesGeneralesPrc.ValidarTipoTramite(prestacionEconomica.CODTIPOTRAMITE.ToString());
                            solicitarPrestacionCesantiasViewModel.CODTIPOTRAMITE = prestacionEconomica.CODTIPOTRAMITE;
                        }
                    }
                    // CESANTIAS PARCIALES EDUCACIÓN
                    solicitarPrestacionCesantiasViewModel.EsOrdenValido = prestacionEconomicaPrc.EsOrdenValido(procesoPrestacion.CODPRESTACIONECONOMICA, CoordinarPrestacion.CoordinarDocumentosObjeto, CoordinarPrestacion.AliasDocumentosOrden, esHumanoEL);
                    solicitarPrestacionCesantiasViewModel.CERTIFICATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("SOCEPRCER"), "Configurar mensaje").ToString();
                    solicitarPrestacionCesantiasViewModel.AUTORIZATEXTO = Motor.LeerEscalar("SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("SOCEPRAUT"), "Configurar mensaje").ToString();
                    // This value is what GuardarSolicitudPrestacionCesantias later switches on, so
                    // the model loaded here is saved by
                    // GuardarSolicitudPrestacionCesantiasParcialesEducacion.
                    solicitarPrestacionCesantiasViewModel.TipoSolicitudCesantias = EnumTipoSolicitudCesantias.Educacion;

                    solicitarPrestacionCesantiasViewModel.Mensaje1 = CargarMensaje1(prestacionEconomica.CODPRESTACIONECONOMICA, prestacionEconomica.CODESTADOPRESTACION);
                    solicitarPrestacionCesantiasViewModel.MensajeEstado = prestacionEconomicaPrc.ObtenerMensajeEstado(prestacionEconomica.CODESTADOPRESTACION);
                }
            }
            return solicitarPrestacionCesantiasViewModel;
        }

        /// <summary>
        /// Carga los beneficiarios para la solicitud
        /// </summary>
        /// <param name="codPrestacionEconomica">Código prestación económica</param>
        /// <returns>Lista de beneficiarios</returns>
        public List<BeneficiarioPrestacion_M> CargarBeneficiariosEducacion(decimal codPrestacionEconomica)
        {
            // Pass-through to the data layer; the list is returned exactly as that layer builds
            // it.
            List<BeneficiarioPrestacion_M> beneficiarios = _solicitudPrestacionCesantiasBD.CargarBeneficiariosEducacion(codPrestacionEconomica);
            return beneficiarios;
        }

        /// <summary>
        /// Guarda la información de la solicitud de prestación de cesantias
        /// </summary>
        /// <param name="solicitudPrestacionCesantias">Información de la solicitud de prestación de cesantias</param>
        /// <param name="esEditar">Indica sí es editar</param>
        public void GuardarSolicitudPrestacionCesantias(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias, bool esEditar = false)
        {
            // Saving needs the edit permission. ValidarSolicitud on the benefit then runs before
            // anything is written.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", Permiso.Editar);
            _prestacionEconomicaPrc.ValidarSolicitud(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);

            // The request type chosen by the loader decides which tables are written. A type
            // without a case writes no request data, yet a new submission still advances its step
            // below.
            switch (solicitudPrestacionCesantias.TipoSolicitudCesantias)
            {
                case EnumTipoSolicitudCesantias.Definitiva:
                    GuardarSolicitudPrestacionCesantiasDefinitivas(solicitudPrestacionCesantias);
                    break;
                case EnumTipoSolicitudCesantias.Educacion:
                    GuardarSolicitudPrestacionCesantiasParcialesEducacion(solicitudPrestacionCesantias);
                    break;
                case EnumTipoSolicitudCesantias.Vivienda:
                    GuardarSolicitudPrestacionCesantiasParcialesVivienda(solicitudPrestacionCesantias);
                    break;
            }

            // Only a first submission advances the workflow. Saving with esEditar true updates the
            // data but leaves the process step where it is.
            if (!esEditar)
            {

                // A fresh model carrying only the benefit code, the request date and the documents
                // user is handed to TransaccionSiguientePaso with the step marked Autorizado.
                PrestacionEconomica_MPE prestacionEconomica = new PrestacionEconomica_MPE();
                prestacionEconomica.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;
                // DateTime.Now is the local time of the machine running this code.
                prestacionEconomica.FECHASOLICITUD = DateTime.Now;
                prestacionEconomica.USUARIODOCUMENTOS = _prestacionEconomicaPrc.BuscarUsuarioDocumentos(prestacionEconomica.CODPRESTACIONECONOMICA);
                _prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, solicitudPrestacionCesantias.CODPROCESOPRESTACION, EnumEstadoPaso.Autorizado, true, true, false, false, true, false);
            }
        }

        /// <summary>
        /// Aprueba la solicitud de cesantias
        /// </summary>
        /// <param name="solicitudPrestacionCesantias">Solicitud de prestación cesantias</param>       
        /// <param name="aceptar">Indica sí se acepta la solicitud</param>  
        /// <param name="devolver">Indica sí se va a devolver</param>  
        public void AprobarSolicitudPrestacionCesantias(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias, string aceptar, string devolver, string aprobar, string rechazar)
        {
            // Approval needs the edit permission and a valid request. ValidarAprobacion runs only
            // when the aprobar action is present.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", Permiso.Editar);
            _prestacionEconomicaPrc.ValidarSolicitud(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);
            if (!string.IsNullOrWhiteSpace(aprobar))
                _prestacionEconomicaPrc.ValidarAprobacion(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);

            // The condition reduces to "at least one of the four action strings is non-blank".
            // Only when all four are blank or null is the escalation check skipped.
            if (!(string.IsNullOrWhiteSpace(aprobar) && string.IsNullOrWhiteSpace(rechazar) && string.IsNullOrWhiteSpace(aceptar)) || !string.IsNullOrWhiteSpace(devolver))
            {
                // The escalation block applies only when configuration BLOESC_CES reads exactly
                // "S"; any other value lets the approval proceed without it.
                if (Motor.LeerConfiguracion2("BLOESC_CES", "N") == "S")
                {
                    using (EscalamientoPrc escalamientoPrc = new EscalamientoPrc(Motor))
                    {
                        // The base message is read before either lookup so both throws can share
                        // it. An open escalation for the employee is checked first, then one for
                        // the benefit.
                        string mensaje = Motor.LeerAliasNumero("ESCALAMIENTOCONF", "BLOQMENSAJEESC", "Configurar mensaje [BLOQMENSAJEESC]");
                        // The first escalation found stops the approval with an
                        // ApplicationException. Its text is the configured message followed by the
                        // escalation number and entity, so no step change, numbering or mail
                        // happens.
                        EscalamientoExiste_M escalamientoExiste = escalamientoPrc.TieneProcesoEscalamientoEmpleado(solicitudPrestacionCesantias.CODEMPLEADO);
                        if (escalamientoExiste != null)
                            throw new ApplicationException(mensaje + string.Format(" Número escalamiento: {0} en la entidad {1}", escalamientoExiste.CodEscalamiento, escalamientoExiste.Entidad));

                        escalamientoExiste = escalamientoPrc.TieneProcesoEscalamientoPrestacion(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA);
                        if (escalamientoExiste != null)
                            throw new ApplicationException(mensaje + string.Format(" Número escalamiento: {0} en la entidad {1}", escalamientoExiste.CodEscalamiento, escalamientoExiste.Entidad));
                    }
                }
            }




            // The next state is resolved by precedence. It starts as Autorizado, becomes Aplazado
            // when devolver is given, and becomes NoAprobado when rechazar is given, whatever
            // devolver says. With both devolver and rechazar non-blank the result is NoAprobado,
            // and aceptar or aprobar alone leave it Autorizado.
            EnumEstadoPaso estadoPasoSiguiente = EnumEstadoPaso.Autorizado;
            estadoPasoSiguiente = !string.IsNullOrWhiteSpace(devolver) ? EnumEstadoPaso.Aplazado : estadoPasoSiguiente;
            estadoPasoSiguiente = !string.IsNullOrWhiteSpace(rechazar) ? EnumEstadoPaso.NoAprobado : estadoPasoSiguiente;
            PrestacionEconomica_MPE prestacionEconomica = new PrestacionEconomica_MPE();
            prestacionEconomica.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;
            // This flag becomes true only on acceptance and is passed to TransaccionSiguientePaso
            // as its third boolean argument.
            var cargarInfoCertCOBoolean = false;
            // Acceptance assigns the filing number, its date and the assigned user on the model
            // before the step transaction, so these values travel with it.
            if (!string.IsNullOrWhiteSpace(aceptar))
            {
                RadicarYAsignar(prestacionEconomica);
                cargarInfoCertCOBoolean = true;
            }
            // The model sent here carries only the benefit code, plus the filing data when the
            // request was accepted.
            _prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, solicitudPrestacionCesantias.CODPROCESOPRESTACION, estadoPasoSiguiente, true, false, cargarInfoCertCOBoolean, false, false, false);
            // The notification mail is sent only after the step change, and only for acceptance or
            // return.
            if (!string.IsNullOrWhiteSpace(aceptar) || !string.IsNullOrWhiteSpace(devolver))
            {
                using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
                {
                    try
                    {
                        // A failure to send is caught and recorded as an observation on the
                        // benefit with the exception message. The exception is not rethrown, so
                        // the completed step change stands.
                        procesoPrestacionPrc.EnviarCorreo(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "PEVALDOC", null);
                    }
                    catch (Exception ex)
                    {
                        _prestacionEconomicaPrc.InsertarPrestacionObservacion(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, "Mensaje en el intento de envío de correo: " + ex.Message);
                    }
                }
            }
        }
        /// <summary>
        /// Aprueba la solicitud de cesantias
        /// </summary>
        /// <param name="gestionarFallo">Información del fallo a gestionar</param>     
        /// <param name="aceptar">Indica sí se acepta la solicitud</param>  
        /// <param name="devolver">Indica sí se va a devolver</param>  
        public void AprobarSolicitudPrestacion(GestionarFalloViewModel gestionarFallo, string aceptar, string devolver)
        {
            // A lighter approval for a court-ruling (fallo) benefit. It runs no ValidarSolicitud,
            // no approval validation and no escalation check, and its next state can only be
            // Autorizado or Aplazado.
            decimal codProcesoPrestacion = 0;
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", Permiso.Editar);
            EnumEstadoPaso estadoPasoSiguiente = EnumEstadoPaso.Autorizado;
            estadoPasoSiguiente = !string.IsNullOrWhiteSpace(devolver) ? EnumEstadoPaso.Aplazado : estadoPasoSiguiente;
            PrestacionEconomica_MPE prestacionEconomica = new PrestacionEconomica_MPE();
            prestacionEconomica.CODPRESTACIONECONOMICA = gestionarFallo.CodPrestacionEconomica;
            bool cargarInfoCertCOBoolean = false;

            using (ProcesoPrestacionPrc procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor))
            {
                List<ProcesoPrestacion_MPE> procesoPrestacionmpe = procesoPrestacionPrc.SeleccionarProcesoPrestacion(gestionarFallo.CodPrestacionEconomica);
                // The step is applied to the process with the highest code. For processes 10, 12
                // and 11 the ordering ends at 12. The benefit must have at least one process,
                // since the property is read from the last element.
                codProcesoPrestacion = procesoPrestacionmpe.OrderBy(x => x.CODPROCESOPRESTACION).LastOrDefault().CODPROCESOPRESTACION;
            }

            // As in AprobarSolicitudPrestacionCesantias, acceptance assigns the filing data on the
            // model and sets the flag passed as the third boolean of TransaccionSiguientePaso.
            if (!string.IsNullOrWhiteSpace(aceptar))
            {
                RadicarYAsignar(prestacionEconomica);
                cargarInfoCertCOBoolean = true;

            }

            _prestacionEconomicaPrc.TransaccionSiguientePaso(prestacionEconomica, codProcesoPrestacion, estadoPasoSiguiente, true, false, cargarInfoCertCOBoolean, false, false, false);
        }

        /// <summary>
        /// Writes into the model it receives: the filing number, the current local time as its
        /// date, and the user to assign. All three are read back by the TransaccionSiguientePaso
        /// call that follows in both approval methods.
        /// </summary>
        private void RadicarYAsignar(PrestacionEconomica_MPE prestacionEconomica)
        {
            prestacionEconomica.NUMERONURF = _prestacionEconomicaPrc.ObtenerNumeroRadicado(prestacionEconomica.CODPRESTACIONECONOMICA);
            prestacionEconomica.FECHANURF = DateTime.Now;
            prestacionEconomica.USUARIOASIGNADO = _prestacionEconomicaPrc.BuscarUsuarioAsignar(prestacionEconomica.CODPRESTACIONECONOMICA);
        }


        /// <summary>
        /// Guardar la información de la solicitud de cesantías definitivas
        /// </summary>
        /// <param name="solicitudPrestacionCesantias">Acceso a la información de la solicitud de cesantías definitivas</param>
        public void GuardarSolicitudPrestacionCesantiasDefinitivas(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            // INFORMACIÓN BANCARIA
            InformacionBancariaSolicitud_MPE informacionBancariaSolicitudEditar = new InformacionBancariaSolicitud_MPE();
            // The saved record is built entirely from the form, so
            // InformacionFinancieraAlternativa must not be null. An update overwrites the stored
            // account number, bank and account type.
            informacionBancariaSolicitudEditar.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;
            informacionBancariaSolicitudEditar.CODEMPLEADO = solicitudPrestacionCesantias.CODEMPLEADO;
            informacionBancariaSolicitudEditar.NUMCUENTA = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.NUMCUENTA;
            informacionBancariaSolicitudEditar.CODBANCO = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.CODBANCO;
            informacionBancariaSolicitudEditar.CODCUENTATIPO = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.CODCUENTATIPO;
            // Insert or update keyed by benefit and employee. The existing row is looked up only
            // to choose between the two calls; none of its values are reused.
            InformacionBancariaSolicitud_MPE informacionBancariaSolicitud = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, solicitudPrestacionCesantias.CODEMPLEADO);
            if (informacionBancariaSolicitud == null)
            {
                _solicitudPrestacionCesantiasBD.InsertarInformacionBancariaSolicitud(informacionBancariaSolicitudEditar);
            }
            else
            {
                _solicitudPrestacionCesantiasBD.ActualizarInformacionBancariaSolicitud(informacionBancariaSolicitudEditar);
            }

            // DESCUENTOS
            if (solicitudPrestacionCesantias.InformacionCesantiasPignoradas.MONTO > 0)
            {
                // The garnishment is written only when the pledged amount is above zero, so
                // InformacionCesantiasPignoradas must not be null. A zero or negative amount
                // leaves any stored Embargo discount unchanged rather than deleting it.
                DescuentoPrestacion_MPE descuentoPrestacionEditar = new DescuentoPrestacion_MPE();
                descuentoPrestacionEditar.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;
                descuentoPrestacionEditar.CODTIPODESCUENTO = (decimal)EnumTipoDescuento.Embargo;
                // The discount is saved with TIPOVALOR "F" and the form amount as VALOR. An amount
                // of 500000 is stored as VALOR 500000 with the chosen bank.
                descuentoPrestacionEditar.TIPOVALOR = "F";
                descuentoPrestacionEditar.VALOR = solicitudPrestacionCesantias.InformacionCesantiasPignoradas.MONTO;
                descuentoPrestacionEditar.CODBANCO = solicitudPrestacionCesantias.InformacionCesantiasPignoradas.CODBANCO;
                // Same insert-or-update pattern as the bank data, keyed by benefit and the Embargo
                // discount type.
                DescuentoPrestacion_MPE descuentoPrestacion = _solicitudPrestacionCesantiasBD.ObtenerDescuentoPrestacion(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, (decimal)EnumTipoDescuento.Embargo);
                if (descuentoPrestacion == null)
                {
                    _solicitudPrestacionCesantiasBD.InsertarDescuentoPrestacion(descuentoPrestacionEditar);
                }
                else
                {
                    _solicitudPrestacionCesantiasBD.ActualizarDescuentoPrestacion(descuentoPrestacionEditar);
                }
            }
        }


        /// <summary>
        /// Guardar la información de la solicitud de cesantías parciales educación
        /// </summary>
        /// <param name="solicitudPrestacionCesantias">Acceso a la información de la solicitud de cesantías parciales educación</param>
        public void GuardarSolicitudPrestacionCesantiasParcialesEducacion(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            // INFORMACIÓN BANCARIA
            InformacionBancariaSolicitud_MPE informacionBancariaSolicitudEditar = new InformacionBancariaSolicitud_MPE();
            // The education variant saves only the bank data, with the same insert-or-update as
            // the definitive variant. Its beneficiaries are written one by one through
            // GuardarBeneficiarioEducacion.
            informacionBancariaSolicitudEditar.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;
            informacionBancariaSolicitudEditar.CODEMPLEADO = solicitudPrestacionCesantias.CODEMPLEADO;
            informacionBancariaSolicitudEditar.NUMCUENTA = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.NUMCUENTA;
            informacionBancariaSolicitudEditar.CODBANCO = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.CODBANCO;
            informacionBancariaSolicitudEditar.CODCUENTATIPO = solicitudPrestacionCesantias.InformacionFinancieraAlternativa.CODCUENTATIPO;
            InformacionBancariaSolicitud_MPE informacionBancariaSolicitud = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(solicitudPrestacionCesantias.CODPRESTACIONECONOMICA, solicitudPrestacionCesantias.CODEMPLEADO);
            if (informacionBancariaSolicitud == null)
            {
                _solicitudPrestacionCesantiasBD.InsertarInformacionBancariaSolicitud(informacionBancariaSolicitudEditar);
            }
            else
            {
                _solicitudPrestacionCesantiasBD.ActualizarInformacionBancariaSolicitud(informacionBancariaSolicitudEditar);
            }
        }

        /// <summary>
        /// Guarda un beneficiario de educación
        /// </summary>
        /// <param name="beneficiarioEducacion">Beneficiario de Educación a guardar</param>
        public void GuardarBeneficiarioEducacion(BeneficiarioEducacion beneficiarioEducacion)
        {
            // The insert permission is required for both creating and updating a beneficiary.
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", Permiso.Insertar);
            // A code of 0 marks a new beneficiary, and only new ones go through
            // ValidarBeneficiarioEducacion before insertion. An update with a nonzero code is
            // written without those rule checks.
            if (beneficiarioEducacion.CODBENEFICIARIOSOLICITUD == 0)
            {
                // Crear beneficiario
                ValidarBeneficiarioEducacion(beneficiarioEducacion);
                _solicitudPrestacionCesantiasBD.InsertarBeneficiarioEducacion(beneficiarioEducacion);
            }
            else
            {
                //Editar beneficiario
                _solicitudPrestacionCesantiasBD.ActualizarBeneficiarioEducacion(beneficiarioEducacion);
            }
        }

        /// <summary>
        /// Valida las reglas para el beneficiario
        /// </summary>
        /// <param name="beneficiarioEducacion">Beneficiario</param>
        private void ValidarBeneficiarioEducacion(BeneficiarioEducacion beneficiarioEducacion)
        {
            // Each check below throws an ApplicationException with a user-facing message, and the
            // first failing check stops the rest. The benefit provides the type and employee, and
            // the stored benefit information provides the employee's document for the comparisons
            // with the beneficiary.
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(beneficiarioEducacion.CODPRESTACIONECONOMICA);
            PrestacionInformacion_MPE prestacionInformacion = _prestacionEconomicaPrc.SeleccionarPrestacionInformacion(beneficiarioEducacion.CODPRESTACIONECONOMICA);
            // When the rule list is null, the parentesco and document-type rules are skipped, but
            // the fixed checks after this block still run.
            List<BeneficiarioRegla_MPE> beneficiarioReglaLista = _prestacionEconomicaPrc.SeleccionarBeneficiarioReglaLista();
            if (beneficiarioReglaLista != null)
            {
                Empleado_MPP empleadoSolicitante;
                using (EvbeLio.PP.Proceso.EmpleadoPrc empleadoPrc = new EvbeLio.PP.Proceso.EmpleadoPrc(Motor))
                {
                    // The applicant employee is loaded only for the birth date used in the
                    // age-difference rule.
                    empleadoSolicitante = empleadoPrc.SeleccionarModelo(prestacionEconomica.CODEMPLEADO);
                }

                // Only the first rule matching the beneficiary's parentesco is applied, even if
                // several rows match.
                if (beneficiarioReglaLista.Any(x => x.ESREGLAPARENTESCO == "S" && x.CODPARENTESCO.HasValue && x.CODPARENTESCO.Value == beneficiarioEducacion.CODPARENTESCO))
                {
                    var beneficiarioRegla = beneficiarioReglaLista.FirstOrDefault(x => x.ESREGLAPARENTESCO == "S" && x.CODPARENTESCO.HasValue && x.CODPARENTESCO.Value == beneficiarioEducacion.CODPARENTESCO);
                    // Bounds are inclusive: with a minimum of 18, an age of 18 passes and 17
                    // fails. A missing age or a missing bound skips that check.
                    if (beneficiarioEducacion.EDAD.HasValue && beneficiarioRegla.EDADMINIMA.HasValue && beneficiarioEducacion.EDAD.Value < beneficiarioRegla.EDADMINIMA.Value)
                        throw new ApplicationException(string.Format("La edad mínima para el parentesco seleccionado es {0}", beneficiarioRegla.EDADMINIMA.Value));
                    if (beneficiarioEducacion.EDAD.HasValue && beneficiarioRegla.EDADMAXIMA.HasValue && beneficiarioEducacion.EDAD.Value > beneficiarioRegla.EDADMAXIMA.Value)
                        throw new ApplicationException(string.Format("La edad máxima para el parentesco seleccionado es {0}", beneficiarioRegla.EDADMAXIMA.Value));
                    // The difference is measured in calendar years of birth only; month and day
                    // are ignored once the sign is chosen.
                    if (beneficiarioEducacion.FECHANACIMIENTO.HasValue && beneficiarioRegla.DIFERENCIAEDAD.HasValue)
                    {
                        int diferenciaEdad;

                        // A beneficiary born on or after the employee gives a non-negative
                        // difference. For a beneficiary born 25 calendar years after the employee,
                        // diferenciaEdad is 25.
                        if (beneficiarioEducacion.FECHANACIMIENTO.Value >= empleadoSolicitante.FECHANACIMIENTO)
                            diferenciaEdad = (int)beneficiarioEducacion.FECHANACIMIENTO.Value.Year - (int)empleadoSolicitante.FECHANACIMIENTO.Year;
                        else
                        {
                            // A beneficiary born before the employee gives a negative difference:
                            // born 10 calendar years earlier yields 10 and then -10. Born earlier
                            // in the same calendar year yields 0, which stays 0.
                            diferenciaEdad = (int)empleadoSolicitante.FECHANACIMIENTO.Year - (int)beneficiarioEducacion.FECHANACIMIENTO.Value.Year;
                            diferenciaEdad = diferenciaEdad > 0 ? diferenciaEdad *= -1 : diferenciaEdad;
                        }

                        // A negative rule asks the employee to be that many years older: a rule of
                        // -15 fails for a difference below 15, such as 10.
                        if (beneficiarioRegla.DIFERENCIAEDAD.Value < 0 && Math.Abs(beneficiarioRegla.DIFERENCIAEDAD.Value) > diferenciaEdad)
                            throw new ApplicationException(string.Format("El docente debe ser por lo menos {0} años mayor que el beneficiario", Math.Abs(beneficiarioRegla.DIFERENCIAEDAD.Value)));

                        // A non-negative rule asks the beneficiary to be that many years older: a
                        // rule of 5 passes with a difference of -10 and fails with 25.
                        if (beneficiarioRegla.DIFERENCIAEDAD.Value >= 0 && beneficiarioRegla.DIFERENCIAEDAD.Value > -diferenciaEdad)
                            throw new ApplicationException(string.Format("El beneficiario debe ser por lo menos {0} años mayor que el docente", Math.Abs(beneficiarioRegla.DIFERENCIAEDAD.Value)));

                    }
                }
                // The document-type rules follow the same pattern: the first matching rule with
                // EDADMINIMA and EDADMAXIMA as inclusive bounds. They add a restriction on which
                // benefit types may use that document type.
                if (beneficiarioReglaLista.Any(x => x.ESREGLATIPODOCUMENTO == "S" && x.CODTIPODOCUMENTO.HasValue && x.CODTIPODOCUMENTO.Value == beneficiarioEducacion.CODTIPODOCUMENTO))
                {
                    var beneficiarioRegla = beneficiarioReglaLista.FirstOrDefault(x => x.ESREGLATIPODOCUMENTO == "S" && x.CODTIPODOCUMENTO.HasValue && x.CODTIPODOCUMENTO.Value == beneficiarioEducacion.CODTIPODOCUMENTO);
                    if (beneficiarioEducacion.EDAD.HasValue && beneficiarioRegla.EDADMINIMA.HasValue && beneficiarioEducacion.EDAD.Value < beneficiarioRegla.EDADMINIMA.Value)
                        throw new ApplicationException(string.Format("La edad mínima para el tipo de documento seleccionado es {0}", beneficiarioRegla.EDADMINIMA.Value));
                    if (beneficiarioEducacion.EDAD.HasValue && beneficiarioRegla.EDADMAXIMA.HasValue && beneficiarioEducacion.EDAD.Value > beneficiarioRegla.EDADMAXIMA.Value)
                        throw new ApplicationException(string.Format("La edad máxima para el tipo de documento seleccionado es {0}", beneficiarioRegla.EDADMAXIMA.Value));
                    // An empty or blank TIPOPRESTACIONLISTA puts no limit on the benefit type.
                    if (!string.IsNullOrWhiteSpace(beneficiarioRegla.TIPOPRESTACIONLISTA))
                    {
                        var tipoPrestacionLista = beneficiarioRegla.TIPOPRESTACIONLISTA.Split(',');
                        // The benefit type's text must equal one element of the split list
                        // exactly. Entries written with spaces, such as " 5", never match.
                        if (!tipoPrestacionLista.Contains(prestacionEconomica.CODTIPOPRESTACION.ToString()))
                            throw new ApplicationException("El tipo de documento seleccionado no aplica para este tipo de prestación");
                    }
                }
            }

            // No se puede ingresar beneficiarios menores de edad para parciales
            if (prestacionEconomica.CODTIPOPRESTACION != (decimal)TipoPrestacion.CesantiasDefinitiva
                && prestacionEconomica.CODTIPOPRESTACION != (decimal)TipoPrestacion.CesantiasFideicomiso
                && beneficiarioEducacion.EDAD.HasValue && beneficiarioEducacion.EDAD.Value < 18)
            {
                // This check applies to every benefit type except CesantiasDefinitiva and
                // CesantiasFideicomiso, and only when an age is given. An age of 17 is rejected,
                // while 18 passes.
                throw new ApplicationException("No puede adicionar un beneficiario menor de edad a una prestación parcial");
            }

            // No se puede ingresar al docente como beneficiario
            if (prestacionEconomica.CODTIPOPRESTACION == (decimal)TipoPrestacion.PrestacionParcialVivienda && beneficiarioEducacion.CODTIPODOCUMENTO == prestacionInformacion.CODTIPODOCUMENTO && beneficiarioEducacion.NUMDOCUMENTO == prestacionInformacion.NUMDOCUMENTO)
                throw new ApplicationException("No puede adicionar al docente como beneficiario de una prestación para compra de vivienda");

            // No se pueden repetir beneficiarios por numero de documento  
            var listaBeneficiarios = _prestacionEconomicaPrc.SeleccionarBeneficiarioLista(prestacionEconomica.CODPRESTACIONECONOMICA);
            // Duplicates are detected by document number alone, whatever the document type. A null
            // beneficiary list skips the check.
            if (listaBeneficiarios != null && listaBeneficiarios.Any(x => x.NUMDOCUMENTO == beneficiarioEducacion.NUMDOCUMENTO))
                throw new ApplicationException("Ya agrego un beneficiario con el mismo número de documento");

            // Si el beneficiario es menor de edad debe estar asociado a la cuenta del representante
            if (prestacionEconomica.CODTIPOPRESTACION == (decimal)TipoPrestacion.PrestacionParcialLeyEducacion && beneficiarioEducacion.EDAD.HasValue && beneficiarioEducacion.EDAD.Value < 18 && beneficiarioEducacion.TIPOPAGO == "C")
                throw new ApplicationException("Para un beneficiario menor de edad debe asociar la cuenta del representante");

            // Numero digitos de la cuenta bancaria para el banco seleccionado
            if (!string.IsNullOrWhiteSpace(beneficiarioEducacion.NUMCUENTA) && beneficiarioEducacion.CODBANCO.HasValue)
            {
                // The digit-count check runs only when both an account number and a bank are
                // given, so a beneficiary without an account skips it.
                var resultadoCantidadDigitos = _prestacionEconomicaPrc.ValidarCantidadDigitosBanco(beneficiarioEducacion.NUMCUENTA, beneficiarioEducacion.CODBANCO.Value);
                if (!resultadoCantidadDigitos)
                    throw new ApplicationException("La cantidad de digitos de la cuenta no es permitida para el banco seleccionado");
            }

            //Se debe configurar en parámetros los tipos de prestación
            //que no deben ser iguales los datos del beneficiario a los del docente
            string[] tiposPrestacionSinDatosDocente = Motor.LeerConfiguracion2EF("CESPAR_NODOC", "0").Split(',');
            // The benefit types that forbid the docente's own document are read from CESPAR_NODOC.
            // The "#0" formatting turns 5.00m into "5" so the code can match an element of the
            // split list.
            if (tiposPrestacionSinDatosDocente.Contains(prestacionEconomica.CODTIPOPRESTACION.ToString("#0")))
            {
                // Both the document type and the number must match the stored benefit information
                // for the beneficiary to be rejected; the same number under another type passes.
                if (beneficiarioEducacion.CODTIPODOCUMENTO == prestacionInformacion.CODTIPODOCUMENTO && beneficiarioEducacion.NUMDOCUMENTO == prestacionInformacion.NUMDOCUMENTO)
                    throw new ApplicationException("Para este tipo de prestación los datos del beneficiario NO deben ser igual a los del docente");
            }


        }

        /// <summary>
        /// Guarda la información de la solicitud de prestación de cesantias parciales vivienda 
        /// </summary>
        /// <param name="solicitudPrestacionCesantias">Acceso a la información de la solicitud de cesantías parciales vivienda</param>
        public void GuardarSolicitudPrestacionCesantiasParcialesVivienda(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            // The benefit code is stamped onto both sub-models before they are written, so both
            // InformacionVivienda and InformacionFinancieraTercero must not be null. Housing and
            // third-party bank data are saved in a single data-layer call.
            solicitudPrestacionCesantias.InformacionVivienda.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;
            solicitudPrestacionCesantias.InformacionFinancieraTercero.CODPRESTACIONECONOMICA = solicitudPrestacionCesantias.CODPRESTACIONECONOMICA;
            _solicitudPrestacionCesantiasBD.EditarInformacionParcialesVivienda(solicitudPrestacionCesantias.InformacionVivienda, solicitudPrestacionCesantias.InformacionFinancieraTercero);
        }

        /// <summary>
        /// Obtener la información del tipo de trámite
        /// </summary>
        /// <param name="codTipoTramite">Código del tipo de tramite</param>
        /// <returns>TipoTramite_MPE</returns>
        public TipoTramite_MPE ObtenerTipoTramite(decimal codTipoTramite)
        {
            // Pass-through to the data layer.
            return _solicitudPrestacionCesantiasBD.ObtenerTipoTramite(codTipoTramite);
        }

        /// <summary>
        /// Elimina un beneficiario de educación
        /// </summary>
        /// <param name="codBeneficiarioSolicitud">Código del beneficiario</param>
        public void EliminarBeneficiarioEducacion(decimal codBeneficiarioSolicitud)
        {
            PrestacionEconomicaPrc.ValidarPermiso(Motor, "PrestacionEconomica", Permiso.Eliminar);
            // Deletion needs the delete permission. No beneficiary rule is checked before removal.
            _solicitudPrestacionCesantiasBD.EliminarBeneficiarioEducacion(codBeneficiarioSolicitud);
        }

        /// <summary>
        /// Seleccionar una prestación de educación por el código
        /// </summary>
        /// <param name="codBeneficiarioSolicitud">Código del beneficiario</param>
        /// <returns>Beneficiario de educación</returns>
        public BeneficiarioEducacion SeleccionarBeneficiarioEducacion(decimal codBeneficiarioSolicitud)
        {
            // Pass-through to the data layer.
            return _solicitudPrestacionCesantiasBD.SeleccionarBeneficiarioEducacion(codBeneficiarioSolicitud);
        }

        /// <summary>
        /// Copia la información de la prestación de cesantías
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación</param>
        /// <param name="codPrestacionEconomicaRef">Código de la prestación de referencia o fallo</param>
        public void CopiarCesantiasInformacion(decimal codPrestacionEconomica, decimal codPrestacionEconomicaRef)
        {
            // Copies every cesantías-related record of a reference benefit into another benefit.
            // The reference benefit is read first, for the employee code used in the bank-data
            // lookup.
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomicaRef);
            // Each piece starts null, and a piece that stays null after the reads is skipped
            // during the inserts.
            InformacionBancariaSolicitud_MPE cesantiasInformacionBancariaSolicitud_MPE = null;
            DescuentoPrestacion_MPE cesantiasDescuentoPrestacion_MPE = null;
            InformacionVivienda_MPE cesantiasInformacionVivienda_MPE = null;
            InfoBancariaTercero_MPE cesantiasInformacionBancariaTercero_MPE = null;
            List<BeneficiarioEducacion> beneficiarioEducacion_M = null;
            TiempoServicio_MPE tiempoServicio_MPE = null;
            List<TiempoServicioVinculacion_MPE> tiempoServicioVinculacion_MPE = null;
            LiquidacionFactor_MPE liquidacionFactor_MPE = null;
            List<LiquidacionFactorDetalle_MPE> liquidacionFactorDetalle_MPE = null;
            List<PrestacionDocumento_MPE> prestacionDocumento_MPE = null;
            List<PrestacionDocumentoObs_MPE> prestacionDocumentoObs_MPE = null;
            List<PrestacionActo_MPE> prestacionActo_MPE = null;
            List<PrestacionRecurso_MPE> prestacionRecurso_MPE = null;
            List<HistoriaLaboral_MPE> historiaLaboral_MPE = null;
            List<HistoriaSalarial_MPE> historiaSalarial_MPE = null;

            using (PrestacionEconomicaBD prestacionEconomicaBD = new PrestacionEconomicaBD(Motor))
            {
                // The copy happens only when the target's fallo record has CARGARCOPIA other than
                // "N". At "N" the method returns before reading or writing anything.
                PrestacionFallo_MPE prestacionFallo = prestacionEconomicaBD.SeleccionarPrestacionFallo(codPrestacionEconomica);
                if (prestacionFallo.CARGARCOPIA == "N")
                    return;

                // A second data-access instance does the reads, so the first one is used only for
                // the transaction and the inserts below.
                using (PrestacionEconomicaBD prestacionEconomicaBDRef = new PrestacionEconomicaBD(Motor))
                {
                    // The request bank data is looked up with the reference benefit's employee
                    // code, so only that employee's account is copied.
                    cesantiasInformacionBancariaSolicitud_MPE = _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(codPrestacionEconomicaRef, prestacionEconomica.CODEMPLEADO);
                    // Only the Embargo discount is copied, as in the definitive save.
                    cesantiasDescuentoPrestacion_MPE = prestacionEconomicaBDRef.SeleccionarDescuentoPrestacion(codPrestacionEconomicaRef, (decimal)EnumTipoDescuento.Embargo);
                    cesantiasInformacionVivienda_MPE = _solicitudPrestacionCesantiasBD.ObtenerInformacionVivienda(codPrestacionEconomicaRef);
                    cesantiasInformacionBancariaTercero_MPE = _solicitudPrestacionCesantiasBD.ObtenerInfoBancariaTercero(codPrestacionEconomicaRef);
                    beneficiarioEducacion_M = prestacionEconomicaBDRef.SeleccionarBeneficiarioLista(codPrestacionEconomicaRef);
                    tiempoServicio_MPE = prestacionEconomicaBDRef.SeleccionarTiempoServicio(codPrestacionEconomicaRef);
                    tiempoServicioVinculacion_MPE = prestacionEconomicaBDRef.SeleccionarTiempoServicioVinculacionLista(codPrestacionEconomicaRef);
                    liquidacionFactor_MPE = prestacionEconomicaBDRef.SeleccionarLiquidacionFactor(codPrestacionEconomicaRef);
                    liquidacionFactorDetalle_MPE = prestacionEconomicaBDRef.SeleccionarLiquidacionFactorDetalleLista(codPrestacionEconomicaRef);
                    prestacionDocumento_MPE = prestacionEconomicaBDRef.SeleccionarPrestacionDocumentoLista(codPrestacionEconomicaRef);
                    prestacionDocumentoObs_MPE = prestacionEconomicaBDRef.SeleccionarPrestacionDocumentoObsLista(codPrestacionEconomicaRef);
                    prestacionActo_MPE = prestacionEconomicaBDRef.SeleccionarPrestacionActoLista(codPrestacionEconomicaRef);
                    prestacionRecurso_MPE = prestacionEconomicaBDRef.SeleccionarPrestacionRecursoLista(codPrestacionEconomicaRef);
                    historiaLaboral_MPE = prestacionEconomicaBDRef.SeleccionarHistoriaLaboral(codPrestacionEconomicaRef);
                    historiaSalarial_MPE = prestacionEconomicaBDRef.SeleccionarHistoriaSalarial(codPrestacionEconomicaRef);
                }
                using (PrestacionDocumentoPrc prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor))
                {
                    try
                    {
                        // All inserts run inside one transaction on prestacionEconomicaBD. Each
                        // copied object or list element is retargeted to the new benefit code just
                        // before its insert.
                        prestacionEconomicaBD.IniciarTransaccion();
                        if (cesantiasInformacionBancariaSolicitud_MPE != null)
                        {
                            cesantiasInformacionBancariaSolicitud_MPE.CODPRESTACIONECONOMICA = codPrestacionEconomica;
                            prestacionEconomicaBD.InsertarInformacionBancariaSolicitud(cesantiasInformacionBancariaSolicitud_MPE);
                        }
                        if (cesantiasDescuentoPrestacion_MPE != null)
                        {
                            cesantiasDescuentoPrestacion_MPE.CODPRESTACIONECONOMICA = codPrestacionEconomica;
                            prestacionEconomicaBD.InsertarDescuentoPrestacion(cesantiasDescuentoPrestacion_MPE);
                        }
                        if (cesantiasInformacionVivienda_MPE != null)
                        {
                            cesantiasInformacionVivienda_MPE.CODPRESTACIONECONOMICA = codPrestacionEconomica;
                            prestacionEconomicaBD.InsertarInformacionVivienda(cesantiasInformacionVivienda_MPE);
                        }
                        if (cesantiasInformacionBancariaTercero_MPE != null)
                        {
                            cesantiasInformacionBancariaTercero_MPE.CODPRESTACIONECONOMICA = codPrestacionEconomica;
                            prestacionEconomicaBD.InsertarInfoBancariaTercero(cesantiasInformacionBancariaTercero_MPE);
                        }
                        if (beneficiarioEducacion_M != null)
                        {
                            // Each list element gets the new code and is inserted on its own. The
                            // history lists further down are retargeted first and then inserted as
                            // whole lists.
                            beneficiarioEducacion_M.ForEach(x => { x.CODPRESTACIONECONOMICA = codPrestacionEconomica; prestacionEconomicaBD.InsertarBeneficiarioEducacion(x); });
                        }
                        if (tiempoServicio_MPE != null)
                        {
                            tiempoServicio_MPE.CODPRESTACIONECONOMICA = codPrestacionEconomica;
                            prestacionEconomicaBD.InsertarTiempoServicio(tiempoServicio_MPE);
                        }
                        if (tiempoServicioVinculacion_MPE != null)
                        {
                            tiempoServicioVinculacion_MPE.ForEach(x => { x.CODPRESTACIONECONOMICA = codPrestacionEconomica; prestacionEconomicaBD.InsertarTiempoServicioVinculacion(x); });
                        }
                        if (liquidacionFactor_MPE != null)
                        {
                            liquidacionFactor_MPE.CODPRESTACIONECONOMICA = codPrestacionEconomica;
                            prestacionEconomicaBD.InsertarLiquidacionFactor(liquidacionFactor_MPE);
                        }
                        if (liquidacionFactorDetalle_MPE != null)
                        {
                            liquidacionFactorDetalle_MPE.ForEach(x => { x.CODPRESTACIONECONOMICA = codPrestacionEconomica; prestacionEconomicaBD.InsertarLiquidacionFactorDetalle(x); });
                        }
                        if (prestacionDocumento_MPE != null)
                        {
                            prestacionDocumento_MPE.ForEach(x => { x.CODPRESTACIONECONOMICA = codPrestacionEconomica; prestacionEconomicaBD.InsertarPrestacionDocumento(x); });
                        }
                        if (prestacionDocumentoObs_MPE != null)
                        {
                            prestacionDocumentoObs_MPE.ForEach(x => { x.CODPRESTACIONECONOMICA = codPrestacionEconomica; prestacionEconomicaBD.InsertarPrestacionDocumentoObs(x); });
                        }
                        if (prestacionActo_MPE != null)
                        {
                            prestacionActo_MPE.ForEach(x => { x.CODPRESTACIONECONOMICA = codPrestacionEconomica; prestacionEconomicaBD.InsertarPrestacionActo(x); });
                        }
                        if (prestacionRecurso_MPE != null)
                        {
                            prestacionRecurso_MPE.ForEach(x => { x.CODPRESTACIONECONOMICA = codPrestacionEconomica; prestacionEconomicaBD.InsertarPrestacionRecurso(x); });
                        }
                        if (historiaLaboral_MPE != null)
                        {
                            historiaLaboral_MPE.ForEach(x => x.CODPRESTACIONECONOMICA = codPrestacionEconomica);
                            prestacionEconomicaBD.InsertarHistoriaLaboral(historiaLaboral_MPE);
                        }

                        if (historiaSalarial_MPE != null)
                        {
                            historiaSalarial_MPE.ForEach(x => x.CODPRESTACIONECONOMICA = codPrestacionEconomica);
                            prestacionEconomicaBD.InsertarHistoriaSalarial(historiaSalarial_MPE);
                        }
                        // The copy flag is updated with false inside the same transaction, so it
                        // commits or rolls back together with the copied rows.
                        prestacionEconomicaBD.ActualizarFalloCargarCopia(codPrestacionEconomica, false);
                        // Nothing is committed until every insert above has succeeded.
                        prestacionEconomicaBD.ConfirmarTransaccion();
                    }
                    catch (Exception)
                    {
                        // Any failure rolls back every copied row and the flag update. The bare
                        // throw then rethrows the same exception with its stack trace intact.
                        prestacionEconomicaBD.CancelarTransaccion();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Obtiene la información bancaria de una solicitud
        /// </summary>
        /// <param name="codPrestacioEconomica">Código prestación económica</param>
        /// <param name="codEmpleado">Código empleado</param>
        /// <returns>Información bancaria de solicitud</returns>
        public InformacionBancariaSolicitud_MPE ObtenerInformacionBancariaSolicitud(decimal codPrestacioEconomica, decimal codEmpleado)
        {
            // Returns the request account of one employee for the benefit. The one-argument
            // overload below returns every request account stored for the benefit.
            return _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(codPrestacioEconomica, codEmpleado);
        }

        /// <summary>
        /// Obtiene la información bancaria de una solicitud
        /// </summary>
        /// <param name="codPrestacioEconomica">Código prestación económica</param>
        /// <returns>Información bancaria de solicitud</returns>
        public List<InformacionBancariaSolicitud_MPE> ObtenerInformacionBancariaSolicitud(decimal codPrestacioEconomica)
        {
            // List overload of the lookup above, keyed only by the benefit code.
            return _solicitudPrestacionCesantiasBD.ObtenerInformacionBancariaSolicitud(codPrestacioEconomica);
        }

        /// <summary>
        /// Obtener la lista de documentos sobre lo que se hizo la liquidación
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        /// <returns>Lista de documentos de la prestación</returns>
        public List<PrestacionDocumento_MPE> SeleccionarPrestacionDocumentoLista(decimal codPrestacionEconomica)
        {
            // A short-lived data-access object is created for this one read and disposed when the
            // using block ends, even though the list is returned from inside it.
            using (PrestacionEconomicaBD prestacionEconomicaBD = new PrestacionEconomicaBD(Motor))
            {
                return prestacionEconomicaBD.SeleccionarPrestacionDocumentoLista(codPrestacionEconomica);
            }
        }

        /// <summary>
        /// Valida que exista con el código de prestación indicado un beneficiario docente datos se configuran en parámetros, devuelve además código, número de documento y nombre para agregar el beneficiario
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        /// <param name="codTipoDocumento">Código tipo de documento</param>
        /// <param name="numeroDocumento">Número de documento</param>
        /// <param name="nombreCompleto">Nombre completo</param>
        public bool ValidarBeneficiarioSoloDocente(decimal codPrestacionEconomica, out decimal codTipoDocumento, out string numeroDocumento, out string nombreCompleto)
        {
            // The out values are reset first, so every false return leaves 0 and empty strings.
            codTipoDocumento = 0;
            numeroDocumento = "";
            nombreCompleto = "";
            // A benefit code of 0 returns false without any database read.
            if (codPrestacionEconomica == 0)
                return false;
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            if (prestacionEconomica == null)
                return false;
            // The benefit types whose only beneficiary is the docente are read from CESPAR_SOLDOC.
            // The benefit type is formatted with "#0" so that, for example, 7.00m becomes "7" and
            // can match an element of the split list.
            string[] tiposPrestacion = Motor.LeerConfiguracion2EF("CESPAR_SOLDOC", "0").Split(',');
            if (tiposPrestacion.Contains(prestacionEconomica.CODTIPOPRESTACION.ToString("#0")))
            {
                // On a match, the docente's document type, number and full name are loaded into
                // the out parameters and true is returned.
                CargarDatosDocente(codPrestacionEconomica, out codTipoDocumento, out numeroDocumento, out nombreCompleto);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Valida que exista con el código de prestación indicado un beneficiario docente por tipo de documento seleccionado
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        /// <param name="codTipoDocumentoSeleccionado">Código tipo de documento de la regla a validar</param>
        /// <param name="codTipoDocumento">Código tipo de documento</param>
        /// <param name="numeroDocumento">Número de documento</param>
        /// <param name="nombreCompleto">Nombre completo</param>
        public bool ValidarBeneficiarioSoloDocente(decimal codPrestacionEconomica, decimal codTipoDocumentoSeleccionado, out decimal codTipoDocumento, out string numeroDocumento, out string nombreCompleto)
        {
            // Same contract as the overload above, but the list of types comes from the
            // document-type rule chosen by the caller, not from configuration.
            codTipoDocumento = 0;
            numeroDocumento = "";
            nombreCompleto = "";
            if (codPrestacionEconomica == 0)
                return false;
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
            if (prestacionEconomica == null)
                return false;
            List<BeneficiarioRegla_MPE> beneficiarioTipoDocumentoLista = _prestacionEconomicaPrc.SeleccionarBeneficiarioReglaLista();
            // The first rule with ESREGLATIPODOCUMENTO "S" and the selected document type decides.
            // A blank TIPOPRESTACIONSOLODOCENTE on it means false.
            if (beneficiarioTipoDocumentoLista.Any(x => x.ESREGLATIPODOCUMENTO == "S" && x.CODTIPODOCUMENTO.HasValue && x.CODTIPODOCUMENTO.Value == codTipoDocumentoSeleccionado))
            {
                BeneficiarioRegla_MPE regla = beneficiarioTipoDocumentoLista.FirstOrDefault(x => x.ESREGLATIPODOCUMENTO == "S" && x.CODTIPODOCUMENTO.HasValue && x.CODTIPODOCUMENTO.Value == codTipoDocumentoSeleccionado);
                // The "#0" text of the benefit type must equal one element of the rule's
                // comma-separated list exactly.
                if (!string.IsNullOrWhiteSpace(regla.TIPOPRESTACIONSOLODOCENTE) && regla.TIPOPRESTACIONSOLODOCENTE.Split(',').Contains(prestacionEconomica.CODTIPOPRESTACION.ToString("#0")))
                {
                    CargarDatosDocente(codPrestacionEconomica, out codTipoDocumento, out numeroDocumento, out nombreCompleto);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Obtener los datos del docente
        /// </summary>
        /// <param name="codPrestacionEconomica">Código de la prestación económica</param>
        /// <param name="codTipoDocumento">Código tipo de documento</param>
        /// <param name="numeroDocumento">Número de documento</param>
        /// <param name="nombreCompleto">Nombre completo</param>
        private void CargarDatosDocente(decimal codPrestacionEconomica, out decimal codTipoDocumento, out string numeroDocumento, out string nombreCompleto)
        {
            // The docente's data is taken from the information stored with the benefit, the same
            // source used by ValidarBeneficiarioEducacion for its comparisons.
            PrestacionInformacion_MPE prestacionInformacion_MPE = _prestacionEconomicaPrc.SeleccionarPrestacionInformacion(codPrestacionEconomica);
            codTipoDocumento = prestacionInformacion_MPE.CODTIPODOCUMENTO;
            numeroDocumento = prestacionInformacion_MPE.NUMDOCUMENTO;
            // The name is built as NOMBRES + " " + APELLIDOS, then each pair of spaces is
            // collapsed and the ends are trimmed. "X " with "Y" gives "X  Y" and then "X Y". An
            // empty APELLIDOS gives "X " and then "X". Replace makes one pass, so three spaces in
            // a row become two.
            nombreCompleto = (prestacionInformacion_MPE.NOMBRES + " " + prestacionInformacion_MPE.APELLIDOS).Replace("  ", " ").Trim();

        }

        /// <summary>
        /// Actualiza el estado de la prestación de cesantías
        /// </summary>
        /// <param name="solicitudPrestacionCesantias">Información de la solicitud de prestación de cesantías</param>
        public void ActualizarEstadoPrestacion(SolicitudPrestacionCesantiasViewModel solicitudPrestacionCesantias)
        {
            // Delegates the state change to PrestacionEconomicaPrc; this method adds no permission
            // check or validation of its own.
            _prestacionEconomicaPrc.actualizarEstadoCesantias(solicitudPrestacionCesantias);
        }

        /// <summary>
        /// Actualizar el campo suspendido
        /// </summary>
        /// <param name="codBeneficiarioSolicitud">Código del registro.</param>
        /// <param name="suspendido">Indica sí queda activo o suspendido.</param>
        public void ActualizarSuspendido(decimal codBeneficiarioSolicitud, string suspendido)
        {
            // Pass-through to the data layer; the suspendido value is passed exactly as received.
            _solicitudPrestacionCesantiasBD.ActualizarSuspendido(codBeneficiarioSolicitud, suspendido);
        }
    }
}

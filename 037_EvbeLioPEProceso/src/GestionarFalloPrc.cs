/*
 * Loads and saves the data for registering a court ruling against an economic benefit, using
 * several helper process objects that share one database engine. The load methods build a
 * GestionarFalloViewModel from the benefit record, the employee and work-situation details derived
 * from it, an authorization text read from MENSAJE_TPE and, when one exists, the stored ruling.
 * GuardarGestionarFallo takes a filled model back and checks required documents and duplicate
 * process numbers. It then creates the ruling, copies severance data from a referenced benefit
 * when one is given, and closes the current workflow step. The helpers are created in the
 * constructor and kept until Dispose.
 */
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EvbeLio.PE.Modelo;
using FendaNo.Modelo.PE;
using GestionarFalloViewModel = FendaNo.Modelo.PE.TO.GestionarFalloViewModel_TO;
using TipoFallo_MPE = FendaNo.Modelo.PE.TO.TipoFallo_MPE_TO;
using PrestacionInformacion_MPE = EvbeLio.PE.Modelo.PrestacionInformacion_MPE;
using PrestacionFallo_MPE = FendaNo.Modelo.PE.TO.PrestacionFallo_MPE_TO;

namespace EvbeLio.PE.Proceso
{
    /// <summary>
    /// Derives from BasePrc, which supplies Motor and the Dispose(bool) chain that this class
    /// extends.
    /// </summary>
    public class GestionarFalloPrc : EVROLIN.HG.Proceso.BasePrc
    {
        private PrestacionFalloPrc _prestacionFalloPrc;
        private PrestacionEconomicaPrc _prestacionEconomicaPrc;
        private ProcesoPrestacionPrc _procesoPrestacionPrc;
        private ValidacionInformacionPrc _validacionInformacionPrc;
        private SolicitudPrestacionCesantiasPrc _solicitudprestacioncesantiasprc;
        private PrestacionDocumentoPrc _prestacionDocumentoPrc;

        /// <summary>
        /// Each helper is created with the same Motor as the base class, so the queries issued by
        /// this class and by its helpers go through one engine instance.
        /// </summary>
        public GestionarFalloPrc(Motor MotorBD)
            : base(MotorBD)
        {
            _prestacionFalloPrc = new PrestacionFalloPrc(Motor);
            _prestacionEconomicaPrc = new PrestacionEconomicaPrc(Motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(Motor);
            _validacionInformacionPrc = new ValidacionInformacionPrc(Motor);
            _solicitudprestacioncesantiasprc = new SolicitudPrestacionCesantiasPrc(Motor);
            _prestacionDocumentoPrc = new PrestacionDocumentoPrc(Motor);
        }

        /// <summary>
        /// Disposes the listed helpers only on an explicit dispose, clears their fields in both
        /// cases and calls the base implementation last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prestacionEconomicaPrc.Dispose();
                _procesoPrestacionPrc.Dispose();
                _validacionInformacionPrc.Dispose();
                _solicitudprestacioncesantiasprc.Dispose();
                _prestacionDocumentoPrc.Dispose();
            }

            _prestacionEconomicaPrc = null;
            _procesoPrestacionPrc = null;
            _validacionInformacionPrc = null;
            _solicitudprestacioncesantiasprc = null;
            _prestacionDocumentoPrc = null;
            base.Dispose(disposing);
        }

        /// <summary>
        /// Starts from a workflow process code, resolves it to its economic benefit and returns a
        /// new model with both codes, the employee code, the employee and work-situation details
        /// and the authorization text. If either lookup returns null, the property access that
        /// follows throws a NullReferenceException.
        /// </summary>
        public GestionarFalloViewModel CargarHistoriaLaboral(decimal codProcesoPrestacion)
        {
            GestionarFalloViewModel gestionaFalloViewModel = new GestionarFalloViewModel();
            gestionaFalloViewModel.CodProcesoPrestacion = codProcesoPrestacion;
            // The process record is used only to reach CODPRESTACIONECONOMICA; every other value
            // on the model comes from the benefit or from the queries below.
            ProcesoPrestacion_MPE procesoPrestacion = _procesoPrestacionPrc.Seleccionar(codProcesoPrestacion);
            PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(procesoPrestacion.CODPRESTACIONECONOMICA);
            gestionaFalloViewModel.CodPrestacionEconomica = prestacionEconomica.CODPRESTACIONECONOMICA;
            gestionaFalloViewModel.CodEmpleado = prestacionEconomica.CODEMPLEADO; 

            // A short-lived PrestacionEconomicaPrc, disposed at the end of the block, fetches the
            // information record once and derives both the employee and the work-situation views
            // from it.
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                PrestacionInformacion_MPE prestacionInformacion = prestacionEconomicaPrc.ObtenerPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);
                gestionaFalloViewModel.Empleado = prestacionEconomicaPrc.ObtenerEmpleadoInfo(prestacionInformacion);
                gestionaFalloViewModel.SituacionLaboral = prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(prestacionInformacion);
            }
            // Reads the MENSAJE column of the MENSAJE_TPE row for the code PREFLLAUT, which is
            // passed through Motor.Sql.Cadena before being joined into the query text.
            gestionaFalloViewModel.AutorizarTxt = Motor.LeerEscalar((@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("PREFLLAUT")), "Configurar mensaje").ToString();
            return gestionaFalloViewModel;
        }

        /// <summary>
        /// Overload for a model that already carries CodPrestacionEconomica. It refreshes the
        /// employee, work-situation and authorization fields on that same instance and returns it,
        /// leaving its other fields untouched.
        /// </summary>
        public GestionarFalloViewModel CargarHistoriaLaboral(GestionarFalloViewModel gestionaFalloViewModel)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                PrestacionInformacion_MPE prestacionInformacion = prestacionEconomicaPrc.ObtenerPrestacionInformacion(gestionaFalloViewModel.CodPrestacionEconomica);
                gestionaFalloViewModel.Empleado = prestacionEconomicaPrc.ObtenerEmpleadoInfo(prestacionInformacion);
                gestionaFalloViewModel.SituacionLaboral = prestacionEconomicaPrc.ObtenerSituacionLaboralInfo(prestacionInformacion);
            }

            gestionaFalloViewModel.AutorizarTxt = Motor.LeerEscalar((@"SELECT MENSAJE FROM MENSAJE_TPE WHERE CODMENSAJE = " + Motor.Sql.Cadena("PREFLLAUT")), "Configurar mensaje").ToString();
            return gestionaFalloViewModel;
        }

        /// <summary>
        /// Builds a model from a benefit code. When a ruling is already stored for that benefit,
        /// the model also gets the filing data, the beneficiary details and the attorney details.
        /// </summary>
        public GestionarFalloViewModel CargarFallo(decimal codPrestacionEconomica)
        {
            using (PrestacionEconomicaPrc prestacionEconomicaPrc = new PrestacionEconomicaPrc(this.Motor))
            {
                GestionarFalloViewModel gestionaFalloViewModel = new GestionarFalloViewModel();
                // The benefit is read through the long-lived field helper, not through the one
                // opened by the using block.
                PrestacionEconomica_MPE prestacionEconomica = _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
                gestionaFalloViewModel.CodPrestacionEconomica = prestacionEconomica.CODPRESTACIONECONOMICA;
                gestionaFalloViewModel.CodEmpleado = prestacionEconomica.CODEMPLEADO;
                // Unlike CargarHistoriaLaboral, this load also sets the benefit state.
                gestionaFalloViewModel.CodEstadoPrestacion = prestacionEconomica.CODESTADOPRESTACION;

                // A second, inner PrestacionEconomicaPrc supplies the information record and the
                // two derived views; the outer one is kept for the ruling lookup below.
                using (PrestacionEconomicaPrc procesoPrestacionPrc = new PrestacionEconomicaPrc(this.Motor))
                {
                    PrestacionInformacion_MPE prestacionInformacion = procesoPrestacionPrc.ObtenerPrestacionInformacion(prestacionEconomica.CODPRESTACIONECONOMICA);
                    gestionaFalloViewModel.Empleado = procesoPrestacionPrc.ObtenerEmpleadoInfo(prestacionInformacion);
                    gestionaFalloViewModel.SituacionLaboral = procesoPrestacionPrc.ObtenerSituacionLaboralInfo(prestacionInformacion);
                }

                // Null means no ruling exists yet for this benefit, and the model is then returned
                // with only the fields set above.
                PrestacionFallo_MPE prestacionFallo = prestacionEconomicaPrc.SeleccionarPrestacionFallo(codPrestacionEconomica);

                if (prestacionFallo != null)
                {
                    // A missing reference is stored as 0, which GuardarGestionarFallo reads as no
                    // referenced benefit, so no severance data is copied.
                    gestionaFalloViewModel.CodPrestacionEconomicaRef = prestacionFallo.CODPRESTACIONECONOMICAREF ?? 0;
                    gestionaFalloViewModel.CodTipoSolicitante = prestacionEconomica.CODTIPOSOLICITANTE;
                    gestionaFalloViewModel.CodEmpleado = prestacionEconomica.CODEMPLEADO;
                    gestionaFalloViewModel.NumRadicacion = prestacionFallo.NUMERORADICADO;
                    gestionaFalloViewModel.FechaRadicacion = prestacionFallo.FECHASOLICITUDCUMPLIMIENTO;
                    gestionaFalloViewModel.NumeroProceso = prestacionFallo.NUMEROPROCESO;
                    gestionaFalloViewModel.FechaEjecutoria = prestacionFallo.FECHAEJECUTORIA;
                    gestionaFalloViewModel.DecisionFallo = prestacionFallo.DECISIONFALLO;
                    gestionaFalloViewModel.NombresBenef = prestacionFallo.NOMBRES;
                    gestionaFalloViewModel.ApellidosBenef = prestacionFallo.APELLIDOS;
                    gestionaFalloViewModel.CodTipoIdentifBenef = prestacionFallo.TIPOIDENTIF;
                    // NUMEROIDENT is converted to text because the model holds the identification
                    // number as a string.
                    gestionaFalloViewModel.NumeroIdentBenef = prestacionFallo.NUMEROIDENT.ToString();
                    gestionaFalloViewModel.CodParentescoBenef = prestacionFallo.PARENTESCO;
                    // A null birth date becomes DateTime.MinValue on the model instead of staying
                    // empty.
                    gestionaFalloViewModel.FechaNacimientoBenef = prestacionFallo.FECHANACIMIENTO != null ? prestacionFallo.FECHANACIMIENTO.GetValueOrDefault() : DateTime.MinValue;
                    gestionaFalloViewModel.CodDependienteEconomicoBenef = Convert.ToDecimal(prestacionFallo.DEPENDIENTEECONOMICO);
                    gestionaFalloViewModel.CodTipoFallo = prestacionFallo.CODTIPOFALLO;
                    gestionaFalloViewModel.Nombre1Apoderado = prestacionFallo.NOMBRE1APODERADO;
                    gestionaFalloViewModel.Nombre2Apoderado = prestacionFallo.NOMBRE2APODERADO;
                    gestionaFalloViewModel.Apellido1Apoderado = prestacionFallo.APELLIDO1APODERADO;
                    gestionaFalloViewModel.Apellido2Apoderado = prestacionFallo.APELLIDO2APODERADO;
                    gestionaFalloViewModel.NumeroTarjetaApoderado = prestacionFallo.NUMTARJETAPROFESIONALAPODERADO;
                    gestionaFalloViewModel.CodTipoDocumentoApoderado = prestacionFallo.CODTIPODOCUMENTOAPODERADO;
                    gestionaFalloViewModel.NumDocumentoApoderado = prestacionFallo.NUMDOCUMENTOAPODERADO;
                }

                return gestionaFalloViewModel;
            }
        }

        public List<PrestacionEconomica_MPE> CargarListaRadicacionPrevia(decimal codEmpleado)
        {
            return _prestacionEconomicaPrc.SeleccionarRadicadoPrevio(codEmpleado);
        }

        /// <summary>
        /// Both catalog lists come straight from the ruling helper, with no filtering here.
        /// </summary>
        public List<TipoSolicitante_MPE> CargarListaTipoSolicitante()
        {
            return _prestacionFalloPrc.SeleccionarTipoSolicitante();
        }

        public List<TipoFallo_MPE> CargarListaTipoFallo()
        {
            return _prestacionFalloPrc.SeleccionarTipoFallo();
        }

        public PrestacionEconomica_MPE SeleccionarPrestacionEconomica(decimal codPrestacionEconomica)
        {
            return _prestacionEconomicaPrc.Seleccionar(codPrestacionEconomica);
        }

        /// <summary>
        /// Saves a ruling and advances the workflow. Both checks run before this method writes
        /// anything, so a missing mandatory document or a request already in progress with the same
        /// process number stops the save with an ApplicationException.
        /// </summary>
        public void GuardarGestionarFallo(GestionarFalloViewModel gestionarFallo)
        {
            if (!_prestacionDocumentoPrc.ValidarDocumentosFallo(gestionarFallo.CodPrestacionEconomica))
                throw new ApplicationException("Debe incluir los documentos obligatorios.");

            // The process number is checked together with the employee code and the fixed value 2.
            if (_prestacionFalloPrc.ExisteFalloNumeroProcesoEnCurso(gestionarFallo.NumeroProceso, gestionarFallo.CodEmpleado, 2))
                throw new ApplicationException("El número de proceso ya tiene en curso una solicitud.");

            _prestacionFalloPrc.CrearGestionarFallo(gestionarFallo);

            // Severance information is copied only when the ruling references an earlier benefit
            // (a non-zero code). The current benefit is passed first and the referenced one
            // second.
            if(gestionarFallo.CodPrestacionEconomicaRef != 0)
                _solicitudprestacioncesantiasprc.CopiarCesantiasInformacion(gestionarFallo.CodPrestacionEconomica, gestionarFallo.CodPrestacionEconomicaRef);

            // This runs last, so the step is marked FINALIZADO only after the ruling is created
            // and any copy has finished; if an earlier call throws, the step is not advanced.
            _prestacionEconomicaPrc.TransaccionSiguientePaso(gestionarFallo.CodPrestacionEconomica, gestionarFallo.CodProcesoPrestacion, EnumEstadoPaso.FINALIZADO);
        }
    }
}

/*
 * Creates and reads benefit requests ("prestaciones") that run through a step-based process flow,
 * and copies data from a referenced earlier benefit into a new one. A request starts with
 * CrearProcesoPrestacion: it validates, finds the lowest-order flow step, works out who the
 * applicant is, and CrearPrestacionOT builds a base record plus one CES, PEN or AUX record for the
 * database layer. ObtenerRadicados and ObtenerRadicadosHL take a reference benefit and pull its
 * filing numbers, dates, pension, severance or aid details into the current one. Beneficiaries and
 * private funds are then copied with mode "I". All database work goes through the shared Motor and
 * the _prestacionOTBD helper, which Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.PP.Proceso;
using FendaNo.Modelo.PE;
using PrestacionPrevias_VPE = EvbeLio.PE.Modelo.PrestacionPrevias_VPE;
using CrearOTViewModel = FendaNo.Modelo.PE.TO.CrearOTViewModel_TO;
using ProcesoOTFiltroViewModel = FendaNo.Modelo.PE.TO.ProcesoOTFiltroViewModel_TO;
using PensionadoOTDatos = EvbeLio.PE.Modelo.PensionadoOTDatos;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using TipoPrestacionOT_MPE = EvbeLio.PE.Modelo.TipoPrestacionOT_MPE;

namespace EvbeLio.PE.Proceso
{
   
    public partial class PrestacionOTPrc : BasePrc
    {
      
        #region propiedades
        /// <summary>
        /// Database helper created in the constructor on the same Motor as the base class. Every
        /// query and insert here goes through it; Dispose sets it to null, so the object cannot be
        /// used after disposal.
        /// </summary>
        private PrestacionOTBD _prestacionOTBD;

        private MemoryStream _ms;
        private StreamWriter _sw;

        #endregion

        #region constructor

        public PrestacionOTPrc(Motor MotorBD) : base(MotorBD)
        {
            // Created with the same Motor, so the helper's calls run on the same connection as the
            // base class and as the Motor.LeerEscalar calls here.
            _prestacionOTBD = new PrestacionOTBD(MotorBD);
        }

        #endregion

        #region funciones


        /// <summary>
        /// The helper is disposed only when disposing is true, but the field is cleared in both
        /// cases, before the base class releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _prestacionOTBD.Dispose();
            }
            _prestacionOTBD = null;

            base.Dispose(disposing);
        }

        /// <summary>
        /// Crea un nuevo proceso para un usuario interno o externo
        /// </summary>
        /// <param name="crearViewModel"></param>
        /// <param name="usuarioExterno"></param>
        /// <returns></returns>
        public object CrearProcesoPrestacion(CrearOTViewModel crearViewModel, UsuarioExterno_M usuarioExterno = null)
        {
            //validaciones
            ValidarCrearProcesoPrestacion(crearViewModel, usuarioExterno != null);

            // Throws if no flow steps are configured, so the FirstOrDefault on the next line
            // always has an element and cannot return null.
            List<ProcesoPasoOT_MPE> procesoProcesoPasos = SeleccionarProcesoPasos();

            //seleccionamos el paso con menor orden
            decimal codProcesoPasoInicial = procesoProcesoPasos.OrderBy(x => x.ORDEN).FirstOrDefault().CODPROCESOPASO;

            // The applicant code, name, type and e-mail depend on the caller. External users take
            // their data from the external-user record, and internal users take it from the
            // employee in the view model.
            decimal codSolicitante,
                    CodTipoSolictudPrestacion;
            CodTipoSolictudPrestacion = 0;
            string solicitante;
            string emailsolictante = null;

            if (usuarioExterno != null)
            {
                // External users tied to an employee record whose external-user type is 1 get
                // applicant type 2. Every other external user gets type 4, including one with no
                // employee link, where the ?. yields null and the comparison is false. Internal
                // requests get type 1 in the else branch.
                if (usuarioExterno.UsuarioExternoEmpleado?.CODTIPOUSUARIOEXTERNO == 1) CodTipoSolictudPrestacion = 2;
                else CodTipoSolictudPrestacion = 4;

                var usuarioExternoHGM = usuarioExterno.UsuarioExterno;

                // Only a numeric document number becomes the applicant code. For example
                // "80123456" becomes 80123456, and a document containing letters gives 0.
                if (Validar.EsNumero(usuarioExternoHGM.NUMERODOCUMENTO)) codSolicitante = Convert.ToDecimal(usuarioExternoHGM.NUMERODOCUMENTO);
                else codSolicitante = 0;

                // The four name parts are joined with single spaces, trimmed at the ends, and a
                // double space is collapsed. For example, with NOMBRE2 empty, "Ana  Ruiz Gil"
                // becomes "Ana Ruiz Gil".
                solicitante = $"{usuarioExternoHGM.NOMBRE1} {usuarioExternoHGM.NOMBRE2} {usuarioExternoHGM.APELLIDO1} {usuarioExternoHGM.APELLIDO2}".Trim().Replace("  ", " ");
                emailsolictante = usuarioExternoHGM.EMAIL;
            }

            else
            {
                CodTipoSolictudPrestacion = 1;
                codSolicitante = crearViewModel.CodEmpleado;
                // Internal requests read the applicant's name from the employee view by employee
                // code, with "ND" passed as the default value to LeerEscalar. No e-mail is set, so
                // it stays null.
                solicitante = Motor.LeerEscalar($"SELECT empleado FROM Empleado_VIPP ev WHERE ev.codempleado = {crearViewModel.CodEmpleado}", "ND").ToString();
            }

            decimal codPrestacion = CrearPrestacionOT(crearViewModel.CodEntidad,
                                   crearViewModel.CodTipoPrestacionPadre,
                                   crearViewModel.CodTipoPrestacion,
                                   crearViewModel.CodTipoTramite,
                                   crearViewModel.CodEmpleado,
                                   codProcesoPasoInicial,
                                   codSolicitante,
                                   solicitante,
                                   CodTipoSolictudPrestacion,
                                   emailsolictante,
                                   crearViewModel.RadicadoPorOficio);

            // Returns the new benefit code produced by CrearPrestacionOT, boxed as object.
            return codPrestacion;
        }

        /// <summary>
        /// Returns all configured flow steps. An empty or null result throws instead, so callers
        /// can rely on at least one step.
        /// </summary>
        public List<ProcesoPasoOT_MPE> SeleccionarProcesoPasos()
        {
            List<ProcesoPasoOT_MPE> procesoProcesoPasos = _prestacionOTBD.SeleccionarProcesoPasos();

            if (procesoProcesoPasos == null || procesoProcesoPasos.Count == 0)
                throw new ApplicationException("No se encontro un flujo correspondiente. Consulte con su proveedor");

            return procesoProcesoPasos;
        }

        /// <summary>
        /// Validar los datos antes de crear un proceso
        /// </summary>
        /// <param name="crearViewModel"></param>
        private void ValidarCrearProcesoPrestacion(CrearOTViewModel crearViewModel,
            bool esUsuarioExterno)
        {
            //validar si esta habilitada la opción para poder crear un nuevo proceso
            if (Motor.LeerConfiguracion(6450, "N") != "S")
                throw new ApplicationException("Esta deshabilitada la opción de crear un nuevo proceso");

            // validar si ya existe una solicitud en curso de este tipo
            bool existeSolicitudEnCurso =
                _prestacionOTBD.ExisteSolicitudPrestacionEnCurso(crearViewModel.CodEmpleado,
                    crearViewModel.CodTipoPrestacionPadre, crearViewModel.CodTipoPrestacion, crearViewModel.CodTipoTramite);

            // Rejects a duplicate request for the same employee, parent type, benefit type and
            // procedure type while one is still in progress. Together with the configuration check
            // on key 6450, which must read "S" and is treated as "N" when unset, this runs before
            // anything is written.
            if (existeSolicitudEnCurso)
                throw new ApplicationException("El empleado ya tiene en curso una solicitud de este tipo");
        }

        /// <summary>
        /// Builds the records for a new benefit and hands them to the database layer in a single
        /// call, returning the code it produces. codEmpleado must have a value, because .Value is
        /// read without a check and throws when it is null.
        /// </summary>
        public decimal CrearPrestacionOT(decimal codEntidad, decimal CodTipoPrestacionPadre,
            decimal codTipoPrestacion, decimal codTipoTramite, decimal? codEmpleado, decimal codProcesoPasoInicial,
            decimal codSolicitante, string solicitante, decimal codTipoSolicitante, string emailsolicitante, string solicitudInicia = null)
        {
            // The info process object is disposed when the block ends, after the database insert
            // has returned.
            using (PrestacionInfoPrc prestacionInfoPrc = new PrestacionInfoPrc(Motor))
            {
                Prestacion_MPE prestacionM = new Prestacion_MPE
                {
                    CODEMPLEADO = codEmpleado.Value,
                    CODENTIDAD = codEntidad,
                    FECHACREACION = System.DateTime.Today,
                    RADICADOPOROFICIO = solicitudInicia
                };

                // Only the record matching tipoPres is created; the other two stay null. If the
                // type code maps to none of "CES", "PEN" or "AUX", all three are passed as null.
                PrestacionOTCes_MPE prestacionOTCes = null;
                PrestacionOTPen_MPE prestacionOTPen = null;
                PrestacionOTAux_MPE prestacionOTAux = null;
                // Every new benefit starts in status 1. The same value goes into the type-specific
                // record and into the process record, and the process step state is also 1.
                decimal codEstadoPrestacion = 1;
                string tipoPres = TipoPresXCodTipoPrestacion(codTipoPrestacion);
                decimal? certificadoActivo = null;
                // Certificate code from ValidarCertificado for this employee, type and procedure.
                // It may be null and is stored as CODCERTIFICACION.
                certificadoActivo = ValidarCertificado(codEmpleado.Value, codTipoPrestacion, codTipoTramite);

                // Loads the employee's benefit info for the "OT" context so it is stored together
                // with the new benefit.
                PrestacionInfo_MPE prestacionInfoM = prestacionInfoPrc.CargarPrestacionInfo(codEmpleado.Value, "OT");

                if (tipoPres == "CES")
                {
                    prestacionOTCes = new PrestacionOTCes_MPE()
                    {
                        CODTIPOPRESTACION = codTipoPrestacion,
                        CODTIPOTRAMITE = codTipoTramite,
                        CODESTADOPRESTACION = codEstadoPrestacion,
                        FECHAESTADO = System.DateTime.Today,
                        CODSOLICITANTE = codSolicitante,
                        SOLICITANTE = solicitante,
                        CODTIPOSOLICITANTE = codTipoSolicitante,
                        EMAILSOLICITANTE = emailsolicitante,
                        CODCERTIFICACION = certificadoActivo
                    };
                }
                else if (tipoPres == "PEN")
                {
                    prestacionOTPen = new PrestacionOTPen_MPE()
                    {
                        CODTIPOPRESTACION = codTipoPrestacion,
                        CODTIPOTRAMITE = codTipoTramite,
                        CODESTADOPRESTACION = codEstadoPrestacion,
                        FECHAESTADO = System.DateTime.Today,
                        CODSOLICITANTE = codSolicitante,
                        SOLICITANTE = solicitante,
                        CODTIPOSOLICITANTE = codTipoSolicitante,
                        EMAILSOLICITANTE = emailsolicitante,
                        CODCERTIFICACION = certificadoActivo
                    };
                }
                else if (tipoPres == "AUX")
                {
                    prestacionOTAux = new PrestacionOTAux_MPE()
                    {
                        CODTIPOPRESTACION = codTipoPrestacion,
                        CODTIPOTRAMITE = codTipoTramite,
                        CODESTADOPRESTACION = codEstadoPrestacion,
                        FECHAESTADO = System.DateTime.Today,
                        CODSOLICITANTE = codSolicitante,
                        SOLICITANTE = solicitante,
                        CODTIPOSOLICITANTE = codTipoSolicitante,
                        EMAILSOLICITANTE = emailsolicitante,
                        CODCERTIFICACION = certificadoActivo
                    };
                }

                //crear ProcesoPrestacionOT
                ProcesoPrestacionOT_MPE procesoPrestacionOT = new ProcesoPrestacionOT_MPE()
                {
                    CODPROCESOPASO = codProcesoPasoInicial,
                    CODESTADOPASO = 1,
                    CODESTADOPRESTACION = codEstadoPrestacion
                };

                // The base record, info, the single type-specific record and the initial process
                // step, set to the lowest-order step chosen by the caller, go to the database
                // layer together.
                return _prestacionOTBD.CrearPrestacionOT(
                    prestacionM,
                    prestacionInfoM,
                    prestacionOTCes, prestacionOTPen,
                    prestacionOTAux,
                    procesoPrestacionOT);
            }
        }

        /// <summary>
        /// Consulta las prestaciones de un empleado en con el filtro y el/los estados finales que se indique
        /// </summary>
        /// <param name="procesoPrestacionFiltro"></param>
        /// <param name="usuarioExterno"></param>
        /// <returns></returns>
        public ProcesoOTFiltroViewModel CargarProcesoPrestacionFiltro(ProcesoOTFiltroViewModel procesoPrestacionFiltro,
            UsuarioExterno_M usuarioExterno)
        {
            decimal? codMotivoAccesoUsuarioExterno = null;
            // An access-motive code is passed only for external users linked to an employee.
            // Internal users and unlinked external users send null.
            if (usuarioExterno != null && usuarioExterno.UsuarioExternoEmpleado != null)
                codMotivoAccesoUsuarioExterno = usuarioExterno.UsuarioExternoEmpleado.CODMOTIVOACCESO;

            //cargar las prestaciones sin filtro especial        
            procesoPrestacionFiltro.Procesos = _prestacionOTBD.CargarProcesoPrestacionFiltro(
                    procesoPrestacionFiltro.CodEmpleado,
                    procesoPrestacionFiltro.CodTipoPrestacionPadre,
                    procesoPrestacionFiltro.CodTipoPrestacion,
                    procesoPrestacionFiltro.CodTipoTramite,
                    codMotivoAccesoUsuarioExterno,
                    TipoFiltroEspecial.Ninguno
                    );

            return procesoPrestacionFiltro;
        }

        /// <summary>
        /// Copies filing data from a previous benefit (codPrestacionRef) into the current one
        /// (codPrestacion). It fills resolution or service-period data by Tipo, saves the reference
        /// data, and copies beneficiaries. For "PEN" it also copies private funds and status and
        /// effective-pension values.
        /// </summary>
        public PrestacionOTData_M ObtenerRadicados(PrestacionPrevias_VPE prestacion,decimal codPrestacionRef,decimal codPrestacion)
        {
            PrestacionOTData_M prestacionresult = new PrestacionOTData_M
            {
                CodPrestacion = codPrestacion,
                CodPrestacionRef = codPrestacionRef,
                NumRadicado = prestacion.NUMERORADICADO,
                FechaRadicado = prestacion.FECHARADICADO,
                NumActo = prestacion.NUMEROACTOADMINISTRATIVO,
                FechaActo = prestacion.FECHAACTOADMINISTRATIVO,
                FechaNotificacion = prestacion.FECHANOTIFICACION,
                FechaPago = prestacion.FECHAPAGO,
                ValorPago = prestacion.VALORPAGO,
                Tipo = prestacion.TIPO
            };


            // For pensions, the resolution number and date come from the pension response of the
            // reference benefit. They stay unset when no response exists.
            if(prestacionresult.Tipo =="PEN")
            {
                using (PensionRespuestaPrc pensionRespuestaPrc = new PensionRespuestaPrc(Motor))
                {
                    var pensionRespuesta = pensionRespuestaPrc.SeleccionarPensionRespuesta(prestacionresult.CodPrestacionRef);
                    if (pensionRespuesta != null)
                    {
                        prestacionresult.FechaResolucion = pensionRespuesta.FECHAACTOADMINISTRATIVO;
                        prestacionresult.NumResolucion = pensionRespuesta.NUMEROACTOADMINISTRATIVO;
                    }

                }
            }
           // For severance ("CES"), the service period start and end come from the reference
           // benefit's service-time record.
           if (prestacionresult.Tipo == "CES")
            {
                var tiempoServicio = SeleccionarTiempoServicio(prestacionresult.CodPrestacionRef);
                if (tiempoServicio != null)
                {
                    prestacionresult.FechaInicial = tiempoServicio.FECHAINI;
                    prestacionresult.FechaFinal = tiempoServicio.FECHAFIN;
                }
            }
            // Runs after the resolution and service-period values are set, and before the pension
            // status values below are filled in.
            ActualizarRadicadosRefOT(prestacionresult);
            // Beneficiaries are copied from the reference benefit in mode "I" for every type, not
            // only pensions.
            ModificarBeneficiariosOT(prestacionresult.CodPrestacion, prestacionresult.CodPrestacionRef,"I", prestacionresult.Tipo);

            if(prestacionresult.Tipo == "PEN")
            {
                // Private pension funds are copied only when Tipo is "PEN".
                ModificarFondosPrivadoOT(prestacionresult.CodPrestacion, prestacionresult.CodPrestacionRef, "I");
                using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
                {
                    PrestacionPension_MPE prestacionPensionMPE = prestacionPensionPrc.SeleccionarPrestacionPension(prestacionresult.CodPrestacionRef);
                    DatosEmpleadoOT datosEmpleadoOT = SeleccionarEmpleadoOT(prestacionresult.CodPrestacion);
                    TipoPrestacionOT_MPE dataPrestacion = _prestacionOTBD.SeleccionarTipoPrestacionOT(prestacion.CODTIPOPRESTACION);
                    // The pension values come from the reference pension's link number when it has
                    // one. Otherwise they come from its filing number. If it has neither, or the
                    // pension record is missing, all ten values are set to null.
                    if (prestacionPensionMPE?.NUMVINCULACIONREF != null)
                    {
                        // The ten status, effective and reference values are copied only when the
                        // lookup returns data; otherwise they keep their earlier values.
                        PrestacionOTData_M data = ObtenerRadicadosPension(prestacionresult.CodPrestacion, prestacionPensionMPE.NUMVINCULACIONREF.Value);
                        if(data !=null)
                        {
                            prestacionresult.FechaStatus = data.FechaStatus;
                            prestacionresult.ValorMesadaStatus = data.ValorMesadaStatus;
                            prestacionresult.FechaEfectividad = data.FechaEfectividad;
                            prestacionresult.ValorMesadaEfectividad = data.ValorMesadaEfectividad;
                            prestacionresult.NumVinculacionRef = data.NumVinculacionRef;
                            prestacionresult.Identificador = data.Identificador;
                            prestacionresult.FechaStatusRef = data.FechaStatusRef;
                            prestacionresult.ValorMesadaStatusRef = data.ValorMesadaStatusRef;
                            prestacionresult.FechaEfectividadRef = data.FechaEfectividadRef;
                            prestacionresult.ValorMesadaEfectividadRef = data.ValorMesadaEfectividadRef;
                        }
                        
                    }
                    else if (!string.IsNullOrWhiteSpace(prestacionPensionMPE?.NUMERORADICADO))
                    {
                        PrestacionOTData_M data = ObtenerRadicadosPension(prestacionresult.CodPrestacion, null, prestacionPensionMPE.NUMERORADICADO);
                        if (data != null)
                        {
                            prestacionresult.FechaStatus = data.FechaStatus;
                            prestacionresult.ValorMesadaStatus = data.ValorMesadaStatus;
                            prestacionresult.FechaEfectividad = data.FechaEfectividad;
                            prestacionresult.ValorMesadaEfectividad = data.ValorMesadaEfectividad;
                            prestacionresult.NumVinculacionRef = data.NumVinculacionRef;
                            prestacionresult.Identificador = data.Identificador;
                            prestacionresult.FechaStatusRef = data.FechaStatusRef;
                            prestacionresult.ValorMesadaStatusRef = data.ValorMesadaStatusRef;
                            prestacionresult.FechaEfectividadRef = data.FechaEfectividadRef;
                            prestacionresult.ValorMesadaEfectividadRef = data.ValorMesadaEfectividadRef;
                        }
                    }
                    else
                    {
                        prestacionresult.FechaStatus = null;
                        prestacionresult.ValorMesadaStatus = null;
                        prestacionresult.FechaEfectividad = null;
                        prestacionresult.ValorMesadaEfectividad = null;
                        prestacionresult.NumVinculacionRef = null;
                        prestacionresult.Identificador = null;
                        prestacionresult.FechaStatusRef = null;
                        prestacionresult.ValorMesadaStatusRef = null;
                        prestacionresult.FechaEfectividadRef = null;
                        prestacionresult.ValorMesadaEfectividadRef = null;
                    }

              
                  
                }
            }
            return prestacionresult;
        }

        /// <summary>
        /// Builds the reference sections for the screen from the form flags of the subtype and
        /// procedure. Pension, severance and aid sections are each filled only when their flag is
        /// "S", and more than one can be filled. After that, beneficiaries and funds are copied and
        /// the common filing data is attached.
        /// </summary>
        public PrestacionPreviasOT_DTO ObtenerRadicadosHL(decimal codPrestacion, decimal codTipoPrestacion, decimal codSubTipoPrestacion,
            decimal codTipoTramite,decimal codPrestacionRef)

        {
            PrestacionPreviasOT_DTO prestacionPreviasOT_DTO = new PrestacionPreviasOT_DTO();

            PresOTFormOnOff_MPE presForm = DatosFormOnOffOT(codSubTipoPrestacion,codTipoTramite);
            string tipoPres = string.Empty;

            // Pensioner data takes precedence over the pension record for link number, status date
            // and effective date. The pension amounts and identifier come only from the pensioner
            // data, and the death date comes from the reference benefit's info.
            if (presForm.PENSION == "S")
            {
                tipoPres = "PEN";
                var datosPen = ObtenerDatosPension(codPrestacionRef);
                PrestacionPension_MPE pension = datosPen.prestacionpension;
                PensionadoOTDatos pensionado = datosPen.pensionado;
                PrestacionInfo_MPE prestacion = SeleccionarPrestacionInfo(codPrestacionRef);
                prestacionPreviasOT_DTO.PensionReferencia = new OTPrestacionReferenciaPension_DTO()
                {
                    NumVinculacionRef = pensionado?.NumVinculacionRef ?? pension?.NUMVINCULACIONREF,
                    FechaStatus = pensionado?.FechaStatus ?? pension?.FECHASTATUS,
                    ValorMesadaStatus = pensionado?.ValorStatus ?? null,
                    FechaEfectividad = pensionado?.FechaEfectividad ?? pension?.FECHAEFECTIVIDAD,
                    ValorMesadaEfectividad = pensionado?.ValorMesada ?? null,
                    FechaPrescripcion = pension?.FECHAPRESCRIPCION,
                    Identificador = pensionado?.IdentificadorRef ?? null,
                    PorcentajePerdidaCapacidadLaboral = pension?.PORCENTAJECAPACIDADLABORAL?.ToString(),
                    FechaDictamen = pension?.FECHADICTAMEN,
                    FechaEstructuracion = pension?.FECHAESTRUCTURACION,
                    FechaFallecimiento = prestacion?.FECHADECESO,
                };
            }

            if (presForm.CESANTIA == "S")
            {
                tipoPres = "CES";
                var cesantia = SeleccionarTiempoServicio(codPrestacionRef);
                prestacionPreviasOT_DTO.CesantiaReferencia = new OTPrestacionReferenciaCesantia_DTO()
                {
                    FechaInicial = cesantia?.FECHAINI,
                    FechaFinal = cesantia?.FECHAFIN
                };
            }

            // Aid fields come from the reference benefit's aid record, with the percentage and
            // funeral costs turned into strings. Every field is null when no record exists.
            if (presForm.AUXILIO == "S")
            {
                tipoPres = "AUX";
                var datosAux = SeleccionarAuxilio(codPrestacionRef);
                prestacionPreviasOT_DTO.AuxilioReferencia = new OTPrestacionReferenciaAuxilio_DTO()
                {
                    PorcentajePerdidaCapacidadLaboral = datosAux?.DISMININUCIONCAPLAB?.ToString(),
                    FechaDictamen = datosAux?.FECHADICTAMEN,
                    FechaOcurrenciaEvento = datosAux?.FECHAOCURRENCIAEVENTO,
                    ValorGastosFunerarios = datosAux?.VALORGASTOS?.ToString(),
                    CodCausalFallecimiento = datosAux?.CODCAUSAFALLECIMIENTO
                };
            }

            // The type used from here on comes from the subtype code, not from the form flags
            // above. A blank result returns the DTO with only the sections already filled,
            // skipping beneficiary and fund copying and PrestacionReferencia.
            tipoPres = TipoPresXCodTipoPrestacion(codSubTipoPrestacion);

            if (string.IsNullOrWhiteSpace(tipoPres)) return prestacionPreviasOT_DTO;

            if (presForm.BENEFICIARIOS == "S")
            {
                ModificarBeneficiariosOT(codPrestacion, codPrestacionRef, "I", tipoPres);
            }

            if (presForm.FONDOSPRIVADOS == "S")
            {
                ModificarFondosPrivadoOT(codPrestacion, codPrestacionRef, "I");
            }

            // The filing number, act and notification dates of the reference benefit are read for
            // the type found above. Each field is null when no row exists.
            var prestacionData = SeleccionarPrestacionPreviaOT(codPrestacionRef, tipoPres);
            prestacionPreviasOT_DTO.PrestacionReferencia = new OTPrestacionReferencia_DTO()
            {
                CodPrestacionRef = codPrestacionRef,
                NumeroRadicado = prestacionData?.NUMERORADICADO,
                FechaRadicado = prestacionData?.FECHARADICADO,
                NumeroActo = prestacionData?.NUMEROACTOADMINISTRATIVO,
                FechaActo = prestacionData?.FECHAACTOADMINISTRATIVO,
                FechaNotificacion = prestacionData?.FECHANOTIFICACION
            };
            return prestacionPreviasOT_DTO;
        }

        /// <summary>
        /// Returns the earlier benefit row for the given reference code and type string ("CES",
        /// "PEN" or "AUX"), as the callers here pass them.
        /// </summary>
        private PrestacionPrevias_VPE SeleccionarPrestacionPreviaOT(decimal codPrestacionRef,string tipo)
        {
            PrestacionPrevias_VPE prestacionPreviaOT_V = _prestacionOTBD.SeleccionarPrestacionPreviaOT(codPrestacionRef,tipo);
            return prestacionPreviaOT_V;
        }


        /// <summary>
        /// Builds pension status and effective values for the current benefit. The pensioner is
        /// looked up by link number when one is given, and by filing number only when no link
        /// number is given and the filing number is not blank.
        /// </summary>
        public PrestacionOTData_M ObtenerRadicadosPension(decimal codPrestacion, decimal? numVinculacionRef = null, string numRadicado = "")
        {
            PrestacionOTData_M prestacionresult = new PrestacionOTData_M
            {
                CodPrestacion = codPrestacion,
                Tipo = "PEN"
            };

            PrestacionOT_VPE prestacion = SeleccionarPrestacionOT(codPrestacion);
            // Starts as an empty object, so when neither lookup runs the dates fall back to the
            // reference pension record through the ?? operators below.
            PensionadoOTDatos vpensionado = new PensionadoOTDatos();
            PrestacionPension_MPE prestacionperesult = new PrestacionPension_MPE();
            if (numVinculacionRef != null) vpensionado = ConsultarPensionadosOT(numVinculacionRef.Value);
            if (numVinculacionRef == null && !string.IsNullOrWhiteSpace(numRadicado)) vpensionado = ConsultarPensionadosOT(numRadicado);

            using (PrestacionPensionPrc prestacionPensionPrc = new PrestacionPensionPrc(Motor))
            {
                // Reads the pension record of the current benefit's reference. A null reference
                // code becomes 0 through GetValueOrDefault.
                prestacionperesult = prestacionPensionPrc.SeleccionarPrestacionPension(prestacion.CODPRESTACIONREF.GetValueOrDefault());
            }
            
            // The current values and the "Ref" values get the same dates. Pensioner data wins, and
            // the pension record fills gaps. The prescription date comes only from the pension
            // record.
            prestacionresult.FechaStatus = vpensionado?.FechaStatus ?? prestacionperesult?.FECHASTATUS;
            prestacionresult.FechaEfectividad = vpensionado?.FechaEfectividad ?? prestacionperesult?.FECHAEFECTIVIDAD ?? null;
            prestacionresult.FechaStatusRef = vpensionado?.FechaStatus ?? prestacionperesult?.FECHASTATUS;
            prestacionresult.FechaEfectividadRef = vpensionado?.FechaEfectividad ?? prestacionperesult?.FECHAEFECTIVIDAD ?? null;
            prestacionresult.FechaPrescripcionRef = prestacionperesult?.FECHAPRESCRIPCION ?? null;

            // Amounts, link number and identifier are copied from any non-null pensioner object,
            // including the empty one created above.
            if (vpensionado != null)
            {
                prestacionresult.ValorMesadaStatus = vpensionado.ValorStatus;
                prestacionresult.ValorMesadaEfectividad = vpensionado.ValorMesada;
                prestacionresult.ValorMesadaStatusRef = vpensionado.ValorStatus;
                prestacionresult.ValorMesadaEfectividadRef = vpensionado.ValorMesada;
                prestacionresult.NumVinculacionRef = vpensionado.NumVinculacionRef;
                prestacionresult.Identificador = vpensionado.IdentificadorRef;
            }
            return prestacionresult;
        }
             #endregion funciones
             }
}

/*
 * Holds the helper and screen-building code of the OT benefit process for three kinds of benefit:
 * pension, auxilio and cesantías. It orders beneficiaries by kinship rank and checks the optional
 * beneficiary rules, throwing ApplicationException with configured messages. It passes single
 * reads and writes through to _prestacionOTBD. Payroll reversal steps write through
 * _prestacionOTBD first and then update the linkage state in the pensioners schema, using a second
 * Motor built from configuration. It also assembles TiemposDeServicioViewModel: a dispatcher
 * chooses the PEN, AUX or CES builder, and the builders share the Motor, the data layer and the
 * static MapeoVista mapper.
 */
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.BD;
using EvbeLio.PE.Modelo;
using EVROLIN.HG.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.CL.Proceso;
using EvbeLio.FM.BD;
using EvbeLio.FM.Modelo;
using EvbeLio.HG.Modelo;
using EvbeLio.PP.Proceso;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using FendaNo.Modelo.PE;
using ObservacionReversarNomina = EvbeLio.PE.Modelo.ObservacionReversarNomina;
using ReversoProcesoPensionViewModel = EvbeLio.PE.Modelo.ReversoProcesoPensionViewModel;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.Particular.PE;
using PrestacionOT_VPE = EvbeLio.PE.Modelo.PrestacionOT_VPE;
using ReversarNomina_MPP = EvbeLio.PE.Modelo.ReversarNomina_MPP;
using AliasNumeroDet_MH = EvbeLio.PP.Modelo.AliasNumeroDet_MH;

namespace EvbeLio.PE.Proceso
{
    public partial class PrestacionOTPrc : BasePrc
    {
        #region private


        /// <summary>
        /// Método para ordenar los beneficiarios antes de validarlos
        /// </summary>
        private List<PrestacionOTBeneficiario> ObtenerListaBeneficiarioOrdenadaPorParentesco(List<PrestacionOTBeneficiario> lista)
        {
            // The rank table is the alias list "PREPEN_BENORDPAR", whose CODENTRADA holds a
            // kinship code and CODSALIDA its rank. It is read on every call, even when the list to
            // sort is empty.
            List<AliasNumeroDet_MH> ordenParentescoLista = new PrestacionPrc(Motor).SeleccionarAliasLista("PREPEN_BENORDPAR");

            // With no beneficiaries or no configured order, the input list itself comes back
            // unchanged, including null, rather than a sorted copy.
            if (lista == null || !lista.Any() || ordenParentescoLista == null || !ordenParentescoLista.Any())
                return lista;

            // The kinship code is formatted with "#0" (for example 3 becomes "3") to match
            // CODENTRADA as text. A code with no alias row gets rank 99, so it sorts after
            // configured ranks below 99. A non-numeric CODSALIDA makes Convert.ToInt32 throw.
            var listaOrden = lista.Select(x => new
            {
                item = x,
                orden = Convert.ToInt32(ordenParentescoLista.FirstOrDefault(y => y.CODENTRADA == x.CODPARENTESCO.ToString("#0"))?.CODSALIDA ?? "99")
            }).ToList();

            // OrderBy is stable, so equal ranks keep their input order. For example, ranks 2, 99,
            // 1, 2 give the third item, then the first, then the fourth, then the second.
            List<PrestacionOTBeneficiario> listaResultado = listaOrden.OrderBy(x => x.orden).ToList().Select(x => x.item).ToList();
            // The result is a new list, so the caller's list keeps its original order.
            return listaResultado;
        }

        /// <summary>
        /// Una vez cumplido las reglas basicas de validación se procede a validar las reglas opcionales de acuerdo al tipo de prestación y tramite
        /// </summary>
        private void BeneficiarioReglasOpcionales(
            PrestacionOTBeneficiario beneficiario,
            List<PensionBeneficiarioControl_MPE> controlLista,
            List<PrestacionOTBeneficiario> beneficiarioLista)
        {
            //Obtenemos el control que corresponde al parentesco del beneficiario
            PensionBeneficiarioControl_MPE control = controlLista.FirstOrDefault(x => x.PARENTESCO.Split(',').Contains(beneficiario.CODPARENTESCO.ToString()));

            // The control row is the first one whose comma-separated PARENTESCO contains the
            // beneficiary's code in its default decimal text form. Entries are compared exactly,
            // so an entry with spaces around it never matches. A beneficiary with no matching row
            // is rejected with PENPEN_CONAPL.
            if (control == null)
                throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENPEN_CONAPL", ""));

            //Validamos que el beneficiario no supere la edad límite
            if ((control.EDADLIMITE != null) && (beneficiario.EDAD.Value > control.EDADLIMITE.Value)
                && beneficiario.TIENEDISCAPACIDAD == "N")
            {
                // The age limit applies only when EDADLIMITE is set and TIENEDISCAPACIDAD is
                // exactly "N". An age equal to the limit passes because the test is strictly
                // greater. A null EDAD throws InvalidOperationException when a limit is set.
                throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENPEN_EDALIM", ""));
            }

            // When no beneficiaries are registered yet, the duplicate, repeat and required-kinship
            // checks are all skipped. The first beneficiary only needs a control row and a valid
            // age.
            if (beneficiarioLista != null && beneficiarioLista.Any())
            {
                //Validamos que el beneficiario no este registrado

                if (beneficiarioLista.Any(x => x.CODTIPODOCUMENTO == beneficiario.CODTIPODOCUMENTO && x.NUMDOCUMENTO == beneficiario.NUMDOCUMENTO))
                {
                    // A duplicate means the same document type and number are already in the list,
                    // whatever the kinship.
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENPEN_BENREG", ""));
                }

                //Validamos que el parentesco no se repita cuando no es repetible
                if (beneficiarioLista.Any(x => x.CODPARENTESCO == beneficiario.CODPARENTESCO) && control.REPETIBLE == "N")
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENPEN_BENREP", ""));

                // PARENTESCOLISTA names the kinship codes, at least one of which must already be
                // registered. Each entry goes through Convert.ToDecimal, so a blank or non-numeric
                // entry throws.
                string[] parentesco = control.PARENTESCOLISTA.Split(',');

                List<decimal> parentescoLista = parentesco.Select(x => Convert.ToDecimal(x)).ToList();

                // For example, PARENTESCOLISTA "1,2" with registered kinship codes {3} leaves this
                // list empty, and the beneficiary is rejected with PENPEN_PARPER.
                List<PrestacionOTBeneficiario> beneficiarios = beneficiarioLista.Where(x => parentescoLista.Contains(x.CODPARENTESCO)).ToList();

                //Solo que cumpla si el parentesco se encuentra en el pensionado
                if (!beneficiarios.Any())
                    throw new ApplicationException(PrestacionPrc.ObtenerMensaje(Motor, "PENPEN_PARPER", ""));
            }
        }

        #endregion

        #region Seleccionar

        /// <summary>
        /// Seleccionar la informacion especifica del cesantias (Otros tipos de pension)
        /// </summary>
        /// <param name="codPrestacion"> Codigo de la prestación</param>
        /// <returns>Objeto con los datos solicitados</returns>
        public PrestacionOTCes_MPE SeleccionarPrestacionCes(decimal codPrestacion)
        {
            // Direct read through the data layer, with no checks of its own; a missing record is
            // returned as given.
            return _prestacionOTBD.SeleccionarPrestacionCes(codPrestacion);
        }

        public PrestacionOTAux_MPE SeleccionarPrestacionAux(decimal codPrestacion)
        {
            // Direct read through the data layer, with no checks of its own.
            return _prestacionOTBD.SeleccionarPrestacionAux(codPrestacion);
        }

        #endregion

        #region Guardar


        public void GuardarVencimientoTerminos(PrestacionOTPen_MPE prestacionPen, PrestacionOTAux_MPE prestacionAux, PrestacionOTCes_MPE prestacionCes, decimal codEstadoPaso, decimal codProcesoPaso)
        {
            // The three benefit records and the state and step codes go to the data layer in one
            // call, with no validation here.
            _prestacionOTBD.GuardarVencimientoTerminos(prestacionPen, prestacionAux, prestacionCes, codEstadoPaso, codProcesoPaso);
        }

        #endregion

        #region Reverso

        public DateTime? ObtenerFechaPosesion(decimal codPrestacion)
        {

            // Each call creates its own SolicitudPrestacionPensionPrc on the current Motor and
            // disposes it on return, including when the call throws.
            using (SolicitudPrestacionPensionPrc presPensionPrc = new SolicitudPrestacionPensionPrc(Motor))
            {
                return presPensionPrc.ObtenerFechaPosesion(codPrestacion);
            }
        }

        public string ObtenerCodigoDane(string codDependencia)
        {

            // Same per-call create-and-dispose pattern as ObtenerFechaPosesion.
            using (SolicitudPrestacionPensionPrc presPensionPrc = new SolicitudPrestacionPensionPrc(Motor))
            {
                return presPensionPrc.ObtenerCodigoDane(codDependencia);
            }
        }

        /// <summary>
        /// When no reversal record exists for the code, the model is returned with only its default
        /// values.
        /// </summary>
        public ReversoProcesoPensionViewModel ReversoPensionOT(decimal codReversoNomina)
        {
            ReversoProcesoPensionViewModel revProPenVM = new ReversoProcesoPensionViewModel();
            ReversarNomina_MPP revNominaMPP = _prestacionOTBD.ObtenerInfoRevesoNomina(codReversoNomina);
            if (revNominaMPP != null)
            {
                PrestacionOTPen_MPE prestacionPen = null;      

                using (PrestacionPensionPrc presenPrc = new PrestacionPensionPrc(Motor))
                {
                    // The employee data comes from the linkage of the record; a null
                    // NUMVINCULACION throws InvalidOperationException.
                    PrestacionInfo_MPE prestacionInfo = presenPrc.SeleccionarPrestacionInfo(revNominaMPP.CODPRESTACION);
                    revProPenVM.DatosEmpleadoInfo = presenPrc.CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo.NUMVINCULACION.Value);
                }

                // The OT pension record is read after the pension process is disposed, and it must
                // exist, because its fields are read without null checks.
                prestacionPen = SeleccionarPrestacionPen(revNominaMPP.CODPRESTACION);

                revProPenVM.CodPrestacion = prestacionPen.CODPRESTACION;
                // A missing type row leaves TipoPrestacion null through ?., but a missing tramite
                // row on the next line throws.
                revProPenVM.DatosEmpleadoInfo.TipoPrestacion = this.SeleccionarTipoPrestacionOT(prestacionPen.CODTIPOPRESTACION)?.TIPOPRESTACION;
                revProPenVM.DatosEmpleadoInfo.TipoTramite = SeleccionarTipoTramite(prestacionPen.CODTIPOTRAMITE).TIPOTRAMITE;
                revProPenVM.Observacion = revNominaMPP.OBSERVACION;
                // The code stored is the one requested, not one read from the reversal record.
                revProPenVM.CodReversoNomina = codReversoNomina;
 
            }
            return revProPenVM;
        }

        public void ReversarASustanciacionOT(decimal codPrestacion, decimal codReversoNomina, string observacion, decimal codEmpleado)
        {
            // The target state is read before any write, so a missing ESTDEVSUSNOMINA stops the
            // reversal with neither database touched.
            string estadoRest = Motor.LeerConfiguracion2("ESTDEVSUSNOMINA", "");

            if (string.IsNullOrEmpty(estadoRest))
                throw new ApplicationException("No ha configurado el estado que se agregará a la vinculación en nómina al revertir a sustanciación.");

            // The data layer performs the reversal and returns the linkage code that the state
            // update below needs.
            decimal codVinculacion = _prestacionOTBD.ReversarASustanciacionOT(codPrestacion, codReversoNomina, observacion, codEmpleado);
            // The second update runs on a separate Motor for the pensioners schema, and nothing
            // here undoes the first write if this block throws.
            using (PensionadoConsultaPrc pensionadoConsultaPrc = new PensionadoConsultaPrc(ObtenerMotorPensionados(Motor)))
            {
                // The configured state text goes through Convert.ToDecimal at this point, after
                // the first write has been made.
                pensionadoConsultaPrc.ActualizarEstadoVinculacionPen(codVinculacion, Convert.ToDecimal(estadoRest), codPrestacion);
            }
        }

        public List<ObservacionReversarNomina> ConsultarListaObservacionesNomina(decimal codPrestacion)
        {
            // Direct read of the observations for the benefit record.
            return _prestacionOTBD.CargarListaObservacionPrestacion(codPrestacion);
        }

        public ReversarNominaDoc_MPP ObtenerDocReversoNomina(decimal codReversoNomina)
        {
            // Direct read of the document attached to the reversal.
            return _prestacionOTBD.ObtenerDocReversoNomina(codReversoNomina);
        }

        public decimal DevolverNominaReverso(decimal codReversoNomina, string observacion)
        {
            (decimal decProceso, decimal codVinculacion ) = _prestacionOTBD.DevolverNominaReverso(codReversoNomina, observacion);
            // The benefit code for the state update comes from this second data-layer call, not
            // from the first one.
            decimal codPrestacion = _prestacionOTBD.ActualizarNominaPrestacion(codReversoNomina);
            using (PensionadoConsultaPrc pensionadoConsultaPrc = new PensionadoConsultaPrc(ObtenerMotorPensionados(Motor)))
            {
                // The pensioners schema is updated with the fixed state 4, using the codes
                // returned by the two calls above.
                pensionadoConsultaPrc.ActualizarEstadoVinculacionPen(codPrestacion, 4, codVinculacion);
            }
            // The process code from the first call is the value returned.
            return decProceso;
        }

        public string ObtenerNombreArchivoReverso(string nombreActual, decimal codReversoNomina)
        {
            // The extension is the text after the last dot. For example, "acta.final.pdf" with
            // code 15 gives "NOM-REV15.pdf". A name with no dot is used whole, so "acta" gives
            // "NOM-REV15.acta".
            string [] nombreArchivo = nombreActual.Split('.');
            string extension = nombreArchivo[nombreArchivo.Length - 1];
            return $"NOM-REV{codReversoNomina}.{extension}";
        } 

        public void GuardarDocReversoNom(decimal codReversoNomina, string nombre, string nombreOriginal, string ruta)
        {
            // Stores the stored name, the original name and the path of the reversal document in
            // one call.
            _prestacionOTBD.GuardarDocReversoNom(codReversoNomina, nombre, nombreOriginal, ruta);
        }

        /// <summary>
        /// Builds a new Motor for the pensioners schema from the connection row named by the
        /// CONEXION_PEN setting. The Motor runs under the same user as the given one.
        /// </summary>
        private EVROLIN.HG.BD.Motor ObtenerMotorPensionados(EVROLIN.HG.BD.Motor motor)
        {
            EVROLIN.HG.BD.Motor motorPen = null;
            try
            {
                // Both a blank setting and a missing connection row end in the same message after
                // rewrapping below.
                string conexionPen = motor.LeerConfiguracion2("CONEXION_PEN", "");
                if (String.IsNullOrWhiteSpace(conexionPen))
                    throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                using (EvbeLio.FM.BD.ConexionBD conexionBD = new EvbeLio.FM.BD.ConexionBD(motor))
                {
                    EvbeLio.HG.Modelo.Conexion_MH conexionMD = conexionBD.Seleccionar(conexionPen);
                    if (conexionMD == null)
                        throw new ApplicationException("No fue posible cargar la conexión del esquema de pensionados");

                    string hash = "<CONEXION_KEY>";
                    string usuarioBD = conexionMD.USUARIOBD;
                    string claveBD = conexionMD.CLAVEBD;
                    // The stored password is decrypted with the fixed key before it goes into the
                    // certificate.
                    claveBD = EVROLIN.HG.BD.SeguridadBD.Desencriptar(claveBD, hash);
                    string cadenaConexion = conexionMD.CADENACONEXION;
                    // TIPOBD and PROVEEDORBD are converted to int and cast to enums; the cast does
                    // not check that the value is a defined member.
                    int tipoBD = Convert.ToInt32(conexionMD.TIPOBD);
                    int proveedorBD = Convert.ToInt32(conexionMD.PROVEEDORBD);
                    // The certificate also carries the connection name given by CONEXION_PEN.
                    EVROLIN.HG.BD.Certificado certificado = new EVROLIN.HG.BD.Certificado(usuarioBD, claveBD, cadenaConexion, (EVROLIN.HG.BD.EnumProveedorBD)proveedorBD, (EVROLIN.HG.BD.EnumTipoBD)tipoBD, conexionPen, string.Empty, string.Empty, string.Empty, 1);
                    motorPen = new EVROLIN.HG.BD.Motor(certificado);
                    // Copies the caller's user so work on the pensioners schema is attributed to
                    // the same user.
                    motorPen.Certificado.Usuario = motor.Certificado.Usuario;
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the two ApplicationExceptions above, is rewrapped with
                // this prefix and the original message only; the inner exception is not attached.
                throw new ApplicationException("Error estableciendo la conexión: " + ex.Message);
            }
            return motorPen;
        }




        #endregion

        #region Calcular Tiempo de Servicio

        /// <summary>Copia a los modelos de la vista de tiempos (FendaNo.Modelo.PE, mismos nombres) lo que dan los procesos PE/PP.</summary>
        private static readonly AutoMapper.IMapper MapeoVista = new AutoMapper.MapperConfiguration(x =>
        {
            // The mapper is static, built once and shared by all instances. Each map copies
            // between a process model and the FendaNo view model of the same name, by matching
            // member names.
            x.CreateMap<EvbeLio.PE.Modelo.HistoriaSalarialAuxilioView_M, FendaNo.Modelo.PE.HistoriaSalarialAuxilioView_M>();
            x.CreateMap<EvbeLio.PE.Modelo.PagoCesantia_M, FendaNo.Modelo.PE.PagoCesantia_M>();
            x.CreateMap<EvbeLio.PE.Modelo.PagoCesantiaItem_M, FendaNo.Modelo.PE.PagoCesantiaItem_M>();
            x.CreateMap<EvbeLio.PP.Modelo.PagoCesantia_MCL, FendaNo.Modelo.PE.PagoCesantia_MCL>();
            x.CreateMap<EvbeLio.PE.Modelo.ValorInteresFNA_M, FendaNo.Modelo.PE.ValorInteresFNA_M>();
        }).CreateMapper();

        /// <summary>
        /// The model created first is replaced by the builder's model in every branch that returns.
        /// </summary>
        public TiemposDeServicioViewModel ObtenerModeloTiemposDeServicioOT(decimal codPrestacion, decimal codPrestacionRef)
        {
            TiemposDeServicioViewModel model = new TiemposDeServicioViewModel()
            {
                CodPrestacion = codPrestacion,
                CodPrestacionRef = codPrestacionRef
            };

            PrestacionOT_VPE prestacionOT = SeleccionarPrestacionOT(codPrestacion);
            // The numeric type code of the OT record is translated to the text codes "PEN", "AUX"
            // or "CES" that choose the builder.
            string codTipoPrestacion = TipoPresXCodTipoPrestacion(prestacionOT.CODTIPOPRESTACION);

            if (codTipoPrestacion == "PEN")
            {
                model = ObtenerModeloTiemposDeServicioOTPEN(codPrestacion, codPrestacionRef);
                model.EsPension = true;
            }
            else if (codTipoPrestacion == "AUX")
            {
                model = ObtenerModeloTiemposDeServicioOTAUX(codPrestacion, codPrestacionRef);
                model.EsAuxilio = true;
            }
            else if (codTipoPrestacion == "CES")
            {
                model = ObtenerModeloTiemposDeServicioOTCES(codPrestacion, codPrestacionRef);
                model.EsCesantias = true;
            }
            else
            {
                // Any other type text, including null, stops the whole request.
                throw new ApplicationException("Tipo prestación no se ha podido definir.");
            }

            //VALIDAR PRIVILEGIO PARA RECARGAR TIEMPOS DE SERVICIO
            List<decimal> estadosCalcularTiempos = new List<decimal> { 3, 7 };
            // Reloading can only be granted in states 3 and 7. In any other state
            // PuedeRecargarTiempos keeps whatever the builder left.
            if (estadosCalcularTiempos.Contains(model.CodEstadoPrestacion))
            {
                bool usarFiltroAsignado;
                try
                {
                    // The permission call is used as a test. Returning normally means the user
                    // holds FiltroOTValDoc and may reload without the assignment check; any
                    // exception of any kind switches to the assignment filter.
                    Motor.Seguridad.Permiso("FiltroOTValDoc", "S");
                    usarFiltroAsignado = false;                   
                }
                catch
                {
                    usarFiltroAsignado = true;                   
                }

                if (usarFiltroAsignado)
                {
                    using (PresOTRespuestaBD presOTRespuestaBD = new PresOTRespuestaBD(Motor))
                    {
                        // The assignment of step 2 decides: only its assigned user may reload, and
                        // a missing assignment is compared as an empty string.
                        PresOTAsignacionDet_MPE asignacion = presOTRespuestaBD.SeleccionarPresOTAsignacionDet(codPrestacion, 2);
                        model.PuedeRecargarTiempos = ((asignacion?.USUARIO ?? "") == Motor.Certificado.Usuario);
                    }
                }
                else
                {
                    model.PuedeRecargarTiempos = true;
                }
            }

            return model;
        }

        /// <summary>
        /// Builds the pension view from the OT pension record and the reference pension record
        /// codPrestacionRef. Most numbers fall back from the OT record to the reference record and
        /// then to 0.
        /// </summary>
        public TiemposDeServicioViewModel ObtenerModeloTiemposDeServicioOTPEN(decimal codPrestacion, decimal codPrestacionRef)
        {
            TiemposDeServicioViewModel model = new TiemposDeServicioViewModel()
            {
                CodPrestacion = codPrestacion,
                CodPrestacionRef = codPrestacionRef
            };

            using (PrestacionPensionPrc presPenPrc = new PrestacionPensionPrc(Motor))
            {
                // The OT record must exist because its type and tramite codes are read directly.
                // Its ?. fallbacks below therefore act on null fields, not on a null record.
                PrestacionOTPen_MPE prestacionPen = SeleccionarPrestacionPen(codPrestacion);
                PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);
                PrestacionPension_MPE prestacion = presPenPrc.SeleccionarPrestacionPension(codPrestacionRef);

                //DATOS INFORMATIVOS EMPLEADO
                model.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo.NUMVINCULACION.Value);
                // The main type always comes from OT type 2, and the subtype from the record's own
                // type.
                model.DatosEmpleadoInfo.TipoPrestacion = this.SeleccionarTipoPrestacionOT(2).TIPOPRESTACION;
                model.DatosEmpleadoInfo.SubTipoPrestacion = this.SeleccionarTipoPrestacionOT(prestacionPen.CODTIPOPRESTACION).TIPOPRESTACION;
                model.DatosEmpleadoInfo.TipoTramite = SeleccionarTipoTramite(prestacionPen.CODTIPOTRAMITE).TIPOTRAMITE;
                model.DatosEmpleadoInfo.FechaNacimiento = prestacionInfo.FECHANACIMIENTO;

                //ENTIDADES PRIVADAS
                model.EntidadesPrivadas = presPenPrc.CargarEntidadesPrivadasViewModel(codPrestacionRef);
                // Private entities are loaded twice, once from the reference record and once from
                // the OT record, into separate lists.
                model.EntidadesPrivadasOT = CargarEntidadesPrivadasOTViewModel(codPrestacion);

                // Certification, administrative situations and work history are loaded only when
                // this type and tramite pair requires a certification.
                model.CertificacionReq = ValidarCertificacionReq(prestacionPen.CODTIPOPRESTACION, prestacionPen.CODTIPOTRAMITE);
                if (model.CertificacionReq)
                {
                    // The certificate checked is the OT one, then the reference one, then 0.
                    this.ValidarCertificacion(prestacionPen?.CODCERTIFICACION ?? prestacion?.CODCERTIFICACION ?? 0);

                    // Situations and history are cut at FECHASTATUS of the OT record, then
                    // FECHACORTE of the reference record, then the current time.
                    DateTime fechaReferencia = prestacionPen?.FECHASTATUS ?? prestacion?.FECHACORTE ?? DateTime.Now;

                    //SITUACIONES ADMINISTRATIVAS
                    model.SituacionesAdministrativas = this.CargarSituacionesAdministrativasViewModel(prestacionInfo.CODEMPLEADO, fechaReferencia);

                    //NOVEDADES
                    model.Novedades = this.CargarHistoriaLaboralConsolidadaViewModel(prestacionInfo.CODEMPLEADO, fechaReferencia);
                }

                //TIEMPO SERVICIO REQUERIDO
                model.TiempoServicioDiasSE = (prestacionPen?.DIASCOTIZADOS ?? prestacion?.DIASCOTIZADOS ?? 0) + (prestacionPen?.DIASAUS ?? prestacion?.DIASAUS ?? 0);
                model.TiempoAusenciaDiasSE = (prestacionPen?.DIASAUS ?? prestacion?.DIASAUS ?? 0);
                // Dividing by 7m keeps two decimals: 1000 quoted days give 142.86 weeks. Service
                // weeks, like service days, include DIASAUS. With 1000 quoted and 20 absent days:
                // 1020 service days, 1000 total days, and 145.71 - 2.86 = 142.85 total weeks.
                model.TiempoServicioSemanasSE = decimal.Round((int)model.TiempoServicioDiasSE / 7m, 2);
                // The (int) cast drops any fraction of a day before dividing. For example, 20.5
                // absence days give 20 / 7 = 2.86 weeks.
                model.TiempoAusenciaSemanasSE = decimal.Round((int)model.TiempoAusenciaDiasSE / 7m, 2);
                model.TiempoTotalDiasSE = model.TiempoServicioDiasSE - model.TiempoAusenciaDiasSE;
                model.TiempoTotalSemanasSE = model.TiempoServicioSemanasSE - model.TiempoAusenciaSemanasSE;

                //TIEMPO SERVICIO TOTAL
                model.TiempoServicioTotalSemanas = decimal.Round((int)(prestacionPen?.DIASCOTIZADOSTOTAL ?? prestacion?.DIASCOTIZADOSTOTAL ?? 0) / 7m, 2);
                // The total days use the same fallback chain as the total weeks above, but without
                // the int truncation.
                model.TiempoServicioTotalDias = (prestacionPen?.DIASCOTIZADOSTOTAL ?? prestacion?.DIASCOTIZADOSTOTAL ?? 0);

                // Tramite code 1 marks the case as a ruling (fallo).
                model.EsFallo = prestacionPen.CODTIPOTRAMITE == 1;
                model.CodEstadoPrestacion = prestacionPen.CODESTADOPRESTACION;
            }
           
            return model;
        }

        /// <summary>
        /// Builds the auxilio view. The reference date for situations and history is the request
        /// date, and the salary history of the reference record is attached after mapping.
        /// </summary>
        public TiemposDeServicioViewModel ObtenerModeloTiemposDeServicioOTAUX(decimal codPrestacion, decimal codPrestacionRef)
        {
            TiemposDeServicioViewModel model = new TiemposDeServicioViewModel()
            {
                CodPrestacion = codPrestacion,
                CodPrestacionRef = codPrestacionRef
            };

            using (AuxiliosPrc auxPrc = new AuxiliosPrc(Motor))
            {
                PrestacionOTAux_MPE prestacionAux = SeleccionarPrestacionAux(codPrestacion);
                PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);

                string codTipoTramite = SeleccionarTipoTramite(prestacionAux.CODTIPOTRAMITE).TIPOTRAMITE;
                decimal codHomologoSubTipo = SeleccionarTipoPrestacionOT(prestacionAux.CODTIPOPRESTACION).CODHOMOLOGO ?? 0;

                //DATOS INFORMATIVOS EMPLEADO
                model.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo.NUMVINCULACION.Value);
                model.DatosEmpleadoInfo.TipoPrestacion = this.SeleccionarTipoPrestacionOT(2).TIPOPRESTACION;
                model.DatosEmpleadoInfo.SubTipoPrestacion = this.SeleccionarTipoPrestacionOT(prestacionAux.CODTIPOPRESTACION).TIPOPRESTACION;
                model.DatosEmpleadoInfo.TipoTramite = SeleccionarTipoTramite(prestacionAux.CODTIPOTRAMITE).TIPOTRAMITE;
                model.DatosEmpleadoInfo.FechaNacimiento = prestacionInfo.FECHANACIMIENTO;

                model.CertificacionReq = ValidarCertificacionReq(prestacionAux.CODTIPOPRESTACION, prestacionAux.CODTIPOTRAMITE);
                if (model.CertificacionReq)
                {
                    // The certificate checked is the OT one, or 0 when it is missing.
                    ValidarCertificacion(prestacionAux.CODCERTIFICACION ?? 0);

                    DateTime fechaReferencia = prestacionAux.FECHASOLICITUD;

                    //SITUACIONES ADMINISTRATIVAS
                    model.SituacionesAdministrativas = CargarSituacionesAdministrativasViewModel(prestacionInfo.CODEMPLEADO, fechaReferencia);

                    //NOVEDADES
                    model.Novedades = CargarHistoriaLaboralConsolidadaViewModel(prestacionInfo.CODEMPLEADO, fechaReferencia);
                }

                //HISTORIA SALARIAL
                model.HistoriaSalarialAuxilios = MapeoVista.Map<List<FendaNo.Modelo.PE.HistoriaSalarialAuxilioView_M>>(auxPrc.ObtenerHistoriaSalarialView(codPrestacionRef));

                // Tramite code 1 marks the case as a ruling (fallo), as in the other builders.
                model.EsFallo = prestacionAux.CODTIPOTRAMITE == 1;
                model.CodEstadoPrestacion = prestacionAux.CODESTADOPRESTACION;

            }

            return model;
        }

        /// <summary>
        /// Builds the cesantías view. It adds the reference service time, FNA figures when a
        /// reference exists, the employee's advances and reported cesantías, and embargoes and
        /// novelties.
        /// </summary>
        public TiemposDeServicioViewModel ObtenerModeloTiemposDeServicioOTCES(decimal codPrestacion, decimal codPrestacionRef)
        {
            TiemposDeServicioViewModel model = new TiemposDeServicioViewModel()
            {
                CodPrestacion = codPrestacion,
                CodPrestacionRef = codPrestacionRef
            };

            using (PrestacionEconomicaPrc presPrc = new PrestacionEconomicaPrc(Motor))
            {
                PrestacionOTCes_MPE prestacionCes = SeleccionarPrestacionCes(codPrestacion);
                PrestacionInfo_MPE prestacionInfo = SeleccionarPrestacionInfo(codPrestacion);

                string codTipoTramite = SeleccionarTipoTramite(prestacionCes.CODTIPOTRAMITE).TIPOTRAMITE;
                decimal codHomologoSubTipo = SeleccionarTipoPrestacionOT(prestacionCes.CODTIPOPRESTACION).CODHOMOLOGO ?? 0;

                //DATOS INFORMATIVOS EMPLEADO
                model.DatosEmpleadoInfo = CargarDatosEmpleadoInfoTiemposServicio(prestacionInfo.NUMVINCULACION.Value);
                model.DatosEmpleadoInfo.TipoPrestacion = this.SeleccionarTipoPrestacionOT(2).TIPOPRESTACION;
                model.DatosEmpleadoInfo.SubTipoPrestacion = this.SeleccionarTipoPrestacionOT(prestacionCes.CODTIPOPRESTACION).TIPOPRESTACION;
                model.DatosEmpleadoInfo.TipoTramite = SeleccionarTipoTramite(prestacionCes.CODTIPOTRAMITE).TIPOTRAMITE;
                model.DatosEmpleadoInfo.FechaNacimiento = prestacionInfo.FECHANACIMIENTO;

                model.CertificacionReq = ValidarCertificacionReq(prestacionCes.CODTIPOPRESTACION, prestacionCes.CODTIPOTRAMITE);
                if (model.CertificacionReq)
                {
                    ValidarCertificacion(prestacionCes.CODCERTIFICACION ?? 0);

                    DateTime fechaReferencia = prestacionCes.FECHASOLICITUD;

                    //SITUACIONES ADMINISTRATIVAS
                    model.SituacionesAdministrativas = CargarSituacionesAdministrativasViewModel(prestacionInfo.CODEMPLEADO, fechaReferencia);

                    //NOVEDADES
                    model.Novedades = CargarHistoriaLaboralConsolidadaViewModel(prestacionInfo.CODEMPLEADO, fechaReferencia);
                }

                //CARGAR TIEMPOS DE SERVICIO REFERENCIA
                TiempoServicio_MPE tiempoServicio = SeleccionarTiempoServicio(codPrestacionRef);
                // The reference service time may be absent, in which case every reference figure
                // is 0.
                model.TiempoServicioDiasRefSE = tiempoServicio?.TIEMPOTOTAL ?? 0;
                model.TiempoAusenciaDiasRefSE = tiempoServicio?.TIEMPOAUSENCIAS ?? 0; ;
                // The reference total is service minus absences; for example, 1000 and 20 give
                // 980.
                model.TiempoTotalDiasRefSE = model.TiempoServicioDiasRefSE - model.TiempoAusenciaDiasRefSE;

                // Unlike the pension view, the service days here are DIASCOTIZADOS alone, so the
                // total subtracts absences. For example, 1000 quoted and 20 absent days give a
                // 980-day total.
                model.TiempoServicioDiasSE = prestacionCes.DIASCOTIZADOS ?? 0;
                model.TiempoAusenciaDiasSE = prestacionCes.DIASAUS ?? 0;
                model.TiempoTotalDiasSE = model.TiempoServicioDiasSE - model.TiempoAusenciaDiasSE;

                // FNA data is loaded only for a positive reference code; the cesantías of the
                // reference must exist, or reading them throws.
                if (codPrestacionRef > 0)
                {
                    using (ValidacionInformacionPrc validacionInfoPrc = new ValidacionInformacionPrc(Motor))
                    {
                        var cesantiasRef = validacionInfoPrc.SeleccionarCesantias(codPrestacionRef);

                        //CARGAR ANTICIPOS
                        model.Anticipos = presPrc.CargarAnticiposTiempoServicio(prestacionInfo.CODEMPLEADO);

                        //cargar las cesantias reportadas
                        model.CesantiasReportadas = MapeoVista.Map<FendaNo.Modelo.PE.PagoCesantia_M>(cesantiasRef.PagosCesantias2);

                        // The FNA balance, advances, reported values and total are copied as they
                        // are; only ValoresFNA goes through the mapper.
                        model.SaldoFNA = cesantiasRef.SaldoFNA;
                        model.AnticiposFNA = cesantiasRef.AnticiposFNA;
                        model.ValoresReportadosFNA = cesantiasRef.ValoresReportadosFNA;
                        model.SaldoTotalFNA = cesantiasRef.SaldoTotalFNA;
                        model.ValoresFNA = MapeoVista.Map<List<FendaNo.Modelo.PE.ValorInteresFNA_M>>(cesantiasRef.ValoresFNA);
                    }
                }

                //CARGAR ANTICIPOS
                model.Anticipos = presPrc.CargarAnticiposTiempoServicio(prestacionInfo.CODEMPLEADO);

                //cargar las cesantias reportadas
                model.CesantiasReportadas = MapeoVista.Map<FendaNo.Modelo.PE.PagoCesantia_M>(presPrc.CargarPagosCesantias2(prestacionInfo.CODEMPLEADO));

                //CARGAR INFORMACIÓN DE LOS EMBARGOS Y NOVEDADES DE PRESTACIÓN
                using (DescuentosPrestacionPrc descPrc = new DescuentosPrestacionPrc(Motor))
                {
                    decimal codTipoDocumento = prestacionInfo.CODTIPODOCUMENTO;

                    // The request identifies the employee by document number and type.
                    TiempoServicioRequest request = new TiempoServicioRequest() { NumeroDocumento = prestacionInfo.NUMDOCUMENTO, CodTipoDocumento = prestacionInfo.CODTIPODOCUMENTO };

                    // CargarDescuento runs through PEMultiPrc with this request as a POST keyed
                    // "TISER_CARGAREDESC". A null result throws on the next line.
                    DescuentoPrestacionViewModel embNove = PEMultiPrc.EjecutarAccionMultiAmbiente<TiempoServicioRequest, DescuentoPrestacionViewModel>(Motor, CargarDescuento, request, EVROLIN.HG.Proceso.ClienteHttp.MetodosHttpEnum.Post, "TISER_CARGAREDESC", "");
                    model.ListaEmbargos = embNove.ListaEmbargos;
                    model.ListaNovedades = embNove.ListaNovedades;
                }

                // Tramite code 1 marks the case as a ruling (fallo).
                model.EsFallo = prestacionCes.CODTIPOTRAMITE == 1;
                model.CodEstadoPrestacion = prestacionCes.CODESTADOPRESTACION;
            }

            return model;
        }

        #endregion
    }
}

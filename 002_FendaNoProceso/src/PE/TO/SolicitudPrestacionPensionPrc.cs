/*
 * Loads, classifies and saves a pension request for three applicant categories (public teacher,
 * deceased and disability) and computes the dates that go with it. The load and save methods first
 * resolve the employee's latest entity and its connection string through PrestacionPensionPrc,
 * then pass that string to every employee, message, appointment and dependency read.
 * DefinirTipoPension or DefinirTipoPensionElegida fixes the pension type on the view model and
 * recounts contributed days up to the status date. GuardarSolicitudPrestacionPension then
 * recomputes the status, effectiveness and prescription dates and hands the built record to the
 * next workflow step. ObtenerFechaStatus chooses the status date by pension type code: a dictamen,
 * death, structuring or retirement date, an age reached, or the day a required number of
 * contributed days is accumulated.
 */
using FendaNo.BD;
using FendaNo.BD.PE.TO;
using FendaNo.Comun.HG.TO;
using FendaNo.Modelo.Email;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PE.PEParticular;
using FendaNo.Modelo.PE.TO;
using FendaNo.Proceso.Email;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FendaNo.Proceso.PE.TO
{
    /// <summary>
    /// Inherits Motor from BasePrc. The constructor builds every collaborator over that same Motor
    /// instance, so configuration reads here and in the collaborators go through one engine.
    /// </summary>
    public class SolicitudPrestacionPensionPrc : BasePrc
    {
        /// <summary>
        /// Data access for this request's own tables. It covers the legal representative upsert,
        /// beneficiary lists, retirement, appointment and DANE lookups, pension regime and
        /// substitution data.
        /// </summary>
        private readonly SolicitudPrestacionPensionBD_TO _solicitudPrestacionPensionBD;
        private readonly PrestacionPrc _prestacionPrc;
        private readonly PrestacionPensionPrc _prestacionPensionPrc;
        private readonly PEListaPrc _pEListaPrc;
        private readonly HistoriaLabConsolidadaPrc _historiaLabConsolidadaPrc;
        /// <summary>
        /// Direct data access to pension, employee, type-condition and info rows. The status-date
        /// and e-mail code use it; most other reads in this class go through _prestacionPensionPrc.
        /// </summary>
        private readonly PrestacionPensionBD_TO _prestacionPensionBD;
        private readonly ProcesoPrestacionPrc _procesoPrestacionPrc;

        /// <summary>
        /// Collaborators are created eagerly, one per instance, and are reused by every method. A
        /// single instance therefore holds one PrestacionPensionPrc, one PrestacionPrc and so on
        /// for its whole lifetime.
        /// </summary>
        public SolicitudPrestacionPensionPrc(Motor motor) : base(motor)
        {
            _solicitudPrestacionPensionBD = new SolicitudPrestacionPensionBD_TO(motor);
            _prestacionPensionPrc = new PrestacionPensionPrc(motor);
            _procesoPrestacionPrc = new ProcesoPrestacionPrc(motor);
            _prestacionPrc = new PrestacionPrc(motor);
            _pEListaPrc = new PEListaPrc(motor);
            _historiaLabConsolidadaPrc = new HistoriaLabConsolidadaPrc(motor);
            _prestacionPensionBD = new PrestacionPensionBD_TO(motor);
        }

        //Modelo Docente Publico

        public SolicitudPrestacionPensionViewModel_TO CargarSolicitudPension(decimal codProcesoPension)
        {
            // Read permission ("S") on PrestacionPension is checked before anything is loaded, so
            // no data is read for a caller who fails this check.
            _prestacionPrc.ValidarPermiso(Motor, "PrestacionPension", "S");
            var result = new SolicitudPrestacionPensionViewModel_TO { CodProcesoPrestacionPension = codProcesoPension };
            // The process record is the entry point. Its CODPRESTACION keys every later lookup,
            // and the prestación gives the employee whose latest entity decides the connection
            // string.
            var _procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor);
            var mprocesoPrestacionPension = _procesoPrestacionPensionPrc.Seleccionar(codProcesoPension);
            var prestacion = _prestacionPrc.Seleccionar(mprocesoPrestacionPension.CODPRESTACION);
            var codEmpleados = new List<decimal> { prestacion.CODEMPLEADO };
            // Only the employee's latest entity is used, even if the employee has several. The
            // resulting connection string goes to the employee, message, vinculación, appointment
            // and DANE reads below. The pension record reads take no connection string.
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(codEmpleados);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            var mprestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(mprocesoPrestacionPension.CODPRESTACION);
            result.CodPrestacion = mprocesoPrestacionPension.CODPRESTACION;
            result.CodEstadoPrestacion = mprestacionPension.CODESTADOPRESTACIONPENSION;
            result.Empleado = _prestacionPrc.SeleccionarEmpleadoPrestacion(mprocesoPrestacionPension.CODPRESTACION, cadenaConexion);
            var mpensionRepresenLegal = _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(mprocesoPrestacionPension.CODPRESTACION);
            // The representative is optional. Only when one is stored are it and its address
            // copied; otherwise the view model keeps the values it was created with.
            if (mpensionRepresenLegal != null)
            {
                result.RepresentanteLegal = mpensionRepresenLegal;
                result.DireccionM.DireccionCompleta = mpensionRepresenLegal.DIRECCION;
            }
            result.CodBanco = mprestacionPension.CODBANCO;
            result.CodCuentaTipo = mprestacionPension.CODCUENTATIPO;
            result.NumCuenta = mprestacionPension.NUMCUENTA;
            result.CategoriaPension = EnumCategoriaPension_TO.Docente;
            result.CodPrestacion = mprestacionPension.CODPRESTACION;
            result.FechaDeceso = mprestacionPension.FECHADECESO;
            result.PorcentajeCapacidadLaboral = mprestacionPension.PORCENTAJECAPACIDADLABORAL;
            result.PorcentajeDeficiencia = mprestacionPension.PORCENTAJEDEFICIENCIA;
            result.CodMotivoInvalidez = mprestacionPension.CODMOTIVOINVALIDEZ;
            result.FechaDictamen = mprestacionPension.FECHADICTAMEN;
            result.FechaEstructuracion = mprestacionPension.FECHAESTRUCTURACION;
            // Stored flags are "S" or something else. Any other value, null included, becomes
            // false. The save path writes "S"/"N" back only for the deceased category.
            result.ActivoFechaDeceso = mprestacionPension.ACTIVOFECHADECESO == "S";
            result.PensionOtraEntidad = mprestacionPension.PENSIONOTRAENTIDAD == "S";
            result.FechaOtraPension = mprestacionPension.FECHAOTRAPENSION;
            result.CodFondoOtraPension = mprestacionPension.CODFONDOOTRAPENSION;

            // Tells the view whether this request is at the head of its work queue. See
            // EsOrdenValido for how the state picks which queue is checked.
            result.EsOrdenValido = EsOrdenValido(prestacion.CODPRESTACION, mprestacionPension.CODESTADOPRESTACIONPENSION, codEntidad);

            // Both texts are message codes resolved through the entity's connection string, so
            // different entities can show different wording.
            result.CertificaTexto = _prestacionPrc.ObtenerMensaje("SOPEPRCER", cadenaConexion);
            result.AutorizaTexto = _prestacionPrc.ObtenerMensaje("SOPEPRAUT", cadenaConexion);

            // Info row for the prestación. It supplies the vinculación number and the dependency
            // code used for the hire date and the DANE code below.
            var mpinf = _prestacionPensionPrc.SeleccionarPrestacionInfo(mprocesoPrestacionPension.CODPRESTACION);


            result.EmailAlterno = mprestacionPension.EMAILALTERNO;
            result.CodCertificado = mprestacionPension.CODCERTIFICACION;
            result.TotalSemanasCotizadas = mprestacionPension.SEMANASCOTIZADAS;
            result.DiasCotizado = mprestacionPension.DIASCOTIZADOS;
            result.DiasAus = mprestacionPension.DIASAUS;
            result.TieneHijoConDiscapacidad = mprestacionPension.TIENEHIJOCONDISCAPACIDAD == "S";
            // A missing NUMVINCULACION is looked up as vinculación 0, rather than the hire date
            // being skipped.
            result.FechaUltimoIngreso = _prestacionPensionPrc.SeleccionarVinculacion(mpinf.NUMVINCULACION ?? 0, cadenaConexion).FECHAINGRESOEMPRESA;

            result.CodTipoPension = mprestacionPension.CODTIPOPENSION;
            result.TipoPension = _prestacionPensionPrc.SeleccionarTipoPension(mprestacionPension.CODTIPOPENSION)?.TIPOPENSION;
            // Type codes 91, 92 and 93 count as a pending type. Every other stored code, including
            // -1, yields false here.
            result.TipoPensionPendiente = mprestacionPension.CODTIPOPENSION == 91 || mprestacionPension.CODTIPOPENSION == 92 || mprestacionPension.CODTIPOPENSION == 93;

            result.Empleado.DIASCOTIZADOS = mprestacionPension.DIASCOTIZADOS;
            // Appointment date and DANE code are re-read from the entity's database on every load
            // rather than taken from the stored pension record.
            result.Empleado.FECHAPOSESION = ObtenerFechaPosesion(mprestacionPension.CODPRESTACION, cadenaConexion);
            result.Empleado.CODDANE = ObtenerCodigoDane(mpinf.CODDEPENDENCIA, cadenaConexion);

            result.CodSubTipoPension = mprestacionPension.CODSUBTIPOPENSION;
            // The subtype name is looked up only when a subtype code is stored. A code with no
            // matching subtype row also yields null.
            result.SubTipoPension = mprestacionPension.CODSUBTIPOPENSION.HasValue ? _prestacionPensionPrc.SeleccionarSubTipoPension(mprestacionPension.CODSUBTIPOPENSION.Value)?.SUBTIPOPENSION : null;

            // Only type 7 loads substitution data. When none is stored, an empty
            // PensionSustitucion_MPE is used so the view never receives null for this type.
            if (result.CodTipoPension == 7) result.PensionSustitucion = _solicitudPrestacionPensionBD.ObtenerPensionSustitucion(mprocesoPrestacionPension.CODPRESTACION) ?? new PensionSustitucion_MPE();
            result.Suspendido = mprestacionPension.SUSPENDIDO;


            //PENIEXT
            result.EsTipoPensionDesconocido = mprestacionPension.ESTIPOPENSIONDESCONOCIDO == "S";
            result.CodTipoPensionElegidaEmp = mprestacionPension.CODTIPOPENSIONELEGIDAEMP;
            result.TipoPensionElegidaObs = mprestacionPension.TIPOPENSIONELEGIDAOBS;
            result.TipoPensionCambiarMensaje = _prestacionPrc.ObtenerMensaje("PREPEN_CAMMEN", cadenaConexion);
            result.TipoPensionSugeridaMensaje = _prestacionPrc.ObtenerMensaje("PREPEN_SUGMEN", cadenaConexion);
            result.TipoPensionElegidaMensaje = _prestacionPrc.ObtenerMensaje("PREPEN_ELEMEN", cadenaConexion);
            // The employee-chosen type name is filled only when a chosen code exists; otherwise
            // TipoPensionElegidaEmp keeps its default.
            if (mprestacionPension.CODTIPOPENSIONELEGIDAEMP.HasValue) result.TipoPensionElegidaEmp = _prestacionPensionPrc.SeleccionarTipoPension(mprestacionPension.CODTIPOPENSIONELEGIDAEMP.Value)?.TIPOPENSION;


            result.DiasCetil = mprestacionPension.DIASCETIL;

            var obLista = _prestacionPrc.SeleccionarObservacionLista(mprocesoPrestacionPension.CODPRESTACION);
            result.ObservacionEmpleadoLista = obLista?.Where(x => x.MOSTRARAEMPLEADO == "S")?.ToList(); //Mostrar solo aquellas observaciones configuradas para visualizarlas en el solicitante

            // PREPEN_ESTHABOPC is a comma list of state codes, with a default of "0". The state is
            // formatted with "#0", so a stored 3.00 becomes "3". Matching is exact string
            // equality, so an entry written as " 3" with a space does not match.
            var estadosHabOpciones = Motor.LeerConfiguracion2("PREPEN_ESTHABOPC", "0").Split(',');
            result.HabilitarTodasLasOpciones = estadosHabOpciones.Contains(mprestacionPension.CODESTADOPRESTACIONPENSION.ToString("#0"));

            result.HabilitarOtrosDocumentos = Motor.LeerConfiguracion2("PREPEN_HAB_OD", "N") == "S";
            // PREPEN_EST_OD defaults to "3". Each entry is parsed with decimal.Parse, so a
            // non-numeric entry throws FormatException when the request is loaded. Leading and
            // trailing spaces are accepted here, unlike in PREPEN_ESTHABOPC.
            var estadosOtroDoc = Motor.LeerConfiguracion2("PREPEN_EST_OD", "3").Split(',').Select(decimal.Parse).ToList();
            result.MostrarOtrosDocumentos = estadosOtroDoc.Contains(mprestacionPension.CODESTADOPRESTACIONPENSION);

            return result;
        }

        /// <summary>
        /// The request counts as "in order" unless queue ordering is enabled and the first entry of
        /// the "G" queue is a different prestación, or the queue is empty. State 2 uses the
        /// documental-review queue under HABORDGES. Every other state uses PrestacionPensionPrc's
        /// queue for the entity under HABORDGESSUS. Both settings default to "S".
        /// </summary>
        private bool EsOrdenValido(decimal codPrestacion, decimal codEstadoPrestacion, decimal codEntidad)
        {
            if (codEstadoPrestacion == 2)
            {
                var valido = _prestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "HABORDGES", "S") == "S";
                if (valido)
                {
                    var filtro = new FiltroPensionViewModel_TO { TipoConsulta = "G" };
                    var revisionDocumentalPrc = new ValidacionPensionDocumentalPrc(Motor);
                    revisionDocumentalPrc.CargarFiltro(filtro);
                    // Only the head of the queue is compared. A request further down the queue
                    // gets false, as does any request when the queue is empty or null.
                    var mFiltroPension = filtro.FiltroLista?.FirstOrDefault();
                    if (mFiltroPension == null || mFiltroPension.CodPrestacion != codPrestacion)
                    {
                        return false;
                    }
                }
            }
            else
            {
                var valido = _prestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "HABORDGESSUS", "S") == "S";
                if (valido)
                {
                    var filtro = new FiltroPensionViewModel_TO { TipoConsulta = "G" };
                    // Unlike the state-2 branch, this queue is filtered by the employee's latest
                    // entity.
                    _prestacionPensionPrc.CargarFiltro(filtro, codEntidad);
                    var mFiltroPension = filtro.FiltroLista?.FirstOrDefault();
                    if (mFiltroPension == null || mFiltroPension.CodPrestacion != codPrestacion)
                    {
                        return false;
                    }
                }
            }

            // Reached when ordering is disabled for the state's branch, or when the head of the
            // queue is this prestación.
            return true;
        }

        /// <summary>
        /// Passthrough to the data layer; it returns null when no appointment date is found there.
        /// </summary>
        public DateTime? ObtenerFechaPosesion(decimal codPrestacion, string cadenaConexion)
        {
            return _solicitudPrestacionPensionBD.ObtenerFechaPosesion(codPrestacion, cadenaConexion);
        }
        private string ObtenerCodigoDane(string codDependencia, string cadenaConexion)
        {
            return _solicitudPrestacionPensionBD.ObtenerCodigoDane(codDependencia, cadenaConexion);
        }
        /// <summary>
        /// Refreshes only the employee block (employee, appointment date and DANE code) on a view
        /// model the caller already holds. It resolves the connection string the same way as the
        /// full load, and every other field is left untouched.
        /// </summary>
        public void CargarSolicitudPension(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension)
        {
            var prestacion = _prestacionPrc.Seleccionar(solicitudPrestacionPension.CodPrestacion);

            var codEmpleados = new List<decimal> { prestacion.CODEMPLEADO };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(codEmpleados);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);

            solicitudPrestacionPension.Empleado = _prestacionPrc.SeleccionarEmpleadoPrestacion(solicitudPrestacionPension.CodPrestacion, cadenaConexion);

            solicitudPrestacionPension.Empleado.FECHAPOSESION = ObtenerFechaPosesion(solicitudPrestacionPension.CodPrestacion, cadenaConexion);

            var mpinf = _prestacionPensionPrc.SeleccionarPrestacionInfo(solicitudPrestacionPension.CodPrestacion);

            solicitudPrestacionPension.Empleado.CODDANE = ObtenerCodigoDane(mpinf.CODDEPENDENCIA, cadenaConexion);
        }

        /// <summary>
        /// Derives the pension type for the request and, when one is found, recounts contributed
        /// and absence days up to that type's status date. The beneficiary check runs first, so a
        /// category-3 type with no entitled beneficiary throws before any type is derived.
        /// </summary>
        public void DefinirTipoPension(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension, decimal codEmpleado)
        {
            var codEmpleados = new List<decimal> { codEmpleado };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(codEmpleados);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);

            ValidarBeneficiario(solicitudPrestacionPension.CodPrestacion);
            // The derived code is written onto the view model before anything else, because
            // ObtenerFechaStatus below reads CodTipoPension from it.
            solicitudPrestacionPension.CodTipoPension = _prestacionPensionPrc.DefinirTipoPension(solicitudPrestacionPension, cadenaConexion);
            // -1 means no type could be derived. The request is marked as unknown and pending, and
            // the day counts are not recomputed.
            if (solicitudPrestacionPension.CodTipoPension == -1)
            {
                //---> PENIEXT
                solicitudPrestacionPension.EsTipoPensionDesconocido = true;
                solicitudPrestacionPension.TipoPensionPendiente = true;
                solicitudPrestacionPension.TipoPensionDesconocidoMensaje = _prestacionPrc.ObtenerMensaje("PREPEN_DESMEN", cadenaConexion);
            }
            else
            {
                solicitudPrestacionPension.CodSubTipoPension = null;
                // The subtype was cleared on the previous line, so this always yields string.Empty
                // rather than a lookup.
                solicitudPrestacionPension.SubTipoPension = solicitudPrestacionPension.CodSubTipoPension.HasValue ? _prestacionPensionPrc.SeleccionarSubTipoPension(solicitudPrestacionPension.CodSubTipoPension.Value)?.SUBTIPOPENSION : string.Empty;

                solicitudPrestacionPension.TipoPension = _prestacionPensionPrc.SeleccionarTipoPension(solicitudPrestacionPension.CodTipoPension)?.TIPOPENSION;

                solicitudPrestacionPension.EsTipoPensionDesconocido = false;
                solicitudPrestacionPension.TipoPensionPendiente = false;

                // Depends on CodTipoPension being set above and on the view model's dates. For
                // example, type 11 without FechaEstructuracion throws here.
                var fechaStatus = ObtenerFechaStatus(solicitudPrestacionPension, cadenaConexion);

                var totalDiasCotizado = _prestacionPensionPrc.ObtenerDiasTotal(codEmpleado, solicitudPrestacionPension.CodPrestacion, null, false, true, true, fechaStatus);
                // Weeks are days / 7, rounded to 2 decimals with decimal.Round's default
                // midpoint-to-even. For example, 10000 days gives 1428.571… and stores 1428.57.
                solicitudPrestacionPension.TotalSemanasCotizadas = decimal.Round(totalDiasCotizado / 7m, 2);
                solicitudPrestacionPension.DiasCotizado = totalDiasCotizado;
                // The same total is kept on the view model and on its Empleado copy, so both views
                // of the count agree.
                solicitudPrestacionPension.Empleado.DIASCOTIZADOS = totalDiasCotizado;

                solicitudPrestacionPension.DiasAus = _prestacionPensionPrc.ObtenerDiasAusTotal(codEmpleado, solicitudPrestacionPension.CodPrestacion, null, fechaStatus);

                solicitudPrestacionPension.TipoPensionCambiarMensaje = _prestacionPrc.ObtenerMensaje("PREPEN_CAMMEN", cadenaConexion);

                // A freshly derived type discards any previously loaded CETIL days.
                solicitudPrestacionPension.DiasCetil = null;
            }
        }

        /// <summary>
        /// Throws only when the stored type belongs to pension category 3 and no beneficiary
        /// without the NOTIENEDERECHO flag exists. Other categories pass even with an empty list.
        /// It reads the stored type code, not the one being set on the view model.
        /// </summary>
        private void ValidarBeneficiario(decimal codPrestacion)
        {
            var mprestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(codPrestacion);

            var mTipoPension = _prestacionPensionPrc.SeleccionarTipoPension(mprestacionPension.CODTIPOPENSION);

            var beneficiarios = CargarPensionBeneficiarios(codPrestacion, true);
            // Filtering with filtrarTieneDerecho = true means beneficiaries marked NOTIENEDERECHO
            // = "S" do not count toward this requirement.
            if (!beneficiarios.Any() && mTipoPension.CODCATEGORIAPENSION == 3)
                throw new ApplicationException(
                    "Señor solicitante recuerde que debe agregar los beneficiarios de la pensión , y si usted es el unico beneficiario debe registrar sus datos.");
        }

        /// <summary>
        /// With filtrarTieneDerecho, rows whose NOTIENEDERECHO is "S" are removed. Rows with null
        /// or any other value are kept. A null or empty list is returned as it came.
        /// </summary>
        public List<PensionBeneficiario_M_TO> CargarPensionBeneficiarios(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            var lista = _solicitudPrestacionPensionBD.CargarPensionBeneficiarios(codPrestacion);
            if (filtrarTieneDerecho && lista != null && lista.Any()) lista = lista.Where(x => x.PensionBeneficiario.NOTIENEDERECHO != "S").ToList();
            return lista;
        }

        /// <summary>
        /// Convenience overload that takes the type, employee, prestación and the three event dates
        /// from the view model. Empleado must be set on it.
        /// </summary>
        public DateTime ObtenerFechaStatus(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension, string cadenaConexion = "")
        {
            return ObtenerFechaStatus(solicitudPrestacionPension.CodTipoPension, solicitudPrestacionPension.Empleado.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion,
                                    solicitudPrestacionPension.FechaDictamen, solicitudPrestacionPension.FechaDeceso, solicitudPrestacionPension.FechaEstructuracion, cadenaConexion);
        }
        /// <summary>
        /// Returns the date from which the requested pension type is considered earned. Each type
        /// code has its own rule; a code with no rule, or a rule whose required date is missing,
        /// ends in the final throw. The type-condition row supplies the required age and
        /// contributed days per type and gender.
        /// </summary>
        public DateTime ObtenerFechaStatus(decimal codTipoPension, decimal codEmpleado, decimal codPrestacion, DateTime? fechaDictamen, DateTime? fechaDeceso, DateTime? fechaEstructuracion, string cadenaConexion)
        {
            var mempleado = _prestacionPensionBD.SeleccionarEmpleado(codEmpleado, cadenaConexion);
            var mpensionTipoCondicion = new PensionTipoCondicion_MPE();
            var lpensionTipoCondicion = _prestacionPensionBD.SeleccionarPensionTipoCondicion();
            // Picks the condition row matching both the pension type and the employee's gender.
            // When none matches, the result is null, and the branches below that read EDAD or
            // DIASCOTIZADOS need it to exist.
            mpensionTipoCondicion = lpensionTipoCondicion.FirstOrDefault(x => x.CODTIPOPENSION == codTipoPension && mempleado.CODGENERO == x.CODGENERO);
            var mprestacionPension = _prestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);

            // Type 10 uses the dictamen date. Without one, no later branch matches 10 and the
            // method throws "Fecha status sin definir".
            if (codTipoPension == 10 && fechaDictamen.HasValue) //Pensión de invalidez origen común (docente y particular)
            {
                return fechaDictamen.Value;
            }
            else if ((codTipoPension == 6 || codTipoPension == 5 || codTipoPension == 4 || codTipoPension == 12 || codTipoPension == 7) && fechaDeceso.HasValue) //Conmemorativa docente, pensión de sobreviviente docente, Conmemorativa de jubilado, PENSIÓN DOCENTE SOBREVIVIENTE EXPRESIDENTE, PENSION SUSTITUCION
            {
                // Types 6, 5, 4, 12 and 7 use the death date. Without it, they too fall through to
                // the final throw.
                return fechaDeceso.Value;
            }
            else if (codTipoPension == 16) //Vejez docente, abono de tiempo servicios del docente con cálculo de años y semanas (Docentes Particular)
            {
                // Type 16 depends only on the contributed days required by the condition row,
                // counted up to the pension record's cut-off date.
                return ObtenerFechaXDiasCotizados((int)mpensionTipoCondicion.DIASCOTIZADOS.Value, mempleado.CODEMPLEADO, codPrestacion, codTipoPension, mprestacionPension.FECHACORTE);
            }
            else if (codTipoPension == 15)  //Vejez (Anticipada) docente 
            {


                // Type 15 prefers the retirement date, then the structuring date. Only when both
                // are null is the age date computed, because ?? evaluates its right side only when
                // needed.
                var fechaRetiro = ObtenerFechaRetiro(codPrestacion, cadenaConexion);

                return fechaRetiro ?? (fechaEstructuracion ?? ObtenerFechaXEdad(mempleado.FECHANACIMIENTO.Value, (int)mpensionTipoCondicion.EDAD.Value));
            }
            else if (codTipoPension == 11) //Pensión invalidez ley 100 docente o particular
            {
                // Type 11 never falls back to another date. A missing structuring date is an error
                // with its own message.
                if (!fechaEstructuracion.HasValue) throw new ApplicationException("La pensión de invalidez ley 100 requiere que tenga una fecha de estructuración");
                return fechaEstructuracion.Value;
            }
            else if (codTipoPension == 14) //Indemnización sustitutiva por pensión de invalidez ley 100
            {
                if (!fechaEstructuracion.HasValue) throw new ApplicationException("La indemnizacion sustitutiva por invalidez ley 100 requiere que tenga una fecha de estructuración");
                return fechaEstructuracion.Value;
            }
            else if (codTipoPension == 13) //Docente Mayor
            {
                // Type 13 takes the later of two dates. One is the date the required age is
                // reached; the other is the retirement date, falling back to the structuring date
                // and then to the age date itself.
                var fechaEdad = mempleado.FECHANACIMIENTO.Value;
                var fechaEdadTipo = ObtenerFechaXEdad(fechaEdad, (int)mpensionTipoCondicion.EDAD.Value);
                var fechaRetiro = ObtenerFechaRetiro(codPrestacion, cadenaConexion) ?? fechaEstructuracion ?? fechaEdadTipo;

                // For example, if the age is reached after the retirement date, the age date wins.
                // If both fallbacks are null, the two dates are equal and that date is returned.
                return fechaEdadTipo > fechaRetiro ? fechaEdadTipo : fechaRetiro;
            }
            else if (codTipoPension == 1 || codTipoPension == 2 || codTipoPension == 8 || codTipoPension == 9) //PENSION DOCENTE JUBILADO O PENSION DOCENTE SOBREVIVIENTE O PENSION DOCENTE INVALIDEZ O LEY 100 SOBREVIVIENTES DE INVALIDEZ
            {
                // Types 1, 2, 8 and 9 need both conditions, so the status date is whichever comes
                // later: reaching the required age or accumulating the required contributed days.
                // On a tie the age date is returned, which is the same value.
                var fechaEdad = mempleado.FECHANACIMIENTO.Value;
                var fechaEdadTipo = ObtenerFechaXEdad(fechaEdad, (int)mpensionTipoCondicion.EDAD.Value);
                var fechaTotalDias = ObtenerFechaXDiasCotizados((int)mpensionTipoCondicion.DIASCOTIZADOS.Value, mempleado.CODEMPLEADO, codPrestacion, codTipoPension, mprestacionPension.FECHACORTE);
                return fechaEdadTipo >= fechaTotalDias ? fechaEdadTipo : fechaTotalDias;
            }
            else throw new ApplicationException("Fecha status sin definir");
        }

        /// <summary>
        /// Finds the date on which the accumulated contributed days first reach diascotizado.
        /// PREPEN_CALDIANEW, defaulting to "S", selects ObtenerFechaXDiasCotizadosNew. The older
        /// path below combines labor and private-fund periods. When the target is not reached, or
        /// diascotizado is 0 or less, the result is default(DateTime), year 1.
        /// </summary>
        public DateTime ObtenerFechaXDiasCotizados(int diascotizado, decimal codEmpleado, decimal codPrestacion, decimal codTipoPension, DateTime fechaCorte)
        {
            var fechaStatus = new DateTime();
            var calcularDiaNew = Motor.LeerConfiguracion2("PREPEN_CALDIANEW", "S") == "S";

            if (calcularDiaNew) fechaStatus = ObtenerFechaXDiasCotizadosNew(diascotizado, codPrestacion, codTipoPension, fechaCorte);
            else
            {
                var total = 0;

                if (diascotizado > 0)
                {
                    var codFondoColpen = _prestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "CODFONCOLPENSIONES", "");
                    var fondosprivados = _prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");
                    var regimenFondosPrivados = _prestacionPensionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                    var mpinf = _prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);

                    // The Colpensiones code must be configured on this path even though it is not
                    // read further here. The check runs only when days are required.
                    if (string.IsNullOrWhiteSpace(codFondoColpen)) throw new ApplicationException("Debe configurar el código de fondo que identifica a colpensiones. Alias: PREPENCONF, CodEntrada: CODFONCOLPENSIONES");

                    // Only vinculación entries that are not retirement entries count as labor
                    // periods.
                    var historiaLaboral = _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(codEmpleado).FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);

                    // Private-fund periods are normalized against the cut-off date first. When the
                    // employee's regime is listed under LEY33DE1985 (default "202"), funds listed
                    // in CODFONPRIVADO are then dropped.
                    var fondoP = _prestacionPensionPrc.CargarHistoriaFondosNormalizadas(_prestacionPensionPrc.CargarHistoriaFondosPrivados(codPrestacion), fechaCorte);

                    if (mpinf.CODREGIMENPENSION.HasValue && regimenFondosPrivados.Contains(mpinf.CODREGIMENPENSION.Value))
                        fondoP = fondoP.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));

                    // Fund periods join the labor history carrying only start and end dates, so
                    // they subtract no absence days.
                    historiaLaboral.AddRange(fondoP.Select(x => new HistoriaLabConsolidada_MPP { FECHAINI = x.FechaIni, FECHAFIN = x.FechaFin }));

                    var lista = _historiaLabConsolidadaPrc.CargarHistoriaLabNormalizada(historiaLaboral, fechaCorte);
                    foreach (var item in lista)
                    {
                        // An open-ended period counts up to the cut-off date.
                        var fechaFin = item.FECHAFIN ?? fechaCorte;
                        // Each period contributes its day difference minus its absence days.
                        // Periods are taken in the order the normalizer returns them.
                        var dc = Fecha_TO.DiferenciaDias(item.FECHAINI, fechaFin) - Convert.ToInt32(item.DIASAUSENCIAS ?? 0);
                        total += dc;

                        if (total >= diascotizado)
                        {
                            // Stops at the period that crosses the target and adds only the days
                            // still needed from its start. For example, with a target of 100 and
                            // periods of 60 and 50 days, total becomes 110 in the second period,
                            // so its start gets 50 − 10 = 40 days added.
                            fechaStatus = Fecha_TO.SumaDias30(item.FECHAINI, dc - (total - diascotizado));
                            break;
                        }
                    }
                }
            }

            return fechaStatus;
        }

        /// <summary>
        /// Newer contributed-days rule. It counts normalized private-fund periods in start-date
        /// order. Colpensiones periods count by their reported weeks, and others by date span less
        /// absences. When the history runs out before the target, the missing days are added past
        /// the start of the last period. It returns default(DateTime) when diascotizado is 0 or
        /// less or when there are no periods.
        /// </summary>
        public DateTime ObtenerFechaXDiasCotizadosNew(int diascotizado, decimal codPrestacion, decimal codTipoPension, DateTime fechaCorte)
        {
            var fechaStatus = new DateTime();

            if (diascotizado > 0)
            {
                // The employee comes from the prestación's info row, not from a parameter.
                var mpinf = _prestacionPensionPrc.SeleccionarPrestacionInfo(codPrestacion);
                var historiaLaboral = _historiaLabConsolidadaPrc.SeleccionarListaXEmpleado(mpinf.CODEMPLEADO).FindAll(x => x.ESNOVEDADVINCULACION == "S" && !x.EsNovedadRetiro);
                var fondoPrivado = _prestacionPensionPrc.CargarHistoriaFondosPrivados(codPrestacion);
                var regimenFondosPrivados = _prestacionPensionPrc.ObtenerArrayDecimal("LEY33DE1985", "202");
                // Select is lazy, so the setting is parsed only when Contains runs inside the
                // loop, and only for periods that carry a fund code. A non-numeric entry
                // throws there, not here.
                var codFondosColpensiones = _prestacionPensionPrc.CodigosFondoColpensiones();
                var fondosprivados = _prestacionPensionPrc.ObtenerArrayDecimal("CODFONPRIVADO", "");

                // In this version excluded funds are removed before normalization, so they cannot
                // shape the normalized periods.
                if (mpinf.CODREGIMENPENSION.HasValue && regimenFondosPrivados.Contains(mpinf.CODREGIMENPENSION.Value)) fondoPrivado = fondoPrivado.FindAll(x => !fondosprivados.Contains(x.CodFondoPrivado));
                var lFondosPrivadosNormalizado = _prestacionPensionPrc.CargarHistoriaFondosNormalizadas(fondoPrivado, fechaCorte);
                var lHistoriaLabNormalizada = new List<HistoriaLabConsolidada_MPP>();
                // The list counted below is built from the normalized fund periods. It keeps the
                // fund code and reported weeks, which the loop needs to tell Colpensiones periods
                // apart.
                lHistoriaLabNormalizada.AddRange(lFondosPrivadosNormalizado.Select(x => new HistoriaLabConsolidada_MPP { FECHAINI = x.FechaIni, FECHAFIN = x.FechaFin, CodFondoPrivado = x.CodFondoPrivado, CodPensionFondoPrivado = x.CodPensionFondoPrivado, Semanas = x.Semanas }));

                var listaLaboralNormalizada = _historiaLabConsolidadaPrc.CargarHistoriaLabNormalizada(lHistoriaLabNormalizada, fechaCorte);
                if (listaLaboralNormalizada != null && listaLaboralNormalizada.Any())
                {
                    var fechaIniPeriodo = new DateTime();
                    var diasPeriodoLaboral = 0;
                    var diasCotizadosAcumula = 0;

                    // Ordering by start date makes the crossing period the chronologically first
                    // one to reach the target.
                    foreach (var item in listaLaboralNormalizada.OrderBy(x => x.FECHAINI))
                    {
                        fechaIniPeriodo = item.FECHAINI;
                        var fechaFinPeriodo = item.FECHAFIN ?? fechaCorte;

                        // For a Colpensiones fund, the reported weeks times 7 replace the date
                        // span, and missing weeks count as 0. For example, 10 weeks count as 70
                        // days whatever the dates say.
                        if (item.CodFondoPrivado.HasValue && codFondosColpensiones.Contains(item.CodFondoPrivado.Value)) diasPeriodoLaboral = Convert.ToInt32((item.Semanas ?? 0) * 7);
                        else diasPeriodoLaboral = Fecha_TO.DiferenciaDias(fechaIniPeriodo, fechaFinPeriodo) - Convert.ToInt32(item.DIASAUSENCIAS ?? 0);

                        // A period starting after the cut-off date counts 0 days, and a negative
                        // count (absences exceeding the span) is clamped to 0.
                        diasPeriodoLaboral = fechaIniPeriodo > fechaCorte ? 0 : diasPeriodoLaboral > 0 ? diasPeriodoLaboral : 0;

                        diasCotizadosAcumula += diasPeriodoLaboral;

                        if (diasCotizadosAcumula >= diascotizado)
                        {
                            // Same rule as the older path: add only the days still needed inside
                            // the crossing period. For example, target 100 with 80 accumulated and
                            // a 30-day period gives 110, so 30 − 10 = 20 days from that period's
                            // start.
                            fechaStatus = Fecha_TO.SumaDias30(fechaIniPeriodo, diasPeriodoLaboral - (diasCotizadosAcumula - diascotizado));
                            break;
                        }
                    }

                    // When the history falls short, the last period's own days plus the shortfall
                    // are added from its start. For example, with 80 of 100 accumulated and a last
                    // period of 30 days, 30 + 20 = 50 days are added to that period's start.
                    if (diasCotizadosAcumula < diascotizado) //Tomamos el último rango de fechas inicio y fin, sumamos si falta días.
                    {
                        var diasFaltantes = diasPeriodoLaboral + (diascotizado - diasCotizadosAcumula);
                        fechaStatus = Fecha_TO.SumaDias30(fechaIniPeriodo, diasFaltantes);
                    }
                }
            }

            return fechaStatus;
        }

        /// <summary>
        /// Passthrough; a null result means no retirement date is recorded. ValidarRetiro, type 15,
        /// type 13 and effectiveness for type 10 depend on that null.
        /// </summary>
        public DateTime? ObtenerFechaRetiro(decimal codPrestacion, string cadenaConexion = "")
        {
            return _solicitudPrestacionPensionBD.ObtenerFechaRetiro(codPrestacion, cadenaConexion);
        }
        /// <summary>
        /// Uses DateTime.AddYears. For example, a birth date of February 29 plus a number of years
        /// that lands in a non-leap year gives February 28.
        /// </summary>
        public DateTime ObtenerFechaXEdad(DateTime fechaNacimiento, int anios)
        {
            return fechaNacimiento.AddYears(anios);
        }

        /// <summary>
        /// Applies the type the employee chose instead of deriving it, then recounts days just as
        /// DefinirTipoPension does. The beneficiary check runs first, and a missing choice throws
        /// before any field changes.
        /// </summary>
        public void DefinirTipoPensionElegida(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension, decimal codEmpleado)
        {
            var codEmpleados = new List<decimal> { codEmpleado };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(codEmpleados);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);

            ValidarBeneficiario(solicitudPrestacionPension.CodPrestacion);

            if (!solicitudPrestacionPension.CodTipoPensionElegidaEmp.HasValue) throw new ApplicationException("El tipo de pensión elegido no es válido");
            solicitudPrestacionPension.CodTipoPension = solicitudPrestacionPension.CodTipoPensionElegidaEmp.Value;
            solicitudPrestacionPension.CodSubTipoPension = null;
            solicitudPrestacionPension.SubTipoPension = solicitudPrestacionPension.CodSubTipoPension.HasValue ? _prestacionPensionPrc.SeleccionarSubTipoPension(solicitudPrestacionPension.CodSubTipoPension.Value)?.SUBTIPOPENSION : string.Empty;
            solicitudPrestacionPension.TipoPension = _prestacionPensionPrc.SeleccionarTipoPension(solicitudPrestacionPension.CodTipoPension)?.TIPOPENSION;
            // The request stays flagged as of unknown type while no longer pending. That
            // combination records that the type came from the employee's choice, and it is saved
            // as ESTIPOPENSIONDESCONOCIDO = "S".
            solicitudPrestacionPension.EsTipoPensionDesconocido = true;
            solicitudPrestacionPension.TipoPensionPendiente = false;


            var fechaStatus = ObtenerFechaStatus(solicitudPrestacionPension, cadenaConexion);

            var totalDiasCotizado = _prestacionPensionPrc.ObtenerDiasTotal(codEmpleado, solicitudPrestacionPension.CodPrestacion, null, false, true, true, fechaStatus);
            solicitudPrestacionPension.TotalSemanasCotizadas = decimal.Round(totalDiasCotizado / 7m, 2);
            solicitudPrestacionPension.DiasCotizado = totalDiasCotizado;
            solicitudPrestacionPension.Empleado.DIASCOTIZADOS = totalDiasCotizado;
            solicitudPrestacionPension.DiasAus = _prestacionPensionPrc.ObtenerDiasAusTotal(codEmpleado, solicitudPrestacionPension.CodPrestacion, null, fechaStatus);

            solicitudPrestacionPension.DiasCetil = null;
        }
        /// <summary>
        /// Saves the request. It resolves the connection, checks update permission, validates
        /// retirement and stores category-specific representative data. Unless esEditar is true, it
        /// also computes the dates, saves the day totals, builds the pension record and advances
        /// the workflow step. With esEditar, only the category-specific representative save can
        /// write anything.
        /// </summary>
        public void GuardarSolicitudPrestacionPension(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension, bool esEditar = false)
        {
            var prestacion = _prestacionPrc.Seleccionar(solicitudPrestacionPension.CodPrestacion);
            var codEmpleados = new List<decimal> { prestacion.CODEMPLEADO };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(codEmpleados);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);

            // The permission check comes after the prestación and connection lookups but before
            // any validation or write.
            _prestacionPrc.ValidarPermiso(Motor, "PensionGuardar", "U");

            // Runs before any write, so a type that requires retirement fails without touching the
            // representative or the pension record.
            ValidarRetiro(solicitudPrestacionPension.CodPrestacion, solicitudPrestacionPension.CodTipoPension, solicitudPrestacionPension.TipoPension, cadenaConexion);

            string activarFecDes = null;
            string pensionOtraEntidad = null;

            var esDocentePublico = false;
            var esDocenteFallecido = false;
            var esDocenteInvalidez = false;

            // Sets the workflow flags passed to TransaccionSiguientePaso. The death and
            // other-entity flags get "S"/"N" only for the deceased category and stay null for the
            // others.
            switch (solicitudPrestacionPension.CategoriaPension)
            {
                case EnumCategoriaPension_TO.Docente:
                    esDocentePublico = true;
                    break;
                case EnumCategoriaPension_TO.Fallecido:
                    esDocenteFallecido = true;
                    activarFecDes = solicitudPrestacionPension.ActivoFechaDeceso ? "S" : "N";
                    pensionOtraEntidad = solicitudPrestacionPension.PensionOtraEntidad ? "S" : "N";
                    // The representative is saved immediately, after the beneficiary check and
                    // even when esEditar is true, so it is written before the main record.
                    GuardarSolicitudPrestacionPensionFallecido(solicitudPrestacionPension);
                    break;
                case EnumCategoriaPension_TO.Invalidez:
                    esDocenteInvalidez = true;
                    // For disability, the representative is saved only when the applicant is not
                    // the employee (EsUsuarioExt, set on load).
                    if (solicitudPrestacionPension.EsUsuarioExt) GuardarSolicitudPrestacionPensionInvalidez(solicitudPrestacionPension);
                    break;
            }

            if (!esEditar)
            {
                var rol = string.Empty;
                var codEstadoPension = _prestacionPensionPrc.ObtenerEstadoPensionXEstado(solicitudPrestacionPension.CodEstadoPrestacion);
                // A documents user is resolved only for state 1.
                if (1 == solicitudPrestacionPension.CodEstadoPrestacion)
                {
                    rol = _prestacionPensionPrc.ObtenerUsuarioDocumentos(solicitudPrestacionPension.CodPrestacion,
                        solicitudPrestacionPension.CodTipoPension, cadenaConexion);
                }

                // The dates are chained: the status date feeds effectiveness, and prescription may
                // then replace effectiveness. Changing the type on the view model changes all
                // three.
                var fechaStatus = ObtenerFechaStatus(solicitudPrestacionPension, cadenaConexion);
                var fechaEfictividad = ObtenerFechaEfictividad(solicitudPrestacionPension.CodPrestacion, solicitudPrestacionPension.CodTipoPension, fechaStatus, cadenaConexion);
                var fechaPrescripcion = ObtenerFechaPrescripcion(solicitudPrestacionPension.Empleado.CODEMPLEADO, fechaEfictividad);
                // When prescription applies, the effective date moves forward to the prescription
                // limit. Otherwise the computed effectiveness stays.
                fechaEfictividad = fechaPrescripcion ?? fechaEfictividad;

                var cuotaParte = _prestacionPensionPrc.EsCuotaParte(solicitudPrestacionPension.CodPrestacion);

                // Day totals are saved against the new status date before the pension record is
                // built.
                _prestacionPensionPrc.GuardarDiasTotal(solicitudPrestacionPension.Empleado.CODEMPLEADO, solicitudPrestacionPension.CodPrestacion, fechaStatus, solicitudPrestacionPension.CodTipoPension);

                var prestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(solicitudPrestacionPension.CodPrestacion);
                // The existing record is read to keep its original request date and original type.
                // A record with no stored request date gets the current time.
                var mpprestacionPension = new PrestacionPension_MPE
                {
                    CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                    CODTIPOPENSION = solicitudPrestacionPension.CodTipoPension,
                    CODSUBTIPOPENSION = solicitudPrestacionPension.CodSubTipoPension,
                    CODESTADOPRESTACIONPENSION = codEstadoPension,
                    NUMCUENTA = solicitudPrestacionPension.NumCuenta,
                    CODCUENTATIPO = solicitudPrestacionPension.CodCuentaTipo,
                    CODBANCO = solicitudPrestacionPension.CodBanco,
                    EMAILALTERNO = solicitudPrestacionPension.EmailAlterno,
                    ACTIVOFECHADECESO = activarFecDes,
                    PENSIONOTRAENTIDAD = pensionOtraEntidad,
                    CODFONDOOTRAPENSION = solicitudPrestacionPension.CodFondoOtraPension,
                    FECHAOTRAPENSION = solicitudPrestacionPension.FechaOtraPension,
                    FECHADECESO = solicitudPrestacionPension.FechaDeceso,
                    PORCENTAJECAPACIDADLABORAL = !string.IsNullOrWhiteSpace(solicitudPrestacionPension.TxtPorcentajeCapacidadLaboral) ? UtilHG_TO.ObtenerTexto2Decimal(solicitudPrestacionPension.TxtPorcentajeCapacidadLaboral) : solicitudPrestacionPension.PorcentajeCapacidadLaboral,
                    PORCENTAJEDEFICIENCIA = !string.IsNullOrWhiteSpace(solicitudPrestacionPension.TxtPorcentajeDeficiencia) ? UtilHG_TO.ObtenerTexto2Decimal(solicitudPrestacionPension.TxtPorcentajeDeficiencia) : solicitudPrestacionPension.PorcentajeDeficiencia,
                    CODMOTIVOINVALIDEZ = solicitudPrestacionPension.CodMotivoInvalidez,
                    FECHADICTAMEN = solicitudPrestacionPension.FechaDictamen,
                    FECHAESTRUCTURACION = solicitudPrestacionPension.FechaEstructuracion,
                    FECHASOLICITUD = prestacionPension?.FECHASOLICITUD ?? DateTime.Now,
                    FECHASTATUS = fechaStatus,
                    FECHAEFECTIVIDAD = fechaEfictividad,
                    FECHAPRESCRIPCION = fechaPrescripcion,
                    SEMANASCOTIZADAS = solicitudPrestacionPension.TotalSemanasCotizadas,
                    DIASCOTIZADOS = solicitudPrestacionPension.DiasCotizado,
                    DIASAUS = solicitudPrestacionPension.DiasAus,
                    DIASAUSTOTAL = solicitudPrestacionPension.DiasAus,
                    ESCUOTAPARTE = cuotaParte,
                    ESTIPOPENSIONDESCONOCIDO = solicitudPrestacionPension.EsTipoPensionDesconocido ? "S" : "N",
                    CODTIPOPENSIONELEGIDAEMP = solicitudPrestacionPension.CodTipoPensionElegidaEmp,
                    TIPOPENSIONELEGIDAOBS = solicitudPrestacionPension.TipoPensionElegidaObs,
                    DIASCETIL = solicitudPrestacionPension.DiasCetil,
                    DIASINCAPACIDAD = solicitudPrestacionPension.DiasIncapacidad,
                    CODTIPOPENSIONORIGINAL = prestacionPension.CODTIPOPENSIONORIGINAL,
                };

                // The original type is set only once: the first time a known type is saved while
                // none is stored. Later saves keep the stored value.
                if (!solicitudPrestacionPension.EsTipoPensionDesconocido && !prestacionPension.CODTIPOPENSIONORIGINAL.HasValue) mpprestacionPension.CODTIPOPENSIONORIGINAL = solicitudPrestacionPension.CodTipoPension;

                // Hands the record to the workflow as a completed step, with the category flags
                // computed above.
                _prestacionPrc.TransaccionSiguientePaso(mpprestacionPension, solicitudPrestacionPension.CodProcesoPrestacionPension, EnumEstadoPaso_TO.Completo, true, esDocentePublico, esDocenteFallecido, esDocenteInvalidez);
            }
        }

        /// <summary>
        /// Types listed in PREPEN_TIPOPENSOLRET (default "13,14") require a recorded retirement
        /// date. The error message names the type using the tipoPension text passed in.
        /// </summary>
        private void ValidarRetiro(decimal codPrestacion, decimal codTipoPension, string tipoPension, string cadenaConexion)
        {
            var tipoPenConfigRetiro = _prestacionPrc.ObtenerListaDecimalConfig(Motor, "PREPEN_TIPOPENSOLRET", "13,14");
            if (tipoPenConfigRetiro.Contains(codTipoPension))
                if (!ObtenerFechaRetiro(codPrestacion, cadenaConexion).HasValue)
                    throw new ApplicationException("Para el tipo de pensión " + tipoPension + " el docente debe estar retirado.");
        }

        /// <summary>
        /// Checks beneficiaries, then upserts the legal representative keyed by CODPRESTACION.
        /// RepresentanteLegal must be set on the view model.
        /// </summary>
        public void GuardarSolicitudPrestacionPensionFallecido(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension)
        {
            ValidarBeneficiario(solicitudPrestacionPension.CodPrestacion);

            var mpensionRepresenLegal = new PensionRepresenLegal_MPE
            {
                CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                NOMBRE1 = solicitudPrestacionPension.RepresentanteLegal.NOMBRE1,
                NOMBRE2 = solicitudPrestacionPension.RepresentanteLegal.NOMBRE2,
                APELLIDO1 = solicitudPrestacionPension.RepresentanteLegal.APELLIDO1,
                APELLIDO2 = solicitudPrestacionPension.RepresentanteLegal.APELLIDO2,
                CODTIPODOCUMENTO = solicitudPrestacionPension.RepresentanteLegal.CODTIPODOCUMENTO,
                NUMDOCUMENTO = solicitudPrestacionPension.RepresentanteLegal.NUMDOCUMENTO,
                INDICARELACIONSOLICITANTE = solicitudPrestacionPension.RepresentanteLegal.INDICARELACIONSOLICITANTE,
                DIRECCION = solicitudPrestacionPension.RepresentanteLegal.DIRECCION,
                CODCIUDAD = solicitudPrestacionPension.RepresentanteLegal.CODCIUDAD,
                MOVIL = solicitudPrestacionPension.RepresentanteLegal.MOVIL,
                TELEFONO = solicitudPrestacionPension.RepresentanteLegal.TELEFONO,
                EMAIL = solicitudPrestacionPension.RepresentanteLegal.EMAIL,
                NUMTARJETAPROFESIONAL = solicitudPrestacionPension.RepresentanteLegal.NUMTARJETAPROFESIONAL,
            };

            // Upsert: insert when no representative exists for the prestación, otherwise update
            // the existing one with all fields from the view model.
            var mpensionRepresenLegalBd = _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(solicitudPrestacionPension.CodPrestacion);
            if (mpensionRepresenLegalBd == null)
            {
                _solicitudPrestacionPensionBD.InsertarPensionRepresentanteLegal(mpensionRepresenLegal);
            }
            else
            {
                _solicitudPrestacionPensionBD.ActualizarPensionRepresentanteLegal(mpensionRepresenLegal);
            }
        }

        /// <summary>
        /// Same representative upsert as for deceased applicants, but without the beneficiary
        /// check.
        /// </summary>
        public void GuardarSolicitudPrestacionPensionInvalidez(SolicitudPrestacionPensionViewModel_TO solicitudPrestacionPension)
        {
            var mpensionRepresenLegal = new PensionRepresenLegal_MPE
            {
                CODPRESTACION = solicitudPrestacionPension.CodPrestacion,
                NOMBRE1 = solicitudPrestacionPension.RepresentanteLegal.NOMBRE1,
                NOMBRE2 = solicitudPrestacionPension.RepresentanteLegal.NOMBRE2,
                APELLIDO1 = solicitudPrestacionPension.RepresentanteLegal.APELLIDO1,
                APELLIDO2 = solicitudPrestacionPension.RepresentanteLegal.APELLIDO2,
                CODTIPODOCUMENTO = solicitudPrestacionPension.RepresentanteLegal.CODTIPODOCUMENTO,
                NUMDOCUMENTO = solicitudPrestacionPension.RepresentanteLegal.NUMDOCUMENTO,
                INDICARELACIONSOLICITANTE = solicitudPrestacionPension.RepresentanteLegal.INDICARELACIONSOLICITANTE,
                DIRECCION = solicitudPrestacionPension.RepresentanteLegal.DIRECCION,
                CODCIUDAD = solicitudPrestacionPension.RepresentanteLegal.CODCIUDAD,
                MOVIL = solicitudPrestacionPension.RepresentanteLegal.MOVIL,
                TELEFONO = solicitudPrestacionPension.RepresentanteLegal.TELEFONO,
                EMAIL = solicitudPrestacionPension.RepresentanteLegal.EMAIL,
                NUMTARJETAPROFESIONAL = solicitudPrestacionPension.RepresentanteLegal.NUMTARJETAPROFESIONAL,
            };

            var mpensionRepresenLegalBd = _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(solicitudPrestacionPension.CodPrestacion);
            if (mpensionRepresenLegalBd == null)
            {
                _solicitudPrestacionPensionBD.InsertarPensionRepresentanteLegal(mpensionRepresenLegal);
            }
            else
            {
                _solicitudPrestacionPensionBD.ActualizarPensionRepresentanteLegal(mpensionRepresenLegal);
            }
        }

        /// <summary>
        /// Effectiveness defaults to the day after the status date. Type 15 starts on the status
        /// date itself. Type 10 uses the retirement date when one exists and otherwise keeps the
        /// day after. The result then goes through CorregirFechaEfectividad.
        /// </summary>
        public DateTime ObtenerFechaEfictividad(decimal codPrestacion, decimal codTipoPension, DateTime fechaStatus, string cadenaConexion = "")
        {
            var fechaEfictividad = fechaStatus.AddDays(1);
            if (codTipoPension == 15) fechaEfictividad = fechaStatus; //(19/02/2021) Excepción financiera, el pago de la pensión de Vejez anticipada será desde la fecha status.
            if (codTipoPension == 10)
            {
                fechaEfictividad = ObtenerFechaRetiro(codPrestacion, cadenaConexion) ?? fechaEfictividad;
            }

            return CorregirFechaEfectividad(fechaEfictividad);
        }

        /// <summary>
        /// Moves a 31st, or a February 29, one day forward, giving the 1st of the next month or
        /// March 1. For example, a status date on April 30 gives effectiveness on May 1 unchanged,
        /// while one on May 30 gives May 31, which becomes June 1.
        /// </summary>
        private static DateTime CorregirFechaEfectividad(DateTime fecha)
        {
            //No se puede crear fechas como el 31 de abril, 29 de febrero de 2022, etc.
            if (fecha.Day == 31 || (fecha.Month == 2 && fecha.Day == 29))
            {
                return fecha.AddDays(1);
            }

            return fecha;
        }

        /// <summary>
        /// Returns a later effective date when the computed one is older than the prescription
        /// window. It returns null when no change applies. The window is FECHAPRESCRIPCION years,
        /// default "3", back from today.
        /// </summary>
        public DateTime? ObtenerFechaPrescripcion(decimal codEmpleado, DateTime fechaEfictividad)
        {
            // States that count as approved come from ESTPRESCRIPCION. With the default empty
            // setting, no earlier pension qualifies and the window always ends at today minus N
            // years.
            var estados = _prestacionPensionPrc.ObtenerArrayDecimal("ESTPRESCRIPCION", "");

            List<PrestacionPension_MPE> prestacionLista = _prestacionPensionPrc.SeleccionarPrestacionXEmpleado(codEmpleado);
            prestacionLista = prestacionLista.FindAll(x => estados.Contains(x.CODESTADOPRESTACIONPENSION)); //# El estado ha sido aprobado

            DateTime? limitePension = null;

            var obteneObteConfiguracionPrestacionPension = _prestacionPensionPrc.ConfiguracionPrestacionPension(Motor, "FECHAPRESCRIPCION", "3");
            // For example, with N = 3 the limit is today minus 3 years. Any effective date before
            // that is affected by prescription.
            limitePension = DateTime.Today.AddYears(Convert.ToInt32(obteneObteConfiguracionPrestacionPension) * -1);
            if (fechaEfictividad < limitePension)
            {
                //Suponiendo que la fecha de status es '01/08/2020'
                //Se tiene que buscar pensiones aprobadas anteriores a '01/08/2017'
                //Sino se encrontró pensiones aprobadas anteriores a '01/08/2017', la fecha efectividad sigue siendo la misma '01/08/2020'
                foreach (var itemLista in prestacionLista.OrderByDescending(a => a.FECHASOLICITUD))
                {
                    //OBTENER ULTIMA PENSION APROBADA DENTRO DE 3 AÑOS
                    if (itemLista.FECHASOLICITUD >= limitePension)
                    {
                        // Requests are walked newest first. An approved request dated on or after
                        // the current limit moves the limit back to its own request date minus N
                        // years, and later (older) requests are compared against that new limit,
                        // so a chain of approvals can push the limit further back.
                        limitePension = itemLista.FECHASOLICITUD.Value.AddYears(Convert.ToInt32(obteneObteConfiguracionPrestacionPension) * -1);
                    }
                }

                // The limit is returned only if the effective date is still before it after the
                // walk. Otherwise the older date stands and null is returned.
                if (fechaEfictividad < limitePension) return limitePension;
            }

            return null;
        }

        /// <summary>
        /// Load for the deceased category. It follows the same steps as the teacher load, but skips
        /// the invalidity, substitution, CETIL-message and state-option settings and marks the
        /// category as Fallecido.
        /// </summary>
        public SolicitudPrestacionPensionViewModel_TO CargarSolicitudPensionFallecido(decimal codProcesoPension)
        {
            _prestacionPrc.ValidarPermiso(Motor, "PrestacionPension", "S");
            var result = new SolicitudPrestacionPensionViewModel_TO { CodProcesoPrestacionPension = codProcesoPension };
            var _procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor);
            var mprocesoPrestacionPension = _procesoPrestacionPensionPrc.Seleccionar(codProcesoPension);
            var prestacion = _prestacionPrc.Seleccionar(mprocesoPrestacionPension.CODPRESTACION);
            var codEmpleados = new List<decimal> { prestacion.CODEMPLEADO };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(codEmpleados);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            var mprestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(mprocesoPrestacionPension.CODPRESTACION);
            result.CodPrestacion = mprocesoPrestacionPension.CODPRESTACION;
            result.CodEstadoPrestacion = mprestacionPension.CODESTADOPRESTACIONPENSION;
            var prestacionPrc = new PrestacionPrc(Motor);
            result.Empleado = prestacionPrc.SeleccionarEmpleadoPrestacion(mprocesoPrestacionPension.CODPRESTACION, cadenaConexion);
            var mpensionRepresenLegal = _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(mprocesoPrestacionPension.CODPRESTACION);
            if (mpensionRepresenLegal != null)
            {
                result.RepresentanteLegal = mpensionRepresenLegal;
                result.DireccionM.DireccionCompleta = mpensionRepresenLegal.DIRECCION;
            }
            result.CodBanco = mprestacionPension.CODBANCO;
            result.CodCuentaTipo = mprestacionPension.CODCUENTATIPO;
            result.NumCuenta = mprestacionPension.NUMCUENTA;
            // The category set here is what GuardarSolicitudPrestacionPension switches on to save
            // the representative and the death flags.
            result.CategoriaPension = EnumCategoriaPension_TO.Fallecido;
            // The order check receives the prestación code from the process record; the teacher
            // load uses the prestación record's code.
            result.EsOrdenValido = EsOrdenValido(mprocesoPrestacionPension.CODPRESTACION, mprestacionPension.CODESTADOPRESTACIONPENSION, codEntidad);
            result.CertificaTexto = _prestacionPrc.ObtenerMensaje("SOPEPRCER", cadenaConexion);
            result.AutorizaTexto = _prestacionPrc.ObtenerMensaje("SOPEPRAUT", cadenaConexion);

            var mpinf = _prestacionPensionPrc.SeleccionarPrestacionInfo(mprocesoPrestacionPension.CODPRESTACION);
            result.FechaDeceso = mprestacionPension.FECHADECESO;
            result.EmailAlterno = mprestacionPension.EMAILALTERNO;
            result.CodCertificado = mprestacionPension.CODCERTIFICACION;
            result.TotalSemanasCotizadas = mprestacionPension.SEMANASCOTIZADAS;
            result.DiasCotizado = mprestacionPension.DIASCOTIZADOS;
            result.DiasAus = mprestacionPension.DIASAUS;
            result.ActivoFechaDeceso = mprestacionPension.ACTIVOFECHADECESO == "S";
            result.PensionOtraEntidad = mprestacionPension.PENSIONOTRAENTIDAD == "S";
            result.CodFondoOtraPension = mprestacionPension.CODFONDOOTRAPENSION;
            result.FechaUltimoIngreso = _prestacionPensionPrc.SeleccionarVinculacion(mpinf.NUMVINCULACION ?? 0, cadenaConexion).FECHAINGRESOEMPRESA;
            result.FechaOtraPension = mprestacionPension.FECHAOTRAPENSION;
            result.CodTipoPension = mprestacionPension.CODTIPOPENSION;
            result.TipoPension = _prestacionPensionPrc.SeleccionarTipoPension(mprestacionPension.CODTIPOPENSION)?.TIPOPENSION;
            result.TipoPensionPendiente = mprestacionPension.CODTIPOPENSION == 91 || mprestacionPension.CODTIPOPENSION == 92 || mprestacionPension.CODTIPOPENSION == 93;

            result.Empleado.DIASCOTIZADOS = mprestacionPension.DIASCOTIZADOS;
            result.Empleado.FECHAPOSESION = ObtenerFechaPosesion(mprestacionPension.CODPRESTACION, cadenaConexion);
            result.Empleado.CODDANE = ObtenerCodigoDane(mpinf.CODDEPENDENCIA, cadenaConexion);

            result.CodSubTipoPension = mprestacionPension.CODSUBTIPOPENSION;
            result.SubTipoPension = mprestacionPension.CODSUBTIPOPENSION.HasValue ? _prestacionPensionPrc.SeleccionarSubTipoPension(mprestacionPension.CODSUBTIPOPENSION.Value)?.SUBTIPOPENSION : null;
            result.Suspendido = mprestacionPension.SUSPENDIDO;

            //PENIEXT
            result.EsTipoPensionDesconocido = mprestacionPension.ESTIPOPENSIONDESCONOCIDO == "S";
            result.CodTipoPensionElegidaEmp = mprestacionPension.CODTIPOPENSIONELEGIDAEMP;
            result.TipoPensionElegidaObs = mprestacionPension.TIPOPENSIONELEGIDAOBS;
            result.TipoPensionCambiarMensaje = _prestacionPrc.ObtenerMensaje("PREPEN_CAMMEN", cadenaConexion);
            if (mprestacionPension.CODTIPOPENSIONELEGIDAEMP.HasValue) result.TipoPensionElegidaEmp = _prestacionPensionPrc.SeleccionarTipoPension(mprestacionPension.CODTIPOPENSIONELEGIDAEMP.Value)?.TIPOPENSION;


            result.DiasCetil = mprestacionPension.DIASCETIL;
            var obLista = _prestacionPrc.SeleccionarObservacionLista(mprocesoPrestacionPension.CODPRESTACION);
            result.ObservacionEmpleadoLista = obLista?.Where(x => x.MOSTRARAEMPLEADO == "S")?.ToList(); //Mostrar solo aquellas observaciones configuradas para visualizarlas en el solicitante
            return result;
        }


        /// <summary>
        /// Load for the disability category. It adds dictamen, structuring and percentage data,
        /// incapacity days and whether the applicant is someone other than the employee.
        /// </summary>
        public SolicitudPrestacionPensionViewModel_TO CargarSolicitudPensionInvalidez(decimal codProcesoPension)
        {
            _prestacionPrc.ValidarPermiso(Motor, "PrestacionPension", "S");
            var result = new SolicitudPrestacionPensionViewModel_TO { CodProcesoPrestacionPension = codProcesoPension };
            var _procesoPrestacionPensionPrc = new ProcesoPrestacionPensionPrc(Motor);
            var mprocesoPrestacionPension = _procesoPrestacionPensionPrc.Seleccionar(codProcesoPension);
            var prestacion = _prestacionPrc.Seleccionar(mprocesoPrestacionPension.CODPRESTACION);
            var codEmpleados = new List<decimal> { prestacion.CODEMPLEADO };
            var codEntidad = _prestacionPensionPrc.ObtenerUltimaEntidad(codEmpleados);
            var cadenaConexion = _prestacionPensionPrc.ObtenerCadenaConexion(Motor, codEntidad);
            var mprestacionPension = _prestacionPensionPrc.SeleccionarPrestacionPension(mprocesoPrestacionPension.CODPRESTACION);
            result.CodPrestacion = mprocesoPrestacionPension.CODPRESTACION;
            result.CodEstadoPrestacion = mprestacionPension.CODESTADOPRESTACIONPENSION;
            var prestacionPrc = new PrestacionPrc(Motor);
            result.Empleado = prestacionPrc.SeleccionarEmpleadoPrestacion(mprocesoPrestacionPension.CODPRESTACION, cadenaConexion);
            var mpensionRepresenLegal = _solicitudPrestacionPensionBD.ObtenerPensionRepresentanteLegal(mprocesoPrestacionPension.CODPRESTACION);
            if (mpensionRepresenLegal != null)
            {
                result.RepresentanteLegal = mpensionRepresenLegal;
                result.DireccionM.DireccionCompleta = mpensionRepresenLegal.DIRECCION;
            }
            result.CodBanco = mprestacionPension.CODBANCO;
            result.CodCuentaTipo = mprestacionPension.CODCUENTATIPO;
            result.NumCuenta = mprestacionPension.NUMCUENTA;
            result.CategoriaPension = EnumCategoriaPension_TO.Invalidez;
            result.EsOrdenValido = EsOrdenValido(mprocesoPrestacionPension.CODPRESTACION, mprestacionPension.CODESTADOPRESTACIONPENSION, codEntidad);
            result.CertificaTexto = _prestacionPrc.ObtenerMensaje("SOPEPRCER", cadenaConexion);
            result.AutorizaTexto = _prestacionPrc.ObtenerMensaje("SOPEPRAUT", cadenaConexion);
            var mpinf = _prestacionPensionPrc.SeleccionarPrestacionInfo(mprocesoPrestacionPension.CODPRESTACION);
            result.FechaDeceso = mprestacionPension.FECHADECESO;
            result.EmailAlterno = mprestacionPension.EMAILALTERNO;
            result.CodCertificado = mprestacionPension.CODCERTIFICACION;
            result.TotalSemanasCotizadas = mprestacionPension.SEMANASCOTIZADAS;
            result.DiasCotizado = mprestacionPension.DIASCOTIZADOS;
            result.DiasAus = mprestacionPension.DIASAUS;
            result.FechaDictamen = mprestacionPension.FECHADICTAMEN;
            result.FechaEstructuracion = mprestacionPension.FECHAESTRUCTURACION;
            result.PorcentajeCapacidadLaboral = mprestacionPension.PORCENTAJECAPACIDADLABORAL;
            // Filled so that the text field has a value on save. There, a non-blank text takes
            // precedence over the numeric percentage and is parsed back with
            // UtilHG_TO.ObtenerTexto2Decimal.
            result.TxtPorcentajeCapacidadLaboral = mprestacionPension.PORCENTAJECAPACIDADLABORAL?.ToString();
            result.PorcentajeDeficiencia = mprestacionPension.PORCENTAJEDEFICIENCIA;
            result.CodMotivoInvalidez = mprestacionPension.CODMOTIVOINVALIDEZ;
            result.FechaUltimoIngreso = _prestacionPensionPrc.SeleccionarVinculacion(mpinf.NUMVINCULACION ?? 0, cadenaConexion).FECHAINGRESOEMPRESA;
            result.CodTipoPension = mprestacionPension.CODTIPOPENSION;
            result.TipoPension = _prestacionPensionPrc.SeleccionarTipoPension(mprestacionPension.CODTIPOPENSION)?.TIPOPENSION;
            result.TipoPensionPendiente = mprestacionPension.CODTIPOPENSION == 91 || mprestacionPension.CODTIPOPENSION == 92 || mprestacionPension.CODTIPOPENSION == 93;
            // True when the applicant recorded on the pension differs from the employee. The save
            // path then stores the legal representative.
            result.EsUsuarioExt = mpinf.CODEMPLEADO != mprestacionPension.CODSOLICITANTE;

            result.Empleado.DIASCOTIZADOS = mprestacionPension.DIASCOTIZADOS;
            result.Empleado.FECHAPOSESION = ObtenerFechaPosesion(mprestacionPension.CODPRESTACION, cadenaConexion);
            result.Empleado.CODDANE = ObtenerCodigoDane(mpinf.CODDEPENDENCIA, cadenaConexion);

            result.CodSubTipoPension = mprestacionPension.CODSUBTIPOPENSION;
            result.SubTipoPension = mprestacionPension.CODSUBTIPOPENSION.HasValue ? _prestacionPensionPrc.SeleccionarSubTipoPension(mprestacionPension.CODSUBTIPOPENSION.Value)?.SUBTIPOPENSION : null;
            result.Suspendido = mprestacionPension.SUSPENDIDO;

            //PENIEXT
            result.EsTipoPensionDesconocido = mprestacionPension.ESTIPOPENSIONDESCONOCIDO == "S";
            result.CodTipoPensionElegidaEmp = mprestacionPension.CODTIPOPENSIONELEGIDAEMP;
            result.TipoPensionElegidaObs = mprestacionPension.TIPOPENSIONELEGIDAOBS;
            result.TipoPensionCambiarMensaje = _prestacionPrc.ObtenerMensaje("PREPEN_CAMMEN", cadenaConexion);
            if (mprestacionPension.CODTIPOPENSIONELEGIDAEMP.HasValue) result.TipoPensionElegidaEmp = _prestacionPensionPrc.SeleccionarTipoPension(mprestacionPension.CODTIPOPENSIONELEGIDAEMP.Value)?.TIPOPENSION;


            result.DiasCetil = mprestacionPension.DIASCETIL;
            var obLista = _prestacionPrc.SeleccionarObservacionLista(mprocesoPrestacionPension.CODPRESTACION);
            result.ObservacionEmpleadoLista = obLista?.Where(x => x.MOSTRARAEMPLEADO == "S")?.ToList(); //Mostrar solo aquellas observaciones configuradas para visualizarlas en el solicitante
            result.DiasIncapacidad = mprestacionPension.DIASINCAPACIDAD;
            return result;
        }

        /// <summary>
        /// Sends the request-start e-mail from the PREPENSOLINIDOC template. A non-empty
        /// correoDestino overrides the derived recipient. When the resolved address is blank,
        /// nothing is sent.
        /// </summary>
        public void EnviarCorreoInicioSolicitud(decimal codPrestacion, string correoDestino)
        {
            var prestacionPension = _prestacionPensionBD.SeleccionarPrestacionPension(codPrestacion);

            var correoPlantillaMDB = _procesoPrestacionPrc.SeleccionarCorreoPlantilla("PREPENSOLINIDOC");


            // The template's subject and body are used as they are, with no values substituted
            // here.
            var enviarCorreo = ModeloEnvioCorreo_TO.Add(string.IsNullOrEmpty(correoDestino) ? CorreoDestinatario(prestacionPension) : correoDestino, correoPlantillaMDB.ASUNTO, correoPlantillaMDB.PLANTILLACUERPO);
            if (!string.IsNullOrWhiteSpace(enviarCorreo.Para))
            {
                MailService emailService = new MailService(Motor);

                var request = new MailRequest()
                {
                    ToEmail = enviarCorreo.Para,
                    Subject = enviarCorreo.Asunto,
                    Body = enviarCorreo.Mensaje,
                };

                emailService.SendEmail(request);
            }
        }
        /// <summary>
        /// Recipient priority: the applicant's e-mail when the applicant is not the employee and
        /// has one, then the alternate e-mail, then the employee's e-mail from the info row.
        /// </summary>
        private string CorreoDestinatario(PrestacionPension_MPE prestacionPension)
        {
            var mpinf = _prestacionPensionBD.SeleccionarPrestacionInfo(prestacionPension.CODPRESTACION);
            if (prestacionPension.CODSOLICITANTE != mpinf.CODEMPLEADO && !string.IsNullOrEmpty(prestacionPension.EMAILSOLICITANTE)) return prestacionPension.EMAILSOLICITANTE;
            else if (!string.IsNullOrEmpty(prestacionPension.EMAILALTERNO)) return prestacionPension.EMAILALTERNO;
            else return mpinf.EMAIL;
        }

        /// <summary>
        /// Same NOTIENEDERECHO = "S" filter as CargarPensionBeneficiarios, applied to the plain
        /// beneficiary rows. A null or empty list is returned unchanged.
        /// </summary>
        public List<PensionBeneficiario_MPE> SeleccionarListaBeneficiario(decimal codPrestacion, bool filtrarTieneDerecho = false)
        {
            var lista = _solicitudPrestacionPensionBD.SeleccionarListaBeneficiario(codPrestacion);
            if (filtrarTieneDerecho && lista != null && lista.Any()) lista = lista.Where(x => x.NOTIENEDERECHO != "S").ToList();
            return lista;
        }

        /// <summary>
        /// Passthrough to the data layer for the employee's pension regime.
        /// </summary>
        public string ObtenerRegimenPension(decimal codEmpleado)
        {
            return _solicitudPrestacionPensionBD.ObtenerRegimenPension(codEmpleado);
        }
    }
}

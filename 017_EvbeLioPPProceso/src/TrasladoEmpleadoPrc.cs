/*
 * Moves an employee to a target position occurrence along one of three routes, chosen by the state
 * of that occurrence: vacant, occupied, or occupied with a second, referenced holder. Each route
 * reads the current employment detail rows through TrasladoEmpleadoBD and copies them through a
 * JSON round-trip. It then edits the copies with a new free liquidation start date, area codes,
 * the target placement and the form's administrative act, writes each copy through a transaction
 * method and confirms it with Confirmar. In the occupied routes the current holders are first
 * moved onto new occurrences in the planta no distribuida dependency, and only afterwards is the
 * employee placed on the target. IniciarProcesoTraslado runs ValidarFormulario before it
 * dispatches, and most other public members are thin lookups that open and dispose a data-access
 * object per call.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.Modelo;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Modelo;
using EvbeLio.PP.BD;
using EvbeLio.CL.Proceso;
using EvbeLio.EO.Proceso;
using EvbeLio.PE.Modelo;
using System.Text.RegularExpressions;

namespace EvbeLio.PP.Proceso
{
    /// <summary>
    /// Process class derived from BasePrc. Every read and write goes through the Motor engine:
    /// data-access objects, alias tables, configuration, sequences, raw scalar queries and the
    /// current user's certificate.
    /// </summary>
    public class TrasladoEmpleadoPrc : BasePrc
    {
        /// <summary>
        /// Holds the engine given to the constructor, the same reference that is handed to BasePrc.
        /// ObtenerOcurrenciasListado, ObtenerDependencia and ExistenRegitrosNoConfirmados use this
        /// field, and the other members use the inherited Motor.
        /// </summary>
        readonly Motor _motor;
        /// <summary>
        /// Written by reference in VinculacionDetPrc.ValidarFechasOcurrencia and read right after
        /// to choose where the liquidation start search begins. As an instance field it is shared
        /// by every branch of all three routes, so the value left by one branch is still there when
        /// the next branch calls ValidarFechasOcurrencia.
        /// </summary>
        private bool bFechas;

        /// <summary>
        /// Keeps the engine in _motor as well as passing it on to BasePrc, so both access paths
        /// reach the same engine object.
        /// </summary>
        public TrasladoEmpleadoPrc(Motor MotorPrc) : base(MotorPrc)
        {
            _motor = MotorPrc;
        }

        /// <summary>
        /// Serializes this process object to JSON with Newtonsoft and reads the text back as a
        /// VinculacionDet_MPP. Under Newtonsoft's default settings, JSON members with no matching
        /// property on the target type are ignored, so only properties whose names match are
        /// filled. The routes below copy detail rows with the same round-trip written inline.
        /// </summary>
        public VinculacionDet_MPP DeepClone()
        {
            return JsonConvert.DeserializeObject<VinculacionDet_MPP>(JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Runs the TrasladoEmpleadoBD filter for the search model. The list is assigned inside the
        /// using statement and returned after it, so the data object is already disposed when the
        /// caller receives the list.
        /// </summary>
        public List<TrasladoEmpleado_E> Filtrar(TrasladoEmpleado_M Modelo)
        {
            List<TrasladoEmpleado_E> ListaTrasladoEmpleado;
            using (TrasladoEmpleadoBD DatosTrasladoEmpleado = new TrasladoEmpleadoBD(Motor))
                ListaTrasladoEmpleado = DatosTrasladoEmpleado.Filtro(Modelo);

            return ListaTrasladoEmpleado;
        }

        /// <summary>
        /// Returns the transfer view of one employee. The return sits inside the using statement,
        /// which still disposes the data object once the value has been produced.
        /// </summary>
        public TrasladoInformacionEmpleado_M ObtenerInformacionEmpleado(decimal CodEmpleado)
        {
            using (TrasladoEmpleadoBD DatosTrasladoEmpleado = new TrasladoEmpleadoBD(Motor))
                return DatosTrasladoEmpleado.obtenerDatosEmpleado(CodEmpleado);
        }

        /// <summary>
        /// Reads the employee's reservation reason code through a short-lived TrasladoEmpleadoBD
        /// that is disposed after the single call.
        /// </summary>
        public decimal ObtenerMotivoReserva(decimal CodEmpleado)
        {
            using (TrasladoEmpleadoBD DatosTrasladoEmpleado = new TrasladoEmpleadoBD(Motor))
                return DatosTrasladoEmpleado.ObtenerMotivoReserva(CodEmpleado);
        }

        /// <summary>
        /// Answers whether the employee holds a reservation. The check itself is done by
        /// TenerReservaEmpleado in the data layer.
        /// </summary>
        public bool TieneReservaEmpleado(decimal CodEmpleado)
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
                return DatosTraslado.TenerReservaEmpleado(CodEmpleado);
        }

        /// <summary>
        /// Lists candidate occurrences by passing all eight filters unchanged to
        /// TrasladoEmpleadoBD.ObtenerOcurrencias. States travel as an array, so several occurrence
        /// states can be requested in one call.
        /// </summary>
        public List<OcurrenciasVacantes_E> ObtenerOcurrenciasListado(string Dependencia, decimal CodEmpleado, decimal[] CodEstadoOcurrencia, string checkSeleccionado, decimal CodEsquema, string Funcion, string CodCargoEmpresa, string Grado)
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(_motor))
                return DatosTraslado.ObtenerOcurrencias(Dependencia, CodEmpleado, CodEstadoOcurrencia, checkSeleccionado, CodEsquema, Funcion, CodCargoEmpresa, Grado);
        }

        /// <summary>
        /// Resolves a dependency code through the data layer, using the engine kept in _motor.
        /// </summary>
        public string ObtenerDependencia(string CodDependencia)
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(_motor))
                return DatosTraslado.ObtenerDependencia(CodDependencia);
        }

        /// <summary>
        /// Guard used by all three transfer routes. A true result for any vinculación involved
        /// makes the route throw before its first write.
        /// </summary>
        public bool ExistenRegitrosNoConfirmados(decimal NumVinculacion)
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(_motor))
                return DatosTraslado.ExistenRegistrosNoConfirmados(NumVinculacion);
        }

        /// <summary>
        /// Maps a contracting level to the occurrence states it may be offered. Level 1 gets 1, 5
        /// and 4, the three codes IniciarProcesoTraslado dispatches on, and every other level,
        /// including 0, gets only state 1, the vacant route.
        /// </summary>
        public decimal[] ObtenerEstadoOcurrencia(decimal CodNivelContratacion)
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
            {
                // The int literal converts implicitly to decimal, so decimal.Equals(decimal) is
                // used and the comparison is by value; 1.0m matches as well as 1m.
                if (CodNivelContratacion.Equals(1))
                    return new decimal[] { 1, 5, 4 };

                return new decimal[] { 1 };
            }
        }

        /// <summary>
        /// Entry point of a transfer. Validation runs first, so a bad form fails before any route
        /// reads or writes employment data. State 1 takes the vacant route, 5 the route that
        /// displaces the current occupant, and 4 the route that displaces the occupant and the
        /// vinculación that occupant refers to.
        /// </summary>
        public void IniciarProcesoTraslado(DatosTraslado_M Modelo)
        {
            ValidarFormulario(Modelo);

            // A state other than 1, 5 or 4 matches no case, so the call returns quietly after
            // validation without doing anything.
            switch (Modelo.CODESTADOOCURRENCIA)
            {
                case 1:
                    OcurrenciaVacanteProceso(Modelo);
                    break;
                case 5:                    
                    OcurrenciaVacanteOcupadaProceso(Modelo);
                    break;
                case 4:
                    OcurrenciaVacanteTemporalProceso(Modelo);
                    break;
            };
        }

        /// <summary>
        /// Checks the form in a fixed order and throws ApplicationException at the first failure,
        /// so the user sees one message at a time. DateTime.MinValue counts as an unset date. The
        /// act number and the observation are rejected when null or empty, but whitespace-only text
        /// passes.
        /// </summary>
        public void ValidarFormulario(DatosTraslado_M Modelo)
        {
            if (Modelo.FECHAINI.Equals(DateTime.MinValue))
                throw new ApplicationException("La fecha inicial suministrada NO es valida. Revise la informacion e intente de nuevo.");

            // The act type is compared as text with "0", which is the code of the "Seleccionar..."
            // entry that ListaActo appends. Leaving that entry selected therefore stops the
            // transfer here.
            if (Modelo.CODACTOADMINTIPO.ToString().Equals("0"))
                throw new ApplicationException("El Acto Administrativo Tipo seleccionado, No es valido. Revise la informacion e intente de nuevo");

            // The only check that goes to the database. The checks before it fail without a round
            // trip.
            if (!ValidarCentroCosto(Modelo.CODCENTROCOSTO))
                throw new ApplicationException("El centro de costo suministrado NO es valido. Revise la informacion e intente de nuevo.");

            if (Modelo.FECHAACTOADMIN.Equals(DateTime.MinValue))
                throw new ApplicationException("La Fecha Acto Administrativo suministrada NO es valida. Revise la informacion e intente de nuevo.");

            if (string.IsNullOrEmpty(Modelo.ACTOADMINNNUMERO))
                throw new ApplicationException("El Numero Acto Administrativo NO es valido. Revise la informacion e intente de nuevo.");

            if (string.IsNullOrEmpty(Modelo.OBS))
                throw new ApplicationException("La Observacion suministrada No es valida. Revise la informacion e intente de nuevo.");
        }

        /// <summary>
        /// Returns EsCentroCostoValido's answer for the code. ValidarFormulario turns a false
        /// result into an ApplicationException.
        /// </summary>
        public bool ValidarCentroCosto(string CodCentroCosto)
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
                return DatosTraslado.EsCentroCostoValido(CodCentroCosto);
        }

        /// <summary>
        /// Vacant route. It reads the employee's current detail row, copies it, points the copy at
        /// the destination with the form's act data and a newly found liquidation start, writes and
        /// confirms it. Then, depending on SELECCION, it retires or updates the occurrence the
        /// employee leaves. The original row VinculacionP is never edited, so its CODOCURRENCIA and
        /// NUMVINCULACION still name the origin when those final steps run.
        /// </summary>
        public void OcurrenciaVacanteProceso(DatosTraslado_M Modelo)
        {
            decimal NumVinculacion = 0;
            VinculacionDet_MPP VinculacionP = null;
            VinculacionDet_MPP VinculacionDetPPClone = null;
            Frecuencia_MCL FrecuenciaEmp = null;

            CargoDepOcurrencia_MEO OcurrenciaDestino = null;
            CargoDepOcurrencia_MEO OcurrenciaModificada = null;
            OcurrenciaHistoria_MEO OcurrenciaHistoria = null;

            decimal MaxVigencia = 0;

            // Novelty code keyed by SELECCION. If the alias has no entry, the empty default
            // reaches decimal.Parse when the copy's CODVINCULACIONNOVEDAD is set and throws
            // FormatException, which is still before the first write.
            string CodVinculacionNovedad = Motor.LeerAliasNumero("TRASLANOVVINCU", Modelo.SELECCION, string.Empty);

            // Alias keyed by the contracting level, holding a comma-separated list that is split
            // on the next line.
            string CodEstadoOcurrencia = Motor.LeerAliasNumero("TRASLAESTADOCU", Modelo.CODNIVELCONTRATACION.ToString(), string.Empty);
            string[] EstadosOcurrencia = CodEstadoOcurrencia.Split(',');

            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
            {
                // The occurrence and employee codes arrive as text and go through decimal.Parse,
                // which throws on empty or non-numeric input before anything is changed.
                OcurrenciaDestino = DatosTraslado.ObtenerCargoDepOcurrencia(decimal.Parse(Modelo.CODOCURRENCIA));

                NumVinculacion = DatosTraslado.ObtenerNumVinculacion(decimal.Parse(Modelo.CODEMPLEADO));

                // The employee must have no unconfirmed detail rows before a new row is added and
                // confirmed below.
                if (ExistenRegitrosNoConfirmados(NumVinculacion))
                    throw new ApplicationException("El empleado posee registros en detalle de vinculacion en estado no confirmado.");

                VinculacionDetPrc VinculacionDetPrc;

                // Current detail row of the employee. It serves as the template for every field
                // the route does not overwrite.
                VinculacionP = DatosTraslado.ObtenerVinculacionDet(NumVinculacion);

                var VinculacionResumen = new Dictionary<string, string>()
            {
                { "NumVinculacion", VinculacionP.NUMVINCULACION.ToString() },
                { "Periodo", Modelo.FECHAINI.ToString("yyyyMMdd") }
            };

                var VinculacionP1 = JsonConvert.SerializeObject(VinculacionResumen);

                // Deep copy by JSON round-trip. The copy shares no references with VinculacionP,
                // so the edits below leave the original's placement and numbers intact.
                VinculacionDetPPClone = JsonConvert.DeserializeObject<VinculacionDet_MPP>(JsonConvert.SerializeObject(VinculacionP));
                // Frequency data of the employee's row, read through the same TrasladoEmpleadoBD.
                FrecuenciaEmp = DatosTraslado.ObtenerDatosFrecuencia(VinculacionP.CODFRECUENCIA);

                using (VinculacionDetPrc = new VinculacionDetPrc(Motor))
                {
                    string MaxPeriodo = string.Empty;
                    var Salida = false;

                    // Sets bFechas, which decides whether the search starts at the frequency's own
                    // start date or at FECHAINI. ToShortDateString keeps only the date, so any
                    // time of day in the form value is dropped before Fecha.ParseFecha reads it
                    // back.
                    VinculacionDetPrc.ValidarFechasOcurrencia(Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()), decimal.Parse(VinculacionP.CODFRECUENCIA.ToString()), ref bFechas);

                    var dFechaIni = new DateTime();

                    if (bFechas)
                    { dFechaIni = VinculacionDetPrc.ObtenerFechaIniFrecuenciaXFrecuencia(decimal.Parse(VinculacionP.CODFRECUENCIA.ToString())); }
                    else
                    { dFechaIni = Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()); };

                    // Receives the schedule date from ValidarCronograma on each pass of the loop.
                    var dFechaCronSig = DateTime.MinValue;

                    using (VinculacionDetBD VinculacionDet = new VinculacionDetBD(Motor))
                    {
                        // Looks for the first free liquidation start date. Each pass lets
                        // ValidarCronograma move the candidate to the schedule date it returns. It
                        // then asks whether this vinculación already has a detail row starting
                        // liquidation on that day; if it does, the candidate moves one day later
                        // and the loop repeats. Example: the candidate is the 10th, the schedule
                        // keeps the 10th and a row exists, so the 11th is tried; the schedule
                        // keeps it and no row exists, so the loop stops on the 11th.
                        while (!Salida)
                        {
                            var dVinculacionDet = VinculacionP.VINCULACIONDET;
                            VinculacionDetPrc.ValidarCronograma("1", false, false, dFechaIni, decimal.Parse(VinculacionP.CODFRECUENCIA.ToString()), out dFechaCronSig);

                            if (dFechaCronSig != dFechaIni)
                                dFechaIni = dFechaCronSig;

                            // The day is passed as a short date string, so the data layer receives
                            // it in the current culture's date format.
                            if (!VinculacionDet.ExisteFechaIniliq(decimal.Parse(VinculacionP.NUMVINCULACION.ToString()), dVinculacionDet, dFechaIni.ToShortDateString()))
                                Salida = true;
                            else
                                dFechaIni = dFechaIni.AddDays(1);
                        }
                    }
                    // Only the copy gets the found date; VinculacionP keeps its own liquidation
                    // start.
                    VinculacionDetPPClone.FECHAINILIQ = dFechaIni;
                }

                // The planta type of the destination decides whether CODAREA is replaced. When the
                // result is empty or null, the copy keeps the area it took from the current row.
                string codPlanViabilizadaDatosTraslado = ValidarCodTipoPlantaOcurrencia(Modelo.CODOCURRENCIA);

                if (!string.IsNullOrEmpty(codPlanViabilizadaDatosTraslado))
                {
                    // Maps the planta type through alias OCPLANVLAREA in ALIASNUMERODET_TH. The
                    // CODSALIDA found is parsed as the new CODAREA.
                    var vCodArea = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCPLANVLAREA") + " AND CODENTRADA=" + Motor.Sql.Cadena(codPlanViabilizadaDatosTraslado) + "");
                    VinculacionDetPPClone.CODAREA = decimal.Parse(vCodArea.ToString());
                }

                string NombreDependencia = string.Empty;
                using (VinculacionDetPrc Prc = new VinculacionDetPrc(Motor))
                {
                    // Name of the destination dependency, kept for the fallback below that stores
                    // it as free text.
                    NombreDependencia = Prc.GetDependenceName(OcurrenciaDestino.CODDEPENDENCIA.ToString());
                }

                // Matches the last three characters before any trailing whitespace, and that
                // whitespace belongs to the match. For a code "DEP123" the key is "123". A code
                // shorter than three characters gives no match, and Match.ToString then yields an
                // empty key for the lookup.
                Match codAreaEducativa = Regex.Match(OcurrenciaDestino.CODDEPENDENCIA, @"(.{3})\s*$");

                // Looks the key up under alias OCAREAEDUCATIVA. Convert.ToString turns a null or
                // DBNull result into an empty string, and that selects the fallback branch.
                var vCodAreaEducativa = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND CODENTRADA=" + Motor.Sql.Cadena(codAreaEducativa.ToString()) + ""));

                // Mapped case: the educational area comes from the alias, the technical area is
                // set to 11 and the free-text area is cleared.
                if (!string.IsNullOrEmpty(vCodAreaEducativa))
                {
                    VinculacionDetPPClone.CODAREAEDUCATIVA = decimal.Parse(vCodAreaEducativa);
                    VinculacionDetPPClone.CODAREAEDUCATIVATECNICA = 11;
                    VinculacionDetPPClone.OTRAAREAEDUCATIVATECNICA = "";
                }
                else
                {
                    // Fallback: fixed area 22 and technical area 10, with the dependency name kept
                    // as free text so the place is still recorded on the row.
                    VinculacionDetPPClone.CODAREAEDUCATIVA = 22;
                    VinculacionDetPPClone.CODAREAEDUCATIVATECNICA = 10;
                    VinculacionDetPPClone.OTRAAREAEDUCATIVATECNICA = NombreDependencia;
                }

                using (VinculacionDetBD Vinculacion = new VinculacionDetBD(Motor))
                {
                    // The value computed for this vinculación becomes the copy's VINCULACIONDET.
                    // Confirmar.Ejecutar later receives the same vinculación and detail pair.
                    MaxVigencia = Vinculacion.CalculaVinculacionDet(decimal.Parse(VinculacionP.NUMVINCULACION.ToString()));
                }

                VinculacionDetPPClone.VINCULACIONDET = MaxVigencia;
                // From here the copy takes its placement from the destination occurrence, its act
                // data and observation from the form, and its user and creation time from the
                // engine and the clock rather than from the copied row.
                VinculacionDetPPClone.CODDEPENDENCIA = OcurrenciaDestino.CODDEPENDENCIA;
                VinculacionDetPPClone.CODOCURRENCIA = OcurrenciaDestino.CODOCURRENCIA;
                VinculacionDetPPClone.CODCARGOEMPRESA = OcurrenciaDestino.CODCARGOEMPRESA;
                VinculacionDetPPClone.FECHAINI = Modelo.FECHAINI;
                // Both end dates are cleared, so the new row is open-ended for validity and for
                // liquidation.
                VinculacionDetPPClone.FECHAFIN = null;
                VinculacionDetPPClone.FECHAFINLIQ = null;
                VinculacionDetPPClone.OBS = Modelo.OBS;
                VinculacionDetPPClone.TIPOREG = 4;
                // The shift goes through text into decimal.Parse; if CODTURNO is null its text is
                // empty and the parse throws.
                VinculacionDetPPClone.CODTURNO = decimal.Parse(OcurrenciaDestino.CODTURNO.ToString());
                VinculacionDetPPClone.CODNIVELDICTA = OcurrenciaDestino.CODNIVELDICTA;
                VinculacionDetPPClone.CODCENTROCOSTO = Modelo.CODCENTROCOSTO;
                VinculacionDetPPClone.CODACTOADMINISTRATIVO = Modelo.CODACTOADMINTIPO;
                VinculacionDetPPClone.FECHAACTOADMINISTRATIVO = Modelo.FECHAACTOADMIN;
                VinculacionDetPPClone.NUMEROACTOADMINISTRATIVO = Modelo.ACTOADMINNNUMERO;
                VinculacionDetPPClone.FECHACREACION = DateTime.Now;
                VinculacionDetPPClone.DETORIGEN = null;
                VinculacionDetPPClone.USUARIO = Motor.Certificado.Usuario;
                // This parse is where an empty novelty alias throws FormatException.
                VinculacionDetPPClone.CODVINCULACIONNOVEDAD = decimal.Parse(CodVinculacionNovedad);
                VinculacionDetPPClone.CODSITUACIONLABORAL = 1;
                VinculacionDetPPClone.ORIGEN = 1;

                // Writes the new detail row together with the destination occurrence. Confirmation
                // comes next and is given this row's vinculación and detail numbers.
                DatosTraslado.IniciarTransaccionVacanteAlone(VinculacionDetPPClone, OcurrenciaDestino);

                using (Confirmar Confirmar = new Confirmar(Motor))
                { Confirmar.Ejecutar(decimal.Parse(VinculacionDetPPClone.NUMVINCULACION.ToString()), VinculacionDetPPClone.VINCULACIONDET); }

                // SINASIGNACION and EXCEDENTEDEPARAMETRO also retire the origin occurrence. It is
                // read again through the original row's CODOCURRENCIA, flagged ESELIMINADA = 1 and
                // written with a history entry in state 7. The Equals comparison is ordinal and
                // case-sensitive, so any other spelling skips this step.
                if (Modelo.SELECCION.Equals("SINASIGNACION") || Modelo.SELECCION.Equals("EXCEDENTEDEPARAMETRO"))
                {
                    OcurrenciaModificada = DatosTraslado.ObtenerCargoDepOcurrencia(decimal.Parse(VinculacionP.CODOCURRENCIA.ToString()));
                    OcurrenciaModificada.ESELIMINADA = 1;

                    // History key: a JSON object with NumVinculacion and Periodo, where Periodo is
                    // the start date as eight digits in yyyyMMdd order with no separators.
                    var vRef = new Dictionary<string, string>()
                {
                    { "NumVinculacion", VinculacionDetPPClone.NUMVINCULACION.ToString() },
                    { "Periodo", Modelo.FECHAINI.ToString("yyyyMMdd") }
                };

                    var vKeyRef = JsonConvert.SerializeObject(vRef);

                    // The history id is one past the maximum that ObtenerMaxSecuencia reads at
                    // this moment, rather than a value from a database sequence.
                    OcurrenciaHistoria = new OcurrenciaHistoria_MEO
                    {
                        CODOCURRENCIAHISTORIA = DatosTraslado.ObtenerMaxSecuencia() + 1,
                        CODOCURRENCIA = OcurrenciaModificada.CODOCURRENCIA,
                        CICLO = 1,
                        CODESTADOOCURRENCIA = 7,
                        FECHAINI = Modelo.FECHAINI,
                        FECHAFIN = null,
                        NUMVINCULACION = null,
                        LLAVE = vKeyRef,
                        FECHA = DateTime.Now,
                        CODORIGENOCURRENCIA = 1,
                        USUARIO = Motor.Certificado.Usuario,
                        CODOCURRENCIAANTERIOR = null,
                        LLAVEREF = null,
                        OBSERVACION = ""
                    };

                    // Writes the history entry and the flagged origin occurrence in one call.
                    DatosTraslado.IniciarTransaccionEliminacion(OcurrenciaHistoria, OcurrenciaModificada);
                }

                // AMENAZA updates the state of the origin occurrence for this vinculación and
                // start date. SELECCION holds a single value, so at most one of the two closing
                // steps runs.
                if (Modelo.SELECCION.Equals("AMENAZA"))
                    DatosTraslado.IniciarTransaccioActualizacionEstado(VinculacionP.CODOCURRENCIA, VinculacionDetPPClone.NUMVINCULACION, Modelo.FECHAINI);
            }
        }

        /// <summary>
        /// Occupied route. The destination's current occupant, found through the occurrence
        /// history, moves to a new occurrence in the planta no distribuida dependency, and after
        /// that the employee moves onto the destination. Copy names cross: VinculacionDetPPCloneN
        /// copies the occupant's row VinculacionP, and VinculacionDetPPCloneP copies the employee's
        /// row VinculacionN. Every lookup and guard runs before the first write.
        /// </summary>
        public void OcurrenciaVacanteOcupadaProceso(DatosTraslado_M Modelo)
        {
            decimal? NumVinculacionParam = 0;

            string NombreDependencia = string.Empty;
            string NombreDependenciaNP = string.Empty;

            VinculacionDet_MPP VinculacionP = null;
            VinculacionDet_MPP VinculacionN = null;

            VinculacionDet_MPP VinculacionDetPPCloneN = null;
            VinculacionDet_MPP VinculacionDetPPCloneP = null;

            OcurrenciaHistoria_MEO OcurrenciaHistoriaN = null;
            OcurrenciaHistoria_MEO OcurrenciaHistoriaP = null;
            OcurrenciaHistoria_MEO OcurrenciaHistoriaR = null;

            Frecuencia_MCL FrecuenciaEmpResumen = null;
            Frecuencia_MCL FrecuenciaEmpN = null;

            CargoDepOcurrencia_MEO OcurrenciaDestino = null;
            CargoDepOcurrencia_MEO OcurrenciaCreadaTemporal = null;

            CargoDepOcurrenciaHistoria_MEO VacanteCreada = null;

            // The novelty code comes from the alias keyed by SELECCION. It is parsed here, before
            // anything is written, so an empty default throws before the holder's move.
            string CodVinculacionNovedad = Motor.LeerAliasNumero("TRASLANOVVINCU", Modelo.SELECCION, string.Empty);
            decimal CodNovedadEmpleado = decimal.Parse(CodVinculacionNovedad);

            // Level alias, split into a list below.
            string CodEstadoOcurrencia = Motor.LeerAliasNumero("TRASLAESTADOCU", Modelo.CODNIVELCONTRATACION.ToString(), string.Empty);
            decimal MaxVigencia = 0;

            // Configuration value 6912 is passed with the destination's dependency to
            // ObtenerCodDependenciaNP, which picks the dependency that receives the displaced
            // occupant.
            string NumVinculacionNP = Motor.LeerConfiguracion(6912, string.Empty);

            string[] EstadosOcurrencia = CodEstadoOcurrencia.Split(',');

            decimal NumVinculacionEmp = 0;


            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
            {
                OcurrenciaDestino = DatosTraslado.ObtenerCargoDepOcurrencia(decimal.Parse(Modelo.CODOCURRENCIA));
                // Two-step resolution: ObtenerDependenciaNP maps the destination dependency, and
                // ObtenerCodDependenciaNP combines that result with the configuration value. The
                // result must then pass ValidaDependenciaPlantaNoDistribuida, or the transfer
                // stops with a parametrization error.
                NombreDependencia = DatosTraslado.ObtenerDependenciaNP(OcurrenciaDestino.CODDEPENDENCIA);

                NombreDependenciaNP = DatosTraslado.ObtenerCodDependenciaNP(NumVinculacionNP, NombreDependencia);

                if (!ValidaDependenciaPlantaNoDistribuida(NombreDependenciaNP))
                    throw new ApplicationException("No existe parametrizacion valida para la Dependencia correspondiente a la planta no distribuida. Revise la parametrizacion");

                // The vinculación holding the destination, found from the occurrence and the
                // history entry the form selected. If it is null, its ToString in the Parse calls
                // below is empty and FormatException is thrown.
                NumVinculacionParam = DatosTraslado.ObtenerHistoriaActual(decimal.Parse(Modelo.CODOCURRENCIA), Modelo.CODOCURRENCIAHISTORIA);

                NumVinculacionEmp = DatosTraslado.ObtenerNumVinculacion(decimal.Parse(Modelo.CODEMPLEADO));

                // Both the occupant and the employee must be free of unconfirmed detail rows,
                // because each gets a new one below. The message names whichever number failed.
                if (ExistenRegitrosNoConfirmados(decimal.Parse(NumVinculacionParam.ToString())))
                    throw new ApplicationException(string.Format("No puede insertar el registro. El empleado con vinculacion {0} posee registros en detalle de vinculacion en estado no confirmado.", NumVinculacionParam));

                if (ExistenRegitrosNoConfirmados(decimal.Parse(NumVinculacionEmp.ToString())))
                    throw new ApplicationException(string.Format("No puede insertar el registro. El empleado con vinculacion {0} posee registros en detalle de vinculacion en estado no confirmado.", NumVinculacionEmp));

                // The occupant's active detail row. Null means no active vinculación and stops the
                // transfer.
                VinculacionP = DatosTraslado.ObtenerVinculacionDet(decimal.Parse(NumVinculacionParam.ToString()));

                if (VinculacionP == null)
                    throw new ApplicationException(string.Format("No puede insertar el registro. El Ocupante con vinculacion {0} NO posee vinculacion en estado activa. Valide la historia de la ocurrencia {1}", NumVinculacionParam, Modelo.CODOCURRENCIA));

                VinculacionN = DatosTraslado.ObtenerVinculacionDet(NumVinculacionEmp);

                VinculacionDetPrc VinculacionDetPrc;

                // The summary objects here are built the same way as the history key,
                // NumVinculacion plus Periodo in yyyyMMdd.
                var VinculacionPResumen = new Dictionary<string, string>();
                VinculacionPResumen.Add("NumVinculacion", VinculacionP.NUMVINCULACION.ToString());
                VinculacionPResumen.Add("Periodo", Modelo.FECHAINI.ToString("yyyyMMdd"));
                var VinculacionP1 = JsonConvert.SerializeObject(VinculacionPResumen);


                var VinculacionNResumen = new Dictionary<string, string>();
                VinculacionNResumen.Add("NumVinculacion", VinculacionN.NUMVINCULACION.ToString());
                VinculacionNResumen.Add("Periodo", Modelo.FECHAINI.ToString("yyyyMMdd"));
                var VinculacionN1 = JsonConvert.SerializeObject(VinculacionNResumen);


                var OcurrenciaHistoriaDestinoResumen = new Dictionary<string, string>()
            {
                { "NumVinculacion", string.Empty },
                { "Periodo", Modelo.FECHAINI.ToString("yyyyMMdd") }
            };

                var OcurrenciaHistoriaDestino1 = JsonConvert.SerializeObject(OcurrenciaHistoriaDestinoResumen);

                // Deep copies by JSON round-trip. The originals stay as read, so their frequency,
                // detail number and CODOCURRENCIA still describe each person's current placement
                // during the date searches.
                VinculacionDetPPCloneN = JsonConvert.DeserializeObject<VinculacionDet_MPP>(JsonConvert.SerializeObject(VinculacionP));
                VinculacionDetPPCloneP = JsonConvert.DeserializeObject<VinculacionDet_MPP>(JsonConvert.SerializeObject(VinculacionN));

                FrecuenciaEmpResumen = DatosTraslado.ObtenerDatosFrecuencia(VinculacionP.CODFRECUENCIA);
                FrecuenciaEmpN = DatosTraslado.ObtenerDatosFrecuencia(VinculacionN.CODFRECUENCIA);

                // New occurrence for the displaced occupant. Its id comes from the
                // CargoDepOcurrencia_TEO sequence, it sits in the resolved planta no distribuida
                // dependency and keeps the occupant's cargo. It copies planta type, shift, level,
                // project, grade, function and profile from the destination, and it starts neither
                // reserved nor deleted.
                OcurrenciaCreadaTemporal = new CargoDepOcurrencia_MEO()
                {
                    CODOCURRENCIA = decimal.Parse(Motor.ValorSecuencia("CargoDepOcurrencia_TEO").ToString()),
                    CODDEPENDENCIA = NombreDependenciaNP,
                    CODCARGOEMPRESA = VinculacionP.CODCARGOEMPRESA,
                    CONSECUTIVO = 0,
                    CODPLANTAVIABILIZADATIPO = OcurrenciaDestino.CODPLANTAVIABILIZADATIPO,
                    CODTURNO = OcurrenciaDestino.CODTURNO,
                    CODNIVELDICTA = OcurrenciaDestino.CODNIVELDICTA,
                    CODPROYECTO = OcurrenciaDestino.CODPROYECTO,
                    GRADO = OcurrenciaDestino.GRADO,
                    CODFUNCION = OcurrenciaDestino.CODFUNCION,
                    PERFIL = OcurrenciaDestino.PERFIL,
                    CODEMPLEADORESERVA = null,
                    FECHARESERVA = null,
                    ESELIMINADA = 0,
                    ESRESERVA = "N"
                };

                // Opening history entry in state 1 for the new occurrence. Its key has an empty
                // NumVinculacion and Periodo set to the start date, and its id is one past the
                // current maximum.
                OcurrenciaHistoriaP = new OcurrenciaHistoria_MEO
                {
                    CODOCURRENCIAHISTORIA = DatosTraslado.ObtenerMaxSecuencia() + 1,
                    CODOCURRENCIA = OcurrenciaCreadaTemporal.CODOCURRENCIA,
                    CICLO = 1,
                    CODESTADOOCURRENCIA = 1,
                    FECHAINI = Modelo.FECHAINI,
                    FECHAFIN = null,
                    NUMVINCULACION = null,
                    LLAVE = OcurrenciaHistoriaDestino1,
                    FECHA = DateTime.Now,
                    CODORIGENOCURRENCIA = 1,
                    USUARIO = Motor.Certificado.Usuario,
                    CODOCURRENCIAANTERIOR = null,
                    LLAVEREF = null,
                    OBSERVACION = "Por traslado"
                };

                // Snapshot stored as VALOR of the change record. Only project, grade and function
                // carry values, with a null or empty grade written as an empty string; the other
                // keys are present but empty.
                var ValorCargoDependencia = new Dictionary<string, string>();
                ValorCargoDependencia.Add("Jornada", string.Empty);
                ValorCargoDependencia.Add("Nivel Educativo", string.Empty);
                ValorCargoDependencia.Add("Proyecto", OcurrenciaDestino.CODPROYECTO.ToString());
                ValorCargoDependencia.Add("Grado", string.IsNullOrEmpty(OcurrenciaDestino.GRADO) ? string.Empty : OcurrenciaDestino.GRADO);
                ValorCargoDependencia.Add("Funcion", OcurrenciaDestino.CODFUNCION.ToString());
                ValorCargoDependencia.Add("Perfil", string.Empty);
                ValorCargoDependencia.Add("CodEmpleado Reserva", string.Empty);
                ValorCargoDependencia.Add("Fecha Reserva", string.Empty);

                var CargoDependenciaTemporal = JsonConvert.SerializeObject(ValorCargoDependencia);

                // Insert record, ACCION "I", for the new occurrence with change reason 21. It is
                // dated at the transfer start rather than at the time of writing.
                VacanteCreada = new CargoDepOcurrenciaHistoria_MEO
                {
                    CODOCURRENCIA = OcurrenciaHistoriaP.CODOCURRENCIA,
                    CONSECUTIVO = 1,
                    ACCION = "I",
                    CODMOTIVOCAMBIOOCURRENCIA = 21,
                    OBSERVACIONES = null,
                    FECHA = Modelo.FECHAINI,
                    USUARIO = Motor.Certificado.Usuario,
                    VALOR = CargoDependenciaTemporal,
                    VALORANTERIOR = null
                };

                // Moves the occupant. The copy holds the occupant's number, so this compares it
                // with the number found in the history. If they differ, or the copy's number is
                // null, the whole move is skipped without an error.
                if (VinculacionDetPPCloneN.NUMVINCULACION == NumVinculacionParam)
                {
                    using (VinculacionDetPrc = new VinculacionDetPrc(Motor))
                    {

                        var MaxPeriodo = string.Empty;
                        var Salida = false;

                        // The same first-free-date search as the vacant route, run on the
                        // occupant's frequency and existing detail rows.
                        VinculacionDetPrc.ValidarFechasOcurrencia(Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()), decimal.Parse(VinculacionP.CODFRECUENCIA.ToString()), ref bFechas);
                        var dFechaIni = new DateTime();

                        if (bFechas)
                        { dFechaIni = VinculacionDetPrc.ObtenerFechaIniFrecuenciaXFrecuencia(decimal.Parse(VinculacionP.CODFRECUENCIA.ToString())); }
                        else
                        { dFechaIni = Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()); }

                        var dFechaCronSig = DateTime.MinValue;

                        using (VinculacionDetBD VinculacionDet = new VinculacionDetBD(Motor))
                        {
                            while (!Salida)
                            {
                                var dVinculacionDet = VinculacionP.VINCULACIONDET;
                                VinculacionDetPrc.ValidarCronograma("1", false, false, dFechaIni, decimal.Parse(VinculacionP.CODFRECUENCIA.ToString()), out dFechaCronSig);

                                if (dFechaCronSig != dFechaIni)
                                    dFechaIni = dFechaCronSig;

                                if (!VinculacionDet.ExisteFechaIniliq(decimal.Parse(VinculacionP.NUMVINCULACION.ToString()), dVinculacionDet, dFechaIni.ToShortDateString()))
                                    Salida = true;
                                else
                                    dFechaIni = dFechaIni.AddDays(1);
                            }
                        }
                        VinculacionDetPPCloneN.FECHAINILIQ = dFechaIni;
                    }

                    // The new occurrence copies the destination's planta type and has not been
                    // written yet, so the destination's code is the one used to find CODAREA.
                    string codPlanViabilizada = ValidarCodTipoPlantaOcurrencia(OcurrenciaDestino.CODOCURRENCIA.ToString());

                    if (!string.IsNullOrEmpty(codPlanViabilizada))
                    {
                        var vCodArea = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCPLANVLAREA") + " AND CODENTRADA=" + Motor.Sql.Cadena(codPlanViabilizada) + "");
                        VinculacionDetPPCloneN.CODAREA = decimal.Parse(vCodArea.ToString());
                    }

                    string NombreDependenciaPrc = string.Empty;
                    using (VinculacionDetPrc Prc = new VinculacionDetPrc(Motor))
                    {
                        // Name of the dependency that will hold the occupant.
                        NombreDependenciaPrc = Prc.GetDependenceName(NombreDependenciaNP);
                    }

                    Match codAreaEducativaPrc = Regex.Match(NombreDependenciaNP, @"(.{3})\s*$");

                    // Here the educational area alias is keyed by the dependency name from
                    // GetDependenceName. An empty result takes the fallback that stores that name
                    // as free text.
                    var vCodAreaEducativaPrc = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND CODENTRADA=" + Motor.Sql.Cadena(NombreDependenciaPrc.ToString()) + ""));

                    if (!string.IsNullOrEmpty(vCodAreaEducativaPrc))
                    {
                        VinculacionDetPPCloneN.CODAREAEDUCATIVA = decimal.Parse(vCodAreaEducativaPrc);
                        VinculacionDetPPCloneN.CODAREAEDUCATIVATECNICA = 11;
                        VinculacionDetPPCloneN.OTRAAREAEDUCATIVATECNICA = "";
                    }
                    else
                    {
                        VinculacionDetPPCloneN.CODAREAEDUCATIVA = 22;
                        VinculacionDetPPCloneN.CODAREAEDUCATIVATECNICA = 10;
                        VinculacionDetPPCloneN.OTRAAREAEDUCATIVATECNICA = NombreDependenciaPrc;
                    }

                    using (VinculacionDetBD Vinculacion = new VinculacionDetBD(Motor))
                    {
                        // Next detail number for the occupant's vinculación.
                        MaxVigencia = Vinculacion.CalculaVinculacionDet(decimal.Parse(VinculacionP.NUMVINCULACION.ToString()));
                    }

                    // The occupant's row is pointed at the new occurrence with novelty code 4 and
                    // an empty observation. Cost center, act data and user stay as copied from the
                    // occupant's current row.
                    VinculacionDetPPCloneN.VINCULACIONDET = MaxVigencia;
                    VinculacionDetPPCloneN.FECHAINI = Modelo.FECHAINI;
                    VinculacionDetPPCloneN.CODDEPENDENCIA = OcurrenciaCreadaTemporal.CODDEPENDENCIA;
                    VinculacionDetPPCloneN.CODOCURRENCIA = OcurrenciaCreadaTemporal.CODOCURRENCIA;
                    VinculacionDetPPCloneN.TIPOREG = 4;
                    VinculacionDetPPCloneN.CODTURNO = decimal.Parse(OcurrenciaCreadaTemporal.CODTURNO.ToString());
                    VinculacionDetPPCloneN.CODNIVELDICTA = OcurrenciaCreadaTemporal.CODNIVELDICTA;
                    VinculacionDetPPCloneN.CODVINCULACIONNOVEDAD = 4;
                    VinculacionDetPPCloneN.FECHAFIN = null;
                    VinculacionDetPPCloneN.FECHAFINLIQ = null;
                    VinculacionDetPPCloneN.OBS = "";
                    VinculacionDetPPCloneN.ORIGEN = 1;
                    VinculacionDetPPCloneN.FECHACREACION = DateTime.Now;

                    // Writes the new occurrence, the occupant's row, its opening history and the
                    // insert record in one call. The row is then confirmed.
                    DatosTraslado.IniciarTransaccionVacanteReemplazado(OcurrenciaCreadaTemporal, VinculacionDetPPCloneN, OcurrenciaHistoriaP, VacanteCreada);

                    using (Confirmar Confirmar = new Confirmar(Motor))
                    { Confirmar.Ejecutar(decimal.Parse(VinculacionDetPPCloneN.NUMVINCULACION.ToString()), VinculacionDetPPCloneN.VINCULACIONDET); }
                }

                // Moves the employee onto the destination after the occupant's move has been
                // written and confirmed. The row preparation mirrors the vacant route, but the
                // write goes through IniciarTransaccionVacante and there is no elimination step.
                if (VinculacionDetPPCloneP.NUMVINCULACION == NumVinculacionEmp)
                {
                    using (VinculacionDetPrc = new VinculacionDetPrc(Motor))
                    {
                        string MaxPeriodo = string.Empty;
                        var Salida = false;
                        // Date search on the employee's own frequency, with bFechas overwritten
                        // again here.
                        VinculacionDetPrc.ValidarFechasOcurrencia(Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()), decimal.Parse(VinculacionN.CODFRECUENCIA.ToString()), ref bFechas);

                        var dFechaIni = new DateTime();
                        if (bFechas)
                        { dFechaIni = VinculacionDetPrc.ObtenerFechaIniFrecuenciaXFrecuencia(decimal.Parse(VinculacionN.CODFRECUENCIA.ToString())); }
                        else
                        { dFechaIni = Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()); };

                        var dFechaCronSig = DateTime.MinValue;

                        using (VinculacionDetBD VinculacionDet = new VinculacionDetBD(Motor))
                        {
                            while (!Salida)
                            {
                                var dVinculacionDet = VinculacionN.VINCULACIONDET;
                                VinculacionDetPrc.ValidarCronograma("1", false, false, dFechaIni, decimal.Parse(VinculacionN.CODFRECUENCIA.ToString()), out dFechaCronSig);

                                if (dFechaCronSig != dFechaIni)
                                    dFechaIni = dFechaCronSig;

                                if (!VinculacionDet.ExisteFechaIniliq(decimal.Parse(VinculacionN.NUMVINCULACION.ToString()), dVinculacionDet, dFechaIni.ToShortDateString()))
                                    Salida = true;
                                else
                                    dFechaIni = dFechaIni.AddDays(1);
                            }
                        }
                        VinculacionDetPPCloneP.FECHAINILIQ = dFechaIni;
                    }

                    // CODAREA from the destination's planta type, as in the other branches.
                    string codPlanViabilizadaTraslado = ValidarCodTipoPlantaOcurrencia(OcurrenciaDestino.CODOCURRENCIA.ToString());

                    if (!string.IsNullOrEmpty(codPlanViabilizadaTraslado))
                    {
                        var vCodArea = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCPLANVLAREA") + " AND CODENTRADA=" + Motor.Sql.Cadena(codPlanViabilizadaTraslado) + "");
                        VinculacionDetPPCloneP.CODAREA = decimal.Parse(vCodArea.ToString());
                    }

                    string NombreDependenciaTraslado = string.Empty;
                    using (VinculacionDetPrc Prc = new VinculacionDetPrc(Motor))
                    {
                        NombreDependenciaTraslado = Prc.GetDependenceName(OcurrenciaDestino.CODDEPENDENCIA.ToString());
                    }

                    Match codAreaEducativaTraslado = Regex.Match(OcurrenciaDestino.CODDEPENDENCIA, @"(.{3})\s*$");

                    // Educational area alias keyed by the destination's dependency name from
                    // GetDependenceName.
                    var vCodAreaEducativaTras = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND CODENTRADA=" + Motor.Sql.Cadena(NombreDependenciaTraslado.ToString()) + ""));

                    if (!string.IsNullOrEmpty(vCodAreaEducativaTras))
                    {
                        VinculacionDetPPCloneP.CODAREAEDUCATIVA = decimal.Parse(vCodAreaEducativaTras);
                        VinculacionDetPPCloneP.CODAREAEDUCATIVATECNICA = 11;
                        VinculacionDetPPCloneP.OTRAAREAEDUCATIVATECNICA = "";

                    }
                    else
                    {
                        VinculacionDetPPCloneP.CODAREAEDUCATIVA = 22;
                        VinculacionDetPPCloneP.CODAREAEDUCATIVATECNICA = 10;
                        VinculacionDetPPCloneP.OTRAAREAEDUCATIVATECNICA = NombreDependenciaTraslado;
                    }

                    using (VinculacionDetBD Vinculacion = new VinculacionDetBD(Motor))
                    {
                        MaxVigencia = Vinculacion.CalculaVinculacionDet(decimal.Parse(VinculacionN.NUMVINCULACION.ToString()));
                    }

                    // The employee's row takes the destination placement and the form's act data,
                    // observation and cost center. Creation time and user are set fresh.
                    VinculacionDetPPCloneP.VINCULACIONDET = MaxVigencia;
                    VinculacionDetPPCloneP.CODDEPENDENCIA = OcurrenciaDestino.CODDEPENDENCIA;
                    VinculacionDetPPCloneP.CODOCURRENCIA = OcurrenciaDestino.CODOCURRENCIA;
                    VinculacionDetPPCloneP.CODCARGOEMPRESA = OcurrenciaDestino.CODCARGOEMPRESA;
                    VinculacionDetPPCloneP.FECHAINI = Modelo.FECHAINI;
                    VinculacionDetPPCloneP.OBS = Modelo.OBS;
                    VinculacionDetPPCloneP.TIPOREG = 4;
                    VinculacionDetPPCloneP.CODCENTROCOSTO = Modelo.CODCENTROCOSTO;
                    VinculacionDetPPCloneP.CODACTOADMINISTRATIVO = Modelo.CODACTOADMINTIPO;
                    VinculacionDetPPCloneP.FECHAACTOADMINISTRATIVO = Modelo.FECHAACTOADMIN;
                    VinculacionDetPPCloneP.NUMEROACTOADMINISTRATIVO = Modelo.ACTOADMINNNUMERO;
                    VinculacionDetPPCloneP.CODTURNO = decimal.Parse(OcurrenciaDestino.CODTURNO.ToString());
                    VinculacionDetPPCloneP.CODNIVELDICTA = OcurrenciaDestino.CODNIVELDICTA;
                    VinculacionDetPPCloneP.FECHAFIN = null;
                    VinculacionDetPPCloneP.FECHAFINLIQ = null;
                    VinculacionDetPPCloneP.FECHACREACION = DateTime.Now;
                    VinculacionDetPPCloneP.DETORIGEN = null;
                    VinculacionDetPPCloneP.ORIGEN = 1;
                    VinculacionDetPPCloneP.USUARIO = Motor.Certificado.Usuario;
                    // Novelty code parsed at the top of the method from the SELECCION alias; the
                    // occupant's row used the fixed code 4 instead.
                    VinculacionDetPPCloneP.CODVINCULACIONNOVEDAD = CodNovedadEmpleado;
                    VinculacionDetPPCloneP.CODSITUACIONLABORAL = 1;

                    // Only the employee's detail row is passed here; the destination occurrence
                    // itself is not rewritten.
                    DatosTraslado.IniciarTransaccionVacante(VinculacionDetPPCloneP);

                    using (Confirmar Confirmar = new Confirmar(Motor))
                    { Confirmar.Ejecutar(decimal.Parse(VinculacionDetPPCloneP.NUMVINCULACION.ToString()), VinculacionDetPPCloneP.VINCULACIONDET); }

                    // AMENAZA updates the occurrence the employee leaves, taken from the
                    // employee's original row.
                    if (Modelo.SELECCION.Equals("AMENAZA"))
                        DatosTraslado.IniciarTransaccioActualizacionEstado(VinculacionN.CODOCURRENCIA, VinculacionN.NUMVINCULACION, Modelo.FECHAINI);
                }
            }
        }

        /// <summary>
        /// Temporary route with three people. P is the destination's occupant from the history, R
        /// is the vinculación ObtenerRefNumVinculacion returns for P's number, and N is the
        /// employee. P and R each get a new occurrence in the planta no distribuida dependency, and
        /// then N is placed on the destination. Copy names cross: VinculacionDetPPCloneN copies P,
        /// VinculacionDetPPCloneP copies R, and VinculacionDetPPCloneR copies N.
        /// </summary>
        public void OcurrenciaVacanteTemporalProceso(DatosTraslado_M Modelo)
        {
            decimal? NumVinculacionParam = 0;
            decimal? NumVinculacionParamRef = 0;

            string nombreDependencia = string.Empty;
            string nombreDependenciaNP = string.Empty;

            VinculacionDet_MPP VinculacionP = null;
            VinculacionDet_MPP VinculacionN = null;
            VinculacionDet_MPP VinculacionR = null;

            VinculacionDet_MPP VinculacionDetPPCloneN = null;
            VinculacionDet_MPP VinculacionDetPPCloneP = null;
            VinculacionDet_MPP VinculacionDetPPCloneR = null;

            OcurrenciaHistoria_MEO OcurrenciaHistoriaN = null;
            OcurrenciaHistoria_MEO OcurrenciaHistoriaP = null;
            OcurrenciaHistoria_MEO OcurrenciaHistoriaPTmp = null;
            OcurrenciaHistoria_MEO OcurrenciaHistoriaR = null;

            Frecuencia_MCL FrecuenciaEmpResumen = null;
            Frecuencia_MCL FrecuenciaEmpN = null;
            Frecuencia_MCL FrecuenciaEmpR = null;

            CargoDepOcurrencia_MEO OcurrenciaDestino = null;
            CargoDepOcurrencia_MEO OcurrenciaCreada = null;
            CargoDepOcurrencia_MEO OcurrenciaCreadaN = null;


            CargoDepOcurrenciaHistoria_MEO VacanteReubicadaP = null;
            CargoDepOcurrenciaHistoria_MEO VacanteCreadaN = null;

            // The novelty code applies only to the employee's row. Parsing it here means an empty
            // alias fails before either displacement is written.
            string CodVinculacionNovedad = Motor.LeerAliasNumero("TRASLANOVVINCU", Modelo.SELECCION, string.Empty);
            decimal CodNovedadEmpleado = decimal.Parse(CodVinculacionNovedad);

            string CodEstadoOcurrencia = Motor.LeerAliasNumero("TRASLAESTADOCU", Modelo.CODNIVELCONTRATACION.ToString(), string.Empty);
            decimal MaxVigencia = 0;

            // The same configuration value as the occupied route, used to resolve the receiving
            // dependency.
            string NumVinculacionNP = Motor.LeerConfiguracion(6912, string.Empty);

            string[] EstadosOcurrencia = CodEstadoOcurrencia.Split(',');

            decimal NumVinculacionEmp = 0;


            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
            {
                OcurrenciaDestino = DatosTraslado.ObtenerCargoDepOcurrencia(decimal.Parse(Modelo.CODOCURRENCIA));
                nombreDependencia = DatosTraslado.ObtenerDependenciaNP(OcurrenciaDestino.CODDEPENDENCIA);

                // Resolution and validation of the receiving dependency, in the same two steps as
                // the occupied route.
                nombreDependenciaNP = DatosTraslado.ObtenerCodDependenciaNP(NumVinculacionNP, nombreDependencia);

                if (!ValidaDependenciaPlantaNoDistribuida(nombreDependenciaNP))
                    throw new ApplicationException("No existe parametrizacion valida para la Dependencia correspondiente a la planta no distribuida. Revise la parametrizacion");

                NumVinculacionParam = DatosTraslado.ObtenerHistoriaActual(decimal.Parse(Modelo.CODOCURRENCIA), Modelo.CODOCURRENCIAHISTORIA);

                // GetValueOrDefault passes 0 when the occupant's number is null.
                NumVinculacionParamRef = DatosTraslado.ObtenerRefNumVinculacion(NumVinculacionParam.GetValueOrDefault());

                NumVinculacionEmp = DatosTraslado.ObtenerNumVinculacion(decimal.Parse(Modelo.CODEMPLEADO));

                // All three vinculaciones must be free of unconfirmed rows. The first one that
                // fails stops the transfer, and the message names its number.
                if (ExistenRegitrosNoConfirmados(decimal.Parse(NumVinculacionParam.ToString())))
                    throw new ApplicationException(string.Format("No puede insertar el registro. El empleado con vinculacion {0} posee registros en detalle de vinculacion en estado no confirmado.", NumVinculacionParam));

                if (ExistenRegitrosNoConfirmados(decimal.Parse(NumVinculacionParamRef.ToString())))
                    throw new ApplicationException(string.Format("No puede insertar el registro. El empleado con vinculacion {0} posee registros en detalle de vinculacion en estado no confirmado.", NumVinculacionParamRef));

                if (ExistenRegitrosNoConfirmados(decimal.Parse(NumVinculacionEmp.ToString())))
                    throw new ApplicationException(string.Format("No puede insertar el registro. El empleado con vinculacion {0} posee registros en detalle de vinculacion en estado no confirmado.", NumVinculacionEmp));

                VinculacionP = DatosTraslado.ObtenerVinculacionDet(decimal.Parse(NumVinculacionParam.ToString()));

                if (VinculacionP == null)
                    throw new ApplicationException(string.Format("No puede insertar el registro. El Ocupante con vinculacion {0} NO posee vinculacion en estado activa. Valide la historia de la ocurrencia {1}", NumVinculacionParam, Modelo.CODOCURRENCIA));

                // R must also have an active row. The error names R's number and the destination
                // occurrence.
                VinculacionR = DatosTraslado.ObtenerVinculacionDet(decimal.Parse(NumVinculacionParamRef.ToString()));

                if (VinculacionR == null)
                    throw new ApplicationException(string.Format("No puede insertar el registro. El Ocupante con vinculacion {0} NO posee vinculacion en estado activa. Valide la historia de la ocurrencia {1}", NumVinculacionParamRef, Modelo.CODOCURRENCIA));

                // The employee's current row, used as the template for the placement on the
                // destination.
                VinculacionN = DatosTraslado.ObtenerVinculacionDet(NumVinculacionEmp);

                VinculacionDetPrc VinculacionDetPrc;

                var VinculacionPResumen = new Dictionary<string, string>();
                VinculacionPResumen.Add("NumVinculacion", VinculacionP.NUMVINCULACION.ToString());
                VinculacionPResumen.Add("Periodo", Modelo.FECHAINI.ToString("yyyyMMdd"));
                var VinculacionP1 = JsonConvert.SerializeObject(VinculacionPResumen);

                var VinculacionRResumen = new Dictionary<string, string>();
                VinculacionRResumen.Add("NumVinculacion", VinculacionR.NUMVINCULACION.ToString());
                VinculacionRResumen.Add("Periodo", Modelo.FECHAINI.ToString("yyyyMMdd"));
                var VinculacionR1 = JsonConvert.SerializeObject(VinculacionRResumen);

                var VinculacionNResumen = new Dictionary<string, string>();
                VinculacionNResumen.Add("NumVinculacion", VinculacionN.NUMVINCULACION.ToString());
                VinculacionNResumen.Add("Periodo", Modelo.FECHAINI.ToString("yyyyMMdd"));
                var VinculacionN1 = JsonConvert.SerializeObject(VinculacionNResumen);

                var OcurrenciaHistoriaDestinoResumen = new Dictionary<string, string>()
            {
                { "NumVinculacion", string.Empty },
                { "Periodo", Modelo.FECHAINI.ToString("yyyyMMdd") }
            };

                var OcurrenciaHistoriaDestino1 = JsonConvert.SerializeObject(OcurrenciaHistoriaDestinoResumen);

                // A second key serialized from the same dictionary, so its content is identical to
                // the first.
                var OcurrenciaHistoriaDestino2 = JsonConvert.SerializeObject(OcurrenciaHistoriaDestinoResumen);

                // Deep copies of P, R and N in that order, under the crossed names given in the
                // method summary.
                VinculacionDetPPCloneN = JsonConvert.DeserializeObject<VinculacionDet_MPP>(JsonConvert.SerializeObject(VinculacionP));
                VinculacionDetPPCloneP = JsonConvert.DeserializeObject<VinculacionDet_MPP>(JsonConvert.SerializeObject(VinculacionR));
                VinculacionDetPPCloneR = JsonConvert.DeserializeObject<VinculacionDet_MPP>(JsonConvert.SerializeObject(VinculacionN));

                FrecuenciaEmpResumen = DatosTraslado.ObtenerDatosFrecuencia(VinculacionP.CODFRECUENCIA);
                FrecuenciaEmpR = DatosTraslado.ObtenerDatosFrecuencia(VinculacionR.CODFRECUENCIA);
                FrecuenciaEmpN = DatosTraslado.ObtenerDatosFrecuencia(VinculacionN.CODFRECUENCIA);

                // First new occurrence, for P, with P's cargo and the other attributes from the
                // destination. Its id comes from its own sequence call.
                OcurrenciaCreada = new CargoDepOcurrencia_MEO()
                {
                    CODOCURRENCIA = decimal.Parse(Motor.ValorSecuencia("CargoDepOcurrencia_TEO").ToString()),
                    CODDEPENDENCIA = nombreDependenciaNP,
                    CODCARGOEMPRESA = VinculacionP.CODCARGOEMPRESA,
                    CONSECUTIVO = 0,
                    CODPLANTAVIABILIZADATIPO = OcurrenciaDestino.CODPLANTAVIABILIZADATIPO,
                    CODTURNO = OcurrenciaDestino.CODTURNO,
                    CODNIVELDICTA = OcurrenciaDestino.CODNIVELDICTA,
                    CODPROYECTO = OcurrenciaDestino.CODPROYECTO,
                    GRADO = OcurrenciaDestino.GRADO,
                    CODFUNCION = OcurrenciaDestino.CODFUNCION,
                    PERFIL = OcurrenciaDestino.PERFIL,
                    CODEMPLEADORESERVA = null,
                    FECHARESERVA = null,
                    ESELIMINADA = 0,
                    ESRESERVA = "N"
                };

                // Second new occurrence, for R, with R's cargo. A separate sequence call gives it
                // an id distinct from P's.
                OcurrenciaCreadaN = new CargoDepOcurrencia_MEO()
                {
                    CODOCURRENCIA = decimal.Parse(Motor.ValorSecuencia("CargoDepOcurrencia_TEO").ToString()),
                    CODDEPENDENCIA = nombreDependenciaNP,
                    CODCARGOEMPRESA = VinculacionR.CODCARGOEMPRESA,
                    CONSECUTIVO = 0,
                    CODPLANTAVIABILIZADATIPO = OcurrenciaDestino.CODPLANTAVIABILIZADATIPO,
                    CODTURNO = OcurrenciaDestino.CODTURNO,
                    CODNIVELDICTA = OcurrenciaDestino.CODNIVELDICTA,
                    CODPROYECTO = OcurrenciaDestino.CODPROYECTO,
                    GRADO = OcurrenciaDestino.GRADO,
                    CODFUNCION = OcurrenciaDestino.CODFUNCION,
                    PERFIL = OcurrenciaDestino.PERFIL,
                    CODEMPLEADORESERVA = null,
                    FECHARESERVA = null,
                    ESELIMINADA = 0,
                    ESRESERVA = "N"
                };

                // P's history id is one past the current maximum.
                OcurrenciaHistoriaN = new OcurrenciaHistoria_MEO()
                {
                    CODOCURRENCIAHISTORIA = DatosTraslado.ObtenerMaxSecuencia() + 1,
                    CODOCURRENCIA = OcurrenciaCreada.CODOCURRENCIA,
                    CICLO = 1,
                    CODESTADOOCURRENCIA = 1,
                    FECHAINI = Modelo.FECHAINI,
                    FECHAFIN = null,
                    NUMVINCULACION = null,
                    LLAVE = OcurrenciaHistoriaDestino1,
                    FECHA = DateTime.Now,
                    CODORIGENOCURRENCIA = 1,
                    USUARIO = Motor.Certificado.Usuario,
                    CODOCURRENCIAANTERIOR = null,
                    LLAVEREF = null,
                    OBSERVACION = "Por traslado"
                };

                OcurrenciaHistoriaPTmp = new OcurrenciaHistoria_MEO()
                {
                    CODOCURRENCIAHISTORIA = OcurrenciaHistoriaN.CODOCURRENCIAHISTORIA + 3,
                    CODOCURRENCIA = OcurrenciaCreadaN.CODOCURRENCIA,
                    CICLO = 1,
                    CODESTADOOCURRENCIA = 1,
                    FECHAINI = Modelo.FECHAINI,
                    FECHAFIN = null,
                    NUMVINCULACION = null,
                    LLAVE = OcurrenciaHistoriaDestino2,
                    FECHA = DateTime.Now,
                    CODORIGENOCURRENCIA = 1,
                    USUARIO = Motor.Certificado.Usuario,
                    CODOCURRENCIAANTERIOR = null,
                    LLAVEREF = null,
                    OBSERVACION = "Por traslado"
                };

                // Snapshot for R's insert record. It is built from the same destination fields as
                // the next one, so both records carry equal VALOR text.
                var ValorCargoDest = new Dictionary<string, string>();
                ValorCargoDest.Add("Jornada", string.Empty);
                ValorCargoDest.Add("Nivel Educativo", string.Empty);
                ValorCargoDest.Add("Proyecto", OcurrenciaDestino.CODPROYECTO.ToString());
                ValorCargoDest.Add("Grado", string.IsNullOrEmpty(OcurrenciaDestino.GRADO) ? string.Empty : OcurrenciaDestino.GRADO);
                ValorCargoDest.Add("Funcion", OcurrenciaDestino.CODFUNCION.ToString());
                ValorCargoDest.Add("Perfil", string.Empty);
                ValorCargoDest.Add("CodEmpleado Reserva", string.Empty);
                ValorCargoDest.Add("Fecha Reserva", string.Empty);

                var CargoDependenciaTemporalP = JsonConvert.SerializeObject(ValorCargoDest);

                var ValorCargoDependencia = new Dictionary<string, string>();
                ValorCargoDependencia.Add("Jornada", string.Empty);
                ValorCargoDependencia.Add("Nivel Educativo", string.Empty);
                ValorCargoDependencia.Add("Proyecto", OcurrenciaDestino.CODPROYECTO.ToString());
                ValorCargoDependencia.Add("Grado", string.IsNullOrEmpty(OcurrenciaDestino.GRADO) ? string.Empty : OcurrenciaDestino.GRADO);
                ValorCargoDependencia.Add("Funcion", OcurrenciaDestino.CODFUNCION.ToString());
                ValorCargoDependencia.Add("Perfil", string.Empty);
                ValorCargoDependencia.Add("CodEmpleado Reserva", string.Empty);
                ValorCargoDependencia.Add("Fecha Reserva", string.Empty);

                var CargoDependencia = JsonConvert.SerializeObject(ValorCargoDependencia);

                // Insert records for the two new occurrences, each linked through its history
                // entry's CODOCURRENCIA and dated at the transfer start.
                VacanteReubicadaP = new CargoDepOcurrenciaHistoria_MEO
                {
                    CODOCURRENCIA = OcurrenciaHistoriaN.CODOCURRENCIA,
                    CONSECUTIVO = 1,
                    ACCION = "I",
                    CODMOTIVOCAMBIOOCURRENCIA = 21,
                    OBSERVACIONES = null,
                    FECHA = Modelo.FECHAINI,
                    USUARIO = Motor.Certificado.Usuario,
                    VALOR = CargoDependencia,
                    VALORANTERIOR = null
                };

                VacanteCreadaN = new CargoDepOcurrenciaHistoria_MEO
                {
                    CODOCURRENCIA = OcurrenciaHistoriaPTmp.CODOCURRENCIA,
                    CONSECUTIVO = 1,
                    ACCION = "I",
                    CODMOTIVOCAMBIOOCURRENCIA = 21,
                    OBSERVACIONES = null,
                    FECHA = Modelo.FECHAINI,
                    USUARIO = Motor.Certificado.Usuario,
                    VALOR = CargoDependenciaTemporalP,
                    VALORANTERIOR = null
                };

                // Moves P onto its new occurrence when the copy's number equals the one found in
                // the history.
                if (VinculacionDetPPCloneN.NUMVINCULACION == NumVinculacionParam)
                {
                    using (VinculacionDetPrc = new VinculacionDetPrc(Motor))
                    {
                        var MaxPeriodo = string.Empty;
                        var Salida = false;

                        // Date search on P's frequency and detail rows.
                        VinculacionDetPrc.ValidarFechasOcurrencia(Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()), decimal.Parse(VinculacionP.CODFRECUENCIA.ToString()), ref bFechas);

                        var dFechaIni = new DateTime();

                        if (bFechas)
                        { dFechaIni = VinculacionDetPrc.ObtenerFechaIniFrecuenciaXFrecuencia(decimal.Parse(VinculacionP.CODFRECUENCIA.ToString())); }
                        else
                        { dFechaIni = Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()); };

                        var dFechaCronSig = DateTime.MinValue;

                        using (VinculacionDetBD VinculacionDet = new VinculacionDetBD(Motor))
                        {
                            while (!Salida)
                            {
                                var dVinculacionDet = VinculacionP.VINCULACIONDET;
                                VinculacionDetPrc.ValidarCronograma("1", false, false, dFechaIni, decimal.Parse(VinculacionP.CODFRECUENCIA.ToString()), out dFechaCronSig);

                                if (dFechaCronSig != dFechaIni)
                                    dFechaIni = dFechaCronSig;

                                if (!VinculacionDet.ExisteFechaIniliq(decimal.Parse(VinculacionP.NUMVINCULACION.ToString()), dVinculacionDet, dFechaIni.ToShortDateString()))
                                    Salida = true;
                                else
                                    dFechaIni = dFechaIni.AddDays(1);
                            }
                        }
                        VinculacionDetPPCloneN.FECHAINILIQ = dFechaIni;
                    }

                    // The new occurrences copy the destination's planta type and are not yet
                    // written, so CODAREA is looked up through the destination's code.
                    string codPlanViabilizada = ValidarCodTipoPlantaOcurrencia(OcurrenciaDestino.CODOCURRENCIA.ToString());

                    if (!string.IsNullOrEmpty(codPlanViabilizada))
                    {
                        var vCodArea = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCPLANVLAREA") + " AND CODENTRADA=" + Motor.Sql.Cadena(codPlanViabilizada) + "");
                        VinculacionDetPPCloneN.CODAREA = decimal.Parse(vCodArea.ToString());
                    }

                    string NombreDependenciaPrc = string.Empty;
                    using (VinculacionDetPrc Prc = new VinculacionDetPrc(Motor))
                    {
                        NombreDependenciaPrc = Prc.GetDependenceName(nombreDependenciaNP);
                    }

                    Match codAreaEducativaPrc = Regex.Match(nombreDependenciaNP, @"(.{3})\s*$");

                    // Educational area keyed by the receiving dependency's name.
                    var vCodAreaEducativaPrc = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND CODENTRADA=" + Motor.Sql.Cadena(NombreDependenciaPrc.ToString()) + ""));

                    if (!string.IsNullOrEmpty(vCodAreaEducativaPrc))
                    {
                        VinculacionDetPPCloneN.CODAREAEDUCATIVA = decimal.Parse(vCodAreaEducativaPrc);
                        VinculacionDetPPCloneN.CODAREAEDUCATIVATECNICA = 11;
                        VinculacionDetPPCloneN.OTRAAREAEDUCATIVATECNICA = "";
                    }
                    else
                    {
                        VinculacionDetPPCloneN.CODAREAEDUCATIVA = 22;
                        VinculacionDetPPCloneN.CODAREAEDUCATIVATECNICA = 10;
                        VinculacionDetPPCloneN.OTRAAREAEDUCATIVATECNICA = NombreDependenciaPrc;
                    }

                    using (VinculacionDetBD Vinculacion = new VinculacionDetBD(Motor))
                    {
                        MaxVigencia = Vinculacion.CalculaVinculacionDet(decimal.Parse(VinculacionP.NUMVINCULACION.ToString()));
                    }

                    // P's row takes the new occurrence with novelty 4 and an empty observation.
                    // Act data and cost center stay as they were copied.
                    VinculacionDetPPCloneN.VINCULACIONDET = MaxVigencia;
                    VinculacionDetPPCloneN.FECHAINI = Modelo.FECHAINI;
                    VinculacionDetPPCloneN.CODDEPENDENCIA = OcurrenciaCreada.CODDEPENDENCIA;
                    VinculacionDetPPCloneN.CODOCURRENCIA = OcurrenciaCreada.CODOCURRENCIA;
                    VinculacionDetPPCloneN.TIPOREG = 4;
                    VinculacionDetPPCloneN.CODTURNO = decimal.Parse(OcurrenciaCreada.CODTURNO.ToString());
                    VinculacionDetPPCloneN.CODNIVELDICTA = OcurrenciaCreada.CODNIVELDICTA;
                    VinculacionDetPPCloneN.CODVINCULACIONNOVEDAD = 4;
                    VinculacionDetPPCloneN.FECHAFIN = null;
                    VinculacionDetPPCloneN.FECHAFINLIQ = null;
                    VinculacionDetPPCloneN.OBS = "";
                    VinculacionDetPPCloneN.ORIGEN = 1;
                    VinculacionDetPPCloneN.FECHACREACION = DateTime.Now;
                    // Clears the reference fields copied from P's row, so the new row carries no
                    // link to another occurrence or vinculación.
                    VinculacionDetPPCloneN.CODOCURRENCIAREF = null;
                    VinculacionDetPPCloneN.REFNUMVINCULACION = null;
                    VinculacionDetPPCloneN.REFVINCULACIONDET = null;
                    VinculacionDetPPCloneN.CODSITUACIONLABORAL = 1;

                    // Writes P's new occurrence, row, history and insert record, then confirms the
                    // row.
                    DatosTraslado.IniciarTransaccionVacanteReemplazado(OcurrenciaCreada, VinculacionDetPPCloneN, OcurrenciaHistoriaN, VacanteReubicadaP);

                    using (Confirmar Confirmar = new Confirmar(Motor))
                    { Confirmar.Ejecutar(decimal.Parse(VinculacionDetPPCloneN.NUMVINCULACION.ToString()), VinculacionDetPPCloneN.VINCULACIONDET); }
                }


                // Moves R onto the second new occurrence when the copy's number equals the
                // referenced number. The steps are the same as for P but run on R's frequency,
                // rows and vinculación.
                if (VinculacionDetPPCloneP.NUMVINCULACION == NumVinculacionParamRef)
                {
                    using (VinculacionDetPrc = new VinculacionDetPrc(Motor))
                    {
                        string MaxPeriodo = string.Empty;
                        var Salida = false;
                        VinculacionDetPrc.ValidarFechasOcurrencia(Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()), decimal.Parse(VinculacionR.CODFRECUENCIA.ToString()), ref bFechas);

                        var dFechaIni = new DateTime();
                        if (bFechas)
                        { dFechaIni = VinculacionDetPrc.ObtenerFechaIniFrecuenciaXFrecuencia(decimal.Parse(VinculacionR.CODFRECUENCIA.ToString())); }
                        else
                        { dFechaIni = Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()); }

                        var dFechaCronSig = DateTime.MinValue;

                        using (VinculacionDetBD VinculacionDet = new VinculacionDetBD(Motor))
                        {
                            while (!Salida)
                            {
                                var dVinculacionDet = VinculacionR.VINCULACIONDET;
                                VinculacionDetPrc.ValidarCronograma("1", false, false, dFechaIni, decimal.Parse(VinculacionR.CODFRECUENCIA.ToString()), out dFechaCronSig);

                                if (dFechaCronSig != dFechaIni)
                                    dFechaIni = dFechaCronSig;

                                if (!VinculacionDet.ExisteFechaIniliq(decimal.Parse(VinculacionR.NUMVINCULACION.ToString()), dVinculacionDet, dFechaIni.ToShortDateString()))
                                    Salida = true;
                                else
                                    dFechaIni = dFechaIni.AddDays(1);
                            }
                        }
                        VinculacionDetPPCloneP.FECHAINILIQ = dFechaIni;
                    }

                    // CODAREA is again looked up through the destination's code, whose planta type
                    // OcurrenciaCreadaN copied.
                    string codPlanViabilizada = ValidarCodTipoPlantaOcurrencia(OcurrenciaDestino.CODOCURRENCIA.ToString());

                    if (!string.IsNullOrEmpty(codPlanViabilizada))
                    {
                        var vCodArea = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCPLANVLAREA") + " AND CODENTRADA=" + Motor.Sql.Cadena(codPlanViabilizada) + "");
                        VinculacionDetPPCloneP.CODAREA = decimal.Parse(vCodArea.ToString());
                    }

                    string NombreDependenciaPrc = string.Empty;
                    using (VinculacionDetPrc Prc = new VinculacionDetPrc(Motor))
                    {
                        NombreDependenciaPrc = Prc.GetDependenceName(nombreDependenciaNP);
                    }

                    Match codAreaEducativaPrc = Regex.Match(nombreDependenciaNP, @"(.{3})\s*$");

                    var vCodAreaEducativaPrc = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND CODENTRADA=" + Motor.Sql.Cadena(NombreDependenciaPrc.ToString()) + ""));

                    if (!string.IsNullOrEmpty(vCodAreaEducativaPrc))
                    {
                        VinculacionDetPPCloneP.CODAREAEDUCATIVA = decimal.Parse(vCodAreaEducativaPrc);
                        VinculacionDetPPCloneP.CODAREAEDUCATIVATECNICA = 11;
                        VinculacionDetPPCloneP.OTRAAREAEDUCATIVATECNICA = "";
                    }
                    else
                    {
                        VinculacionDetPPCloneP.CODAREAEDUCATIVA = 22;
                        VinculacionDetPPCloneP.CODAREAEDUCATIVATECNICA = 10;
                        VinculacionDetPPCloneP.OTRAAREAEDUCATIVATECNICA = NombreDependenciaPrc;
                    }

                    using (VinculacionDetBD Vinculacion = new VinculacionDetBD(Motor))
                    {
                        // Next detail number for R's vinculación.
                        MaxVigencia = Vinculacion.CalculaVinculacionDet(decimal.Parse(VinculacionR.NUMVINCULACION.ToString()));
                    }

                    VinculacionDetPPCloneP.VINCULACIONDET = MaxVigencia;
                    VinculacionDetPPCloneP.FECHAINI = Modelo.FECHAINI;
                    VinculacionDetPPCloneP.CODDEPENDENCIA = OcurrenciaCreadaN.CODDEPENDENCIA;
                    VinculacionDetPPCloneP.CODOCURRENCIA = OcurrenciaCreadaN.CODOCURRENCIA;
                    VinculacionDetPPCloneP.TIPOREG = 4;
                    VinculacionDetPPCloneP.CODTURNO = decimal.Parse(OcurrenciaCreadaN.CODTURNO.ToString());
                    VinculacionDetPPCloneP.CODNIVELDICTA = OcurrenciaCreadaN.CODNIVELDICTA;
                    // Like P, R's row gets novelty 4, an empty observation and cleared references.
                    VinculacionDetPPCloneP.CODVINCULACIONNOVEDAD = 4;
                    VinculacionDetPPCloneP.FECHAFIN = null;
                    VinculacionDetPPCloneP.FECHAFINLIQ = null;
                    VinculacionDetPPCloneP.OBS = "";
                    VinculacionDetPPCloneP.ORIGEN = 1;
                    VinculacionDetPPCloneP.FECHACREACION = DateTime.Now;
                    VinculacionDetPPCloneP.CODOCURRENCIAREF = null;
                    VinculacionDetPPCloneP.REFVINCULACIONDET = null;
                    VinculacionDetPPCloneP.REFNUMVINCULACION = null;
                    VinculacionDetPPCloneP.CODSITUACIONLABORAL = 1;

                    // Written and confirmed before the employee is placed.
                    DatosTraslado.IniciarTransaccionVacanteReemplazado(OcurrenciaCreadaN, VinculacionDetPPCloneP, OcurrenciaHistoriaPTmp, VacanteCreadaN);

                    using (Confirmar Confirmar = new Confirmar(Motor))
                    { Confirmar.Ejecutar(decimal.Parse(VinculacionDetPPCloneP.NUMVINCULACION.ToString()), VinculacionDetPPCloneP.VINCULACIONDET); }
                }

                // Places the employee on the destination after P and R have been moved. It uses
                // the form's act data and the SELECCION novelty code.
                if (VinculacionDetPPCloneR.NUMVINCULACION == NumVinculacionEmp)
                {
                    using (VinculacionDetPrc = new VinculacionDetPrc(Motor))
                    {
                        string MaxPeriodo = string.Empty;
                        var Salida = false;
                        // Date search on the employee's frequency and detail rows.
                        VinculacionDetPrc.ValidarFechasOcurrencia(Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()), decimal.Parse(VinculacionN.CODFRECUENCIA.ToString()), ref bFechas);

                        var dFechaIni = new DateTime();
                        if (bFechas)
                        { dFechaIni = VinculacionDetPrc.ObtenerFechaIniFrecuenciaXFrecuencia(decimal.Parse(VinculacionN.CODFRECUENCIA.ToString())); }
                        else
                        { dFechaIni = Fecha.ParseFecha(Modelo.FECHAINI.ToShortDateString()); }

                        var dFechaCronSig = DateTime.MinValue;

                        using (VinculacionDetBD VinculacionDet = new VinculacionDetBD(Motor))
                        {
                            while (!Salida)
                            {
                                var dVinculacionDet = VinculacionN.VINCULACIONDET;
                                VinculacionDetPrc.ValidarCronograma("1", false, false, dFechaIni, decimal.Parse(VinculacionN.CODFRECUENCIA.ToString()), out dFechaCronSig);

                                if (dFechaCronSig != dFechaIni)
                                    dFechaIni = dFechaCronSig;

                                if (!VinculacionDet.ExisteFechaIniliq(decimal.Parse(VinculacionN.NUMVINCULACION.ToString()), dVinculacionDet, dFechaIni.ToShortDateString()))
                                    Salida = true;
                                else
                                    dFechaIni = dFechaIni.AddDays(1);
                            }
                        }
                        VinculacionDetPPCloneR.FECHAINILIQ = dFechaIni;
                    }

                    string codPlanViabilizadaTraslado = ValidarCodTipoPlantaOcurrencia(OcurrenciaDestino.CODOCURRENCIA.ToString());

                    if (!string.IsNullOrEmpty(codPlanViabilizadaTraslado))
                    {
                        var vCodArea = Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCPLANVLAREA") + " AND CODENTRADA=" + Motor.Sql.Cadena(codPlanViabilizadaTraslado) + "");
                        VinculacionDetPPCloneR.CODAREA = decimal.Parse(vCodArea.ToString());
                    }

                    string NombreDependenciaTraslado = string.Empty;
                    using (VinculacionDetPrc Prc = new VinculacionDetPrc(Motor))
                    {
                        NombreDependenciaTraslado = Prc.GetDependenceName(OcurrenciaDestino.CODDEPENDENCIA.ToString());
                    }

                    Match codAreaEducativaTraslado = Regex.Match(OcurrenciaDestino.CODDEPENDENCIA, @"(.{3})\s*$");

                    var vCodAreaEducativaTras = Convert.ToString(Motor.LeerEscalar("SELECT CODSALIDA FROM ALIASNUMERODET_TH WHERE CODALIASNUMERO = " + Motor.Sql.Cadena("OCAREAEDUCATIVA") + " AND CODENTRADA=" + Motor.Sql.Cadena(NombreDependenciaTraslado.ToString()) + ""));

                    if (!string.IsNullOrEmpty(vCodAreaEducativaTras))
                    {
                        VinculacionDetPPCloneR.CODAREAEDUCATIVA = decimal.Parse(vCodAreaEducativaTras);
                        VinculacionDetPPCloneR.CODAREAEDUCATIVATECNICA = 11;
                        VinculacionDetPPCloneR.OTRAAREAEDUCATIVATECNICA = "";
                    }
                    else
                    {
                        VinculacionDetPPCloneR.CODAREAEDUCATIVA = 22;
                        VinculacionDetPPCloneR.CODAREAEDUCATIVATECNICA = 10;
                        VinculacionDetPPCloneR.OTRAAREAEDUCATIVATECNICA = NombreDependenciaTraslado;
                    }

                    using (VinculacionDetBD Vinculacion = new VinculacionDetBD(Motor))
                    {
                        MaxVigencia = Vinculacion.CalculaVinculacionDet(decimal.Parse(VinculacionN.NUMVINCULACION.ToString()));
                    }

                    // The employee's row takes the destination placement, the form data and a
                    // fresh user and creation time.
                    VinculacionDetPPCloneR.VINCULACIONDET = MaxVigencia;
                    VinculacionDetPPCloneR.CODDEPENDENCIA = OcurrenciaDestino.CODDEPENDENCIA;
                    VinculacionDetPPCloneR.CODOCURRENCIA = OcurrenciaDestino.CODOCURRENCIA;
                    VinculacionDetPPCloneR.CODCARGOEMPRESA = OcurrenciaDestino.CODCARGOEMPRESA;
                    VinculacionDetPPCloneR.FECHAINI = Modelo.FECHAINI;
                    VinculacionDetPPCloneR.OBS = Modelo.OBS;
                    VinculacionDetPPCloneR.TIPOREG = 4;
                    VinculacionDetPPCloneR.CODCENTROCOSTO = Modelo.CODCENTROCOSTO;
                    VinculacionDetPPCloneR.CODACTOADMINISTRATIVO = Modelo.CODACTOADMINTIPO;
                    VinculacionDetPPCloneR.FECHAACTOADMINISTRATIVO = Modelo.FECHAACTOADMIN;
                    VinculacionDetPPCloneR.NUMEROACTOADMINISTRATIVO = Modelo.ACTOADMINNNUMERO;
                    VinculacionDetPPCloneR.CODTURNO = decimal.Parse(OcurrenciaDestino.CODTURNO.ToString());
                    VinculacionDetPPCloneR.CODNIVELDICTA = OcurrenciaDestino.CODNIVELDICTA;
                    VinculacionDetPPCloneR.FECHAFIN = null;
                    VinculacionDetPPCloneR.FECHAFINLIQ = null;
                    VinculacionDetPPCloneR.FECHACREACION = DateTime.Now;
                    VinculacionDetPPCloneR.DETORIGEN = null;
                    VinculacionDetPPCloneR.ORIGEN = 1;
                    VinculacionDetPPCloneR.USUARIO = Motor.Certificado.Usuario;
                    VinculacionDetPPCloneR.CODVINCULACIONNOVEDAD = CodNovedadEmpleado;
                    VinculacionDetPPCloneR.CODSITUACIONLABORAL = 1;

                    // Writes only the employee's row, as in the occupied route.
                    DatosTraslado.IniciarTransaccionVacante(VinculacionDetPPCloneR);

                    using (Confirmar Confirmar = new Confirmar(Motor))
                    { Confirmar.Ejecutar(decimal.Parse(VinculacionDetPPCloneR.NUMVINCULACION.ToString()), VinculacionDetPPCloneR.VINCULACIONDET); }

                    // AMENAZA updates the occurrence the employee leaves, taken from the
                    // employee's original row.
                    if (Modelo.SELECCION.Equals("AMENAZA"))
                        DatosTraslado.IniciarTransaccioActualizacionEstado(VinculacionN.CODOCURRENCIA, VinculacionN.NUMVINCULACION, Modelo.FECHAINI);
                }
            }
        }

        /// <summary>
        /// Branch list passed through unchanged from TrasladoEmpleadoBD.
        /// </summary>
        public List<SucursalE> ObtenerSucursalesListado()
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
                return DatosTraslado.ObtenerSucursales();
        }

        /// <summary>
        /// Returns the act list from NombramientosBD with a "Seleccionar..." entry of code 0 added.
        /// ValidarFormulario rejects that code, so the placeholder can be shown but never accepted.
        /// </summary>
        public List<ActoAdministrativo_MTH> ListaActo()
        {
            List<ActoAdministrativo_MTH> ListaActoAdmnistrativo = new List<ActoAdministrativo_MTH>();

            ActoAdministrativo_MTH opcion = new ActoAdministrativo_MTH();
            opcion.CODACTOADMINISTRATIVO = 0;
            opcion.ACTOADMINISTRATIVO = "Seleccionar...";

            using (NombramientosBD DatosNombramientos = new NombramientosBD(Motor))
            {
                ListaActoAdmnistrativo = DatosNombramientos.ListaActo();
                // Add places the placeholder after all the acts from the database, not at the top.
                ListaActoAdmnistrativo.Add(opcion);
                return ListaActoAdmnistrativo;
            }
        }

        /// <summary>
        /// Used by the occupied routes to make sure the resolved receiving dependency exists before
        /// any occurrence is created there.
        /// </summary>
        public bool ValidaDependenciaPlantaNoDistribuida(string CodDependencia)
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
                return DatosTraslado.EsDependenciaValida(CodDependencia);
        }

        /// <summary>
        /// The same lookup the routes call on TrasladoEmpleadoBD directly, exposed for callers
        /// outside the routes.
        /// </summary>
        public string ObtenerDependenciaNP(string CodDependencia)
        {
            using (TrasladoEmpleadoBD DatosTraslado = new TrasladoEmpleadoBD(Motor))
                return DatosTraslado.ObtenerDependenciaNP(CodDependencia);
        }

        /// <summary>
        /// Returns the planta type code of an occurrence through
        /// ClasesGeneralesPrc.ValidarCargoDependenciaAutoTipoPlanta. The routes treat an empty or
        /// null result as no CODAREA replacement.
        /// </summary>
        private string ValidarCodTipoPlantaOcurrencia(string CodOcurrencia)
        {
            string codPlanViabilizada = string.Empty;

            EO.Proceso.ClasesGeneralesPrc ClasesGeneralesPrc = new EO.Proceso.ClasesGeneralesPrc(Motor);

            using (CargoDepOcurrenciaPrc Prc = new CargoDepOcurrenciaPrc(Motor))
                codPlanViabilizada = ClasesGeneralesPrc.ValidarCargoDependenciaAutoTipoPlanta(CodOcurrencia);

            return codPlanViabilizada;
        }
    }
}

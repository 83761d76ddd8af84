/*
 * Registers employee vacation processes. A caller first stages vacation periods in the in-memory
 * tables of VacacionesTomadas2BD through CargarVacaciones or CargarVacacionesNov, and sets
 * PeriodosDerecho and, for the simple paths, PeriodosTomados. It then calls one of the Ejecutar
 * methods, which validate the request, take a new Proceso number, write the header and one detail
 * per staged row, compute PeriodosTomadosVNPT and write payroll novelties tagged with origin 3 or
 * 4 and that Proceso as DetOrigen. The staged tables and the public counters are instance state
 * shared by every method here. Deletion removes the same novelties by origin and Proceso before
 * removing the detail and header rows.
 */
using System;
using EvbeLio.CL.BD;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.PP.BD;
using EvbeLio.CL.Modelo;
using EvbeLio.EO.Proceso;
using EVROLIN.HG.Comun;
using EnumSigno = EvbeLio.CL.BD.EnumSigno;

namespace EvbeLio.CL.Proceso
{
    public class VacacionesTomadas2Prc : EVROLIN.HG.Proceso.BasePrc
    {
        #region campos
        /// <summary>
        /// Data helpers built in the constructor on the caller's Motor and released in Dispose.
        /// bdVacacionesTomadas2 also holds the staged tables DataSourceVacaciones and
        /// DataSourceVacacionesNov, which every insertion method reads.
        /// </summary>
        private VacacionesTomadas2BD bdVacacionesTomadas2;
        private NovPeriodicaBD bdNovPeriodica;
        private NovOcasionalBD bdNovOcasional;
        //NOVEDAD DE VACACIONES SELECCIONADA
        public decimal PeriodosDerecho;
        /// <summary>
        /// The simple Ejecutar paths read this as the caller set it. EjecutarInsercionColectivas
        /// overwrites it with the number of staged rows. In both cases it is the value from which
        /// PeriodosTomadosVNPT is derived.
        /// </summary>
        public decimal PeriodosTomados;
        //campo nuevo
        public decimal PeriodosTomadosVNPT = decimal.MinusOne;
        private static readonly decimal T_REF_NOVTIPO = 2;
        //Proceso para las liquidaciones de las vacaciones
        public static readonly decimal PROCESO_LIQDEF = 999;
        #endregion


        #region constructor
        /// <summary>
        /// All three helpers are built on the same Motor that is handed to the base class.
        /// </summary>
        public VacacionesTomadas2Prc(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
        {
            bdVacacionesTomadas2 = new VacacionesTomadas2BD(MotorBD);
            bdNovPeriodica = new NovPeriodicaBD(MotorBD);
            bdNovOcasional = new NovOcasionalBD(MotorBD);
        }

        /// <summary>
        /// Helpers are disposed only on the managed path, but the fields are nulled on both paths,
        /// so no insertion or deletion method of this instance can run after Dispose. The base
        /// class is disposed last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.bdVacacionesTomadas2.Dispose(); this.bdNovPeriodica.Dispose(); this.bdNovOcasional.Dispose();
            }
            this.bdVacacionesTomadas2 = null; this.bdNovPeriodica = null; this.bdNovOcasional = null;
            base.Dispose(disposing);
        }
        #endregion

        #region "Validaciones"
        /// <summary>
        /// Runs the checks in a fixed order and returns the message of the first that fails, or an
        /// empty string when all pass. Callers treat any non-empty text as a rejection. It throws
        /// instead of returning when the vinculación has no current detail record, because the pay
        /// frequency used by the date checks depends on it. FechaRetorno takes no part in any
        /// check. With Colectivas set, an absence found within the cut also rejects the request.
        /// </summary>
        public string ValidarDatos(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaLiquidacion, DateTime FechaRetorno,
            object oDesligar, bool Colectivas = false)
        {
            decimal dVinculacionDet;
            //recuperar la fecha de incio de la frecuencia a la que pertenece el mes de la fecha de liquidacion para 
            //confrontarla con las fechas enviadas inic al metodo
            decimal CodFrecuencia;
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                // The current detail record is resolved first because CodFrecuencia, needed by
                // both frequency date checks below, is looked up from it. A result of zero means
                // there is no current detail.
                dVinculacionDet = BD.VinculacionDetActual(NumVinculacion);
                if (dVinculacionDet == 0)
                    throw new ApplicationException("No presenta un registro de vinculacion detalle actual");

                using (UtilHGBD BDUtil = new UtilHGBD(Motor))
                {
                    CodFrecuencia = BDUtil.CodFrecuencia(NumVinculacion, dVinculacionDet);
                }

                //vinculacion Activa
                if (!BD.EsVinculacionActiva(NumVinculacion))
                    return "La vinculación debe estar Activa";

                // FechaIni and FechaLiquidacion are each checked against the same pay frequency.
                // The active-vinculación check runs before them, so its message wins when several
                // checks would fail.
                if (!BD.EsFechaVacacionesValida(FechaIni, CodFrecuencia))
                    return "La fecha inicial debe estar dentro o ser posterior a la fecha de frecuencia de pago";

                if (!BD.EsFechaVacacionesValida(FechaLiquidacion, CodFrecuencia))
                    return "La fecha de liquidacion para las vacaciones debe ser igual o posterior a la frecuencia de pago";
                // FechaIni may not come before the first day of the liquidation month. With
                // FechaLiquidacion on 20 March 2024 the bound is 1 March 2024, so a FechaIni of 28
                // February 2024 is rejected while 1 March passes.
                if (FechaIni < new DateTime(FechaLiquidacion.Year, FechaLiquidacion.Month, 1))
                    return "La fecha inicial debe estar o ser posterior a la del mes de liquidacion";
                //vinculacion detalle compatible con vacaciones
                if (!BD.EsVinculacionDetValida(NumVinculacion, FechaIni, FechaFin, 2))
                    return "El funcionario en el rango de fechas seleccionadas presenta un tipo de Novedad de Planta que no permite " +
                    "que tome vacaciones, favor revisar";
                //verificar que la vinculacion no contenga vacaciones que se estrellen con las de la novedad
                if (BD.ExistenVacaciones(NumVinculacion, FechaIni, FechaFin, true))
                    return "El funcionario presenta vacaciones que se cruzan con las que intenta ingresar";
                //verificar que la vinculacion no contenga incapacidades (VACACIONES SIMPLES)
                if (!Colectivas)
                {
                    if (BD.ExisteIncapacidad(NumVinculacion, FechaIni, FechaFin))
                        return "El funcionario se encuentra en Ausencia por lo que no se le pueden programar vacaciones, favor revisar";
                }
                else //VACACIONES COLECTIVAS
                {
                    // Collective requests also reject absences found by
                    // ExisteIncapacidadDentroDelCorte. The short-circuit skips that second query
                    // when the first one already finds an absence.
                    if (BD.ExisteIncapacidad(NumVinculacion, FechaIni, FechaFin) ||
                        BD.ExisteIncapacidadDentroDelCorte(NumVinculacion, FechaIni, FechaFin))
                        return "El funcionario se encuentra en Ausencia por lo que no se le pueden programar vacaciones, favor revisar";
                }
                //verificar que la vinculacion no contenga novedades que no permitan programar vacaciones (licencias no remuneradas y 
                //suspensiones
                if (BD.ExisteNovSituacionLaboralQueCruza(NumVinculacion, FechaIni, FechaFin))
                    return "El funcionario se encuentra en una Novedad de Planta por lo que no se le pueden programar vacaciones, favor revisar";
                //verificar que la vinculacion no contenga novedades que no permitan programar vacaciones
                //Se adiciona las vacaciones de tipo NS
                if (BD.ExisteNovSituacionLaboralQueCruza2(NumVinculacion, FechaIni, FechaFin))
                    return "El funcionario se encuentra en una Novedad de Planta por lo que no se le pueden programar vacaciones, favor revisar";

                //COPIA DE VALIDACION DEL PROCESO DE RETIROS PARA VERIIFICAR QUE NO ESTE EN SITUACION DE RETIRO
                using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                {
                    // Any non-blank text from VerificarRetiroExistente counts as an existing
                    // retirement in the range. The caller only gets the fixed message below, not
                    // that text.
                    if (!string.IsNullOrWhiteSpace(bdVinculacion.VerificarRetiroExistente(NumVinculacion, FechaIni, FechaFin, Colectivas)))
                        return "El funcionaro se encuentra en una Novedad de retiro, la fecha de retorno no puede ser mayor a la fecha de retiro.";
                }
            }
            //Revisar que el campo desligar sea N o S
            if (oDesligar == null || oDesligar == DBNull.Value || String.IsNullOrWhiteSpace(oDesligar.ToString()) || !"SN".Contains(oDesligar.ToString()))
                oDesligar = "N";

            // An empty string is the success signal that every Ejecutar method compares against.
            return "";
        }

        /// <summary>
        /// Same checks and order as ValidarDatos, except that FechaIni is not required to fall in
        /// or after the liquidation month. EjecutarInsercionTL calls this one because it replaces
        /// FechaLiquidacion with a derived date before validating.
        /// </summary>
        public string ValidarDatosTL(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaLiquidacion, DateTime FechaRetorno,
            object oDesligar, bool Colectivas = false)
        {
            decimal dVinculacionDet;
            //recuperar la fecha de incio de la frecuencia a la que pertenece el mes de la fecha de liquidacion para 
            //confrontarla con las fechas enviadas inic al metodo
            decimal CodFrecuencia;
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                dVinculacionDet = BD.VinculacionDetActual(NumVinculacion);
                if (dVinculacionDet == 0)
                    throw new ApplicationException("No presenta un registro de vinculacion detalle actual");

                using (UtilHGBD BDUtil = new UtilHGBD(Motor))
                {
                    CodFrecuencia = BDUtil.CodFrecuencia(NumVinculacion, dVinculacionDet);
                }

                //vinculacion Activa
                if (!BD.EsVinculacionActiva(NumVinculacion))
                    return "La vinculación debe estar Activa";

                // Both dates are checked against the frequency of the current detail record. When
                // called from EjecutarInsercionTL, FechaLiquidacion here is already the derived
                // date.
                if (!BD.EsFechaVacacionesValida(FechaIni, CodFrecuencia))
                    return "La fecha inicial debe estar dentro o ser posterior a la fecha de frecuencia de pago";

                if (!BD.EsFechaVacacionesValida(FechaLiquidacion, CodFrecuencia))
                    return "La fecha de liquidacion para las vacaciones debe ser igual o posterior a la frecuencia de pago";
                //vinculacion detalle compatible con vacaciones
                if (!BD.EsVinculacionDetValida(NumVinculacion, FechaIni, FechaFin, 2))
                    return "El funcionario en el rango de fechas seleccionadas presenta un tipo de Novedad de Planta que no permite " +
                    "que tome vacaciones, favor revisar";
                //verificar que la vinculacion no contenga vacaciones que se estrellen con las de la novedad
                if (BD.ExistenVacaciones(NumVinculacion, FechaIni, FechaFin, true))
                    return "El funcionario presenta vacaciones que se cruzan con las que intenta ingresar";
                //verificar que la vinculacion no contenga incapacidades (VACACIONES SIMPLES)
                if (!Colectivas)
                {
                    if (BD.ExisteIncapacidad(NumVinculacion, FechaIni, FechaFin))
                        return "El funcionario se encuentra en Ausencia por lo que no se le pueden programar vacaciones, favor revisar";
                }
                else //VACACIONES COLECTIVAS
                {
                    if (BD.ExisteIncapacidad(NumVinculacion, FechaIni, FechaFin) ||
                        BD.ExisteIncapacidadDentroDelCorte(NumVinculacion, FechaIni, FechaFin))
                        return "El funcionario se encuentra en Ausencia por lo que no se le pueden programar vacaciones, favor revisar";
                }
                //verificar que la vinculacion no contenga novedades que no permitan programar vacaciones (licencias no remuneradas y 
                //suspensiones
                if (BD.ExisteNovSituacionLaboralQueCruza(NumVinculacion, FechaIni, FechaFin))
                    return "El funcionario se encuentra en una Novedad de Planta por lo que no se le pueden programar vacaciones, favor revisar";
                //verificar que la vinculacion no contenga novedades que no permitan programar vacaciones
                //Se adiciona las vacaciones de tipo NS
                if (BD.ExisteNovSituacionLaboralQueCruza2(NumVinculacion, FechaIni, FechaFin))
                    return "El funcionario se encuentra en una Novedad de Planta por lo que no se le pueden programar vacaciones, favor revisar";

                //COPIA DE VALIDACION DEL PROCESO DE RETIROS PARA VERIIFICAR QUE NO ESTE EN SITUACION DE RETIRO
                using (VinculacionBD bdVinculacion = new VinculacionBD(Motor))
                {
                    if (!string.IsNullOrWhiteSpace(bdVinculacion.VerificarRetiroExistente(NumVinculacion, FechaIni, FechaFin, Colectivas)))
                        return "El funcionaro se encuentra en una Novedad de retiro, la fecha de retorno no puede ser mayor a la fecha de retiro.";
                }
            }
            //Revisar que el campo desligar sea N o S
            if (oDesligar == null || oDesligar == DBNull.Value || String.IsNullOrWhiteSpace(oDesligar.ToString()) || !"SN".Contains(oDesligar.ToString()))
                oDesligar = "N";

            return "";
        }
        #endregion

        #region "Nuevos metodos"

        /// <summary>
        /// Differs from EjecutarInsercion only in how FechaLiquidacion is obtained. The caller's
        /// value is discarded and replaced by the novelty liquidation date for FechaIni under the
        /// frequency of the latest detail record, or by FechaIni itself when that lookup yields
        /// DateTime.MinValue. The result is then validated with ValidarDatosTL. The method returns
        /// the new Proceso number, or throws ApplicationException carrying the validation message.
        /// </summary>
        public decimal EjecutarInsercionTL(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, DateTime FechaLiquidacion,
            string Tipo, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object oDesligar, object oObservaciones = null, string sDiasTipo = null)
        {
            decimal dProceso, dSecuencia, dDias;
            string mensajeValidacion = "";
            if (oObservaciones == null) oObservaciones = DBNull.Value;

            DateTime dFechaLiqNovedad = DateTime.MinValue;
            using (UtilHGBD BDUtil = new UtilHGBD(Motor))
            {
                decimal dVinculacionDet;
                decimal dCodFrecuencia;
                using (VinculacionDetBD BD = new VinculacionDetBD(Motor))
                {
                    // This path uses the latest detail record (ObtenerVinculacionDetUltima), while
                    // ValidarDatosTL uses the current one. Either lookup returning 0 throws.
                    dVinculacionDet = BD.ObtenerVinculacionDetUltima(NumVinculacion);
                    if (dVinculacionDet == 0)
                        throw new ApplicationException("No existen registros de Vinculacion Detalle");

                    dCodFrecuencia = BDUtil.CodFrecuencia(NumVinculacion, dVinculacionDet);

                    using (UtilHGPrc BDUtilPrc = new UtilHGPrc(Motor))
                    {
                        dFechaLiqNovedad = BDUtilPrc.FechaLiqNovedad(NumVinculacion, FechaIni, dCodFrecuencia, (decimal)enumNovedadTipo.Vacaciones);
                    }
                }
                // Example: with a FechaIni of 10 June and a lookup result of 1 July, the request
                // liquidates on 1 July. A MinValue result liquidates on 10 June.
                if (dFechaLiqNovedad != DateTime.MinValue)
                    FechaLiquidacion = dFechaLiqNovedad;
                else
                    FechaLiquidacion = FechaIni;
            }

            // Colectivas is left at false here, so only the simple absence check applies.
            mensajeValidacion = ValidarDatosTL(NumVinculacion, FechaIni, FechaFin, FechaLiquidacion, FechaRetorno, oDesligar);
            if (mensajeValidacion == "")
            {
                //comprobar que la fecha de liquidacion en vacaciones corresponda con cierta novedad periodica SESIONVALIDACION EN VACACIONES,
                // EN NOMINA NO ES NECESARIA
                VerificarCronograma(NumVinculacion, FechaLiquidacion);

                // VerificarCronograma, just above, can throw when the vacations schedule reports
                // an error state, and in that case no rows are written. The staged rows read here
                // must have been loaded with CargarVacaciones beforehand. With an empty table the
                // header and the VNPT/VNPD novelties are still written, but no details.
                DataTable TmpVacaciones = bdVacacionesTomadas2.DataSourceVacaciones;
                // The Proceso number is taken before the header insert. It becomes both the header
                // key and the DetOrigen of every detail and novelty written for this request.
                dProceso = ObtenerProceso(NumVinculacion);
                bdVacacionesTomadas2.Insertar(NumVinculacion, dProceso, "R", FechaLiquidacion, FechaIni, FechaFin, FechaRetorno, Tipo,
                    CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, oDesligar, oObservaciones);
                decimal numeroConDerecho = 0;
                for (int i = 0; i < TmpVacaciones.Rows.Count; i++)
                {
                    // Each staged row supplies Periodo, TipoDisfrute and the detail range. The
                    // casts require FechaIniDet and FechaFinDet to be non-null dates, and Periodo
                    // and the day columns must parse as decimals.
                    dSecuencia = decimal.Parse(TmpVacaciones.Rows[i]["Periodo"].ToString());
                    string TipoDisfrute = TmpVacaciones.Rows[i]["TipoDisfrute"].ToString();
                    DateTime dtFechaIniDet = (DateTime)TmpVacaciones.Rows[i]["FechaIniDet"];
                    DateTime dtFechaFinDet = (DateTime)TmpVacaciones.Rows[i]["FechaFinDet"];
                    if (string.Compare(Tipo, "I", true) == 0)
                    {
                        if (sDiasTipo == "C")
                            dDias = decimal.Parse(TmpVacaciones.Rows[i]["Dias"].ToString());
                        else if (sDiasTipo == "D")
                            dDias = decimal.Parse(TmpVacaciones.Rows[i]["Dias"].ToString());
                        else
                            dDias = decimal.Parse(TmpVacaciones.Rows[i]["DiasHabiles"].ToString());
                    }
                    else
                        dDias = decimal.Parse(TmpVacaciones.Rows[i]["Dias"].ToString());
                    //aqui se valida que el perido que intenta ingresar no se encuentre registrado para este NumVinculacion

                    using (VacacionesTomadasDetBD BD = new VacacionesTomadasDetBD(Motor))
                    {
                        // Counts staged periods that already have taken vacations. The check runs
                        // before this row's own detail is inserted, and the count is later
                        // subtracted from PeriodosTomados.
                        if (BD.ExisteVacacionesTomadas(NumVinculacion, dSecuencia) > 0)
                            ++numeroConDerecho;
                    }
                    // Configuration 6020 is read again for every row. When it is S, rows with
                    // TipoDisfrute T go to OcurrenciaHistoriaPrc.Gestionar with their own detail
                    // dates, unlike the collective path, which passes the whole request range.
                    bool vble_Gestiona = Motor.LeerConfiguracion(6020, "N").Equals("S");
                    if (vble_Gestiona)
                    {
                        if (TipoDisfrute == "T")
                        {
                            using (OcurrenciaHistoriaPrc BD = new OcurrenciaHistoriaPrc(Motor))
                            {
                                BD.Gestionar(NumVinculacion, dtFechaIniDet, dtFechaFinDet, dSecuencia);
                            }
                        }
                    }
                    // One detail insert per staged row, after the optional Gestionar call, using
                    // the day count chosen above.
                    bdVacacionesTomadas2.InsertarDet(NumVinculacion, dProceso, dSecuencia, TipoDisfrute, dtFechaIniDet, dtFechaFinDet, dDias);
                }

                // Must be computed before the novelty writers below, because they read it to
                // decide whether VNPT is written and with what value.
                PeriodosTomadosVNPT = PeriodosTomados - numeroConDerecho;
                if (Tipo == "D")
                {
                    InsertarNovedadesVacaciones(NumVinculacion, dProceso, FechaIni, FechaFin, FechaLiquidacion, CodActoAdministrativo,
                        ActoAdministrativoFecha, ActoAdministrativoNumero);
                    InsertarNovedadVinculacion(NumVinculacion, FechaIni, FechaFin, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dProceso);
                }
                else
                {
                    InsertarNovedadesAplazadas(NumVinculacion, dProceso, FechaIni, FechaFin, FechaLiquidacion, CodActoAdministrativo,
                        ActoAdministrativoFecha, ActoAdministrativoNumero, (string.Compare(Tipo, "I", true) == 0));
                    InsertarNovedadVinculacion(NumVinculacion, FechaIni, FechaFin, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dProceso);
                }
                return dProceso;
            }
            else
            {
                // Validation runs before the header insert, so nothing has been written when this
                // exception is thrown.
                throw new ApplicationException(mensajeValidacion);
            }
        }


        /// <summary>
        /// Validates the caller's FechaLiquidacion through ValidarDatos, including its
        /// liquidation-month check. It then follows the same write sequence as EjecutarInsercionTL:
        /// schedule check, header, one detail per staged row, PeriodosTomadosVNPT, and the
        /// novelties chosen by Tipo. oObservaciones defaults to DBNull, so the header insert always
        /// receives a database value.
        /// </summary>
        public decimal EjecutarInsercion(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, DateTime FechaLiquidacion,
            string Tipo, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object oDesligar, object oObservaciones = null, string sDiasTipo = null)
        {
            decimal dProceso, dSecuencia, dDias;
            string mensajeValidacion = "";
            if (oObservaciones == null) oObservaciones = DBNull.Value;
            mensajeValidacion = ValidarDatos(NumVinculacion, FechaIni, FechaFin, FechaLiquidacion, FechaRetorno, oDesligar);
            if (mensajeValidacion == "")
            {
                //comprobar que la fecha de liquidacion en vacaciones corresponda con cierta novedad periodica SESIONVALIDACION EN VACACIONES, EN NOMINA NO ES NECESARIA
                VerificarCronograma(NumVinculacion, FechaLiquidacion);

                DataTable TmpVacaciones = bdVacacionesTomadas2.DataSourceVacaciones;
                dProceso = ObtenerProceso(NumVinculacion);
                bdVacacionesTomadas2.Insertar(NumVinculacion, dProceso, "R", FechaLiquidacion, FechaIni, FechaFin, FechaRetorno, Tipo,
                    CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, oDesligar, oObservaciones);
                decimal numeroConDerecho = 0;
                for (int i = 0; i < TmpVacaciones.Rows.Count; i++)
                {
                    dSecuencia = decimal.Parse(TmpVacaciones.Rows[i]["Periodo"].ToString());
                    string TipoDisfrute = TmpVacaciones.Rows[i]["TipoDisfrute"].ToString();
                    DateTime dtFechaIniDet = (DateTime)TmpVacaciones.Rows[i]["FechaIniDet"];
                    DateTime dtFechaFinDet = (DateTime)TmpVacaciones.Rows[i]["FechaFinDet"];
                    if (string.Compare(Tipo, "I", true) == 0)
                    {
                        if (sDiasTipo == "C")
                            dDias = decimal.Parse(TmpVacaciones.Rows[i]["Dias"].ToString());
                        else if (sDiasTipo == "D")
                            dDias = decimal.Parse(TmpVacaciones.Rows[i]["Dias"].ToString());
                        else
                            dDias = decimal.Parse(TmpVacaciones.Rows[i]["DiasHabiles"].ToString());
                    }
                    else
                        dDias = decimal.Parse(TmpVacaciones.Rows[i]["Dias"].ToString());
                    //aqui se valida que el perido que intenta ingresar no se encuentre registrado para este NumVinculacion
                    using (VacacionesTomadasDetBD BD = new VacacionesTomadasDetBD(Motor))
                    {
                        if (BD.ExisteVacacionesTomadas(NumVinculacion, dSecuencia) > 0)
                            ++numeroConDerecho;
                    }
                    bool vble_Gestiona = Motor.LeerConfiguracion(6020, "N").Equals("S");
                    if (vble_Gestiona)
                    {
                        if (TipoDisfrute == "T")
                        {
                            using (OcurrenciaHistoriaPrc BD = new OcurrenciaHistoriaPrc(Motor))
                            {
                                BD.Gestionar(NumVinculacion, dtFechaIniDet, dtFechaFinDet, dSecuencia);
                            }
                        }
                    }
                    bdVacacionesTomadas2.InsertarDet(NumVinculacion, dProceso, dSecuencia, TipoDisfrute, dtFechaIniDet, dtFechaFinDet, dDias);
                }
                PeriodosTomadosVNPT = PeriodosTomados - numeroConDerecho;
                if (Tipo == "D")
                {
                    InsertarNovedadesVacaciones(NumVinculacion, dProceso, FechaIni, FechaFin, FechaLiquidacion, CodActoAdministrativo,
                        ActoAdministrativoFecha, ActoAdministrativoNumero);
                    InsertarNovedadVinculacion(NumVinculacion, FechaIni, FechaFin, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dProceso);
                }
                else
                {
                    InsertarNovedadesAplazadas(NumVinculacion, dProceso, FechaIni, FechaFin, FechaLiquidacion, CodActoAdministrativo,
                        ActoAdministrativoFecha, ActoAdministrativoNumero, (string.Compare(Tipo, "I", true) == 0));
                    InsertarNovedadVinculacion(NumVinculacion, FechaIni, FechaFin, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dProceso);
                }
                return dProceso;
            }
            else
            {
                throw new ApplicationException(mensajeValidacion);
            }
        }

        /// <summary>
        /// Classifies FechaIni against the vacations schedule. It returns 1 when FechaIni lies
        /// inside, 2 when the before-schedule check reports success, and 3 when that check fails
        /// too. _fecha is overwritten only when the second lookup returns a date, so callers must
        /// initialize it; on result 1 it is left untouched.
        /// </summary>
        private int VerificaFechaOcurrenciaCronograma(decimal NumVinculacion, DateTime FechaIni, ref DateTime _fecha)
        {
            int retorno = 1;
            using (UtilHGBD BDUtil = new UtilHGBD(Motor))
            {
                EstadoCronograma Salida = BDUtil.FechaOcurrenciaDentroDeCronogramaNovedad(enumNovedadTipo.Vacaciones, FechaIni, NumVinculacion);
                if (!Salida.ObtenerEstado())
                {
                    object dFecha = System.DBNull.Value;
                    Salida = BDUtil.FechaOcurrenciaAntesDeCronogramaNovedad(enumNovedadTipo.Vacaciones, FechaIni, ref dFecha, NumVinculacion);
                    if (dFecha != System.DBNull.Value)
                    {
                        _fecha = (DateTime)dFecha;
                    }
                    if (!Salida.ObtenerEstado())
                    {
                        return 3;
                    }
                    return 2;
                }
                return retorno;
            }
        }

        /// <summary>
        /// Returns true when FechaIni lies in the inclusive range of the frequency of the latest
        /// detail record. With a frequency from 1 to 15 March, both 1 March and 15 March return
        /// true and 16 March returns false.
        /// </summary>
        private bool VerificarFechaOcurrenciaConFrecuencia(decimal NumVinculacion, DateTime FechaIni)
        {
            using (UtilHGBD BDUtil = new UtilHGBD(Motor))
            {
                decimal dVinculacionDet;
                decimal CodFrecuencia;
                DateTime dFechaIni, dFechaFin;
                using (VinculacionDetBD BD = new VinculacionDetBD(Motor))
                {
                    //recupero el ultimo registro de vinculacionDet para la vinculacion que se selecciona en sesion
                    dVinculacionDet = BD.ObtenerVinculacionDetUltima(NumVinculacion);
                    //obtengo el codigo de la frecuencia en la que cae esa vinculacion
                    CodFrecuencia = BDUtil.CodFrecuencia(NumVinculacion, dVinculacionDet);
                    //obtengo la fecha de ini y fin de la frecuencia de esa vinculacion
                    dFechaIni = BDUtil.FrecuenciaFechaIni(CodFrecuencia);
                    dFechaFin = BDUtil.FrecuenciaFechaFin(CodFrecuencia);
                }
                if (FechaIni >= dFechaIni && FechaIni <= dFechaFin)
                    return true;
                return false;
            }
        }

        //vacaciones simples y colectivas
        public decimal EjecutarInsercionColectivas(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, DateTime FechaRetorno, DateTime FechaLiquidacion,
            string Tipo, object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, object oDesligar, string sCaso = null)
        {
            // On the collective path, validation runs with Colectivas true, PeriodosTomados is
            // reset to the number of staged rows, and a retirement date cuts both the whole
            // request and individual periods. When sCaso is "simulada", everything is written in
            // state E instead of R and Gestionar is skipped. Unlike the simple paths, observations
            // are always DBNull, day counts always come from Dias, and a non-D Tipo writes
            // deferred novelties without any vinculación novelty.
            decimal dProceso, dSecuencia, dDias;
            string mensajeValidacion = "";

            mensajeValidacion = ValidarDatos(NumVinculacion, FechaIni, FechaFin, FechaLiquidacion, FechaRetorno, oDesligar, true);
            if (mensajeValidacion == "")
            {
                //comprobar que la fecha de liquidacion en vacaciones corresponda con cierta novedad periodica SESIONVALIDACION EN VACACIONES, EN NOMINA NO ES NECESARIA
                VerificarCronograma(NumVinculacion, FechaLiquidacion);

                DataTable TmpVacaciones = bdVacacionesTomadas2.DataSourceVacaciones;
                // Overwrites any caller value, so VNPT on this path is the staged row count minus
                // the periods already taken.
                PeriodosTomados = (decimal)TmpVacaciones.Rows.Count;
                dProceso = ObtenerProceso(NumVinculacion);

                DateTime dFechaRetiro = default(DateTime);
                decimal numeroConDerecho;

                using (VinculacionDetBD BD = new VinculacionDetBD(Motor))
                {
                    //Valida que la fecha de retiro aplique diferente, la retiro la validacion de si la fecha inicial direfencia en ano y mes
                    dFechaRetiro = BD.ObtenerFechaRetiro(NumVinculacion);
                    // A retirement date inside [FechaIni, FechaFin) shortens the request. With
                    // FechaIni on 1 December, FechaFin on 15 December and retirement on 10
                    // December, FechaFin becomes 10 December and FechaRetorno 11 December. A
                    // retirement on FechaFin itself or outside the range changes nothing. The
                    // shortened dates flow into the header, Gestionar and the novelties.
                    if (dFechaRetiro < FechaFin && dFechaRetiro >= FechaIni)
                    {
                        FechaFin = dFechaRetiro;
                        FechaRetorno = FechaFin.AddDays(1);
                    }
                }

                // The header state is E for a simulated run and R otherwise. The novelty writers
                // called below repeat the same choice for every insert.
                bdVacacionesTomadas2.Insertar(NumVinculacion, dProceso, sCaso == "simulada" ? "E" : "R", FechaLiquidacion, FechaIni, FechaFin, FechaRetorno, Tipo,
                    CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, DateTime.Now, DBNull.Value, Motor.Certificado.Usuario, oDesligar, DBNull.Value);
                numeroConDerecho = 0;
                for (int i = 0; i < TmpVacaciones.Rows.Count; i++)
                {
                    dSecuencia = decimal.Parse(TmpVacaciones.Rows[i]["Periodo"].ToString());
                    string TipoDisfrute = TmpVacaciones.Rows[i]["TipoDisfrute"].ToString();
                    DateTime dtFechaIniDet = (DateTime)TmpVacaciones.Rows[i]["FechaIniDet"];
                    DateTime dtFechaFinDet = (DateTime)TmpVacaciones.Rows[i]["FechaFinDet"];
                    dDias = decimal.Parse(TmpVacaciones.Rows[i]["Dias"].ToString());

                    //validaciones de periodo para vacaciones V2

                    if ((dFechaRetiro < dtFechaFinDet) && dFechaRetiro >= dtFechaIniDet)
                    {
                        // A retirement inside this period's [start, end) shortens the period.
                        // dOperador is Fecha.DiferenciaDias from start to retirement and becomes
                        // the detail day count. Configuration 6258 (default C, upper-cased)
                        // decides how the end date is rebuilt: C adds dOperador - 1 calendar days
                        // (10 gives start plus 9 days), H adds dOperador working days on the
                        // employee's calendar, and D uses Fecha.SumaDias30. Any other value keeps
                        // the original end but still replaces the day count.
                        string obligaFechas = Motor.LeerConfiguracion(6258, "C").ToUpper();
                        decimal dOperador = (decimal)Fecha.DiferenciaDias(dtFechaIniDet, dFechaRetiro);
                        if (obligaFechas.Equals("C"))
                            dtFechaFinDet = dtFechaIniDet.AddDays((double)dOperador - 1);
                        else if (obligaFechas.Equals("H"))
                            dtFechaFinDet = SumaDiasHabiles(ObtenerCodCalendario(NumVinculacion), dtFechaIniDet, dOperador);
                        else if (obligaFechas.Equals("D"))
                            dtFechaFinDet = Fecha.SumaDias30(dtFechaIniDet, (int)dOperador);
                        dDias = dOperador;
                    }

                    using (VacacionesTomadasDetBD BD = new VacacionesTomadasDetBD(Motor))
                    {
                        // Counted as in the simple paths, before this row's detail is inserted.
                        if (BD.ExisteVacacionesTomadas(NumVinculacion, dSecuencia) > 0)
                            ++numeroConDerecho;
                    }

                    //gestionar ocurrencia para vacaciones de forma automatica
                    
                    bool vble_Gestiona = Motor.LeerConfiguracion(6020, "N").Equals("S");
                    // Simulated runs never call Gestionar. Otherwise, when configuration 6020 is
                    // S, it is called once per staged row with the whole request range, whatever
                    // the row's TipoDisfrute.
                    if (sCaso != "simulada")
                    {
                        if (vble_Gestiona)
                        {
                            using (OcurrenciaHistoriaPrc BD = new OcurrenciaHistoriaPrc(Motor))
                            {
                                /*
                                 * Para los vacaciones colectivas, es importante que la fecha de la ocurrencia que quede registrada en la gestión sea la que 
                                 * llego por la novedad completa(la que fue la fecha inicial y final del rago en la pantalla), no tomar la que lleva en la tabla 
                                 * VacacionesTomadasDet de pk dtFechaIniDet y dtFechaFinDet, son referencias para la buscqueda del registro en vacaciones "tabla: VACACIONESTOMADAS_TCL", 
                                 * y poder ubicar el consecutivo del periodo que le pertenece segun la fecha.
                                 */
                                BD.Gestionar(NumVinculacion, FechaIni, FechaFin, dSecuencia);
                            }
                        }
                    }

                    // The detail keeps the period end and day count from the retirement step,
                    // shortened or not.
                    bdVacacionesTomadas2.InsertarDet(NumVinculacion, dProceso, dSecuencia, TipoDisfrute, dtFechaIniDet, dtFechaFinDet, dDias);
                }
                PeriodosTomadosVNPT = PeriodosTomados - numeroConDerecho;
                // For Tipo D, the collective novelty writer reads DataSourceVacacionesNov, not the
                // table iterated above, so the per-period novelties come from the rows staged with
                // CargarVacacionesNov. The vinculación call passes Colectivas true, so retirement
                // cuts those novelties as well.
                if (Tipo == "D")
                {
                    //guardar novedades colectivas
                    InsertarNovedadesVacacionesColectivas(NumVinculacion, dProceso, FechaIni, FechaFin, FechaLiquidacion, CodActoAdministrativo,
                        ActoAdministrativoFecha, ActoAdministrativoNumero, sCaso);
                    InsertarNovedadVinculacion(NumVinculacion, FechaIni, FechaFin, CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dProceso, true, sCaso);

                }
                else
                {
                    // Collective requests with a non-D Tipo go to InsertarNovedadesAplazadas with
                    // Interrumpir false and add no vinculación novelty.
                    InsertarNovedadesAplazadas(NumVinculacion, dProceso, FechaIni, FechaFin, FechaLiquidacion, CodActoAdministrativo,
                        ActoAdministrativoFecha, ActoAdministrativoNumero, false, sCaso);

                }
                return dProceso;
            }
            else
            {
                throw new ApplicationException(mensajeValidacion);
            }
        }


        //insertar tabla novedad ocasional (VINCULACION) VN XVA
        public void InsertarNovedadesVacacionesColectivas(decimal NumVinculacion, decimal DetOrigen, DateTime FechaIni, DateTime FechaFin, DateTime FechaLiquidacion,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, string sCaso = null)
        {
            // Rewrites the payroll novelties of one collective process from
            // DataSourceVacacionesNov. Each row yields one enjoyed (VACNS) or money (VACDI)
            // novelty plus the month-end adjustments. A retirement date cuts the enjoyed range,
            // and the VNPT and VNPD dates depend on it too.
            decimal DiasPeriodo;
            DateTime dFechaIniDet, dFechaFinDet, FecIte;

            string TipoDisfrute;

            DataTable TmpVacaciones = bdVacacionesTomadas2.DataSourceVacacionesNov;
            #region Nuevo codigo retiro
            DateTime dFechaRetiro = default(DateTime);
            // Earlier novelties with origin 3 and this DetOrigen are deleted before every insert,
            // so running the method again for the same process replaces them rather than adding a
            // second set.
            bdNovPeriodica.BorrarNovedadesOrigen(NumVinculacion, 3, DetOrigen);
            bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, DetOrigen);

            using (VinculacionDetBD BD = new VinculacionDetBD(Motor))
            {
                //Recuperar fecha del retiro
                dFechaRetiro = BD.ObtenerFechaRetiro(NumVinculacion);
            }

            // VNPT and VNPD are dated on the retirement date when it lies in [FechaIni, FechaFin]
            // and before FechaLiquidacion, and on FechaLiquidacion otherwise. Example: a request
            // from 1 to 15 December, liquidating on 20 December, with retirement on 10 December is
            // dated 10 December; retirement on 22 December gives 20 December. VNPT is skipped
            // unless PeriodosTomadosVNPT is positive, while VNPD is always written.
            if (PeriodosTomadosVNPT > 0)
                InsertarNovOcasional(NumVinculacion, "VNPT", "VN", dFechaRetiro <= FechaFin && dFechaRetiro >= FechaIni && dFechaRetiro < FechaLiquidacion ? dFechaRetiro : FechaLiquidacion,
                    dFechaRetiro <= FechaFin && dFechaRetiro >= FechaIni && dFechaRetiro < FechaLiquidacion ? dFechaRetiro : FechaLiquidacion, 
                    sCaso == "simulada" ? "E" : "R", PeriodosTomadosVNPT, 3, DetOrigen);

            //PeriodosDerecho
            InsertarNovOcasional(NumVinculacion, "VNPD", "VN", dFechaRetiro <= FechaFin && dFechaRetiro >= FechaIni && dFechaRetiro < FechaLiquidacion ? dFechaRetiro : FechaLiquidacion, 
                dFechaRetiro <= FechaFin && dFechaRetiro >= FechaIni && dFechaRetiro < FechaLiquidacion ? dFechaRetiro : FechaLiquidacion, 
                sCaso == "simulada" ? "E" : "R", PeriodosDerecho, 3, DetOrigen);
            #endregion

            // Rows must carry FechaIniDetNov and FechaFinDetNov as dates and Dias as a boxed
            // decimal, since these are unboxed directly; any other stored type throws
            // InvalidCastException.
            for (int i = 0; i < TmpVacaciones.Rows.Count; i++)
            {
                dFechaIniDet = (DateTime)TmpVacaciones.Rows[i]["FechaIniDet"];
                dFechaFinDet = (DateTime)TmpVacaciones.Rows[i]["FechaFinDet"];
                TipoDisfrute = TmpVacaciones.Rows[i]["TipoDisfrute"].ToString();
                DiasPeriodo = (decimal)TmpVacaciones.Rows[i]["Dias"];

                DateTime dFechaIniDetNov = (DateTime)TmpVacaciones.Rows[i]["FechaIniDetNov"];
                DateTime dFechaFinDetNov = (DateTime)TmpVacaciones.Rows[i]["FechaFinDetNov"];

                // Enjoyed periods use the Nov range, cut at the retirement date when it lies in
                // [start, end). Their days are recounted with Fecha.DiferenciaDiasCorrientes2 over
                // that range, replacing the staged Dias.
                if (TipoDisfrute == "T")
                {
                    DateTime dFechaFinRetiroCalculada = default(DateTime);
                    if (dFechaRetiro < dFechaFinDetNov && dFechaRetiro >= dFechaIniDetNov)
                    {
                        dFechaFinRetiroCalculada = dFechaRetiro;
                    }
                    else
                    {
                        dFechaFinRetiroCalculada = dFechaFinDetNov;
                    }
                    DiasPeriodo = (decimal)Fecha.DiferenciaDiasCorrientes2(dFechaIniDetNov, dFechaFinRetiroCalculada);  
                    bdNovPeriodica.Insertar(NumVinculacion, "VACNS", dFechaIniDetNov, dFechaFinRetiroCalculada, DiasPeriodo, 3, DetOrigen,
                        DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                        SecuenciaNovPeriodica(NumVinculacion, "VACNS"), DBNull.Value);
                }
                else //aca guardo novedades ocasionales del tipo VACACIONES DINERO
                {
                    // Money periods are always dated on FechaLiquidacion. Their days are
                    // recomputed from the Nov range only when ModoDisfruteDinero is H and
                    // configuration 1103 (default S) is S; otherwise the staged Dias is written.
                    if (bdVacacionesTomadas2.ModoDisfruteDinero(NumVinculacion) == "H" && Motor.LeerConfiguracion(1103, "S") == "S")
                    {
                        DiasPeriodo = (decimal)Fecha.DiferenciaDiasCorrientes2(dFechaIniDetNov, dFechaFinDetNov);
                        InsertarNovOcasional(NumVinculacion, "VACDI", "VN", FechaLiquidacion, FechaLiquidacion, sCaso == "simulada" ? "E" : "R", DiasPeriodo, 3, DetOrigen);
                    }
                    else
                    {
                        InsertarNovOcasional(NumVinculacion, "VACDI", "VN", FechaLiquidacion, FechaLiquidacion, sCaso == "simulada" ? "E" : "R", DiasPeriodo, 3, DetOrigen);
                    }
                }
                // FecIte starts at the last day of the month of FechaIniDet, the staged start
                // rather than the Nov start.
                FecIte = new DateTime(dFechaIniDet.Year, dFechaIniDet.Month, DateTime.DaysInMonth(dFechaIniDet.Year, dFechaIniDet.Month));

                #region Nuevo codigo retiro periodos 31 y 28
                // The walk's end is cut only when the retirement date lies inside the Nov range,
                // even though the walk itself runs over the staged dates.
                if (dFechaRetiro < dFechaFinDetNov && dFechaRetiro >= dFechaIniDetNov)
                    dFechaFinDet = dFechaRetiro;

                // Month-end adjustments: a month ending on day 31 adds 1 day (VACEX for enjoyed,
                // VACED for money), and a February end adds 30 minus its day (VACFT or VACFD).
                // Example: an enjoyed period from 15 January to 10 March 2023 visits 31 January
                // (VACEX 1) and 28 February (VACFT 2), then stops because 31 March is past 10
                // March. Months of 30 days add nothing.
                while (FecIte <= dFechaFinDet)
                {
                    if (FecIte.Day == 31)
                    {
                        if (TipoDisfrute == "T")
                            bdNovPeriodica.Insertar(NumVinculacion, "VACEX", FecIte, FecIte, 1, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                SecuenciaNovPeriodica(NumVinculacion, "VACEX"), DBNull.Value);
                        else
                            bdNovPeriodica.Insertar(NumVinculacion, "VACED", FecIte, FecIte, 1, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                SecuenciaNovPeriodica(NumVinculacion, "VACED"), DBNull.Value);
                    }
                    if (FecIte.Month == 2 && FecIte.Day >= 28)
                    {
                        if (TipoDisfrute == "T")
                            bdNovPeriodica.Insertar(NumVinculacion, "VACFT", FecIte, FecIte, 30 - FecIte.Day, 3, DetOrigen,
                                  DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                  SecuenciaNovPeriodica(NumVinculacion, "VACFT"), DBNull.Value);
                        else
                            bdNovPeriodica.Insertar(NumVinculacion, "VACFD", FecIte, FecIte, 30 - FecIte.Day, 3, DetOrigen,
                                  DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                  SecuenciaNovPeriodica(NumVinculacion, "VACFD"), DBNull.Value);

                    }
                    // The next month end is rebuilt from scratch each time. 31 January plus one
                    // month clamps to 28 February, whose month end is 28 February; 28 February
                    // plus one month is 28 March, whose month end is 31 March. So clamping never
                    // skips or repeats a month.
                    FecIte = new DateTime(FecIte.AddMonths(1).Year, FecIte.AddMonths(1).Month,
                        DateTime.DaysInMonth(FecIte.AddMonths(1).Year, FecIte.AddMonths(1).Month));
                }
                #endregion
            }
        }

        /// <summary>
        /// Updates only the administrative act fields of the header identified by NumVinculacion
        /// and dProceso, through ActualizarEspecifico. Details and novelties are not touched.
        /// </summary>
        public void EjecutarActualizacionEspecifica(decimal NumVinculacion, decimal dProceso, object CodActoAdministrativo, object ActoAdministrativoFecha,
            object ActoAdministrativoNumero)
        {

            string mensajeValidacion = "";
            if (mensajeValidacion == "")
            {
                bdVacacionesTomadas2.ActualizarEspecifico(NumVinculacion, dProceso, CodActoAdministrativo, ActoAdministrativoFecha,
                    ActoAdministrativoNumero);
            }
            else
            {
                throw new ApplicationException(mensajeValidacion);
            }

        }

        /// <summary>
        /// Returns null without consulting the schedule when dtFechaIni is after the end of the
        /// current frequency of the latest detail record. Otherwise it asks CronogramaNovedad about
        /// vacations under that frequency: an error state throws ApplicationException with its
        /// message, and a non-empty message on success is returned as text. The Ejecutar methods
        /// discard the returned text, so for them only the exception matters.
        /// </summary>
        private string VerificarCronograma(decimal NumVinculacion, DateTime dtFechaIni)
        {
            using UtilHGBD BDUtil = new UtilHGBD(Motor);
            string mensajeValidacion = null;

            decimal dVinculacionDet;
            decimal CodFrecuencia;
            DateTime FechaIni;
            using (VinculacionDetBD BDCargo = new VinculacionDetBD(Motor))
            {
                dVinculacionDet = BDCargo.ObtenerVinculacionDetUltima(NumVinculacion);
                //obtengo el codigo de la frecuencia en la que cae esa vinculacion
                CodFrecuencia = BDUtil.CodFrecuencia(NumVinculacion, dVinculacionDet);
                // FechaIni here holds the end date of the frequency, which is the bound compared
                // below.
                FechaIni = BDUtil.FrecuenciaFechaFin(CodFrecuencia);
            }

            // Example: with a frequency ending on 31 March, a liquidation date of 1 April skips
            // the schedule check, while 31 March goes through it.
            if (dtFechaIni > FechaIni)
                return mensajeValidacion;
            EstadoCronograma Salida = BDUtil.CronogramaNovedad(enumNovedadTipo.Vacaciones, null, (decimal?)CodFrecuencia);
            if (!Salida.ObtenerEstado())
                throw new System.ApplicationException(Salida.ObtenerMensaje().ToString());
            if (Salida.ObtenerMensaje() != null && !string.IsNullOrEmpty(Salida.ObtenerMensaje().ToString()))
                mensajeValidacion = Salida.ObtenerMensaje().ToString();
            return mensajeValidacion;

        }

        /// <summary>
        /// Procedimiento que se encarga de validar que la fecha de liquidacion corresponda o este dentro del cronograma de liquidacion.
        /// Si lo anterior no se cumple, se devuelve como fecha de inicio de liquidacion el dia siguiente al fin de la frecuencia de la vinculacion.
        /// </summary>
        /// <param name="dNumVinculacion"></param>
        /// <param name="dtFechaLiquidacion"></param>
        /// <param name="dtFechaIniLiquidacion"></param>
        public void ValidarCronograma(decimal dNumVinculacion, DateTime dtFechaLiquidacion, out DateTime dtFechaIniLiquidacion)
        {
            // Two cases end in the catch below: a message returned by VerificarCronograma that
            // does not contain "Configuracion Inactiva", and an exception thrown by
            // VerificarCronograma itself. Any non-empty message there moves the start to the day
            // after the frequency end; for example, a frequency ending 31 March gives 1 April.
            // Otherwise dtFechaIniLiquidacion is the given liquidation date.
            DateTime dtFechaFinLiquidacion = DateTime.MinValue;
            try
            {
                string mensajeValidacion = VerificarCronograma(dNumVinculacion, dtFechaLiquidacion);
                if (!string.IsNullOrEmpty(mensajeValidacion) && !mensajeValidacion.Contains("Configuracion Inactiva"))
                    throw new ApplicationException(mensajeValidacion);
            }
            catch (ApplicationException ex)
            {
                if (ex.Message != "")
                {
                    using UtilHGBD BD = new UtilHGBD(Motor);
                    decimal dVinculacionDet;
                    decimal CodFrecuencia;
                    using VinculacionDetBD BDCargo = new VinculacionDetBD(Motor);

                    //recupero el ultimo registro de vinculacionDet para la vinculacion que se selecciona en sesion
                    dVinculacionDet = BDCargo.ObtenerVinculacionDetUltima(dNumVinculacion);
                    // A missing latest detail throws from inside the catch, so that exception
                    // reaches the caller instead of the fallback date.
                    if (dVinculacionDet == 0)
                        throw new ApplicationException("No existen registros de Vinculacion Detalle");

                    //obtengo el codigo de la frecuencia en la que cae esa vinculacion
                    CodFrecuencia = BD.CodFrecuencia(dNumVinculacion, dVinculacionDet);
                    //obtengo la fecha de fin de la frecuencia y tomo el dia siguiente
                    dtFechaFinLiquidacion = BD.FrecuenciaFechaFin(CodFrecuencia);
                    dtFechaFinLiquidacion = dtFechaFinLiquidacion.AddDays(1);
                }
            }
            // DateTime.MinValue marks that no fallback was computed, so the out value is always a
            // real date unless an exception escaped.
            dtFechaIniLiquidacion = dtFechaFinLiquidacion == DateTime.MinValue ? dtFechaLiquidacion : dtFechaFinLiquidacion;
        }

        /// <summary>
        /// Deletes only the periodic novelties. It writes VNPT as a periodic novelty with the
        /// staged row count and VNPD with PeriodosDerecho, both dated FechaIni. Every insert is
        /// numbered with ObtenerSecuencia, which is not filtered by concept. Money periods become
        /// VACDI occasional novelties dated on their own start.
        /// </summary>
        [Obsolete("Anterior metodo de insercion de novedades para vacaciones YA NO SE USA, usar InsertarNovedadesVacaciones")]
        public void InsertarNovedadesPeriodicas(decimal NumVinculacion, decimal DetOrigen, DateTime FechaIni, DateTime FechaFin,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            decimal dSecuencia, DiasPeriodo;
            DateTime dFechaIniDet, dFechaFinDet, FecIte;
            string TipoDisfrute;
            DataTable TmpVacaciones = bdVacacionesTomadas2.DataSourceVacaciones;
            bdNovPeriodica.BorrarNovedadesOrigen(NumVinculacion, 3, DetOrigen);
            //periodos tomados
            DiasPeriodo = (decimal)TmpVacaciones.Rows.Count;
            dSecuencia = ObtenerSecuencia(NumVinculacion);
            bdNovPeriodica.Insertar(NumVinculacion, "VNPT", FechaIni, FechaIni, DiasPeriodo, 3, DetOrigen, DBNull.Value, DBNull.Value,
                "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dSecuencia, DBNull.Value);
            dSecuencia = ObtenerSecuencia(NumVinculacion);
            bdNovPeriodica.Insertar(NumVinculacion, "VNPD", FechaIni, FechaIni, PeriodosDerecho, 3, DetOrigen,
                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dSecuencia, DBNull.Value);
            for (int i = 0; i < TmpVacaciones.Rows.Count; i++)
            {
                dFechaIniDet = (DateTime)TmpVacaciones.Rows[i]["FechaIniDet"];
                dFechaFinDet = (DateTime)TmpVacaciones.Rows[i]["FechaFinDet"];
                TipoDisfrute = TmpVacaciones.Rows[i]["TipoDisfrute"].ToString();
                DiasPeriodo = (decimal)TmpVacaciones.Rows[i]["Dias"];
                dSecuencia = ObtenerSecuencia(NumVinculacion);
                // The day count for every row comes from Fecha.DiferenciaDias over the staged
                // range, replacing the staged Dias.
                DiasPeriodo = (decimal)Fecha.DiferenciaDias(dFechaIniDet, dFechaFinDet);
                if (TipoDisfrute == "T")
                    bdNovPeriodica.Insertar(NumVinculacion, "VACNS", dFechaIniDet, dFechaFinDet, DiasPeriodo, 3, DetOrigen,
                        DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dSecuencia, DBNull.Value);
                else
                    bdNovOcasional.Insertar(NumVinculacion, "VACDI", "VN", dFechaIniDet, dFechaIniDet, "R", DiasPeriodo, 3, DetOrigen,
                        DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N");
                // Same month-end walk as in the current writers, except that each adjustment takes
                // its number from ObtenerSecuencia.
                FecIte = new DateTime(dFechaIniDet.Year, dFechaIniDet.Month, DateTime.DaysInMonth(dFechaIniDet.Year, dFechaIniDet.Month));
                while (FecIte <= dFechaFinDet)
                {
                    if (FecIte.Day == 31)
                    {
                        dSecuencia = ObtenerSecuencia(NumVinculacion);
                        if (TipoDisfrute == "T")
                            bdNovPeriodica.Insertar(NumVinculacion, "VACEX", FecIte, FecIte, 1, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dSecuencia, DBNull.Value);
                        else
                            bdNovPeriodica.Insertar(NumVinculacion, "VACED", FecIte, FecIte, 1, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dSecuencia, DBNull.Value);
                    }
                    if (FecIte.Month == 2 && FecIte.Day >= 28)
                    {
                        dSecuencia = ObtenerSecuencia(NumVinculacion);
                        if (TipoDisfrute == "T")
                            bdNovPeriodica.Insertar(NumVinculacion, "VACFT", FecIte, FecIte, 30 - FecIte.Day, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dSecuencia, DBNull.Value);
                        else
                            bdNovPeriodica.Insertar(NumVinculacion, "VACFD", FecIte, FecIte, 30 - FecIte.Day, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero, dSecuencia, DBNull.Value);
                    }
                    FecIte = new DateTime(FecIte.AddMonths(1).Year, FecIte.AddMonths(1).Month,
                        DateTime.DaysInMonth(FecIte.AddMonths(1).Year, FecIte.AddMonths(1).Month));
                }
            }
        }

        //utiliza este insertar novedadesAplazadas SIMPLE 
        public void InsertarNovedadesAplazadas(decimal NumVinculacion, decimal DetOrigen, DateTime FechaIni, DateTime FechaFin, DateTime FechaLiquidacion,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero, bool Interrumpir, string sCaso = null)
        {
            // Writes novelties for deferred or interrupted vacations from DataSourceVacaciones,
            // after deleting the previous origin-3 novelties of DetOrigen. Interrumpir selects the
            // codes: VAINS and VAINDI when true, VAANS and VAADI when false. VNPT is written only
            // when not interrupting and PeriodosTomadosVNPT is positive. No VNPD is written on
            // this path.
            decimal DiasPeriodo, DiasRegistrados;
            DateTime dFechaIniDet, dFechaFinDet, FecIte;
            string TipoDisfrute;
            DataTable TmpVacaciones = bdVacacionesTomadas2.DataSourceVacaciones;
            bdNovPeriodica.BorrarNovedadesOrigen(NumVinculacion, 3, DetOrigen);
            bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, DetOrigen);
            //periodos tomados
            if (!Interrumpir && PeriodosTomadosVNPT > 0)
                InsertarNovOcasional(NumVinculacion, "VNPT", "VN", FechaLiquidacion, FechaLiquidacion, sCaso == "simulada" ? "E" : "R", PeriodosTomadosVNPT, 3, DetOrigen);

            for (int i = 0; i < TmpVacaciones.Rows.Count; i++)
            {
                dFechaIniDet = (DateTime)TmpVacaciones.Rows[i]["FechaIniDet"];
                dFechaFinDet = (DateTime)TmpVacaciones.Rows[i]["FechaFinDet"];
                TipoDisfrute = TmpVacaciones.Rows[i]["TipoDisfrute"].ToString();
                DiasRegistrados = (decimal)TmpVacaciones.Rows[i]["Dias"];
                // DiferenciaDias over the staged range is the default count. Money periods fall
                // back to the staged Dias (DiasRegistrados) unless ModoDisfruteDinero is H. Unlike
                // the other current writers, this method does not consult configuration 1103.
                DiasPeriodo = (decimal)Fecha.DiferenciaDias(dFechaIniDet, dFechaFinDet);
                // Enjoyed periods are written as periodic novelties over their full staged range,
                // with no retirement cut.
                if (TipoDisfrute == "T")
                {
                    DiasPeriodo = (decimal)Fecha.DiferenciaDias(dFechaIniDet, dFechaFinDet);
                    if (Interrumpir)
                        bdNovPeriodica.Insertar(NumVinculacion, "VAINS", dFechaIniDet, dFechaFinDet, DiasPeriodo, 3, DetOrigen,
                            DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                            SecuenciaNovPeriodica(NumVinculacion, "VAINS"), DBNull.Value);
                    else
                        bdNovPeriodica.Insertar(NumVinculacion, "VAANS", dFechaIniDet, dFechaFinDet, DiasPeriodo, 3, DetOrigen,
                            DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                            SecuenciaNovPeriodica(NumVinculacion, "VAANS"), DBNull.Value);
                }
                else //aca guardo novedades ocasionales del tipo VACACIONES DINERO
                {
                    if (bdVacacionesTomadas2.ModoDisfruteDinero(NumVinculacion) == "H")
                    {
                        DiasPeriodo = (decimal)Fecha.DiferenciaDias(dFechaIniDet, dFechaFinDet);
                        if (Interrumpir)
                            InsertarNovOcasional(NumVinculacion, "VAINDI", "VN", FechaLiquidacion, FechaLiquidacion, sCaso == "simulada" ? "E" : "R", DiasPeriodo, 3, DetOrigen);
                        else
                            InsertarNovOcasional(NumVinculacion, "VAADI", "VN", FechaLiquidacion, FechaLiquidacion, sCaso == "simulada" ? "E" : "R", DiasPeriodo, 3, DetOrigen);
                    }
                    else
                    {
                        if (Interrumpir)
                            InsertarNovOcasional(NumVinculacion, "VAINDI", "VN", FechaLiquidacion, FechaLiquidacion, sCaso == "simulada" ? "E" : "R", DiasRegistrados, 3, DetOrigen);
                        else
                            InsertarNovOcasional(NumVinculacion, "VAADI", "VN", FechaLiquidacion, FechaLiquidacion, sCaso == "simulada" ? "E" : "R", DiasRegistrados, 3, DetOrigen);
                    }
                }
                // The month-end adjustments use the same codes whether or not Interrumpir is set.
                // For example, an enjoyed period from 20 to 31 July adds VACEX 1 on 31 July.
                FecIte = new DateTime(dFechaIniDet.Year, dFechaIniDet.Month, DateTime.DaysInMonth(dFechaIniDet.Year, dFechaIniDet.Month));
                while (FecIte <= dFechaFinDet)
                {
                    if (FecIte.Day == 31)
                    {
                        if (TipoDisfrute == "T")
                            bdNovPeriodica.Insertar(NumVinculacion, "VACEX", FecIte, FecIte, 1, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                SecuenciaNovPeriodica(NumVinculacion, "VACEX"), DBNull.Value);
                        else
                            bdNovPeriodica.Insertar(NumVinculacion, "VACED", FecIte, FecIte, 1, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                SecuenciaNovPeriodica(NumVinculacion, "VACED"), DBNull.Value);
                    }
                    if (FecIte.Month == 2 && FecIte.Day >= 28)
                    {
                        if (TipoDisfrute == "T")
                            bdNovPeriodica.Insertar(NumVinculacion, "VACFT", FecIte, FecIte, 30 - FecIte.Day, 3, DetOrigen,
                                  DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                  SecuenciaNovPeriodica(NumVinculacion, "VACFT"), DBNull.Value);
                        else
                            bdNovPeriodica.Insertar(NumVinculacion, "VACFD", FecIte, FecIte, 30 - FecIte.Day, 3, DetOrigen,
                                  DBNull.Value, DBNull.Value, sCaso == "simulada" ? "E" : "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                  SecuenciaNovPeriodica(NumVinculacion, "VACFD"), DBNull.Value);
                    }
                    FecIte = new DateTime(FecIte.AddMonths(1).Year, FecIte.AddMonths(1).Month,
                        DateTime.DaysInMonth(FecIte.AddMonths(1).Year, FecIte.AddMonths(1).Month));
                }
            }
        }

        //utiliza insertarNovOcasional
        private void InsertarNovOcasional(decimal NumVinculacion, string CodConcepto, string TipoConcepto, DateTime FechaOcurrencia, DateTime FechaLiquidacion,
            string Estado, decimal Valor, decimal Origen, decimal DetOrigen)
        {

            // Every occasional novelty of this class goes through here, with the fixed values ND
            // and N and four DBNull arguments. The sequence is computed per concept at each call.
            // Callers in this class pass the same date as FechaOcurrencia and FechaLiquidacion, so
            // the order in which the two reach bdNovOcasional.Insertar makes no difference for
            // them.
            bdNovOcasional.Insertar(NumVinculacion, CodConcepto, TipoConcepto, FechaLiquidacion, FechaOcurrencia, Estado, Valor, Origen, DetOrigen,
                DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", SecuenciaNovOcasional(NumVinculacion, CodConcepto), DBNull.Value, "N");
        }

        /// <summary>
        /// Writer for simple enjoyed vacations (Tipo D). It deletes earlier origin-3 novelties of
        /// DetOrigen, then writes VNPT when PeriodosTomadosVNPT is positive and always VNPD, both
        /// dated FechaLiquidacion in state R. For each staged row it then writes a VACNS periodic
        /// or VACDI money novelty, followed by the month-end adjustments. It matches the collective
        /// writer without the retirement cut and without simulation.
        /// </summary>
        public void InsertarNovedadesVacaciones(decimal NumVinculacion, decimal DetOrigen, DateTime FechaIni, DateTime FechaFin, DateTime FechaLiquidacion,
            object CodActoAdministrativo, object ActoAdministrativoFecha, object ActoAdministrativoNumero)
        {
            decimal DiasPeriodo;
            DateTime dFechaIniDet, dFechaFinDet, FecIte;
            string TipoDisfrute;
            DataTable TmpVacaciones = bdVacacionesTomadas2.DataSourceVacaciones;
            bdNovPeriodica.BorrarNovedadesOrigen(NumVinculacion, 3, DetOrigen);
            bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, DetOrigen);
            if (PeriodosTomadosVNPT > 0)
                InsertarNovOcasional(NumVinculacion, "VNPT", "VN", FechaLiquidacion, FechaLiquidacion, "R", PeriodosTomadosVNPT, 3, DetOrigen);
            InsertarNovOcasional(NumVinculacion, "VNPD", "VN", FechaLiquidacion, FechaLiquidacion, "R", PeriodosDerecho, 3, DetOrigen);
            for (int i = 0; i < TmpVacaciones.Rows.Count; i++)
            {
                dFechaIniDet = (DateTime)TmpVacaciones.Rows[i]["FechaIniDet"];
                dFechaFinDet = (DateTime)TmpVacaciones.Rows[i]["FechaFinDet"];
                TipoDisfrute = TmpVacaciones.Rows[i]["TipoDisfrute"].ToString();
                DiasPeriodo = (decimal)TmpVacaciones.Rows[i]["Dias"];

                // obtengo la CORRECTA CANTIDAD DE DIAS LIQUIDARA EL USUARIO

                if (TipoDisfrute == "T")
                {
                    // Enjoyed days are recounted with Fecha.DiferenciaDiasCorrientes2 over the
                    // staged range rather than taken from Dias.
                    DiasPeriodo = (decimal)Fecha.DiferenciaDiasCorrientes2(dFechaIniDet, dFechaFinDet);
                    bdNovPeriodica.Insertar(NumVinculacion, "VACNS", dFechaIniDet, dFechaFinDet, DiasPeriodo, 3, DetOrigen,
                        DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                        SecuenciaNovPeriodica(NumVinculacion, "VACNS"), DBNull.Value);
                }
                else //aca guardo novedades ocasionales del tipo VACACIONES DINERO
                {
                    // Money days are recounted the same way only when ModoDisfruteDinero is H and
                    // configuration 1103 (default S) is S. Otherwise the staged Dias is used.
                    if (bdVacacionesTomadas2.ModoDisfruteDinero(NumVinculacion) == "H" && Motor.LeerConfiguracion(1103, "S") == "S")
                    {
                        DiasPeriodo = (decimal)Fecha.DiferenciaDiasCorrientes2(dFechaIniDet, dFechaFinDet);
                        InsertarNovOcasional(NumVinculacion, "VACDI", "VN", FechaLiquidacion, FechaLiquidacion, "R", DiasPeriodo, 3, DetOrigen);
                    }
                    else
                    {
                        InsertarNovOcasional(NumVinculacion, "VACDI", "VN", FechaLiquidacion, FechaLiquidacion, "R", DiasPeriodo, 3, DetOrigen);
                    }
                }
                // Leap-year example: an enjoyed period from 10 to 29 February 2024 visits 29
                // February and adds VACFT 1 (30 minus 29). No day-31 adjustment can occur in
                // February.
                FecIte = new DateTime(dFechaIniDet.Year, dFechaIniDet.Month, DateTime.DaysInMonth(dFechaIniDet.Year, dFechaIniDet.Month));
                while (FecIte <= dFechaFinDet)
                {
                    if (FecIte.Day == 31)
                    {
                        if (TipoDisfrute == "T")
                            bdNovPeriodica.Insertar(NumVinculacion, "VACEX", FecIte, FecIte, 1, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                SecuenciaNovPeriodica(NumVinculacion, "VACEX"), DBNull.Value);
                        else
                            bdNovPeriodica.Insertar(NumVinculacion, "VACED", FecIte, FecIte, 1, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                SecuenciaNovPeriodica(NumVinculacion, "VACED"), DBNull.Value);
                    }
                    if (FecIte.Month == 2 && FecIte.Day >= 28)
                    {
                        if (TipoDisfrute == "T")
                            bdNovPeriodica.Insertar(NumVinculacion, "VACFT", FecIte, FecIte, 30 - FecIte.Day, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                SecuenciaNovPeriodica(NumVinculacion, "VACFT"), DBNull.Value);
                        else
                            bdNovPeriodica.Insertar(NumVinculacion, "VACFD", FecIte, FecIte, 30 - FecIte.Day, 3, DetOrigen,
                                DBNull.Value, DBNull.Value, "R", CodActoAdministrativo, ActoAdministrativoFecha, ActoAdministrativoNumero,
                                SecuenciaNovPeriodica(NumVinculacion, "VACFD"), DBNull.Value);
                    }
                    FecIte = new DateTime(FecIte.AddMonths(1).Year, FecIte.AddMonths(1).Month,
                        DateTime.DaysInMonth(FecIte.AddMonths(1).Year, FecIte.AddMonths(1).Month));
                }
            }
        }

        /// <summary>
        /// Adds one vinculación novelty, with origin 4 and DetOrigen equal to the Proceso, for each
        /// staged row with TipoDisfrute T over its detail range. Money rows add none. The fuente
        /// and the concept come from configurations 1025 and 1026, each defaulting to 1 and parsed
        /// as decimal, so a non-numeric configured value throws FormatException before any insert.
        /// </summary>
        public void InsertarNovedadVinculacion(decimal NumVinculacion, DateTime FechaIni, object FechaFin, object CodActoAdministrativo,
            object FechaActoAdministrativo, object NumeroActoAdministrativo, decimal DetOrigen, bool Colectivas = false, string sCaso = null)
        {
            //Obtener los valores de concepto y fuente de las vacaciones en la configuracion
            decimal CodFuenteLiquidador;
            decimal CodConceptoVac;
            decimal dSecuencia;
            DateTime dFechaIniDet, dFechaFinDet;
            DataTable TmpVacaciones = bdVacacionesTomadas2.DataSourceVacaciones;
            CodFuenteLiquidador = decimal.Parse(Motor.LeerConfiguracion(1025, "1").ToString());
            CodConceptoVac = decimal.Parse(Motor.LeerConfiguracion(1026, "1").ToString());
            string TipoDisfrute;
            using (NovVinculacionBD BD = new NovVinculacionBD(Motor))
            {
                for (int i = 0; i < TmpVacaciones.Rows.Count; i++)
                {
                    dFechaIniDet = (DateTime)TmpVacaciones.Rows[i]["FechaIniDet"];
                    dFechaFinDet = (DateTime)TmpVacaciones.Rows[i]["FechaFinDet"];
                    TipoDisfrute = TmpVacaciones.Rows[i]["TipoDisfrute"].ToString();
                    if (TipoDisfrute == "T")
                    {
                        if (Colectivas)
                        {
                            DateTime dtFechaRetiro = default(DateTime);
                            //Recuperar fecha del retiro
                            using (VinculacionDetBD bdVinculacion = new VinculacionDetBD(Motor))
                            {
                                dtFechaRetiro = bdVinculacion.ObtenerFechaRetiro(NumVinculacion);
                                // Collective requests cut the range at a retirement date inside
                                // [start, end), matching the cut applied to the detail rows. The
                                // retirement date is read again for every row.
                                if (dtFechaRetiro < dFechaFinDet && dtFechaRetiro >= dFechaIniDet)
                                    dFechaFinDet = dtFechaRetiro;
                            }
                            // SecuenciaNovVinculacion plus one is recomputed before each insert,
                            // after the previous row has already been written.
                            dSecuencia = BD.SecuenciaNovVinculacion(NumVinculacion) + 1;                            
                            BD.Insertar(NumVinculacion, dSecuencia, CodFuenteLiquidador, dFechaIniDet, dFechaFinDet, CodActoAdministrativo, FechaActoAdministrativo,
                            NumeroActoAdministrativo, 4, DetOrigen, CodConceptoVac, sCaso == "simulada"?"E":"R");
                        }
                        else
                        {
                            dSecuencia = BD.SecuenciaNovVinculacion(NumVinculacion) + 1;
                            BD.Insertar(NumVinculacion, dSecuencia, CodFuenteLiquidador, dFechaIniDet, dFechaFinDet, CodActoAdministrativo, FechaActoAdministrativo,
                            NumeroActoAdministrativo, 4, DetOrigen, CodConceptoVac, sCaso == "simulada" ? "E" : "R");
                        }
                    }
                }
            }
        }
        #endregion


        #region "Funciones de a atomos"
        /// <summary>
        /// Calendar code of the vinculación. The collective path uses it to add working days when
        /// configuration 6258 is H.
        /// </summary>
        public int ObtenerCodCalendario(decimal NumVinculacion)
        {
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                return BD.ObtenerCodCalendario(NumVinculacion);
            }
        }

        /// <summary>
        /// DiasHabiles is cast to int, which drops any fraction: 4.9 working days adds 4.
        /// </summary>
        public DateTime SumaDiasHabiles(int CodCalendario, DateTime FechaIni, decimal DiasHabiles)
        {
            using (UtilHGBD BD = new UtilHGBD(Motor))
            {
                return BD.SumaDiasHabiles(CodCalendario, FechaIni, (int)DiasHabiles);
            }
        }

        /// <summary>
        /// Delegates to UtilHGBD.FechaHabilSiguiente through a short-lived helper on the same
        /// Motor.
        /// </summary>
        public DateTime FechaHabilSiguiente(int CodCalendario, DateTime FechaIni)
        {
            using (UtilHGBD BD = new UtilHGBD(Motor))
            {
                return BD.FechaHabilSiguiente(CodCalendario, FechaIni);
            }
        }

        /// <summary>
        /// Asks Motor.SecuenciaCodigo for the Proceso column of Vacacionestomadas_TCL, scoped to
        /// NumVinculacion. The Ejecutar methods call it once per request, before inserting the
        /// header with that number.
        /// </summary>
        public decimal ObtenerProceso(decimal NumVinculacion)
        {
            decimal dProceso = Motor.SecuenciaCodigo("Vacacionestomadas_TCL", "NumVinculacion", "Proceso", NumVinculacion);
            return dProceso;
        }

        /// <summary>
        /// Sequence over NovPeriodica_TCL scoped only by NumVinculacion. The current writers use
        /// SecuenciaNovPeriodica instead, which adds a CodConcepto filter. The ToString and Parse
        /// round trip returns the same decimal.
        /// </summary>
        [Obsolete]
        public decimal ObtenerSecuencia(decimal NumVinculacion)
        {
            decimal dSecuencia = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", decimal.Parse(NumVinculacion.ToString()));
            return dSecuencia;
        }

        /// <summary>
        /// Same sequence as ObtenerSecuencia but restricted by CodConcepto, which is quoted through
        /// Motor.Sql.Cadena. It is evaluated once per insert, so each call sees any earlier inserts
        /// of the same concept made in the same loop.
        /// </summary>
        public decimal SecuenciaNovPeriodica(decimal NumVinculacion, string CodConcepto)
        {
            decimal dSecuencia = Motor.SecuenciaCodigo("NovPeriodica_TCL", "NumVinculacion", "SecuenciaNovPeriodica", NumVinculacion,
                "CodConcepto = " + Motor.Sql.Cadena(CodConcepto));
            return dSecuencia;
        }

        /// <summary>
        /// Occasional-novelty counterpart over NovOcasional_TCL. InsertarNovOcasional calls it for
        /// every occasional insert.
        /// </summary>
        public decimal SecuenciaNovOcasional(decimal NumVinculacion, string CodConcepto)
        {
            decimal dSecuencia = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", NumVinculacion,
                "CodConcepto = " + Motor.Sql.Cadena(CodConcepto));
            return dSecuencia;
        }

        /// <summary>
        /// Thin wrapper over Fecha.DiferenciaDias for callers outside this class.
        /// </summary>
        public int DiferenciaEnDias(DateTime FechaIni, DateTime FechaFin)
        {
            int dtDias = Fecha.DiferenciaDias(FechaIni, FechaFin);
            return dtDias;
        }

        /// <summary>
        /// Empties the staged periods read by the Ejecutar methods and the novelty writers. Nothing
        /// in this class clears them during insertion, so rows stay staged until this is called.
        /// AcceptChanges leaves the table with no pending changes.
        /// </summary>
        public void LimpiarVacaciones()
        {
            bdVacacionesTomadas2.DataSourceVacaciones.Clear();
            bdVacacionesTomadas2.DataSourceVacaciones.AcceptChanges();
        }

        /// <summary>
        /// Same as LimpiarVacaciones, for the Nov table, which only
        /// InsertarNovedadesVacacionesColectivas reads.
        /// </summary>
        public void LimpiarVacacionesNov()
        {
            bdVacacionesTomadas2.DataSourceVacacionesNov.Clear();
            bdVacacionesTomadas2.DataSourceVacacionesNov.AcceptChanges();
        }

        public void CargarVacaciones(decimal Periodo, DateTime FechaIniDet, DateTime FechaFinDet, decimal Dias, string TipoDisfrute, decimal DiasHabiles = 0)
        {
            bdVacacionesTomadas2.CargarVacaciones(Periodo, FechaIniDet, FechaFinDet, Dias, TipoDisfrute, DiasHabiles);
        }

        /// <summary>
        /// Appends one period with its Nov range to DataSourceVacacionesNov, for the collective
        /// novelty writer.
        /// </summary>
        public void CargarVacacionesNov(decimal Periodo, DateTime FechaIniDet, DateTime FechaFinDet, decimal Dias, string TipoDisfrute, 
            DateTime FechaIniDetNov, DateTime FechaFinDetNov)
        {
            bdVacacionesTomadas2.CargarVacacionesNov(Periodo, FechaIniDet, FechaFinDet, Dias, TipoDisfrute, FechaIniDetNov, FechaFinDetNov);       
        }

        #region eliminar
        // en esta se borra una novedad de vacaciones de todos los tipos 

        public void BorrarVacacionesTomadas(decimal NumVinculacion, decimal Proceso, bool EsDesdeVinculacion = false)
        {
            // Both guards run before any delete. A header in state H, or any origin-3 periodic
            // novelty of this process in state H, aborts the call with nothing removed.
            if (bdVacacionesTomadas2.Estado(NumVinculacion, Proceso) == "H")
                throw new ApplicationException("No se pueden eliminar el proceso de vacaciones debido a que su estado es historico");
            if (bdNovPeriodica.ExisteNovPeriodicaxEstado(NumVinculacion, 3, Proceso, "H"))
                throw new ApplicationException("No se pueden borrar las novedades de pago, ya se encuentran en estado historico");

            // Novelties are deleted before the detail and header, using the same origin and
            // DetOrigen they were written with: 3 for periodic and occasional novelties, 4 for
            // vinculación novelties.
            bdNovPeriodica.BorrarNovedadesOrigen(NumVinculacion, 3, Proceso);
            bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, Proceso);

            using (NovVinculacionBD BD = new NovVinculacionBD(Motor))
            {
                BD.BorrarNovedadesOrigen(NumVinculacion, 4, Proceso);
            }
            string dCodNomina;
            // The liquidation date must be read before Borrar removes the header, because it
            // decides at the end whether a payroll liquidation is deleted.
            DateTime dFechaLiquidacion = bdVacacionesTomadas2.FechaLiquidacion(NumVinculacion, Proceso);
            bdVacacionesTomadas2.BorrarDet(NumVinculacion, Proceso);
            bdVacacionesTomadas2.Borrar(NumVinculacion, Proceso);

            /*
             Se añade metodo para eliminar novedades de vacaciones de derechos de tipo VD
             */
            if (EsDesdeVinculacion)
            {
                // The rights records of this process are also removed, but only when the call
                // comes from the vinculación side.
                bdVacacionesTomadas2.BorrarVacacionesDerecho(NumVinculacion, Proceso);
            }
            // This check runs after the deletes above have been issued, so a missing current
            // detail throws after those deletes.
            decimal dVinculacionDet = bdVacacionesTomadas2.VinculacionDetActual(NumVinculacion);
            if (dVinculacionDet == 0)
                throw new ApplicationException("No presenta un registro de vinculacion detalle actual");

            decimal CodFrecuencia;

            using (UtilHGBD BD = new UtilHGBD(Motor))
            {
                CodFrecuencia = BD.CodFrecuencia(NumVinculacion, dVinculacionDet);
            }

            // The payroll liquidation is deleted only when the liquidation date falls in the
            // current frequency and ObtenerInCodNominas returns a non-empty code list for type P.
            if (bdVacacionesTomadas2.EsFechaEnFrecuencia(dFechaLiquidacion, CodFrecuencia))
            {
                dCodNomina = bdVacacionesTomadas2.ObtenerInCodNominas(NumVinculacion, "P", EnumSigno.In);
                //Liquido en el proceso de pagos de la nomina?
                if (dCodNomina != "")
                    // Si es si se realiza el borrado de la liquidacion
                    bdVacacionesTomadas2.BorrarLiquidacion(NumVinculacion, dCodNomina);
            }
        }

        /// <summary>
        /// Same steps and order as the other overload, but it uses the NovVinculacionBD and
        /// UtilHGBD supplied by the caller and does not dispose them, so the caller owns their
        /// lifetime.
        /// </summary>
        public void BorrarVacacionesTomadas(NovVinculacionBD bdNovVinculacion, UtilHGBD bdUtilHG, decimal NumVinculacion, decimal Proceso, bool EsDesdeVinculacion = false)
        {
            if (bdVacacionesTomadas2.Estado(NumVinculacion, Proceso) == "H")
                throw new ApplicationException("No se pueden eliminar el proceso de vacaciones debido a que su estado es historico");
            if (bdNovPeriodica.ExisteNovPeriodicaxEstado(NumVinculacion, 3, Proceso, "H"))
                throw new ApplicationException("No se pueden borrar las novedades de pago, ya se encuentran en estado historico");

            bdNovPeriodica.BorrarNovedadesOrigen(NumVinculacion, 3, Proceso);
            bdNovOcasional.BorrarNovedadesOrigen(NumVinculacion, "", 3, Proceso);
            bdNovVinculacion.BorrarNovedadesOrigen(NumVinculacion, 4, Proceso);

            string dCodNomina;
            DateTime dFechaLiquidacion = bdVacacionesTomadas2.FechaLiquidacion(NumVinculacion, Proceso); //CODIGO HOMOLOGO AL EVENTO TELETRABAJO

            bdVacacionesTomadas2.BorrarDet(NumVinculacion, Proceso);
            bdVacacionesTomadas2.Borrar(NumVinculacion, Proceso);

            /*
             Se añade metodo para eliminar novedades de vacaciones de derechos de tipo VD
            */
            if (EsDesdeVinculacion)
            {
                bdVacacionesTomadas2.BorrarVacacionesDerecho(NumVinculacion, Proceso);
            }

            decimal dVinculacionDet = bdVacacionesTomadas2.VinculacionDetActual(NumVinculacion);
            if (dVinculacionDet == 0)
                throw new ApplicationException("No presenta un registro de vinculacion detalle actual");

            decimal CodFrecuencia = bdUtilHG.CodFrecuencia(NumVinculacion, dVinculacionDet);

            if (bdVacacionesTomadas2.EsFechaEnFrecuencia(dFechaLiquidacion, CodFrecuencia))
            {
                dCodNomina = bdVacacionesTomadas2.ObtenerInCodNominas(NumVinculacion, "P", EnumSigno.In);
                //Liquido en el proceso de pagos de la nomina?
                if (dCodNomina != "")
                    // Si es si se realiza el borrado de la liquidacion
                    bdVacacionesTomadas2.BorrarLiquidacion(NumVinculacion, dCodNomina);
            }
        }
        #endregion
        /// <summary>
        /// Looks up the current detail record through a short-lived helper. A result of 0 means
        /// none, as in ValidarDatos.
        /// </summary>
        public decimal VinculacionDetActual(decimal NumVinculacion)
        {
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                return BD.VinculacionDetActual(NumVinculacion);

            }
        }

        // update al campo de OBSERVACIONES
        public void ActualizarObservacion(decimal NumVinculacion, string proceso, object observaciones)
        {
            // proceso arrives as text and is parsed with decimal.Parse, so a non-numeric value
            // throws FormatException before the update.
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                BD.ActualizarObservacion(NumVinculacion, decimal.Parse(proceso), observaciones);
            }
        }

        /// <summary>
        /// Returns the filter command built by a new VacacionesTomadas2BD. All filter values are
        /// passed through as the raw strings received.
        /// </summary>
        public IDbCommand CargarFiltro(string NumVinculacion, string Estado, string FechaLiquidacion, string FechaIni, string Tipo)
        {
            VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor);
            return BD.CargarFiltro(NumVinculacion, Estado, FechaLiquidacion, FechaIni, Tipo);
        }

        public DataTable CargarVacacionesTomadas(string NumVinculacion, string Proceso)
        {

            // Empty or non-numeric input throws ApplicationException before decimal.Parse runs, so
            // the parses below only see values that Validar.EsNumero accepted.
            if (NumVinculacion.Equals(string.Empty) || !Validar.EsNumero(NumVinculacion))
                throw new ApplicationException("NumVinculacion no válida");
            if (Proceso.Equals(string.Empty) || !Validar.EsNumero(Proceso))
                throw new ApplicationException("Proceso no válido");
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                return BD.CargarVacacionesTomadas(decimal.Parse(NumVinculacion), decimal.Parse(Proceso));
            }


        }

        /// <summary>
        /// Loads the rights records for one process and period through a short-lived helper.
        /// </summary>
        public DataTable CargarVacacionesDerechoXProceso(decimal NumVinculacion, decimal Proceso, decimal Periodo)
        {
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                return BD.CargarVacacionesDerechoXProceso(NumVinculacion, Proceso, Periodo);
            }

        }
        #endregion


        #region "Venti enero 2019"
        /// <summary>
        /// Removes the month-end adjustment that matches FechaEliminado. A 31st targets VACEX, a
        /// 28th or 29th of February targets VACFT, and any other date does nothing. Example: 29
        /// February 2024 removes VACFT, while 30 April removes nothing. Only these enjoyed codes
        /// are targeted, not VACED or VACFD.
        /// </summary>
        public void ElimarConceptosInterrupcion(decimal NumVinculacion, DateTime FechaEliminado)
        {
            if (FechaEliminado.Day == 31)
            {
                bdNovOcasional.BorrarNovedadInterrumpida(NumVinculacion, FechaEliminado, ("VACEX"));
            }
            else if (FechaEliminado.Month == 2 && FechaEliminado.Day >= 28)
            {
                bdNovOcasional.BorrarNovedadInterrumpida(NumVinculacion, FechaEliminado, ("VACFT"));
            }
        }

        //novedad de tipo reliquidacion
        public void InsertarNovedadReliq(NovReliquidacion_MCL Modelo)
        {

            // The model's sequence, ESTADO and ORIGEN are overwritten before the insert, so values
            // the caller set for these three are ignored. The sequence is taken from
            // NOVRELIQUIDACION_TCL per NUMVINCULACION, ESTADO is set to P and ORIGEN to 3.
            decimal SecuenciaNovOcasional = Motor.SecuenciaCodigo("NOVRELIQUIDACION_TCL", "NUMVINCULACION", "SECUENCIANOVRELIQUIDACION",
                Modelo.NUMVINCULACION);
            Modelo.SECUENCIANOVRELIQUIDACION = SecuenciaNovOcasional;
            Modelo.ESTADO = "P";
            Modelo.ORIGEN = 3;
            bdNovOcasional.InsertarNovedadReliq(Modelo);
        }
        /// <summary>
        /// Delegates deletion of the reliquidation novelty described by the model to
        /// NovOcasionalBD.
        /// </summary>
        public void BorrarNovReliquidacion(NovReliquidacion_MCL Modelo)
        {
            bdNovOcasional.borarrNovReliquidacion(Modelo);
        }
        /// <summary>
        /// Returns true when NovLiquidadaReliq reports a count above zero for origin 3.
        /// </summary>
        public bool ExisteLiquidacion(decimal Numvinculacion)
        {
            using (LiquidarReliquidacionBD BD = new LiquidarReliquidacionBD(Motor))
            {
                if (BD.NovLiquidadaReliq(Numvinculacion, 3) > 0)
                    return true;
                return false;
            }
        }
        #endregion

        #region"venti nueva 17/02/2019--0"
        //funciones nuevas del venti para validar que las vacaciones no se crucen
        public bool ExisteVacacionesQueCruzan(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            // Returns the result of ExistenVacaciones with false as its last argument, whereas the
            // overlap check in ValidarDatos passes true.
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                using (VinculacionBD BDV = new VinculacionBD(Motor))
                {
                    if (BD.ExistenVacaciones(NumVinculacion, FechaIni, FechaFin, false))
                        return true;
                   
                    return false;
                }
            }
        }
        #endregion

        /// <summary>
        /// Delegates to VacacionesTomadas2BD.TotalPeriodosAcumulados through a short-lived helper.
        /// </summary>
        public decimal TotalPeriodosAcumulados(decimal Numvinculacion)
        {
            using (VacacionesTomadas2BD BD = new VacacionesTomadas2BD(Motor))
            {
                return BD.TotalPeriodosAcumulados(Numvinculacion);
            }
        }

        public DataRow BuscarPeriodoVacaciones(decimal Periodo)
        {


            // Builds a DataTable.Select filter such as Periodo = '3' and returns the first staged
            // row with that period, or null when none matches.
            string filtroPeriodo = string.Format("{0} = '{1}'", "Periodo", Periodo);
            DataRow[] RowsPeriodo = bdVacacionesTomadas2.DataSourceVacaciones.Select(filtroPeriodo);
            return RowsPeriodo.Length > 0 ? RowsPeriodo[0] : null;
        }

        public void BorrarPeriodoVacaciones(DataRow PeriodoEliminar)
        {
            // A null row is ignored. Removing the row and calling AcceptChanges takes the period
            // out of what the Ejecutar methods will insert.
            if (PeriodoEliminar != null)
            {
                bdVacacionesTomadas2.DataSourceVacaciones.Rows.Remove(PeriodoEliminar);
                bdVacacionesTomadas2.DataSourceVacaciones.AcceptChanges();
            }
        }

        /// <summary>
        /// Performs the same derivation that EjecutarInsercionTL runs before validating: the latest
        /// detail record, its frequency, then UtilHGPrc.FechaLiqNovedad for FechaOcurrencia as a
        /// vacations novelty. It throws when there is no detail record. It returns the lookup
        /// result as is, without the fallback to the occurrence date that EjecutarInsercionTL
        /// applies to DateTime.MinValue.
        /// </summary>
        public DateTime FeclaLiquidacion(decimal Numvinculacion, DateTime FechaOcurrencia)
        {
            decimal dVinculacionDet;
            decimal dCodFrecuencia;
            //recuperar la fecha de incio de la frecuencia a la que pertenece el mes de la fecha de liquidacion 
            //confrontarla con las fechas enviadas inic al metodo
            using (UtilHGBD bdUtil = new UtilHGBD(Motor))
            {

                using (VinculacionDetBD BD = new VinculacionDetBD(Motor))
                {
                    dVinculacionDet = BD.ObtenerVinculacionDetUltima(Numvinculacion);
                    if (dVinculacionDet == 0)
                        throw new ApplicationException("No existen registros de Vinculacion Detalle");

                    dCodFrecuencia = bdUtil.CodFrecuencia(Numvinculacion, dVinculacionDet);

                    using (UtilHGPrc bdUtilPrc = new UtilHGPrc(Motor))
                    {
                        return bdUtilPrc.FechaLiqNovedad(Numvinculacion, FechaOcurrencia, dCodFrecuencia,
                            (decimal)enumNovedadTipo.Vacaciones);
                    }

                }
            }
        }
    }
}

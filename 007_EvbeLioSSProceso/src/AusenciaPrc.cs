/*
 * Records employee absences and turns each one into the payroll novelties derived from it; it also
 * updates, deletes and annuls absences. InsertarAusencia validates the input and reserves the next
 * absence sequence. It then fixes the liquidation date from the novelty schedule and splits the
 * calendar days into NovPeriodica rows per concept, using ControlarDiasDeExcepcion to add one-day
 * rows for the 31st and for the end of February. After that it writes a NovVinculacion row and
 * optional occurrence history, and writes the absence row last. Most other public methods pass
 * straight through to AusenciaBD, AusenciasAnulacionBD or NovOcasionalBD, which the class creates
 * on one shared Motor and disposes together. Derived rows point back to the absence through its
 * sequence plus an origin code (4 or 12 for NovPeriodica, 2 for NovVinculacion, 15 for DESCDOM),
 * and Borrar uses the same codes to remove them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using EvbeLio.SS.BD;
using EVROLIN.HG.BD;
using EVROLIN.HG.Proceso;
using EvbeLio.EL.BD;
using EvbeLio.PP.BD;
using EvbeLio.PP.Proceso;
using EvbeLio.CL.BD;
using EvbeLio.CL.Proceso;
using EVROLIN.HG.Comun;
using EvbeLio.EO.Proceso;
using EvbeLio.SS.Modelo;
using EvbeLio.CL.Modelo;
using Ausencia_MSS = EvbeLio.SS.Modelo.Ausencia_MSS;
namespace EvbeLio.SS.Proceso
{
    using HG = EVROLIN.HG;
    /// <summary>
    /// Each instance owns three data-access objects built on the Motor passed to the constructor,
    /// and the helper objects created inside its methods use that same Motor. After Dispose the
    /// instance cannot be used again, because the fields are set to null.
    /// </summary>
    public class AusenciaPrc : BasePrc, IArchivoImportacion
    {
        /// <summary>
        /// Bit in AusenciaSubTipo_TSS.Opciones that ValidarOpciones tests directly. When it is set
        /// and the call does not come from a tramite, the acto administrativo code, number and date
        /// are all required.
        /// </summary>
        private const int OpcionActoAdministrativo = 2;
        /// <summary>
        /// Data access for Ausencia_TSS rows and their subtype settings, overlap checks, prorroga
        /// chains and retirement dates.
        /// </summary>
        private AusenciaBD bdAusencia;
        /// <summary>
        /// Data access used by the annulment and retroactive methods near the end of the class.
        /// </summary>
        private AusenciasAnulacionBD bdAusenciaAnulacion;
        /// <summary>
        /// Ocasional novelty access, used for the DESCDOM Sunday rows and for reliquidation
        /// novelties. It is public, so callers outside the class can reach it too.
        /// </summary>
        public NovOcasionalBD bdNovOcasional;
        public LiquidacionDs bdLiq;
       
        /// <summary>
        /// All three data objects share the Motor passed here, so their reads and writes go through
        /// the same engine as the helper processes created later in the methods.
        /// </summary>
        public AusenciaPrc(Motor MotorBD)
            : base(MotorBD)
        {
            bdAusencia = new AusenciaBD(MotorBD);
            bdAusenciaAnulacion = new AusenciasAnulacionBD(MotorBD);
            bdNovOcasional = new NovOcasionalBD(MotorBD);
        }

        /// <summary>
        /// Managed data objects are disposed only when disposing is true, but the fields are
        /// cleared in both cases before the base class runs its own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {

            if (disposing)
            {
                bdAusencia.Dispose();
                bdAusenciaAnulacion.Dispose();
                bdNovOcasional.Dispose();
            }
            bdAusencia = null;
            bdAusenciaAnulacion = null;
            bdNovOcasional = null;
            base.Dispose(disposing);
        }

        public void Procesar(string PamamXML, bool FlagTransaccion)
        {
        }

        /// <summary>
        /// Public entry point for a new absence that returns its sequence. The recorded absence and
        /// its derived novelties are produced by InsertarAusencia.
        /// </summary>
        public decimal Insertar(decimal CodEmpleado, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, DateTime FechaInicio, DateTime FechaFin, decimal DiasCalendario, decimal DiasHabiles, decimal CodAusenciaEstado, string EsProrroga, object ProrrogaSecuencia, object CodDiagnosticoTipo, object RegistroMedico, object FechaSolicitudPermiso, object MotivoPermiso, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, decimal NumVinculacion, object FechaLiquidacion, string Usuario, object DiasCosto, object CostoDiario, object Obs, object NumeroIncapacidad, object FechaOcurrencia, object Estado, object CodSituacionLaboral, object oCodAusenciaRef, string sModo, object oFechaTranscripcion, bool esCargue = false, object codCiudadEntidad = null, object codEntidad = null, object otraEntidad = null, object codTipoEntidadExpide = null, object codExde = null, bool EsTramite = false, bool Interrumpir = false, decimal Horas = 0)
        {
            decimal sSecuenciaAusencia = InsertarAusencia(CodEmpleado, CodAusenciaTipo, CodAusenciaSubTipo, FechaInicio, FechaFin, DiasCalendario, DiasHabiles, CodAusenciaEstado, EsProrroga, ProrrogaSecuencia, CodDiagnosticoTipo, RegistroMedico, FechaSolicitudPermiso, MotivoPermiso, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, NumVinculacion, FechaLiquidacion, Usuario, DiasCosto, CostoDiario, Obs, NumeroIncapacidad, FechaOcurrencia, Estado, CodSituacionLaboral, oCodAusenciaRef, sModo, oFechaTranscripcion, codCiudadEntidad, codEntidad, otraEntidad, codTipoEntidadExpide, EsTramite, Interrumpir, Horas);
            return sSecuenciaAusencia;
        }

        /// <summary>
        /// Returns the new absence sequence. Validation and sequence reservation come first, so
        /// every NovPeriodica and NovVinculacion row can carry that sequence as its origin detail,
        /// and the Ausencia_TSS row is written last. Any broken rule throws ApplicationException.
        /// In mode "A", the absence named by oCodAusenciaRef is being replaced, so its novelties
        /// are moved to a new state.
        /// </summary>
        public decimal InsertarAusencia(decimal CodEmpleado, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, DateTime FechaInicio, DateTime FechaFin, decimal DiasCalendario, decimal DiasHabiles, decimal CodAusenciaEstado, string EsProrroga, object ProrrogaSecuencia, object CodDiagnosticoTipo, object RegistroMedico, object FechaSolicitudPermiso, object MotivoPermiso, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, decimal NumVinculacion, object FechaLiquidacion, string Usuario, object DiasCosto, object CostoDiario, object Obs, object NumeroIncapacidad, object FechaOcurrencia, object Estado, object CodSituacionLaboral, object oCodAusenciaRef, string sModo, object oFechaTranscripcion,
            object codCiudadEntidad = null, object codEntidad = null, object otraEntidad = null, object codTipoEntidadExpide = null, bool EsTramite = false, bool Interrumpir = false, decimal Horas = 0)
        {

            decimal sSecuenciaAusencia, sCodVinculacionNovedadAusenciaSubTipo;
            // Origin code stored on every NovPeriodica row this insert creates. It is 4 normally
            // and 12 for historic absences, and Borrar deletes rows with both codes.
            decimal ELIMINAANOMALIA = new decimal(4);
            decimal decDiasIncapacidadCronograma = decimal.Zero;
            // Both start at one. In the Luto and Decreto785 branches, the "NoRemunerada" value is
            // the single first day split off into DACCT1 or DIENF1, and "Exceden" ends up holding
            // the days left for the subtype concept.
            decimal decDiasLicenciaMaternidadCronogramaExceden = decimal.One;
            decimal decDiasLicenciaMaternidadNoRemunerada = decimal.One;
            // Day buckets for the TopeDias split: days already taken in the prorroga chain, the
            // first capped chunk, the general remainder, and the parts that fall past day 90, day
            // 180 and day 540 of the chain.
            decimal decDiasAcumulados = decimal.Zero;
            decimal decDiaslicencialuto = decimal.Zero;
            decimal decDiasError = decimal.Zero;
            decimal decDiasError31 = decimal.Zero;
            decimal decDiasError180 = decimal.Zero;
            decimal decDiasError540 = decimal.Zero;

            string sCodConcepto = "";
            //2 dias de espera en todas las incapacidades 
            decimal decEnfermedadGeneralTotal = new Decimal(4);
            //opciones de las ausencias
            object oHistorico = DBNull.Value;
            // Result of the latest ControlarDiasDeExcepcion call. Item1 is how many one-day "31"
            // rows it inserted.
            Tuple<int, DateTime> tNovDiasExcepcion = null;
            string sDescInicialEnfGrav;
            DateTime dtFechaIniEnfGrave;
            DateTime DtAuxRetroactivoTemp;

            // Thresholds come from configuration keys 1138 and 1234, each defaulting to "0", and
            // key 6225 is the "S"/"N" switch for the DINCA2/DINCAR variants. decimal.Parse throws
            // if a stored value is not numeric.
            decEnfermedadGeneralTotal = Decimal.Parse(this.Motor.LeerConfiguracion(1138,"0").ToString());//los 2 dias jefe inmediacto
            sDescInicialEnfGrav = this.Motor.LeerConfiguracion(6225, "N").ToString();//concepto inicial de enfermedad
            decDiasIncapacidadCronograma = decimal.Parse(this.Motor.LeerConfiguracion(1234, "0").ToString());// los dos dias luto decreto 1072
            // Filled by TotalDiasAusencia with the concepts already generated along the prorroga
            // chain. Later it is checked so that DINCAR is not created twice.
            List<string> ltConceptos = new List<string>();
            // Number of "31" rows that the latest ControlarDiasDeExcepcion call inserted. It is
            // subtracted from the chunk that call covered, so the 31st is not also counted in the
            // main row.
            int ib = 0;
            decimal dDias = decimal.One;
            // Stays at -1 unless a plain DINCA row is inserted. The catch around occurrence
            // history uses it to delete that row again if history handling fails.
            decimal decSecuencia = decimal.MinusOne;



            #region Consulta empleado a ingresar la ausencia, si existen las fechas validaciones y estado y motivo

            // The permission check runs before any lookup or write, so a caller without access to
            // the employee fails before anything is stored.
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            // aqui solo insertar cuando es historico
            if (Estado != null)
            {
                // A historic absence ("H") gets a fixed observation text on its periodic rows and
                // origin 12 instead of 4.
                if (Estado.ToString().Equals("H"))
                {
                    oHistorico = "Esta novedad se generó desde una ausencia histórica que no afectó liquidación";
                    ELIMINAANOMALIA = new decimal(12);
                }
            }
            // Length limits here are 500 characters for Obs and 30 each for RegistroMedico and
            // NumeroActoAdministrativo. Actualizar uses 255 for Obs. Only DBNull marks an empty
            // optional value.
            if (!bdAusencia.ValidarEmpleado(CodEmpleado)) throw new ApplicationException("El codigo del Empleado no existe");
            if (FechaFin < FechaInicio) throw new ApplicationException("La Fecha fin no puede ser menor que la fecha Inicio");
            if (Obs != DBNull.Value) if (Obs.ToString().Length > 500) throw new ApplicationException("Observaciones supera el máximo de 500 caracteres. Actual" + Obs.ToString().Length.ToString());
            if (RegistroMedico != DBNull.Value) if (RegistroMedico.ToString().Length > 30) throw new ApplicationException("Registro Medico supera el máximo de 30 caracteres. Actual" + RegistroMedico.ToString().Length.ToString());
            if (NumeroActoAdministrativo != DBNull.Value) if (NumeroActoAdministrativo.ToString().Length > 30) throw new ApplicationException("Número de Acto Administrativo supera el máximo de 30 caracteres. Actual" + NumeroActoAdministrativo.ToString().Length.ToString());
            #endregion
            
            #region Options ausencia primera parte
            int iOptions = 0;
            string sHaceHorasExtra;
            // A second AusenciaPrc on the same Motor reads the subtype options and the hours flag,
            // and it is disposed when the block ends.
            using (AusenciaPrc Ausenciadb = new AusenciaPrc(Motor))
            {
                iOptions = (int)Ausenciadb.OpcionesAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
                // This bitmask test is used throughout: a flag counts as set when ANDing it out of
                // Opciones gives the flag back. A diagnosis-type subtype requires any given
                // NumeroIncapacidad to be numeric and at most 15 characters long.
                if ((iOptions & (int)Comun.AusenciaSubTipo.DiagnosticoTipo) == (int)Comun.AusenciaSubTipo.DiagnosticoTipo)
                {
                    if (NumeroIncapacidad != DBNull.Value)
                    {
                        if (!Validar.EsNumero(NumeroIncapacidad.ToString())) throw new ApplicationException("Número de Incapacidad no válido");
                        if (NumeroIncapacidad.ToString().Length > 15) throw new ApplicationException("Número de Incapacidad supera el maximo de 15 caracteres. Actual " + NumeroIncapacidad.ToString());
                    }
                }
                // An "S" here later sends the subtype down the hours path, which records Horas
                // instead of days.
                sHaceHorasExtra = Ausenciadb.EsHorasAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
            }
            #endregion
            #region codigo del concepto de la vinculacion detalle de acuerdo a la fecha de ocurrencia y a la tabla

            // The detail record that covers FechaInicio is also stored on the absence row and
            // passed to occurrence history, so a zero result stops the insert.
            decimal dVincDet = bdAusencia.VinculacionDet(NumVinculacion, FechaInicio);
            if (dVincDet == decimal.Zero) throw new ApplicationException("El empleado no tiene un registro de vinculación detalle que corte a la fecha de la incapacidad");
            #endregion

            #region Valida opciones ausencia

            // Configured subtype rules are checked first, then the option-based required fields.
            // Tramite calls skip the acto administrativo requirement.
            ValidarReglaValidacion(CodAusenciaTipo, CodAusenciaSubTipo, DiasHabiles, DiasCalendario);
            ValidarOpciones(CodAusenciaTipo, CodAusenciaSubTipo, DiasCalendario, DiasHabiles, EsProrroga, ProrrogaSecuencia, CodDiagnosticoTipo, RegistroMedico, FechaSolicitudPermiso, MotivoPermiso, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, Horas, EsTramite);
            #endregion
            #region Secuencia de la Ausencia por fecha

            // The sequence is reserved before the overlap check, and the check leaves out this new
            // sequence. Mode "A" skips the check here and repeats it further down against the
            // referenced absence instead.
            sSecuenciaAusencia = Motor.SecuenciaCodigo("Ausencia_TSS", "CodEmpleado", "SecuenciaAusencia", CodEmpleado);
            if (bdAusencia.ExisteAusenciasxFecha2(NumVinculacion, FechaInicio.ToShortDateString(), FechaFin.ToShortDateString(), sSecuenciaAusencia) && sModo != "A") throw new ApplicationException("Existe ya una Ausencia que corta con estas fechas.");
            #endregion
            #region validar Cronograma para que no cortes fechas incapacidad
            // The open-schedule check is skipped for historic absences, for mode "A" replacements
            // and for tramite inserts.
            if ((Estado == null || !Estado.ToString().Equals("H")) && !sModo.Equals("A") && !EsTramite)
                VerificarCronograma(NumVinculacion, FechaInicio);
            DateTime fechatemporal = DateTime.Now;
            // Result 1 means the occurrence date lies inside the absence schedule, so it becomes
            // the liquidation date. Result 2 uses the date returned by reference. Result 3 uses
            // the later of the occurrence and the current frequency start. FechaOcurrencia must
            // parse as a date at this point.
            int fechaver = VerificaFechaOcurrenciaCronograma(NumVinculacion, DateTime.Parse(FechaOcurrencia.ToString()), ref fechatemporal);
            switch (fechaver)
            {
                case 1: FechaLiquidacion = FechaOcurrencia; break;
                case 2: FechaLiquidacion = fechatemporal; break;
                case 3: FechaLiquidacion = VerificarFechaOcurrenciaConFrecuencia(NumVinculacion, DateTime.Parse(FechaOcurrencia.ToString())); break;
            }
            #endregion
            #region calculo fechas de tramite cuando insertan ausencia a traves de tramite
            // For a tramite, the dates come from the liquidation date of the occurrence instead of
            // the input. For example, 5 calendar days starting on day 10 give FechaFin on day 14,
            // and 3 hours give the same day plus 3 hours.
            if (EsTramite)
            {
                decimal codfrecuencia = decimal.Zero;
                DateTime fechatempIniLiq = DateTime.MinValue;
                DateTime fechamaxausencia = DateTime.MinValue;
                using (UtilHGBD utilidad = new UtilHGBD(Motor))
                using (VinculacionDetBD vincdetdb = new VinculacionDetBD(Motor))
                {
                    codfrecuencia = utilidad.CodFrecuencia(NumVinculacion, dVincDet);
                    using (UtilHGPrc utilidaddprc = new UtilHGPrc(Motor))
                    {
                        fechatempIniLiq = utilidaddprc.FechaLiqNovedad(NumVinculacion, DateTime.Parse(FechaOcurrencia.ToString()), codfrecuencia, Convert.ToDecimal(HG.BD.enumNovedadTipo.Ausencias));
                    }
                    if (fechatempIniLiq != DateTime.MinValue)
                    {
                        //calcular fecha mayor de la ausencia en la fecha de liquidacion.
                        fechamaxausencia = bdAusencia.UltimaFechaAusencia(NumVinculacion, fechatempIniLiq);
                        // Configuration key 9100 set to "S" is passed to CronogramaEntre as its
                        // last flag.
                        bool fechaesqfinanio = (Motor.LeerConfiguracion(9100, "N") == "S") ? true : false;
                        bool fechaentreCrono = utilidad.CronogramaEntre(Convert.ToDecimal(HG.BD.enumNovedadTipo.Ausencias), decimal.One, DateTime.Now, codfrecuencia, fechaesqfinanio);
                        // When an absence already ends inside that liquidation and the absence
                        // schedule is not open now, the new absence starts the day after that last
                        // absence.
                        if (fechamaxausencia != DateTime.MinValue)
                        {
                            if (!fechaentreCrono)
                                fechatempIniLiq = fechamaxausencia.AddDays(1);
                        }
                        FechaLiquidacion = fechatempIniLiq;
                        FechaInicio = fechatempIniLiq;
                        FechaFin = Horas > 0 ? fechatempIniLiq.AddHours((double)Horas) : fechatempIniLiq.AddDays((double)(DiasCalendario - (decimal)1));
                    }

                }
            }
            #endregion

            // These three subtype lookups drive the rest of the insert. A non-zero vinculacion
            // novelty code means a NovVinculacion row is required, and sCodConcepto is the concept
            // for the general chunk.
            iOptions = (int)bdAusencia.OpcionesAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
            sCodVinculacionNovedadAusenciaSubTipo = bdAusencia.CodVinculacionNovedadAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
            sCodConcepto = bdAusencia.CodConceptoAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
            #region validacion fechaFinAusencia
            // Retirement-date checks run for every state except "N".
            if (!Estado.Equals("N"))
                ValidarFechaFinAusencia(NumVinculacion, FechaInicio, FechaFin, FechaOcurrencia);
            #endregion

            // FHSOLICITUD is the start of the next chunk of days. Each chunk that is inserted
            // moves it to the day after the chunk's end, so consecutive concepts cover the absence
            // without gaps.
            DateTime FHSOLICITUD = FechaInicio;

            // For a replacement, the overlap check leaves out the referenced absence. Then its
            // periodic novelties and its origin-2 vinculacion novelty change state before new ones
            // are written.
            if (sModo == "A")
            {
                if (bdAusencia.ExisteAusenciasxFecha2(NumVinculacion, FechaInicio.ToShortDateString(), FechaFin.ToShortDateString(), decimal.Parse(oCodAusenciaRef.ToString())))
                    throw new ApplicationException("Existe ya una Ausencia que corta con estas fechas.");
                using (NovPeriodicaPrc novprd = new NovPeriodicaPrc(Motor))
                {
                    novprd.CambiarEstadoNovedad(NumVinculacion, decimal.Parse(oCodAusenciaRef.ToString()));
                    using (NovVinculacionPrc novprd2 = new NovVinculacionPrc(Motor))
                        novprd2.ActualizarEstadoNovedad(NumVinculacion, 2, decimal.Parse(oCodAusenciaRef.ToString()), sModo);
                }
            }
            DateTime temp_Fecha;
          
            #region if primer if controla las enfermedades relacionadas con cronograma
            // Only subtypes with ExcepcionCronograma produce NovPeriodica rows. The others go
            // straight to the NovVinculacion section.
            if ((iOptions & (int)Comun.AusenciaSubTipo.ExcepcionCronograma) == (int)Comun.AusenciaSubTipo.ExcepcionCronograma)
            {
                using (NovPeriodicaPrc novprd = new NovPeriodicaPrc(Motor))
                {
                    // An extension adds up the days of the whole prorroga chain and continues the
                    // day after the previous absence's periodic end date, but it never starts
                    // before FechaInicio.
                    if (EsProrroga == "S")
                    {
                        if (ProrrogaSecuencia == DBNull.Value)throw new ApplicationException("El campo de referencia a prorroga NO es valido");
                        decDiasAcumulados = TotalDiasAusencia(NumVinculacion, decimal.Parse(ProrrogaSecuencia.ToString()), 0, ref ltConceptos);
                        temp_Fecha = bdAusencia.NovPeriodicaFechaFin(NumVinculacion, decimal.Parse(ProrrogaSecuencia.ToString()));
                        FHSOLICITUD = temp_Fecha.AddDays(1);
                        if (FHSOLICITUD <= FechaInicio)
                            FHSOLICITUD = FechaInicio;
                    }
                    else
                        FHSOLICITUD = FechaInicio;
                    // TopeDias subtypes split the days by how far into the chain they fall. dDias
                    // is the chain total including these new days, and each bucket goes in under
                    // its own concept in order.
                    if ((iOptions & (int)Comun.AusenciaSubTipo.TopeDias) == (int)Comun.AusenciaSubTipo.TopeDias)
                    {
                        bool EsDecreto1072 = false, TieneDias = false;
                        EsDecreto1072 = (iOptions & (int)Comun.AusenciaSubTipo.Decreto1072) == (int)Comun.AusenciaSubTipo.Decreto1072;
                        
                        dDias = DiasCalendario + decDiasAcumulados;
                        bool esEducador = false;
                        using (VinculacionDetBD vinculacioDetDB = new VinculacionDetBD(Motor))
                        {
                            esEducador = vinculacioDetDB.ValidaEducador(ObtenerCodEsquema(NumVinculacion, dVincDet)) > 0;
                        }
                        // Non-educators, and educators with a case novelty at the chunk start, use
                        // the 1138 threshold. Other educators use the 1234 threshold. For example,
                        // with a threshold of 2, no prior days and 10 new days, the first chunk is
                        // 2. With 5 prior days it is 2 - 2 = 0.
                        if (!esEducador || TieneNovedadCaso(NumVinculacion, FHSOLICITUD))
                        {

                            if (dDias > decEnfermedadGeneralTotal)
                                decDiaslicencialuto = decEnfermedadGeneralTotal - (decDiasAcumulados >= decEnfermedadGeneralTotal ? decEnfermedadGeneralTotal : decDiasAcumulados);
                            else
                                decDiaslicencialuto = DiasCalendario;
                        }
                        else
                        {
                            if (dDias > decDiasIncapacidadCronograma)
                                decDiaslicencialuto = decDiasIncapacidadCronograma - (decDiasAcumulados >= decDiasIncapacidadCronograma ? decDiasIncapacidadCronograma : decDiasAcumulados);
                            else
                                decDiaslicencialuto = DiasCalendario;
                        }
                        // With Decreto1072, this gives the part that falls from day 91 up to day
                        // 180. For example, with no prior days, 100 new days give 100 - 90 = 10,
                        // and more than 180 new days give 90.
                        if (dDias > 90 & EsDecreto1072)
                        {
                            if (decDiasAcumulados > 90 && decDiasAcumulados < 181)
                                decDiasError31 = (90 - (decDiasAcumulados - 90) > DiasCalendario ? DiasCalendario : 90 - (decDiasAcumulados - 90));
                            else if (decDiasAcumulados == 0 && dDias > 180)
                                decDiasError31 = 90;
                            else if (decDiasAcumulados == 0 && dDias < 181)
                                decDiasError31 = DiasCalendario - (90 - (decDiasAcumulados >= 90 ? 90 : decDiasAcumulados));
                            else if (decDiasAcumulados < 181)
                                decDiasError31 = DiasCalendario - ((decDiasAcumulados < 90 ? 90 - decDiasAcumulados : 0)) > 90 ? 90 : DiasCalendario - ((decDiasAcumulados < 90 ? 90 - decDiasAcumulados : 0));
                        }
                        else
                        {
                            // Without Decreto1072, only the part past day 90 is split off. For
                            // example, 20 prior days plus 80 new days give dDias 100 and a split
                            // of 80 - (90 - 20) = 10 days.
                            if (dDias > 90)
                                decDiasError31 = DiasCalendario - (90 - (decDiasAcumulados >= 90 ? 90 : decDiasAcumulados));
                        }
                        // With Decreto1072, this gives the part that falls from day 181 up to day
                        // 540, at most 360 days. For example, with no prior days, 200 new days
                        // give 20, and more than 540 new days give 360.
                        if (dDias > 180 & EsDecreto1072)
                        {
                            if (decDiasAcumulados > 180 && decDiasAcumulados < 541)
                                decDiasError180 = DiasCalendario > 360 ? 360 - (decDiasAcumulados - 180) : (360 - (decDiasAcumulados > 180 ? decDiasAcumulados - 180 : decDiasAcumulados) > DiasCalendario ? DiasCalendario : 360 - (decDiasAcumulados > 180 ? decDiasAcumulados - 180 : decDiasAcumulados));
                            else if (decDiasAcumulados == 0 && dDias > 540)
                                decDiasError180 = 360;
                            else if (decDiasAcumulados == 0 && dDias < 541)
                                decDiasError180 = DiasCalendario - (180 - (decDiasAcumulados >= 180 ? 180 : decDiasAcumulados));
                            else if (decDiasAcumulados < 541)
                                decDiasError180 = DiasCalendario - ((decDiasError31 + (decDiasAcumulados < 90 ? 90 - decDiasAcumulados : 0))) > 360 ? 360 : DiasCalendario - ((decDiasError31 + (decDiasAcumulados < 90 ? 90 - decDiasAcumulados : 0)));
                        }
                        // Days past day 540 of the chain. For example, with no prior days, 600 new
                        // days give 600 - 540 = 60.
                        if (dDias > 540 & EsDecreto1072)
                            decDiasError540 = DiasCalendario - (540 - (decDiasAcumulados >= 540 ? 540 : decDiasAcumulados));

                        // The first capped chunk is written from the cursor. Its "31" rows are
                        // inserted first and their count is taken out of it, and the main row is
                        // only inserted when days remain.
                        if (decDiaslicencialuto > decimal.Zero)
                        {
                            // When key 6225 is "S", the subtype is 2, the absence is not an
                            // extension and the total passes the threshold, the chunk uses DINCA2
                            // instead of DINCA. Only the DINCA path records decSecuencia for
                            // rollback.
                            if (sDescInicialEnfGrav.Equals("S") && CodAusenciaSubTipo.Equals(new Decimal(2)) && EsProrroga == "N" && dDias > decEnfermedadGeneralTotal)
                            {
                                DtAuxRetroactivoTemp = FHSOLICITUD.AddDays((int)decDiaslicencialuto - 1);
                                tNovDiasExcepcion = this.ControlarDiasDeExcepcion("DINCA", FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                                ib = tNovDiasExcepcion.Item1;
                                decDiaslicencialuto = decDiaslicencialuto - ib;
                                if (decDiaslicencialuto > decimal.Zero)
                                {
                                    novprd.Insertar(NumVinculacion, "DINCA2", FHSOLICITUD, DtAuxRetroactivoTemp, decDiaslicencialuto, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                                    FHSOLICITUD = DtAuxRetroactivoTemp.AddDays(1);
                                }
                            }
                            else
                            {
                                DtAuxRetroactivoTemp = FHSOLICITUD.AddDays((int)decDiaslicencialuto - 1);
                                tNovDiasExcepcion = this.ControlarDiasDeExcepcion("DINCA", FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                                ib = tNovDiasExcepcion.Item1;
                                decDiaslicencialuto = decDiaslicencialuto - ib;
                                if (decDiaslicencialuto > decimal.Zero)
                                {
                                    decSecuencia = novprd.Insertar(NumVinculacion, "DINCA", FHSOLICITUD, DtAuxRetroactivoTemp, decDiaslicencialuto, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                                    FHSOLICITUD = DtAuxRetroactivoTemp.AddDays(1);
                                }
                            }
                        }
                        // The general remainder is what is left after the other buckets and the
                        // "31" rows of the first chunk. For example, 10 days with a first chunk of
                        // 2 and no other buckets leave 8 days under sCodConcepto.
                        decDiasError = DiasCalendario - decDiaslicencialuto - decDiasError31 - (int)ib - decDiasError180 - decDiasError540;
                        // With Decreto1072, the general remainder is written only while the chain
                        // has fewer than 90 prior days. Beyond that, the 90, 180 and 540 buckets
                        // cover the days.
                        if (EsDecreto1072)
                            TieneDias = decDiasError > decimal.Zero && decDiasAcumulados < 90;
                        else
                            TieneDias = decDiasError > decimal.Zero;
                        if (TieneDias)
                        {
                            // For an extension under the 6225 switch, a retroactive DINCAR row is
                            // written from FechaInicio for the prior days capped at the threshold,
                            // unless the chain already holds DINCAR or DINCA2. For example, 5
                            // prior days and a threshold of 2 give 2 days.
                            if (sDescInicialEnfGrav.Equals("S") && CodAusenciaSubTipo.Equals(new Decimal(2)) && EsProrroga == "S" && dDias > decEnfermedadGeneralTotal && !ltConceptos.Contains("DINCAR") && !ltConceptos.Contains("DINCA2"))
                            {
                                DtAuxRetroactivoTemp = FHSOLICITUD.AddDays((int)decDiasAcumulados - 1);
                                if (decDiasError > 0)
                                {
                                    dtFechaIniEnfGrave = FechaInicio.AddDays((int)decDiasAcumulados - 1);
                                    novprd.Insertar(NumVinculacion, "DINCAR", FechaInicio, dtFechaIniEnfGrave, decDiasAcumulados > decEnfermedadGeneralTotal ? decEnfermedadGeneralTotal : decDiasAcumulados, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                                }
                            }
                            // The general remainder starts at the current cursor, after the first
                            // chunk.
                            DtAuxRetroactivoTemp = FHSOLICITUD.AddDays((int)decDiasError - 1);
                            tNovDiasExcepcion = this.ControlarDiasDeExcepcion(sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            ib = tNovDiasExcepcion.Item1;
                            decDiasError = decDiasError - ib;
                            if (decDiasError > decimal.Zero)
                            {
                                novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, decDiasError, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                               FHSOLICITUD = DtAuxRetroactivoTemp.AddDays(1);
                            }
                        }
                        //dias de incapacidad que cortan los 90
                        if (decDiasError31 > decimal.Zero)
                        {
                            // The buckets past day 90, 180 and 540 follow the same pattern under
                            // DENCN, DENCC and DENCQ: the "31" rows first, then the reduced main
                            // row. The cursor moves on even when only "31" rows were written.
                            DtAuxRetroactivoTemp = FHSOLICITUD.AddDays((int)decDiasError31 - 1);
                            tNovDiasExcepcion = this.ControlarDiasDeExcepcion("DENCN", FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            ib = tNovDiasExcepcion.Item1;
                            decDiasError31 = decDiasError31 - ib;
                            if (decDiasError31 > decimal.Zero)
                                novprd.Insertar(NumVinculacion, "DENCN", FHSOLICITUD, DtAuxRetroactivoTemp, decDiasError31, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                            FHSOLICITUD = DtAuxRetroactivoTemp.AddDays(1);

                        }
                        //dias que cortan los 180
                        if (decDiasError180 > decimal.Zero)
                        {
                            // Days from 181 to 540 go under DENCC, starting right after the DENCN
                            // chunk.
                            DtAuxRetroactivoTemp = FHSOLICITUD.AddDays((int)decDiasError180 - 1);
                            tNovDiasExcepcion = this.ControlarDiasDeExcepcion("DENCC", FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            ib = tNovDiasExcepcion.Item1;
                            decDiasError180 = decDiasError180 - ib;
                            if (decDiasError180 > decimal.Zero)
                                novprd.Insertar(NumVinculacion,"DENCC", FHSOLICITUD, DtAuxRetroactivoTemp, decDiasError180, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                            FHSOLICITUD = DtAuxRetroactivoTemp.AddDays(1);
                           
                        }
                        //dias que cortan los 540
                        if (decDiasError540 > decimal.Zero)
                        {
                            // The last bucket (DENCQ) does not move the cursor, since nothing
                            // follows it.
                            DtAuxRetroactivoTemp = FHSOLICITUD.AddDays((int)decDiasError540 - 1);
                            tNovDiasExcepcion = this.ControlarDiasDeExcepcion("DENCQ", FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            ib = tNovDiasExcepcion.Item1;
                            decDiasError540 = decDiasError540 - ib;
                            if (decDiasError540 > decimal.Zero)
                                novprd.Insertar(NumVinculacion, "DENCQ",FHSOLICITUD, DtAuxRetroactivoTemp, decDiasError540, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        }
                    }
                    #region la maternidad SEGUN EL 1780 DEL 2016 Y CORTA LOS DIAS AL 30 Y AL 31 DE CADA MES
                    else if ((iOptions & (int)Comun.AusenciaSubTipo.Luto) == (int)Comun.AusenciaSubTipo.Luto)
                    {
                        // For Luto subtypes that are not extensions, the first day is split off as
                        // DACCT1 and the rest go under the subtype concept from the next day. ib
                        // is 0 on entry, because no earlier split ran. For example, 5 days from
                        // day 10 give Exceden 5 - 0 - 1 = 4, a range from day 11 to day 14, and
                        // DACCT1 on day 10.
                        DateTime DatDesde = FHSOLICITUD;
                        temp_Fecha = new DateTime(FHSOLICITUD.Year, FHSOLICITUD.Month, 1);
                        temp_Fecha = temp_Fecha.AddMonths(1);
                        DateTime dtUltimoDiaMes = temp_Fecha.AddDays(-1);//4
                        DateTime dia31;
                        dia31 = System.DateTime.Now;
                        if (string.Compare(EsProrroga, "N", true) == 0 && DiasCalendario > decimal.One)
                        {
                            DiasCalendario = DiasCalendario - ib;
                            decDiasLicenciaMaternidadCronogramaExceden = DiasCalendario - ib - decDiasLicenciaMaternidadNoRemunerada;
                            // When the start is day 30 of a 31-day month, one more day moves to
                            // the 31st. For example, 5 days from the 30th give Exceden 3, a "31"
                            // row on the 31st, the concept from the 1st to the 3rd (3 days) and
                            // DACCT1 on the 30th, 5 days in total.
                            if (FHSOLICITUD.Day.Equals(30) && dtUltimoDiaMes.Day.Equals(31))
                            {
                                decDiasLicenciaMaternidadCronogramaExceden = decDiasLicenciaMaternidadCronogramaExceden - 1;//quito un dias cuando es 31 en la prorroga
                                DtAuxRetroactivoTemp = DatDesde.AddDays((int)(decDiasLicenciaMaternidadCronogramaExceden +  1));//5
                                DatDesde = FHSOLICITUD.AddDays((int)(decDiasLicenciaMaternidadCronogramaExceden - 1));//4
                                dia31 = FHSOLICITUD.AddDays((int)decDiasLicenciaMaternidadNoRemunerada);
                            }
                            else if (FHSOLICITUD.Day.Equals(31))
                            {
                                DtAuxRetroactivoTemp = DatDesde.AddDays((int)decDiasLicenciaMaternidadCronogramaExceden);
                                DatDesde = FHSOLICITUD.AddDays((int)decDiasLicenciaMaternidadNoRemunerada);
                            }
                            else
                            {
                                DtAuxRetroactivoTemp = DatDesde.AddDays((int)decDiasLicenciaMaternidadCronogramaExceden);
                                DatDesde = FHSOLICITUD.AddDays((int)decDiasLicenciaMaternidadNoRemunerada);
                            }
                        }
                        else
                        {
                            DiasCalendario = DiasCalendario - ib;
                            decDiasLicenciaMaternidadCronogramaExceden = DiasCalendario;
                            DtAuxRetroactivoTemp = DatDesde.AddDays((int)DiasCalendario - 1);
                        }
                        // The "31" rows are created only when more than one day is involved. ib
                        // keeps the count from the call over DatDesde..DtAuxRetroactivoTemp, which
                        // is subtracted from the main row.
                        if (DiasCalendario > decimal.One)
                        {
                            if (FHSOLICITUD.Day.Equals(30) && dtUltimoDiaMes.Day.Equals(31))
                            {
                                tNovDiasExcepcion = this.ControlarDiasDeExcepcion(sCodConcepto, dia31, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            }
                            tNovDiasExcepcion = this.ControlarDiasDeExcepcion(sCodConcepto, DatDesde, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            ib = tNovDiasExcepcion.Item1;

                        }
                        // A replacement (mode "A") writes the full DiasCalendario from DatDesde,
                        // as long as a concept is configured. The other paths write Exceden minus
                        // ib.
                        if (sModo.Equals("A"))
                        {
                            if (!string.IsNullOrWhiteSpace(sCodConcepto)) novprd.Insertar(NumVinculacion, sCodConcepto, DatDesde, DtAuxRetroactivoTemp, DiasCalendario, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        }
                        else if (string.Compare(EsProrroga, "N", true) == 0 && DiasCalendario > decimal.One)
                            novprd.Insertar(NumVinculacion, sCodConcepto, DatDesde, DtAuxRetroactivoTemp, decDiasLicenciaMaternidadCronogramaExceden - ib, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        else if (DiasCalendario > decimal.One)
                            novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, decDiasLicenciaMaternidadCronogramaExceden - ib, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        else if (EsProrroga.Equals("S"))
                            novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, decDiasLicenciaMaternidadCronogramaExceden - ib, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);

                        // When the start is the 31st or a February month end and the absence is
                        // not an extension, ControlarDiasDeExcepcion runs under DACCT1, and the
                        // DACCT1 row itself is skipped on the 31st. On other start days, DACCT1 is
                        // written as one day unless the absence is an extension.
                        if (FHSOLICITUD.Day.Equals(31) || (FHSOLICITUD.Month.Equals(2) && FHSOLICITUD.Day.Equals(28)) || (FHSOLICITUD.Month.Equals(2) && FHSOLICITUD.Day.Equals(29)))
                        {
                            if (string.Compare(EsProrroga, "N", true) == 0)
                            {
                                this.ControlarDiasDeExcepcion("DACCT1", FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                                if (!FHSOLICITUD.Day.Equals(31))
                                    novprd.Insertar(NumVinculacion, "DACCT1", FHSOLICITUD, FHSOLICITUD, dDias, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                            }
                            else
                                this.ControlarDiasDeExcepcion(sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                        }
                        else
                        {
                            if (!EsProrroga.Equals("S"))
                                novprd.Insertar(NumVinculacion, "DACCT1", FHSOLICITUD, FHSOLICITUD, dDias, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        }

                    }//luto (lo cortan los dias 30 o 31 y que no corta el mes
                    #endregion
                    #region else if tiene enfermedad general (lo cortan los dias 30 o 31
                    else if ((iOptions & (int)Comun.AusenciaSubTipo.Decreto785) == (int)Comun.AusenciaSubTipo.Decreto785)
                    {
                        // Decreto785 subtypes mirror the Luto branch, but the first day is split
                        // off as DIENF1 with a quantity of one day.
                        DateTime DatDesdeEnf = FHSOLICITUD;
                        temp_Fecha = new DateTime(FHSOLICITUD.Year, FHSOLICITUD.Month, 1);
                        temp_Fecha = temp_Fecha.AddMonths(1);
                        DateTime dtUltimoDiaMesEnf = temp_Fecha.AddDays(-1);//4
                        DateTime dtFechaInicioAntesDeFeClaEnfGrave = System.DateTime.Now;
                        if (string.Compare(EsProrroga, "N", true) == 0 && DiasCalendario > decimal.One)
                        {

                            DiasCalendario = DiasCalendario - ib;
                            decDiasLicenciaMaternidadCronogramaExceden = DiasCalendario - ib - decDiasLicenciaMaternidadNoRemunerada;
                            if (FHSOLICITUD.Day.Equals(30) && dtUltimoDiaMesEnf.Day.Equals(31))
                            {
                                decDiasLicenciaMaternidadCronogramaExceden = decDiasLicenciaMaternidadCronogramaExceden - 1;//quito un dias cuando es 31 en el restante
                                DtAuxRetroactivoTemp = DatDesdeEnf.AddDays((int)(decDiasLicenciaMaternidadCronogramaExceden + 1));//1
                                DatDesdeEnf = FHSOLICITUD.AddDays((int)(decDiasLicenciaMaternidadCronogramaExceden - 1));
                                dtFechaInicioAntesDeFeClaEnfGrave = FHSOLICITUD.AddDays((int)decDiasLicenciaMaternidadNoRemunerada);
                            }
                            else if (FHSOLICITUD.Day.Equals(31))
                            {
                                DtAuxRetroactivoTemp = DatDesdeEnf.AddDays((int)decDiasLicenciaMaternidadCronogramaExceden);//1
                                DatDesdeEnf = FHSOLICITUD.AddDays((int)decDiasLicenciaMaternidadNoRemunerada);
                            }
                            else
                            {
                                DtAuxRetroactivoTemp = DatDesdeEnf.AddDays((int)decDiasLicenciaMaternidadCronogramaExceden);//1
                                DatDesdeEnf = FHSOLICITUD.AddDays((int)decDiasLicenciaMaternidadNoRemunerada);
                            }
                        }
                        else
                        {
                            DiasCalendario = DiasCalendario - ib;
                            decDiasLicenciaMaternidadCronogramaExceden = DiasCalendario - ib;
                            DtAuxRetroactivoTemp = DatDesdeEnf.AddDays((int)DiasCalendario - 1);
                        }
                        if (DiasCalendario > decimal.One)
                        {
                            if (FHSOLICITUD.Day.Equals(30) && dtUltimoDiaMesEnf.Day.Equals(31))
                            {
                                tNovDiasExcepcion = this.ControlarDiasDeExcepcion(sCodConcepto, dtFechaInicioAntesDeFeClaEnfGrave, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            }
                            tNovDiasExcepcion = this.ControlarDiasDeExcepcion(sCodConcepto, DatDesdeEnf, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            ib = tNovDiasExcepcion.Item1;
                        }
                        if (sModo.Equals("A"))
                        {
                            if (!string.IsNullOrWhiteSpace(sCodConcepto)) novprd.Insertar(NumVinculacion, sCodConcepto, DatDesdeEnf, DtAuxRetroactivoTemp, DiasCalendario, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        }
                        else if (string.Compare(EsProrroga, "N", true) == 0 && DiasCalendario > decimal.One)
                            novprd.Insertar(NumVinculacion, sCodConcepto, DatDesdeEnf, DtAuxRetroactivoTemp, decDiasLicenciaMaternidadCronogramaExceden - ib, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        else if (DiasCalendario > decimal.One)
                            novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, decDiasLicenciaMaternidadCronogramaExceden - ib, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        else if (EsProrroga.Equals("S"))
                            novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, decDiasLicenciaMaternidadCronogramaExceden - ib, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);

                        if (FHSOLICITUD.Day.Equals(31) || (FHSOLICITUD.Month.Equals(2) && FHSOLICITUD.Day.Equals(28)) || (FHSOLICITUD.Month.Equals(2) && FHSOLICITUD.Day.Equals(29)))
                        {
                            if (string.Compare(EsProrroga, "N", true) == 0)
                            {
                                this.ControlarDiasDeExcepcion("DIENF1", FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                                if (!FHSOLICITUD.Day.Equals(31))
                                    novprd.Insertar(NumVinculacion, "DIENF1", FHSOLICITUD, FHSOLICITUD, decDiasLicenciaMaternidadNoRemunerada, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                            }
                            else
                                this.ControlarDiasDeExcepcion(sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                        }
                        else
                        {
                            if (!EsProrroga.Equals("S"))
                                novprd.Insertar(NumVinculacion, "DIENF1", FHSOLICITUD, FHSOLICITUD, decDiasLicenciaMaternidadNoRemunerada, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        }

                    }//Enfermedad Genera
                    #endregion 
                    else
                    {
                        // For other subtypes, hours subtypes record Horas over
                        // FechaInicio..FechaFin only when Horas is above configuration key 6898.
                        // Below that, no periodic row is written. Day subtypes get their "31" rows
                        // and then one row with DiasCalendario minus ib.
                        if (sHaceHorasExtra == "S")
                        {
                            if (Horas > Convert.ToDecimal(Motor.LeerConfiguracion(6898, "0")))
                            {
                                DtAuxRetroactivoTemp = FechaFin;
                                if (sModo.Equals("A"))
                                {
                                    if (!string.IsNullOrWhiteSpace(sCodConcepto)) novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, Horas, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                                }
                                else
                                    novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, Horas, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                            }
                        }
                        else
                        {
                            DtAuxRetroactivoTemp = FHSOLICITUD.AddDays((int)DiasCalendario - 1);
                            tNovDiasExcepcion = this.ControlarDiasDeExcepcion(sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, NumVinculacion, sSecuenciaAusencia, Estado, sModo, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ELIMINAANOMALIA, oHistorico);
                            ib = tNovDiasExcepcion.Item1;
                            if (sModo.Equals("A"))
                            {
                                if (!string.IsNullOrWhiteSpace(sCodConcepto)) novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, DiasCalendario - ib, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                            }
                            else
                                novprd.Insertar(NumVinculacion, sCodConcepto, FHSOLICITUD, DtAuxRetroactivoTemp, DiasCalendario - ib, ELIMINAANOMALIA, sSecuenciaAusencia, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, oHistorico, DBNull.Value, DBNull.Value, DBNull.Value);
                        }

                    }
                }
            }//revisa los conceptos que deben generar dias a la misma novperiodica de la ausencia
            #endregion
            #region inserta ausencia en la tabla novvinculacion INICIO
            // The NovVinculacion range starts on the occurrence date, or on FechaInicio when there
            // is none, and covers DiasCalendario days. For example, 5 days from day 10 run to day
            // 14.
            using (NovVinculacionPrc novprd = new NovVinculacionPrc(Motor))
            {
                DateTime dtFechaAux;

                if (!(FechaOcurrencia == DBNull.Value))
                    dtFechaAux = Convert.ToDateTime(FechaOcurrencia);
                else
                    dtFechaAux = FechaInicio;
                int iDias = int.Parse(DiasCalendario.ToString());
                // Unless the absence interrupts another novelty, an occurrence range that overlaps
                // an existing NovVinculacion record stops the insert.
                if (!Interrumpir && !novprd.ValidarFechasOcurrencia(NumVinculacion, dtFechaAux, dtFechaAux.AddDays(iDias - 1)))
                    throw new ApplicationException("No se puede insertar la ausencia. Las fechas de ocurrencia se cruzan con otro registro en NovVinculacion.");
                // Key 6020 set to "S" turns on occurrence history, both here and in Actualizar and
                // Borrar.
                bool EsHistoriaOcurrenciaActiva = Motor.LeerConfiguracion(6020, "N").Equals("S");
                // A subtype tied to a vinculacion novelty requires CodSituacionLaboral. With
                // history turned on, a replacement first removes the referenced absence's history,
                // using the detail stored on that absence row.
                if (sCodVinculacionNovedadAusenciaSubTipo != decimal.Zero)
                {
                    if (CodSituacionLaboral == DBNull.Value)
                        throw new ApplicationException("El campo Situacion Laboral NO es valido");
                    else
                    {
                        if (EsHistoriaOcurrenciaActiva)
                        { 
                            using (OcurrenciaHistoriaPrc oPrc = new OcurrenciaHistoriaPrc(Motor))
                            { 
                                if (sModo.Equals("A"))
                                {
                                    bdAusencia.Seleccionar(NumVinculacion, decimal.Parse(oCodAusenciaRef.ToString()));
                                    if (bdAusencia.DataSource != null && bdAusencia.DataSource.Rows.Count > 0)
                                    {
                                        AusenciaDs.Ausencia_TSSRow drAusencia = bdAusencia.DataSource.Rows[0] as AusenciaDs.Ausencia_TSSRow;
                                        if (drAusencia != null && !drAusencia.IsVinculacionDetNull())
                                        {
                                            oPrc.GestionarEliminar(NumVinculacion, decimal.Parse(oCodAusenciaRef.ToString()), drAusencia.VinculacionDet, FechaOcurrencia.ToString());
                                        }
                                    }
                                }
                            }
                            using (OcurrenciaHistoriaPrc oPrc = new OcurrenciaHistoriaPrc(Motor))
                            {
                                // If history handling fails, the DINCA row recorded in
                                // decSecuencia is deleted before the exception is rethrown. Other
                                // periodic rows written above are not removed here.
                                try
                                {
                                    oPrc.Gestionar(NumVinculacion, sSecuenciaAusencia, dVincDet, dtFechaAux, dtFechaAux.AddDays(iDias - 1), EsProrroga.Equals("S"), CodEmpleado);
                                }
                                catch(Exception err)
                                {
                                    using (NovPeriodicaPrc novPrc = new NovPeriodicaPrc(Motor))
                                    { 
                                        if (decSecuencia != decimal.MinusOne )
                                            novPrc.Borrar(NumVinculacion, "DINCA", decSecuencia);
                                    }

                                    throw err;
                                }
                            }

                        }

                        // Origin 2 ties this NovVinculacion row to the absence sequence. Borrar
                        // uses origin 2 to find it again, and mode "A" uses it to change its
                        // state.
                        if (!Interrumpir)
                            novprd.Insertar(NumVinculacion, sCodVinculacionNovedadAusenciaSubTipo, dtFechaAux, dtFechaAux.AddDays(iDias - 1), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, new decimal(2), sSecuenciaAusencia, decimal.Parse(CodSituacionLaboral.ToString()), Estado);
                    }
                }
                else
                {
                    // Subtypes without a vinculacion novelty only remove the referenced absence's
                    // history during a replacement.
                    if (EsHistoriaOcurrenciaActiva)
                    {
                        using (OcurrenciaHistoriaPrc oPrc = new OcurrenciaHistoriaPrc(Motor))
                        {
                            if (sModo.Equals("A"))
                            {
                                bdAusencia.Seleccionar(NumVinculacion, decimal.Parse(oCodAusenciaRef.ToString()));
                                if (bdAusencia.DataSource != null && bdAusencia.DataSource.Rows.Count > 0)
                                {
                                    AusenciaDs.Ausencia_TSSRow drAusencia = bdAusencia.DataSource.Rows[0] as AusenciaDs.Ausencia_TSSRow;
                                    if (drAusencia != null && !drAusencia.IsVinculacionDetNull())
                                    {
                                        oPrc.GestionarEliminar(NumVinculacion, decimal.Parse(oCodAusenciaRef.ToString()), drAusencia.VinculacionDet, FechaOcurrencia.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
                // For a tramite extension, the stored dates move to the day after the previous
                // absence's periodic end, and FechaFin is FechaInicio plus DiasCalendario days.
                if (EsProrroga == "S" & EsTramite)
                {
                    if (ProrrogaSecuencia == DBNull.Value) throw new ApplicationException("El campo de referencia a prorroga NO es valido");
                    temp_Fecha = bdAusencia.NovPeriodicaFechaFin(NumVinculacion, decimal.Parse(ProrrogaSecuencia.ToString()));
                    FechaInicio = temp_Fecha.AddDays(1);
                    FechaFin = FechaInicio.AddDays((double)(double)DiasCalendario);
                }
                #region inserta ausencia en la tabla ausencia
                // The absence row is written last, with the liquidation date chosen earlier and
                // the detail record that covers the original FechaInicio.
                bdAusencia.Insertar(CodEmpleado, sSecuenciaAusencia, CodAusenciaTipo, CodAusenciaSubTipo, FechaInicio, FechaFin, DiasCalendario, DiasHabiles, CodAusenciaEstado, EsProrroga, ProrrogaSecuencia, CodDiagnosticoTipo, RegistroMedico, FechaSolicitudPermiso, MotivoPermiso, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, NumVinculacion, dVincDet,
                    FechaLiquidacion, Usuario, DiasCosto, CostoDiario, Obs, NumeroIncapacidad, FechaOcurrencia, Estado, oCodAusenciaRef, oFechaTranscripcion, Horas, codCiudadEntidad, codEntidad, otraEntidad, codTipoEntidadExpide);

                #endregion

            }
            #endregion
            return sSecuenciaAusencia;
        }

        /// <summary>
        /// DateTime.MinValue from ObtenerFechaRetiro means there is no retirement. Otherwise the
        /// start, the end, or a non-blank occurrence date on or after the retirement date is
        /// rejected with the same message.
        /// </summary>
        public void ValidarFechaFinAusencia(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin, object FechaOcurrencia)
        {

            //Id 342903 Si la incapacidad corta con fecha ingreso de Retiro la incapacidad no se liquida esos días.

            DateTime FechaRetiro= bdAusencia.ObtenerFechaRetiro(NumVinculacion);
            if (!FechaRetiro.Equals(DateTime.MinValue))
            {
                if (FechaIni >= FechaRetiro)
                    throw new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " + FechaRetiro.ToShortDateString() + ".");
                if (FechaFin >= FechaRetiro)
                    throw new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " + FechaRetiro.ToShortDateString() + ".");
                if (!string.IsNullOrWhiteSpace(FechaOcurrencia.ToString()))
                {
                    if (DateTime.Parse(FechaOcurrencia.ToString()) >= FechaRetiro)
                        throw new ApplicationException("No se puede ingresar este tipo de Novedad de Planta. El Funcionario cuenta con una novedad de Retiro del " + FechaRetiro.ToShortDateString() + ".");
                }
            }

        }
        public DateTime ObtenerFechaRetiro(decimal Numvinculacion)
        {
                return bdAusencia.ObtenerFechaRetiro(Numvinculacion);
        }

        /// <summary>
        /// True only when the subtype (1 by default) is set up as an interruption motive in
        /// AusenciaBD.
        /// </summary>
        public bool MotivoPermitido(decimal CodAusenciaSubtipo = 1)
        {
            if (bdAusencia.MotivoXInterrupcion(CodAusenciaSubtipo))
                return true;

            return false;
        }
        /// <summary>
        /// Runs the same overlap check as InsertarAusencia on its own, against the sequence the
        /// next absence would get. Mode "A" skips it.
        /// </summary>
        public void validarAusenciaCruzada(decimal CodEmpleado, decimal NumVinculacion, DateTime FechaInicio, DateTime FechaFin, string sModo)
        {
            decimal sSecuenciaAusencia;
            sSecuenciaAusencia = Motor.SecuenciaCodigo("Ausencia_TSS", "CodEmpleado", "SecuenciaAusencia", CodEmpleado);
            if (bdAusencia.ExisteAusenciasxFecha2(NumVinculacion, FechaInicio.ToShortDateString(), FechaFin.ToShortDateString(), sSecuenciaAusencia) && sModo != "A")
                throw new ApplicationException("Existe ya una Ausencia que corta con estas fechas.");
        }
        /// <summary>
        /// Walks the month ends from FechaInicio's month through FechaFin. Each 31st gets a one-day
        /// row under the concept plus "31" and is counted in Item1. A February month end that the
        /// range passes gets "29" and "30" rows, which are not counted. Item2 is FechaInicio, or
        /// the next day when FechaInicio is a 31st.
        /// </summary>
        private Tuple<int, DateTime> ControlarDiasDeExcepcion(string sCodConcepto, DateTime FechaInicio, DateTime FechaFin, decimal dNumVinculacion, decimal dSecuenciaNovedad, object Estado, string sModo, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, decimal Origen, object ObsNovPeriodica)
        {
            int iIndice = 0;
            DateTime DatTempInicio = FechaInicio;    
            using (NovPeriodicaPrc novPeriodicaPrc = new NovPeriodicaPrc(Motor))
            {
                if (DatTempInicio.Day == 31)
                    DatTempInicio = DatTempInicio.AddDays(1);
                // For example, from the 20th of a 31-day month to the 10th of the next 30-day
                // month, only the 31st is visited within the range, so one "31" row is inserted
                // and Item1 is 1.
                for (DateTime DatTempIni = new DateTime(FechaInicio.Year, FechaInicio.Month, DateTime.DaysInMonth(FechaInicio.Year, FechaInicio.Month)); DatTempIni <= FechaFin; DatTempIni = new DateTime(DatTempIni.AddMonths(1).Year, DatTempIni.AddMonths(1).Month, DateTime.DaysInMonth(DatTempIni.AddMonths(1).Year, DatTempIni.AddMonths(1).Month)))
                {
                    //cortes de nomina de 30 dias exactos a 31 dias
                    #region if que controla los dias 31 de mes inicial o final
                    if (DatTempIni.Day == 31)
                    {
                        // A failed insert is logged through EventoCatch and skipped rather than
                        // thrown, so Item1 counts only "31" rows that were actually inserted.
                        try
                        {
                            // The stored state is "N" when Estado is DBNull, "A" in replacement
                            // mode, and Estado otherwise.
                            novPeriodicaPrc.Insertar(dNumVinculacion, sCodConcepto + "31", DatTempIni, DatTempIni, decimal.One, Origen, dSecuenciaNovedad, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : sModo == "A" ? "A" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ObsNovPeriodica, DBNull.Value, DBNull.Value, DBNull.Value);
                            iIndice++;
                        }
                        catch (Exception ERR)
                        {
                            UtilHGPrc.EventoCatch(Motor,ERR,"SS", "AusenciaUC");
                        }
                    }
                    #endregion
                    #region if control de dias cuando febrero tiene 28 o 29 y esta entre el mes final y el inicial

                    // A February month end counts only when the range goes past it. For example,
                    // from February 20 to March 5 in a non-leap year, February 28 gets both a "29"
                    // row and a "30" row. A leap-year month end of 29 gets only the "30" row.
                    if (DatTempIni.Month == 2)
                    {
                        if ((DatTempIni.AddDays(1) <= FechaFin))
                        {
                            if (DatTempIni.Day == 28 || DatTempIni.Day == 29)
                            {
                                if (DatTempIni.Day == 28)
                                {
                                    try
                                    {
                                        novPeriodicaPrc.Insertar(dNumVinculacion, sCodConcepto + "29", DatTempIni, DatTempIni, decimal.One, Origen, dSecuenciaNovedad, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : sModo == "A" ? "A" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ObsNovPeriodica, DBNull.Value, DBNull.Value, DBNull.Value);
                                    }
                                    catch (Exception ERR)
                                    {
                                        UtilHGPrc.EventoCatch(Motor, ERR, "SS", "AusenciaUC");
                                    }
                                }
                                try
                                {
                                    if (FechaInicio <= DatTempIni)
                                        novPeriodicaPrc.Insertar(dNumVinculacion, sCodConcepto + "30", DatTempIni, DatTempIni, decimal.One, Origen, dSecuenciaNovedad, DBNull.Value, DBNull.Value, Estado == DBNull.Value ? "N" : sModo == "A" ? "A" : Estado.ToString(), CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, ObsNovPeriodica, DBNull.Value, DBNull.Value, DBNull.Value);
                                }
                                catch (Exception ERR)
                                {
                                    UtilHGPrc.EventoCatch(Motor, ERR, "SS", "AusenciaUC");
                                }
                            }
                        }
                    }
                    #endregion
                }
            }
            return new Tuple<int, DateTime>(iIndice, DatTempInicio);
        }
        /// <summary>
        /// Uses the frequency of the latest vinculacion detail. Dates on or after that frequency's
        /// end are not checked. Earlier dates throw the schedule's own message when the absence
        /// schedule for that frequency is closed.
        /// </summary>
        private void VerificarCronograma(decimal NumVinculacion, DateTime FechaIni)
        {
            decimal dVincDet, dFrecuencia;
            DateTime dtFechaFin;
            using (UtilHGBD utilidad = new UtilHGBD(Motor))
            using (VinculacionDetBD vincdetdb = new VinculacionDetBD(Motor))
            {
                dVincDet = vincdetdb.ObtenerVinculacionDetUltima(NumVinculacion);
                dFrecuencia = utilidad.CodFrecuencia(NumVinculacion, dVincDet);
                dtFechaFin = utilidad.FrecuenciaFechaFin(dFrecuencia);
            }
            if (FechaIni >= dtFechaFin) return;
            EstadoCronograma sEstado;
            using (UtilHGBD utilidad = new UtilHGBD(Motor))
                sEstado = utilidad.CronogramaNovedad(enumNovedadTipo.Ausencias, CodFrecuencia: dFrecuencia);
            if (!sEstado.ObtenerEstado())
                throw new ApplicationException(sEstado.ObtenerMensaje().ToString());

        }
        /// <summary>
        /// Returns the later of FechaIni and the start of the current frequency, so a liquidation
        /// date is never before the open period.
        /// </summary>
        private DateTime VerificarFechaOcurrenciaConFrecuencia(decimal NumVinculacion, DateTime FechaIni)
        {
            decimal dVincDet, dFrecuencia;
            DateTime dtFechaIni;
            using (UtilHGBD utilidad = new UtilHGBD(Motor))
            using (VinculacionDetBD vincdetdb = new VinculacionDetBD(Motor))
            {
                dVincDet = vincdetdb.ObtenerVinculacionDetUltima(NumVinculacion);
                dFrecuencia = utilidad.CodFrecuencia(NumVinculacion, dVincDet);
                dtFechaIni = utilidad.FrecuenciaFechaIni(dFrecuencia);
            }
            if (FechaIni >= dtFechaIni) return FechaIni;
            return dtFechaIni;
        }
        /// <summary>
        /// Returns 1 when FechaIni falls inside the absence schedule. Otherwise it returns 2 when
        /// the date falls before it, or 3 when it falls outside. _fecha is replaced only when the
        /// schedule returns a real date.
        /// </summary>
        private int VerificaFechaOcurrenciaCronograma(decimal NumVinculacion, DateTime FechaIni, ref DateTime _fecha)
        {
            using (UtilHGBD utilidad = new UtilHGBD(Motor))
            {
                EstadoCronograma sEstado = utilidad.FechaOcurrenciaDentroDeCronogramaNovedad(enumNovedadTipo.Ausencias, FechaIni, NumVinculacion: NumVinculacion);
                if (!sEstado.ObtenerEstado())
                {
                    object fecha = DateTime.Now;
                    sEstado = utilidad.FechaOcurrenciaAntesDeCronogramaNovedad(enumNovedadTipo.Ausencias, FechaIni, ref fecha, NumVinculacion: NumVinculacion);
                    if (!(fecha == DBNull.Value))
                        _fecha = DateTime.Parse(fecha.ToString());
                    if (!sEstado.ObtenerEstado())
                    {
                        return 3; //fecha de ocurrencia esta por fuera del cronograma. por encima de la ultima frecuencia
                    }
                    return 2;
                }
                return 1;
            }
        }
        /// <summary>
        /// When VerificarCronograma rejects the date with a non-empty message, the liquidation
        /// starts the day after the current frequency end. Otherwise dtFechaLiquidacion is returned
        /// unchanged. Exceptions other than ApplicationException propagate.
        /// </summary>
        public void ValidarCronograma(decimal dNumVinculacion, DateTime dtFechaLiquidacion, out DateTime dtFechaIniLiquidacion)
        {
            decimal dVincDet, dFrecuencia;
            DateTime dtFechaFin;
            DateTime dtFechaIniLiq = DateTime.MinValue;
            try
            {
                this.VerificarCronograma(dNumVinculacion, dtFechaLiquidacion);
            }
            catch (ApplicationException ERR)
            {
                if (ERR.Message != "")
                {
                    using (UtilHGBD utilidad = new UtilHGBD(Motor))
                    using (VinculacionDetBD vincdetdb = new VinculacionDetBD(Motor))
                    {
                        dVincDet = vincdetdb.ObtenerVinculacionDetUltima(dNumVinculacion);
                        dFrecuencia = utilidad.CodFrecuencia(dNumVinculacion, dVincDet);
                        dtFechaFin = utilidad.FrecuenciaFechaFin(dFrecuencia);
                        dtFechaIniLiq = dtFechaFin.AddDays(1);
                    }
                }
            }
            dtFechaIniLiquidacion = dtFechaIniLiq == DateTime.MinValue ? dtFechaLiquidacion : dtFechaIniLiq;
        }
        /// <summary>
        /// The referenced absence's state is updated first, and then the replacement goes through
        /// the full InsertarAusencia path with the same mode and reference.
        /// </summary>
        public void Anular(decimal CodEmpleado, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, DateTime FechaInicio, DateTime FechaFin, decimal DiasCalendario, decimal DiasHabiles, decimal CodAusenciaEstado, string EsProrroga, object ProrrogaSecuencia, object CodDiagnosticoTipo, object RegistroMedico, object FechaSolicitudPermiso, object MotivoPermiso, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, decimal NumVinculacion, decimal VinculacionDet, object FechaLiquidacion, string Usuario, object DiasCosto, object CostoDiario, object Obs, object NumeroIncapacidad, object FechaOcurrencia, object Estado, object oCodAusenciaRef, string sModo, object CodSituacionLaboral, string sCambio, object oFechaTranscripcion)
        {

            bdAusencia.ActualizarEstado(CodEmpleado, decimal.Parse(oCodAusenciaRef.ToString()), NumVinculacion);
            InsertarAusencia(CodEmpleado, CodAusenciaTipo, CodAusenciaSubTipo, FechaInicio, FechaFin, DiasCalendario, DiasHabiles, CodAusenciaEstado, EsProrroga, ProrrogaSecuencia, CodDiagnosticoTipo, RegistroMedico, FechaSolicitudPermiso, MotivoPermiso, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, NumVinculacion, FechaLiquidacion, Usuario, DiasCosto, CostoDiario, Obs, NumeroIncapacidad, FechaOcurrencia, Estado, CodSituacionLaboral, oCodAusenciaRef, sModo, oFechaTranscripcion);
        }
        /// <summary>
        /// Updates the absence row in place. The NovPeriodica rows keep their days, and only their
        /// acto fields and state are updated, as are those of the origin-2 vinculacion novelty.
        /// Null entity arguments are stored as DBNull.
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal SecuenciaAusencia, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, DateTime FechaInicio, DateTime FechaFin, decimal DiasCalendario, decimal DiasHabiles, decimal CodAusenciaEstado, string EsProrroga, object ProrrogaSecuencia, object CodDiagnosticoTipo, object RegistroMedico, object FechaSolicitudPermiso, object MotivoPermiso, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, decimal NumVinculacion, decimal VinculacionDet, object FechaLiquidacion, string Usuario, object DiasCosto, object CostoDiario, object Obs, object NumeroIncapacidad, object FechaOcurrencia, object Estado, object oCodAusenciaRef, object oFechaTranscripcion, bool bValidarCrono, object codCiudadEntidad = null, object codEntidad = null, object otraEntidad = null, object codTipoEntidadExpide = null, decimal Horas = 0)
        {
            decimal dCodTipoNovedad;
            int iOptions;
            // valores de excepciones 
            object oCodCiudadEntidad;
            object oEntidad;
            object oOtraEntidad;
            object oCodTipoEntidadExpide;
            oCodCiudadEntidad = DBNull.Value;//codigo de la ciudad de la entidad
            oEntidad = DBNull.Value;//codigo de la entidad generalmente tabla tipoentidadexpide
            oOtraEntidad = DBNull.Value;//cuando no esta la entidad en el sistema
            oCodTipoEntidadExpide = DBNull.Value;//codigo del tipo de entidad

            //si codCiudadEntidad no esta vacio lo pasa a variable
            if (codCiudadEntidad != null) oCodCiudadEntidad = codCiudadEntidad;
            // si codEntidad no esta vacio lo pasa a variable
            if (codEntidad != null) oEntidad = codEntidad;
            //si otraEntidad no esta vacio lo pasa a variable
            if (otraEntidad != null) oOtraEntidad = otraEntidad;
            //si codTipoEntidadExpide no esta vacio lo pasa a variable
            if (codTipoEntidadExpide != null) oCodTipoEntidadExpide = codTipoEntidadExpide;
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            if (!bdAusencia.ValidarEmpleado(CodEmpleado)) throw new ApplicationException("El codigo del Empleado no existe");
            if (FechaFin < FechaInicio) throw new ApplicationException("La Fecha fin no puede ser menor que la fecha Inicio");
            if (Obs != DBNull.Value) if (Obs.ToString().Length > 255) throw new ApplicationException("Observaciones supera el maximo de 255 caracteres. Actual" + Obs.ToString().Length.ToString());
            if (RegistroMedico != DBNull.Value) if (RegistroMedico.ToString().Length > 30) throw new ApplicationException("Registro Medico supera el maximo de 30 caracteres. Actual" + RegistroMedico.ToString().Length.ToString());
            if (NumeroActoAdministrativo != DBNull.Value) if (NumeroActoAdministrativo.ToString().Length > 30) throw new ApplicationException("Numero de Acto Administrativo supera el maximo de 30 caracteres. Actual" + NumeroActoAdministrativo.ToString().Length.ToString());
            ValidarReglaValidacion(CodAusenciaTipo, CodAusenciaSubTipo, DiasHabiles, DiasCalendario);
            ValidarOpciones(CodAusenciaTipo, CodAusenciaSubTipo, DiasCalendario, DiasHabiles, EsProrroga, ProrrogaSecuencia, CodDiagnosticoTipo, RegistroMedico, FechaSolicitudPermiso, MotivoPermiso, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, Horas);
            // The overlap check against other absences applies only when there is no reference
            // absence.
            if (bdAusencia.ExisteAusenciasxFecha2(NumVinculacion, FechaInicio.ToShortDateString(), FechaFin.ToShortDateString(), SecuenciaAusencia) && oCodAusenciaRef == DBNull.Value)
                throw new ApplicationException("Existe ya una Ausencia que corta con estas fechas.");
            // The open-schedule check runs when bValidarCrono is false.
            if (!bValidarCrono)VerificarCronograma(NumVinculacion, FechaInicio);
            bdAusencia.Actualizar(CodEmpleado, SecuenciaAusencia, CodAusenciaTipo, CodAusenciaSubTipo, FechaInicio, FechaFin, DiasCalendario, DiasHabiles, CodAusenciaEstado, EsProrroga, ProrrogaSecuencia, CodDiagnosticoTipo, RegistroMedico, FechaSolicitudPermiso, MotivoPermiso, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, NumVinculacion, VinculacionDet,
                FechaLiquidacion, Usuario, DiasCosto, CostoDiario, Obs, NumeroIncapacidad, FechaOcurrencia, Estado, oFechaTranscripcion, oCodCiudadEntidad, oEntidad, oOtraEntidad, oCodTipoEntidadExpide,Horas);
           iOptions = (int)bdAusencia.OpcionesAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
            dCodTipoNovedad = bdAusencia.CodVinculacionNovedadAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
            // Origin 4 is the only NovPeriodica origin updated here, and origin 2 is the
            // NovVinculacion origin. With history turned on, the occurrence range is rebuilt from
            // FechaOcurrencia and DiasCalendario.
            if ((iOptions & (int)Comun.AusenciaSubTipo.ExcepcionCronograma) == (int)Comun.AusenciaSubTipo.ExcepcionCronograma)
                bdAusencia.ActualizarActoNovPeriodica(NumVinculacion, new Decimal(4), SecuenciaAusencia, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, Estado);
            if (dCodTipoNovedad != decimal.Zero)
            {
                bdAusencia.ActualizarActoNovVinculacion(NumVinculacion, new Decimal(2), SecuenciaAusencia, CodActoAdministrativo, FechaActoAdministrativo, NumeroActoAdministrativo, Estado);
                if (Motor.LeerConfiguracion(6020, "N").Equals("S"))
                {
                    using (OcurrenciaHistoriaPrc oPrc = new OcurrenciaHistoriaPrc(Motor))
                    {
                        oPrc.Gestionar(NumVinculacion, SecuenciaAusencia, VinculacionDet, Convert.ToDateTime(FechaOcurrencia), Convert.ToDateTime(FechaOcurrencia).AddDays(double.Parse(DiasCalendario.ToString()) - 1), EsProrroga.Equals("S"), CodEmpleado);
                    }
                }
            }
        }

        /// <summary>
        /// Runs ValidarBorrar first, then removes the derived rows by origin: 4 and 12 in
        /// NovPeriodica, 2 in NovVinculacion, then history, overtime distribution and, when key
        /// 9104 is "S", the origin-15 DESCDOM rows. The detail lookups by absence sequence come
        /// before the absence row itself is deleted.
        /// </summary>
        public void Borrar(decimal NumVinculacion, decimal SecuenciaAusencia, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, string FechaOcurrencia = null)
        {
            Motor.Seguridad.PermisoVinculacion(NumVinculacion);
            ValidarBorrar(NumVinculacion, SecuenciaAusencia);
            int iOptions;
            decimal dssCodTipoNov, decvVinculacionDet;
            iOptions = (int)bdAusencia.OpcionesAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
            dssCodTipoNov = bdAusencia.CodVinculacionNovedadAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
            if ((iOptions & (int)Comun.AusenciaSubTipo.ExcepcionCronograma) == (int)Comun.AusenciaSubTipo.ExcepcionCronograma)
            {
                using (NovPeriodicaBD novperbd = new NovPeriodicaBD(Motor))
                {
                    novperbd.BorrarNovedadesOrigen(NumVinculacion, new decimal(4), SecuenciaAusencia);
                    novperbd.BorrarNovedadesOrigen(NumVinculacion, new decimal(12), SecuenciaAusencia);
                }
            }
            if (dssCodTipoNov != decimal.Zero)
            {
                using (NovVinculacionBD novvinbd = new NovVinculacionBD(Motor))
                {
                    novvinbd.BorrarNovedadesOrigen(NumVinculacion, new decimal(2), SecuenciaAusencia);
                }
            }
            if (Motor.LeerConfiguracion(6020, "N").Equals("S"))
            {
                //obtener Vinculacion detalle
                decvVinculacionDet = bdAusencia.ObtenerVinculacionDet(NumVinculacion, SecuenciaAusencia);
                using (OcurrenciaHistoriaPrc nomina = new OcurrenciaHistoriaPrc(Motor))
                {
                    nomina.GestionarEliminar(NumVinculacion, SecuenciaAusencia, decvVinculacionDet, FechaOcurrencia);
                }
            }
            using (DistribucionBolsaHoraExtraPrc distribucionBolsa = new DistribucionBolsaHoraExtraPrc(Motor))
            {
                var numVinDet = bdAusencia.ObtenerVinculacionDet(NumVinculacion, SecuenciaAusencia);
                distribucionBolsa.EliminarHorasExtraPorVinculacionDet(NumVinculacion, numVinDet);
            }
            bdAusencia.Borrar(NumVinculacion, SecuenciaAusencia);
            if (Motor.LeerConfiguracion(9104, "N").Equals("S"))
                bdNovOcasional.BorrarDominical(NumVinculacion, "DESCDOM", new decimal(15), SecuenciaAusencia);//borra descuento dominical

        }
        /// <summary>
        /// Extensions pointing at the absence, or periodic rows already in a historic ("H")
        /// liquidation, block deletion.
        /// </summary>
        public void ValidarBorrar(decimal NumVinculacion, decimal SecuenciaAusencia)
        {
            if (bdAusencia.ExisteProrrogaAusencia(NumVinculacion, SecuenciaAusencia))//210313
                throw new ApplicationException("No se puede eliminar una ausencia que tiene prorrogas ingresadas");
            if (EsLiquidacionHistorica(NumVinculacion, SecuenciaAusencia))
                throw new ApplicationException("No se puede eleminar este registro. posee registros historicos dependientes");
        }
        /// <summary>
        /// Counts historic-state liquidation lines reached through the absence's periodic
        /// novelties. When nothing matches, the grouped query returns no row and LeerEscalar falls
        /// back to "0".
        /// </summary>
        public bool EsLiquidacionHistorica(decimal NumVinculacion, decimal SecuenciaAusencia)
        {
            string sSqlCant = string.Format(@"SELECT
                COUNT(LI.CODNOMINA)
                FROM NOVPERIODICA_TCL NOV
                LEFT JOIN AUSENCIA_TSS AUS ON NOV.NUMVINCULACION = AUS.NUMVINCULACION AND NOV.DETORIGEN = AUS.SECUENCIAAUSENCIA
                INNER JOIN LIQUIDACIONDET_TCL LD ON LD.NUMVINCULACION = NOV.NUMVINCULACION AND LD.CODCONCEPTO = NOV.CODCONCEPTO AND LD.SECUENCIANOVPERIODICA = NOV.SECUENCIANOVPERIODICA
                INNER JOIN LIQUIDACION_TCL LI ON(LD.CODNOMINA = LI.CODNOMINA AND LI.NUMVINCULACION = LD.NUMVINCULACION AND LD.CODCONCEPTO = LI.CODCONCEPTO)
                WHERE NOV.NUMVINCULACION = {0} AND AUS.SECUENCIAAUSENCIA = {1} AND LI.ESTADO='H'
                GROUP BY NOV.NUMVINCULACION,AUS.SECUENCIAAUSENCIA", NumVinculacion, SecuenciaAusencia);
            int iCant = int.Parse(Motor.LeerEscalar(sSqlCant, "0").ToString());
            if (iCant > 0)
                return true;
            return false;
        }
        /// <summary>
        /// Counts origin-4 periodic rows of this absence that already have liquidation detail
        /// lines, whatever the liquidation state.
        /// </summary>
        public int validarLiquidacion(decimal NumVinculacion, decimal SecuenciaAusencia)
        {
            return int.Parse(Motor.LeerEscalar("select count(nov.numvinculacion) from novperiodica_tcl nov left join ausencia_tss aus on  nov.numvinculacion = aus.numvinculacion and nov.detorigen = aus.secuenciaausencia inner join liquidaciondet_tcl li on li.numvinculacion = nov.numvinculacion and li.codconcepto = nov.codconcepto and li.secuencianovperiodica = nov.secuencianovperiodica where nov.numvinculacion = " + NumVinculacion.ToString() + " and origen = '4' and secuenciaausencia = " + SecuenciaAusencia.ToString(), 0).ToString());
        }

        

        /// <summary>
        /// Counts liquidations with procedencia 30 whose date falls inside a pending ("P")
        /// reliquidation novelty of origin 4. Those pending rows are the ones InsertarNovedadReliq
        /// creates.
        /// </summary>
        public int ValidarReLiquidacion(decimal NumVinculacion)
        {
            return int.Parse
                (Motor.LeerEscalar
                ("select COUNT(L.NUMVINCULACION) from LIQUIDACION_TCL L INNER JOIN VINCULACIONDET_TPP VD ON VD.NUMVINCULACION = L.NUMVINCULACION AND VD.TIPOREG = 2 INNER JOIN NOVRELIQUIDACION_TCL NR ON NR.NUMVINCULACION =" +
                " VD.NUMVINCULACION AND NR.ESTADO = 'P' INNER JOIN FRECUENCIA_TCL F ON F.CODFRECUENCIA = VD.CODFRECUENCIA where L.CODPROCEDENCIA = 30 and L.NUMVINCULACION = " + NumVinculacion.ToString() +
                " AND NR.ORIGEN = 4 and L.FECHA BETWEEN NR.FECHAINI and NR.FECHAFIN ", 0).ToString());
        }

        /// <summary>
        /// Reads Opciones straight from AusenciaSubTipo_TSS and requires the fields for each set
        /// flag. Unless the subtype has the Horas flag, days and hours must be whole numbers. For
        /// example, 1.5 % 1 is 0.5, which is rejected.
        /// </summary>
        public void ValidarOpciones(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, decimal DiasCalendario, decimal DiasHabiles, string EsProrroga, object ProrrogaSecuencia, object CodDiagnosticoTipo, object RegistroMedico, object FechaSolicitudPermiso, object MotivoPermiso, object CodActoAdministrativo, object FechaActoAdministrativo, object NumeroActoAdministrativo, decimal Horas ,bool Tramite = false)
        {
            int iOptions = int.Parse(Motor.LeerEscalar("Select Opciones from AusenciaSubTipo_TSS Where CodAusenciaTipo=" + CodAusenciaTipo.ToString() + " and CodAusenciaSubTipo=" + CodAusenciaSubTipo.ToString(), 0).ToString());
            if ((iOptions & OpcionActoAdministrativo) == OpcionActoAdministrativo && !Tramite)
            {
                if (CodActoAdministrativo == DBNull.Value) throw new ApplicationException("Se requiere un administrativo");
                if (NumeroActoAdministrativo == DBNull.Value) throw new ApplicationException("Se requiere un numero de Acto Administrativo");
                if (FechaActoAdministrativo == DBNull.Value) throw new ApplicationException("Se requiere Fecha de Acto administrativo");

            }
            if ((iOptions & (int)Comun.AusenciaSubTipo.DiagnosticoTipo) == (int)Comun.AusenciaSubTipo.DiagnosticoTipo)
            {
                if (CodDiagnosticoTipo == DBNull.Value) throw new ApplicationException("Se requiere un Diagnostico");
            }
            if ((iOptions & (int)Comun.AusenciaSubTipo.Prorroga) == (int)Comun.AusenciaSubTipo.Prorroga)
            {
                if (EsProrroga == "S")
                {
                    if (ProrrogaSecuencia == DBNull.Value) throw new ApplicationException("Se requiere un Referencia de una Ausencia");
                }
            }
            if ((iOptions & (int)Comun.AusenciaSubTipo.PermisoRemunerado) == (int)Comun.AusenciaSubTipo.PermisoRemunerado)
            {
                if (MotivoPermiso == DBNull.Value) throw new ApplicationException("Se requiere un motivo de permiso");
                if (FechaSolicitudPermiso == DBNull.Value) throw new ApplicationException("Se requiere Fecha de la solicitud del permiso");

            }
            if ((iOptions & (int)Comun.AusenciaSubTipo.Horas) == (int)Comun.AusenciaSubTipo.Horas)
            { }
            else
            {
                if (DiasCalendario % decimal.One != 0) throw new ApplicationException("Con este subtipo no se permites dias Calendario con decimales");
                if (DiasHabiles % decimal.One != 0) throw new ApplicationException("Con este subtipo no se permites dias Habiles con decimales");
                if ((Horas) % decimal.One != 0) throw new ApplicationException("Con este subtipo no se permites horas con decimales");
            }

        }
        /// <summary>
        /// Each configured rule is a postfix expression over DiasHabiles and DiasCalendario, and
        /// the first rule that is broken throws its own message. The evaluator is built only when
        /// rules exist, and the loop does not run without rows.
        /// </summary>
        public void ValidarReglaValidacion(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, decimal DiasHabiles, decimal DiasCalendario)
        {
            EVROLIN.HG.Proceso.MiniEvalPrc mMini = null;
            DataTable dtReglas = new DataTable();
            bdAusencia.SeleccionarAusenciaRegla(CodAusenciaTipo, CodAusenciaSubTipo);
            dtReglas = bdAusencia.DataSourceRegla;
            if (dtReglas.Rows.Count > 0)
            {
                mMini = new MiniEvalPrc();
                mMini.AgregarSimbolo("DiasHabiles", DiasHabiles);
                mMini.AgregarSimbolo("DiasCalendario", DiasCalendario);
            }
            foreach (DataRow dr in dtReglas.Rows)
            {
                if (mMini.InfringeCondicion(dr["PosFijo"].ToString()))
                    throw new ApplicationException(dr["MensajeError"].ToString());
            }
        }
        /// <summary>
        /// Follows the prorroga chain by recursion, adding each level's days and collecting its
        /// concepts into ConceptosProrroga. For example, a chain of 10, 5 and 3 days returns 18.
        /// Reaching depth 99 is treated as a loop in the data and throws.
        /// </summary>
        public decimal TotalDiasAusencia(decimal NumVinculacion, decimal SecuenciaAusencia, decimal Contador, ref List<string> ConceptosProrroga)
        {
            decimal sDiasProrroga = decimal.Zero;
            decimal ProrrogaSecuencia = decimal.Zero;
            bool bTieneProrroga = false;
            if (Contador < 99)
            {
                sDiasProrroga = bdAusencia.AusenciaProrroga(NumVinculacion, SecuenciaAusencia, ref bTieneProrroga, ref ProrrogaSecuencia);
                bdAusencia.ObtenerConceptosAusencia(NumVinculacion, SecuenciaAusencia, ref ConceptosProrroga);
                if (bTieneProrroga) return sDiasProrroga + TotalDiasAusencia(NumVinculacion, ProrrogaSecuencia, Contador + 1, ref ConceptosProrroga);
                else return sDiasProrroga;
            }
            else throw new ApplicationException("Se queda en un ciclo infinito al recorrer las prorrogas. Verifique datos");
        }
        public decimal OpcionesAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            return bdAusencia.OpcionesAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
        }

        public decimal CodVinculacionNovedadAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            return bdAusencia.CodVinculacionNovedadAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
        }
        public string TipoEntidadExpide(decimal CodTipoEntidadExpide)
        {
            return bdAusencia.TipoEntidadExpide(CodTipoEntidadExpide);
        }
        /// <summary>
        /// Scheme code of the vinculacion detail. InsertarAusencia uses it to tell whether the
        /// employee is an educator.
        /// </summary>
        public decimal ObtenerCodEsquema(decimal NumVinculacion, decimal VinculacionDet)
        {
            return bdAusencia.CodEsquema(NumVinculacion, VinculacionDet);
        }

        /// <summary>
        /// InsertarAusencia uses this at the chunk start to pick the capped threshold for
        /// educators.
        /// </summary>
        public bool TieneNovedadCaso(decimal NumVinculacion, DateTime Fecha)
        {
            return bdAusencia.TieneNovedadCaso(NumVinculacion, Fecha);
        }

        public int DarMaxSecuenciaProrroga(decimal NumVinculacion, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            return bdAusencia.DarMaxSecuenciaProrroga(NumVinculacion, CodAusenciaTipo, CodAusenciaSubTipo);
        }

        public decimal DarCodSituacionLaboral(decimal CodVinculacionNovedad)
        {
            return bdAusencia.DarCodSituacionLaboral(CodVinculacionNovedad); 
        }
        public bool ExisteDiagnosticoTipo(string CodDiagnosticoTipo)
        {
            return bdAusencia.ExisteDiagnosticoTipo(CodDiagnosticoTipo);
        }
        public bool ExisteAusenciaTipo(decimal CodAusenciaTipo)
        {
            return bdAusencia.ExisteAusenciaTipo(CodAusenciaTipo);
        }
        public bool ExisteAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            return bdAusencia.ExisteAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
        }
        public bool ExisteAusenciaSubTipoActiva(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            return bdAusencia.ExisteAusenciaSubTipoActiva(CodAusenciaTipo, CodAusenciaSubTipo);
        }
        public bool ExisteAusenciaEstado(decimal CodAusenciaEstado)
        {
            return bdAusencia.ExisteAusenciaEstado(CodAusenciaEstado);
        }
        public bool ExisteActoAdministrativo(decimal CodActoAdministrativo)
        {
            return bdAusencia.ExisteActoAdministrativo(CodActoAdministrativo);
        }
        /// <summary>
        /// True when the absence with that extension sequence has the same subtype as the one
        /// given, within the same type and vinculacion.
        /// </summary>
        public bool AplicaParaProrroga(int SecuenciaProrroga, decimal NumVinculacion, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {

            return (bdAusencia.DarCodAusenciaSubTipoPorSecuenciaProrroga(SecuenciaProrroga, NumVinculacion, CodAusenciaTipo) == CodAusenciaSubTipo) ? true : false;
        }

        /// <summary>
        /// The gap is the number of whole days between the original end and the extension start.
        /// For example, an end on day 10 and a start on day 14 give 4 - 1 = 3, which exceeds a
        /// setting of 2. No original end, or key 9425 at 0, returns false.
        /// </summary>
        public bool DiasPermitidosProrroga(int SecuenciaProrroga, decimal NumVinculacion, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo, DateTime FechaIniProrroga)
        {
            //PARAMETRO PRORROGA 

            DateTime FechaFinOriAusencia = default(DateTime);
            decimal dDiasCal = 0;
            decimal ValorParametroProrroga = Convert.ToDecimal(Motor.LeerConfiguracion(9425, "0"));

            FechaFinOriAusencia = bdAusencia.FechaFinAusencia(SecuenciaProrroga, NumVinculacion, CodAusenciaTipo);

            if (FechaFinOriAusencia != default(DateTime) && ValorParametroProrroga != 0)
            {
                dDiasCal = (FechaIniProrroga - FechaFinOriAusencia).Days - 1;                

                return dDiasCal > ValorParametroProrroga ;
            }
            return false;
        }

        public bool EsFechaEnVacaciones(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (PP.BD.ClasesGeneralesBD cGenBD = new PP.BD.ClasesGeneralesBD(Motor))
            {
                if (cGenBD.EsFechaEnVacacionesOcurrencia(NumVinculacion, FechaIni, FechaFin))
                    return true;
                return false;
            }
        }
        public bool ExisteAusenciaReferenciaUpdate(decimal CodEmpleado, decimal CodSecuenciaActual, decimal CodSecuenciaReferencia)
        {
            return bdAusencia.ExisteAusenciaReferencia(CodEmpleado, CodSecuenciaActual, CodSecuenciaReferencia);
        }
        /// <summary>
        /// Returns the command object that a new AusenciaBD builds for these filter values.
        /// </summary>
        public System.Data.IDbCommand CargarFiltro(object CodEmpleado, object CodAusenciaEstado, object CodAusenciaTipo, object CodAusenciaSubTipo, object EsProrroga, object NumVinculacion, object FechaIni, object FechaFin)
        {
            AusenciaBD AusenciaDb = new AusenciaBD(Motor);
            return AusenciaDb.CargarFiltro(CodEmpleado, CodAusenciaEstado, CodAusenciaTipo, CodAusenciaSubTipo, EsProrroga, NumVinculacion, FechaIni, FechaFin);
        }

        public List<EvbeLio.SS.Modelo.AusenciaItem> SeleccionarAusenciaLista(decimal numVinculacion)
        {
            return null;
        }
        public Tuple<DateTime, DateTime> ObtenerFrecuenciaActual(decimal numVinculacion)
        {
            return new Tuple<DateTime, DateTime>(new DateTime(2021, 1, 1), new DateTime(2021, 1, 31));
        }
        public decimal ObtenerCodTramite(decimal numVinculacion, decimal secuenciaAusencia)
        {
            return this.bdAusencia.ObtenerCodTramite(numVinculacion, secuenciaAusencia);
        }
        /// <summary>
        /// Gives the reliquidation novelty the next sequence within its vinculacion, pending state
        /// "P" and the Ausencias novelty origin before inserting it.
        /// </summary>
        public void InsertarNovedadReliq(EvbeLio.CL.Modelo.NovReliquidacion_MCL Modelo)
        {
            decimal sSecuenciaNovedadReliq;
            sSecuenciaNovedadReliq = Motor.SecuenciaCodigo("NOVRELIQUIDACION_TCL", "NUMVINCULACION", "SECUENCIANOVRELIQUIDACION", Modelo.NUMVINCULACION);
            Modelo.SECUENCIANOVRELIQUIDACION = Convert.ToDecimal(sSecuenciaNovedadReliq);
            Modelo.ESTADO = "P";
            Modelo.ORIGEN = (decimal)EVROLIN.HG.BD.enumNovedadTipo.Ausencias;
            bdNovOcasional.InsertarNovedadReliq(Modelo);

        }
        public void BorrarNovReliquidacion(EvbeLio.CL.Modelo.NovReliquidacion_MCL Modelo)
        {

            bdNovOcasional.borarrNovReliquidacion(Modelo);

        }
        /// <summary>
        /// True when any ocasional novelty of the Ausencias type falls in the range.
        /// </summary>
        public bool NovReq(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            using (NovOcasionalBD NovOcasionalDB = new NovOcasionalBD(Motor))
            {
                if(NovOcasionalDB.Seleccionar(NumVinculacion, FechaIni, FechaFin, (decimal)EVROLIN.HG.BD.enumNovedadTipo.Ausencias) > decimal.Zero)
                    return true;
                return false;
            }
        }

        public bool TieneConfiguracionHoraextrasPorSubtipoAusencia(decimal codSubTipoAusencia)
        {
            return bdAusencia.TieneConfiguracionHorasExtras(codSubTipoAusencia);
        }

        public decimal ObtenerTopeDiasSubTipoAusecia(decimal codSubTipoAusencia)
        {
            return bdAusencia.ObtenerTopeDiasSubTipoAusecia(codSubTipoAusencia);
        }
        /// <summary>
        /// Starts from Fecha.DiferenciaDias, adds one when the range ends on a 31st, and for
        /// multi-day ranges ending on February 28 or 29 subtracts 2 or 1. Then it removes the
        /// non-working days of the calendar.
        /// </summary>
        public decimal DiasHabiles(DateTime FechaIni, DateTime FechaFin, decimal dCodCalendario)
        {
            decimal dHabiles = Fecha.DiferenciaDias(FechaIni, FechaFin);
            if(FechaFin.Day == 31)
                dHabiles = dHabiles + 1;
            if (FechaIni != FechaFin)
            {
                if (FechaFin.Day == 28 && FechaFin.Month == 2)//202031314
                    dHabiles = dHabiles - 2;
                if (FechaFin.Day == 29 && FechaFin.Month == 2)
                    dHabiles = dHabiles - 1;
            }
            decimal dNoHabiles;
            using (UtilHGBD BD = new UtilHGBD(Motor))
            {
                dNoHabiles = BD.DiasNoHabiles(dCodCalendario, FechaIni, FechaFin);
            }
            return  dHabiles - dNoHabiles;
            
        }
        public decimal ObtenerHomologoSubTipoAusencia_STHorasExtra(decimal codSubTipoAusencia)
        {
           return bdAusencia.ObtenerHomologoSubTipoAusencia_STHorasExtra(codSubTipoAusencia);
        }

        /// <summary>
        /// Only vinculaciones whose current situacion laboral appears in the comma-separated key
        /// 9105 are processed. Origin 15 on the inserted rows is what Borrar later deletes.
        /// </summary>
        public void DescuentoDominical(DateTime FechaIni, DateTime FechaFin, decimal NumVinculacion, decimal OrigenDet)
        {
            DateTime FechaDomingo = DateTime.MinValue;
            bool esHabil = false;
            using (EvbeLio.PP.BD.VinculacionDetBD VinculacionDet = new PP.BD.VinculacionDetBD(Motor))
            {
                decimal dSituacionLaboral = VinculacionDet.CodSituacionLaboral(NumVinculacion, Convert.ToDecimal(VinculacionDet.BuscarVinculacionDetActual(NumVinculacion)));
                decimal dCodCalendario = VinculacionDet.CodCalendario(NumVinculacion);
                List<decimal> situaciones = Motor.LeerConfiguracion(9105, "0").ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(c => Convert.ToDecimal(c)).ToList();
                using (HG.BD.UtilHGBD Util = new HG.BD.UtilHGBD(Motor))
                {
                    if (situaciones.Any(s => s == dSituacionLaboral))
                    {
                        for (DateTime dtFecha = FechaIni; dtFecha <= FechaFin; dtFecha = dtFecha.AddDays(1))
                        {
                            esHabil = !Util.EsNoHabil(dCodCalendario, dtFecha);
                            FechaDomingo = ObtenerDomingoDeLaSemana(dtFecha);
                            // Each working day marks the Sunday of its week with a DESCDOM row,
                            // unless that Sunday is a 31st or already has one.
                            if (FechaDomingo.Day != 31  && esHabil && !bdNovOcasional.ExisteNovOcasional(NumVinculacion, "DESCDOM", FechaDomingo)) 
                            {
                                decimal dSecuencia = Motor.SecuenciaCodigo("NovOcasional_TCL", "NumVinculacion", "SecuenciaNovOcasional", NumVinculacion);
                                bdNovOcasional.Insertar(NumVinculacion, "DESCDOM", "VN", FechaDomingo, FechaDomingo, "R", 1, new decimal(15), OrigenDet, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, "ND", dSecuencia, DBNull.Value, "N");

                            }
                            // After a working day the loop jumps to that Sunday, so the next day
                            // checked is the following Monday and each week gets at most one
                            // DESCDOM row. Non-working days advance one day at a time.
                            if (esHabil)
                                dtFecha = FechaDomingo;
                        }
                    }


                }
            }
        }
        /// <summary>
        /// For example, a Wednesday gives 0 - 3 = -3, plus 7 is 4, so the Sunday after. A Sunday
        /// returns itself.
        /// </summary>
        private static DateTime ObtenerDomingoDeLaSemana(DateTime Fecha)
        {
            int diasHastaDomingo = (int)DayOfWeek.Sunday - (int)Fecha.DayOfWeek;
            if (diasHastaDomingo < 0)
                diasHastaDomingo += 7;
            return Fecha.AddDays(diasHastaDomingo);
        }
        /// <summary>
        /// Sums the calendar days along the prorroga chain until TotalDiasCal returns a zero next
        /// sequence.
        /// </summary>
        public decimal TotalDiasCalendario(decimal CodEmpleado, decimal ProrrogaSecuencia)
        {
            decimal dTotalDias = 0;
            decimal dSecuenciaInicial = ProrrogaSecuencia;
            decimal iCantidadDias;
            object oProrrogaSecuencia;
            using (AusenciaBD BD = new AusenciaBD(Motor))
            {
                dSecuenciaInicial = ProrrogaSecuencia;
                while (dSecuenciaInicial != decimal.Zero)
                {
                    (iCantidadDias,oProrrogaSecuencia) = BD.TotalDiasCal(CodEmpleado, dSecuenciaInicial);
                    dSecuenciaInicial = Convert.ToDecimal(oProrrogaSecuencia);
                    dTotalDias = dTotalDias + iCantidadDias;
                }
            }
            return dTotalDias;
        }
        /// <summary>
        /// Returns the subtype's hours flag. "S" selects the hours path in InsertarAusencia.
        /// </summary>
        public string EsHorasAusenciaSubTipo(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo)
        {
            return bdAusencia.horasAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
        }
        /// <summary>
        /// Works like the tramite date calculation in InsertarAusencia, but it uses the latest
        /// vinculacion detail and throws when there is none.
        /// </summary>
        public DateTime FeclaLiquidacion(decimal Numvinculacion, DateTime FechaOcurrencia)
        {
            decimal dVincDet = decimal.Zero;
            decimal codFrecuencia = decimal.Zero;
            DateTime fechaIniLiq = DateTime.MinValue;
            using (UtilHGBD utilidad = new UtilHGBD(Motor))
            using (VinculacionDetBD vincdetdb = new VinculacionDetBD(Motor))
            {
                dVincDet = vincdetdb.ObtenerVinculacionDetUltima(Numvinculacion);
                if (dVincDet == decimal.Zero) throw new ApplicationException("No existen registros de Vinculacion Detalle");
                codFrecuencia = utilidad.CodFrecuencia(Numvinculacion, dVincDet);
                using (UtilHGPrc utilidaddprc = new UtilHGPrc(Motor))
                {
                    fechaIniLiq = utilidaddprc.FechaLiqNovedad(Numvinculacion, FechaOcurrencia, codFrecuencia, Convert.ToDecimal(HG.BD.enumNovedadTipo.Ausencias));
                }
            }
            return fechaIniLiq;
        }

        /// <summary>
        /// Both the absence and its annulable model must exist. The concept, NovVinculacion,
        /// ocasional and contracting-level data are all read before any update, and the updates
        /// then run in order: absence, ocasional, vinculacion, and occurrence state when planta
        /// viabilizada is active.
        /// </summary>
        public void AnulacionAusenciaProceso(decimal CodEmpleado, decimal CodAusenciaTipo, decimal CodAusenciaSubTipo,DateTime FechaOcurrencia, out DateTime FechaIniLiq, out DateTime FechaFinLiq, out decimal sNumVinculacion, bool EsPlantaViabilizadaActiva)
        {

            decimal sSecuenciaAusencia;
            decimal sNumeroVinculacion;
            decimal sFechaVinculacin;
            string sConceptoNovedad = string.Empty;
            decimal sNivelContratacion = decimal.Zero;
            /* OBJETOS*/
            AusenciaSubTipo_MSS AusenciaSubTipo_MSSModel = new AusenciaSubTipo_MSS();
            NovVinculacionA_MPP NovVinculacionA_MPPModel = new NovVinculacionA_MPP();
            NovOcasionalAu_MCL NovOcasionalAu_MCLModel = new NovOcasionalAu_MCL();
            Ausencia_MSS Ausencia_MSSModelAnu = new Ausencia_MSS();
            OcurrenciaHistoriaAu_MEO OcurrenciaHistoriaAu_MEOModel = new OcurrenciaHistoriaAu_MEO();
            Ausencia_MSS AusenciaModelAnulacion = new Ausencia_MSS();
            /* FIN OBJETOS*/
 
            Ausencia_MSSModelAnu = bdAusenciaAnulacion.ObtenerModeloAusencia(CodEmpleado, CodAusenciaTipo, CodAusenciaSubTipo,FechaOcurrencia);
            if (Ausencia_MSSModelAnu == null)
                throw new Exception("El Empleado no tiene una ausencia asociada a los datos ingresados");
            AusenciaModelAnulacion = bdAusenciaAnulacion.ObtenerModeloAusenciaAnulacion(CodEmpleado, CodAusenciaTipo, CodAusenciaSubTipo,FechaOcurrencia);
            if (AusenciaModelAnulacion == null)
                throw new Exception("El Empleado no tiene una ausencia asociada a los datos ingresados que pueda ser anulada.");
            sSecuenciaAusencia = Ausencia_MSSModelAnu.SECUENCIAAUSENCIA;
            sNumeroVinculacion = Ausencia_MSSModelAnu.NUMVINCULACION;
            AusenciaSubTipo_MSSModel = SeleccionarNovedadAusencia(CodAusenciaTipo, CodAusenciaSubTipo, sNumeroVinculacion, sSecuenciaAusencia);
            sConceptoNovedad = AusenciaSubTipo_MSSModel.CODCONCEPTO;
            NovVinculacionA_MPPModel = ObteneDatosNovVinculacion(sNumeroVinculacion, FechaOcurrencia, sSecuenciaAusencia);
            NovOcasionalAu_MCLModel = ObteneDatosNovocasional(sNumeroVinculacion, FechaOcurrencia, sConceptoNovedad);
            sFechaVinculacin = ObteneFechaVinculacionDetActual(sNumeroVinculacion, FechaOcurrencia);
            // The contracting level is turned into an occurrence state by ObtenerEstadoOcurrencia.
            if (EsPlantaViabilizadaActiva)
            {
                sNivelContratacion = ObtenerEstadoOcurrencia(sFechaVinculacin);
                OcurrenciaHistoriaAu_MEOModel = ObtenerModeloOcurrencia(sNumeroVinculacion, FechaOcurrencia, sSecuenciaAusencia);
            }
            ActualizarAnulacionAusencia(Ausencia_MSSModelAnu);
            ActualizarAnulacionNovOcasional(NovOcasionalAu_MCLModel);
            ActualizarAnulacionNovVinculacion(NovVinculacionA_MPPModel);            
            if (EsPlantaViabilizadaActiva)
                ActualizarEstadoOcurrencia(OcurrenciaHistoriaAu_MEOModel, sNivelContratacion, sSecuenciaAusencia);
            // The reliquidation range is the whole month of the ocasional liquidation date. For
            // example, a mid-February date in a leap year gives the 1st through the 29th.
            FechaIniLiq = new DateTime(NovOcasionalAu_MCLModel.FECHALIQUIDACION.Year, NovOcasionalAu_MCLModel.FECHALIQUIDACION.Month, 1);
            FechaFinLiq = new DateTime(NovOcasionalAu_MCLModel.FECHALIQUIDACION.Year, NovOcasionalAu_MCLModel.FECHALIQUIDACION.Month, DateTime.DaysInMonth(NovOcasionalAu_MCLModel.FECHALIQUIDACION.Year, NovOcasionalAu_MCLModel.FECHALIQUIDACION.Month));
            sNumVinculacion = sNumeroVinculacion;
            
        }
        /*SE UTILIZA PARA SABER SI LA AUSENCIA ESTABA LIQUIDADA*/
        public (string, string) LiquidacionAusencia(decimal NumVinculacion, decimal SecuenciaAusencia, string codigosAusenciaTipo)
        {
            (string CODNOMINA, string ESTADO) CodAndEstado = ("", "");

            // Keeps only numeric codes after trimming spaces and quotes. For example, "'1', 2,x"
            // becomes "1,2".
            string sCodigosAusenciaTipo = string.Join(",", (codigosAusenciaTipo ?? string.Empty).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(c => c.Trim().Trim('\''))
                .Where(c => decimal.TryParse(c, NumberStyles.Number, CultureInfo.InvariantCulture, out _)));
            string sentecia = "SELECT ld.codnomina FROM ausencia_tss a INNER JOIN novperiodica_tcl np ON a.numvinculacion = np.numvinculacion and a.secuenciaausencia = np.detorigen INNER JOIN liquidaciondet_tcl ld ON np.numvinculacion = ld.numvinculacion AND np.secuencianovperiodica = ld.secuencianovperiodica AND np.codconcepto = ld.codconcepto INNER JOIN ausenciatipo_tss at ON a.codausenciatipo = at.codausenciatipo INNER JOIN liquidacion_tcl l ON ld.numvinculacion = l.numvinculacion and ld.codnomina = l.codnomina and ld.codconcepto = l.codconcepto WHERE  L.ESTADO IN('P', 'H') AND np.numvinculacion = '" + NumVinculacion.ToString() + "' AND np.origen = 4 AND a.secuenciaausencia = '" + SecuenciaAusencia.ToString() + "'AND a.codausenciatipo in(" + sCodigosAusenciaTipo + ") ";
            // Takes the payroll code of a pending or historic liquidation of the absence's
            // origin-4 rows, or "0", and then reads that payroll process's state the same way.
            CodAndEstado.CODNOMINA = Motor.LeerEscalar(sentecia, "0").ToString();
            sentecia = "SELECT estado FROM procesoliquidacion_tcl WHERE codnomina = '" + CodAndEstado.CODNOMINA + "'";
            CodAndEstado.ESTADO = Motor.LeerEscalar(sentecia, "0").ToString();
            return CodAndEstado;
        }
        public void ActualizarAnulacionAusencia(Ausencia_MSS Modelo)
        {
            bdAusenciaAnulacion.Actualizar(Modelo);
        }
        public void ActualizarAnulacionNovVinculacion(NovVinculacionA_MPP Modelo)
        {
            bdAusenciaAnulacion.ActualizarNovVinculacion(Modelo);
        }
        /// <summary>
        /// Runs the same NovVinculacion update as ActualizarAnulacionNovVinculacion.
        /// </summary>
        public void ActualizarAnulacionOcurrencia(NovVinculacionA_MPP Modelo)//ACTUALIZA EL ESTADO DE LA NOVEDAD
        {
            bdAusenciaAnulacion.ActualizarNovVinculacion(Modelo);
        }
        public void ActualizarAnulacionNovOcasional(NovOcasionalAu_MCL Modelo)
        {
            bdAusenciaAnulacion.ActualizarNovOcasional(Modelo);
        }
        public void ActualizarEstadoOcurrencia(OcurrenciaHistoriaAu_MEO Modelo, decimal CodEstadoOcurrencia, decimal SecuenciaAusencia)
        {
            bdAusenciaAnulacion.ActualizarEstadoOcurrencia(Modelo,CodEstadoOcurrencia, SecuenciaAusencia);
        }

        public void InsertarNovRetroActivo(NovRetroactivoA_MCL Modelo)
        {
            bdAusenciaAnulacion.InsertarRetroactivo(Modelo);
        }
        public AusenciaSubTipo_MSS SeleccionarNovedadAusencia(decimal CodAusenciaTipo, decimal CodAusenciaSubTipo , decimal NumVinculacion, decimal DetOrigenNov)
        {
           return bdAusenciaAnulacion.ObtenerAusenciaSubTipo(CodAusenciaTipo, CodAusenciaSubTipo);
        }
        public NovVinculacionA_MPP ObteneDatosNovVinculacion(decimal NumVinculacion, DateTime FechaOcurrencia, decimal DetOrigen)
        {
           return bdAusenciaAnulacion.ObteneDatosNovVinculacion(NumVinculacion, FechaOcurrencia, DetOrigen);
        }
        public NovOcasionalAu_MCL ObteneDatosNovocasional(decimal NumVinculacion, DateTime FechaOcurrencia, string CodConcepto)
        {
            return bdAusenciaAnulacion.ObteneDatosNovOcasional(NumVinculacion, FechaOcurrencia, CodConcepto);
        }
        public decimal ObteneFechaVinculacionDetActual(decimal NumVinculacion, DateTime FechaOcurrencia )
        {
           return bdAusenciaAnulacion.ObtenerNivelContratacionVinculacionDetActual(NumVinculacion, FechaOcurrencia );
        }
        /// <summary>
        /// Maps contracting levels 1 and 4 to occurrence state 3, level 2 to 5, and level 3 to 4.
        /// Any other level gives 0.
        /// </summary>
        public decimal ObtenerEstadoOcurrencia(decimal CodNivelContratacion)
        {
            if (CodNivelContratacion == 1 || CodNivelContratacion == 4)
                return 3;
            else if (CodNivelContratacion == 2)
                return 5;
            else if (CodNivelContratacion == 3)
                return 4;
            return 0;
        }
        public OcurrenciaHistoriaAu_MEO ObtenerModeloOcurrencia(decimal NumVinculacion , DateTime FechaIni, decimal SecuenciaAusencia)
        { 
          return bdAusenciaAnulacion.ObtenerModeloOcurrencia(NumVinculacion, FechaIni, SecuenciaAusencia);
        }

    }
}

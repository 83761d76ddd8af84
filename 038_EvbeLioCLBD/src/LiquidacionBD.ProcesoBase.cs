/*
 * Data access for the liquidation process, as one part of the partial LiquidacionBD class. It
 * loads process, concept-collection, date-break, historical-liquidation and vacation-entitlement
 * rows into the class's tables, inserts and deletes vacation-entitlement and base-process rows,
 * and answers count and day-total questions about absences, replacements and non-working days.
 * Commands come in three kinds: one is built once and kept for reuse, most are rebuilt inside a
 * using block on each call, and a few are prepared elsewhere in the class so that only their
 * values are bound here. They share the cnBD connection, the dsLiquidacion dataset and instance
 * fields such as dNumVinculacion, dCodEmpleado and the configured code lists, while the
 * day-counting methods open connections of their own.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.CL.BD;
using System.Data.Common;




//Implementacion Liquidacion




namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {

        //Consulta:Maestras Generales-Nomina -> Nombre = ProcesoLiquidacion(TCM-TCL)
        public void CargarProcesoLiquidacion(string CodNomina)
        {
            // The command is built only on the first call and kept in the field, so later calls
            // just rebind CodNomina and reuse the same SQL text and parameter.
            if (dcCargarProcesoLiquidacion == null)
            {
                dcCargarProcesoLiquidacion = Motor.CrearCommand(cnBD);
                // CrearParam adds the parameter to the command and returns the placeholder that is
                // spliced into the SQL, so the value is never concatenated into the text.
                dcCargarProcesoLiquidacion.CommandText = "Select * from ProcesoLiquidacion_TCL where CodNomina=" + Motor.CrearParam(dcCargarProcesoLiquidacion, "CodNomina");
            }

            Motor.ValorParam(dcCargarProcesoLiquidacion, "CodNomina", CodNomina);
            // Rows go into TablaProcesoLiquidacion, which is left for the rest of the class to
            // read.
            Motor.CargarDatos(TablaProcesoLiquidacion, dcCargarProcesoLiquidacion);
            
        }


        //Hoja.Table.ColeccionConcepto
        public void CargarColeccionConcepto(string CodColeccion)
        {
            // Unlike CargarProcesoLiquidacion, this command is rebuilt on every call, and the
            // using block disposes the instance still held in the field once the load finishes.
            using (dcCargarColeccionConcepto = Motor.CrearCommand(cnBD))
            {
                dcCargarColeccionConcepto.CommandText = "Select CodColeccion,CodConcepto from ColeccionConcepto_TCL where CodColeccion=" + Motor.CrearParam(dcCargarColeccionConcepto, "CodColeccion");

                Motor.ValorParam(dcCargarColeccionConcepto, "CodColeccion", CodColeccion);
                // The rows are written into the ColeccionConcepto table of dsLiquidacion by name,
                // so a dataset without that table fails here.
                Motor.CargarDatos(dsLiquidacion.Tables["ColeccionConcepto"], dcCargarColeccionConcepto);
            }
        }

        

        //Modificacion*20231022*43966
        public void CargarVincFechasRompen(DateTime FechaIni, DateTime FechaFin)
        {
            // Loads the start dates of detail rows that fall inside the window, giving each point
            // where the period has to be split.
            using (dcSelVincFechasRompen = Motor.CrearCommand(cnBD))
            {
                // The vinculacion number comes from the dNumVinculacion field, not from an
                // argument, so that field must be set before the call, and rows with TipoReg 4 are
                // skipped.
                dcSelVincFechasRompen.CommandText =
                 "Select VD.FechaIni Fecha" +
                  " from VinculacionDet_TPP VD " +
                  "where VD.NumVinculacion =" + Motor.CrearParam(dcSelVincFechasRompen, "NumVinculacion")
                  + " and VD.TipoReg!=4";
                // When EsFiltroFechaLiq is set, rows whose liquidation start date is after
                // FechaFin are also dropped.
                if (EsFiltroFechaLiq)
                {
                    dcSelVincFechasRompen.CommandText += " and VD.FechaIniLiq<=" + Motor.CrearParam(dcSelVincFechasRompen, "FechaFin", DbType.Date, 0);
                }
                // The lower bound is exclusive and the upper bound inclusive, so with a window
                // from the 1st to the 31st a row starting on the 1st is left out and one starting
                // on the 15th is kept; the ascending order gives the break dates in time order.
                dcSelVincFechasRompen.CommandText += " and VD.FechaIni>" + Motor.CrearParam(dcSelVincFechasRompen, "FechaIni", DbType.Date, 0) + " and VD.FechaIni<=" + Motor.CrearParam(dcSelVincFechasRompen, "FechaFin", DbType.Date, 0) +
                  " order by VD.FechaIni";
                Motor.ValorParam(dcSelVincFechasRompen, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSelVincFechasRompen, "FechaIni", FechaIni);
                Motor.ValorParam(dcSelVincFechasRompen, "FechaFin", FechaFin);
                // The dates fill dsLiquidacion.Fechas.
                Motor.CargarDatos(dsLiquidacion.Fechas, dcSelVincFechasRompen);
            }
        }




        /// <summary>
        /// Inserts one vacation-entitlement row and then records an audit entry describing it.
        /// FechaFin and CodNomina are objects so that they can carry DBNull or null into the
        /// insert.
        /// </summary>
        public void InsertarVacacionesDerecho(decimal NumVinculacion, decimal Periodo, decimal CodVacacionesMetodo, decimal Dias, string DiasTipo, DateTime FechaIni, object FechaFin, string Estado,decimal AcumuladoDiasL, object CodNomina)
        {
            String strFecha;
            // An absent end date becomes an empty string in the audit text. Any other value is
            // turned into a string, parsed back into a DateTime and shown as a short date.
            if (FechaFin == DBNull.Value)
                strFecha = "";
            else
                strFecha = Convert.ToDateTime(FechaFin.ToString()).ToShortDateString();

            // The audit text is built before the insert. A null CodNomina adds nothing after
            // "CodNomina = " because concatenating null gives an empty string.
            string detalle = " NumVinculacion = " + NumVinculacion.ToString() +
                             ", Periodo = " + Periodo.ToString() +
                             ", CodVacacionesMetodo = " + CodVacacionesMetodo.ToString() +
                             ", Dias = " + Dias.ToString() +
                             ", DiasTipo = " + DiasTipo +
                             ", FechaIni = " + FechaIni.ToShortDateString() +
                             ", FechaFin = " + strFecha +
                             ", Estado = " + Estado +
                             ", AcumuladoDias = " + AcumuladoDiasL.ToString() +
                             ", CodNomina = " + (CodNomina != null ? CodNomina.ToString() : null);
            // The command is created fresh on each call, and the field keeps the disposed instance
            // after the block ends.
            using (dcInsVacacionesDerecho = Motor.CrearCommand(cnBD))
            {
                dcInsVacacionesDerecho.CommandText = "insert into VacacionesDerecho_TCL(NumVinculacion,Periodo,CodVacacionesMetodo,Dias,DiasTipo,FechaIni,FechaFin,Estado,AcumuladoDiasL,CodNomina) values(" + Motor.CrearParam(dcInsVacacionesDerecho, "NumVinculacion") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "Periodo") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "CodVacacionesMetodo") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "Dias") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "DiasTipo") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "FechaIni") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "FechaFin") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "Estado") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "AcumuladoDiasL") + "," + Motor.CrearParam(dcInsVacacionesDerecho, "CodNomina") + ")";

                Motor.ValorParam(dcInsVacacionesDerecho, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcInsVacacionesDerecho, "Periodo", Periodo);
                Motor.ValorParam(dcInsVacacionesDerecho, "CodVacacionesMetodo", CodVacacionesMetodo);
                Motor.ValorParam(dcInsVacacionesDerecho, "Dias", Dias);
                Motor.ValorParam(dcInsVacacionesDerecho, "DiasTipo", DiasTipo);
                Motor.ValorParam(dcInsVacacionesDerecho, "FechaIni", FechaIni);
                Motor.ValorParam(dcInsVacacionesDerecho, "FechaFin", FechaFin);
                Motor.ValorParam(dcInsVacacionesDerecho, "Estado", Estado);
                Motor.ValorParam(dcInsVacacionesDerecho, "AcumuladoDiasL", AcumuladoDiasL);
                Motor.ValorParam(dcInsVacacionesDerecho, "CodNomina", CodNomina);
                // The audit entry below runs only if this insert returns without throwing.
                Motor.EjecutarNoQuery(dcInsVacacionesDerecho);

                // The audit entry is keyed by the dCodEmpleado field, with module "CL", entity
                // "VacacionesDerecho" and action "I", followed by the detail text built above.
                Motor.Auditoria.Pista(dCodEmpleado, "CL", "VacacionesDerecho", "I", detalle);
            }
        }


        /// <summary>
        /// Deletes entitlement rows for one vinculacion that match a state and payroll code. Any
        /// period that already has taken-vacation detail is kept.
        /// </summary>
        public void EliminarVacacionesDerecho(decimal NumVinculacion, string Estado, string CodNomina)
        {
            using (dcDelVacacionesDerecho = Motor.CrearCommand(cnBD))
            {
                // The NOT EXISTS subquery matches on both NumVinculacion and Periodo, so one
                // period with taken days keeps its row while the other matching periods are
                // deleted.
                dcDelVacacionesDerecho.CommandText = "DELETE VacacionesDerecho_TCL " +
                "WHERE " +
                "VacacionesDerecho_TCL.NumVinculacion = " + Motor.CrearParam(dcDelVacacionesDerecho, "NumVinculacion") + " AND " +
                "VacacionesDerecho_TCL.Estado = " + Motor.CrearParam(dcDelVacacionesDerecho, "Estado") + " AND " +
                "VacacionesDerecho_TCL.CodNomina = " + Motor.CrearParam(dcDelVacacionesDerecho, "CodNomina") + " AND " +
                "NOT EXISTS( " +
                "    SELECT 'X' FROM VacacionesTomadasDet_TCL vt " +
                "    WHERE " +
                "    vt.NumVinculacion = VacacionesDerecho_TCL.NumVinculacion " +
                "    AND vt.Periodo = VacacionesDerecho_TCL.Periodo " +
                ")";
                Motor.ValorParam(dcDelVacacionesDerecho, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcDelVacacionesDerecho, "Estado", Estado);
                Motor.ValorParam(dcDelVacacionesDerecho, "CodNomina", CodNomina);
                Motor.EjecutarNoQuery(dcDelVacacionesDerecho);
            }
        }


        /// <summary>
        /// Deletes entitlement rows by vinculacion, state and period with no check against taken
        /// vacations, unlike EliminarVacacionesDerecho.
        /// </summary>
        public void EliminarVacacionesDerechoPeriodo(decimal NumVinculacion, string Estado, decimal Periodo)
        {
            using (dcDelVacacionesDerechoPeriodo = Motor.CrearCommand(cnBD))
            {
                dcDelVacacionesDerechoPeriodo.CommandText = "DELETE VacacionesDerecho_TCL " +
                "WHERE " +
                "VacacionesDerecho_TCL.NumVinculacion = " + Motor.CrearParam(dcDelVacacionesDerechoPeriodo, "NumVinculacion") + " AND " +
                "VacacionesDerecho_TCL.Estado = " + Motor.CrearParam(dcDelVacacionesDerechoPeriodo, "Estado") + " AND " +
                "VacacionesDerecho_TCL.Periodo = " + Motor.CrearParam(dcDelVacacionesDerechoPeriodo, "Periodo");
                Motor.ValorParam(dcDelVacacionesDerechoPeriodo, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcDelVacacionesDerechoPeriodo, "Estado", Estado);
                Motor.ValorParam(dcDelVacacionesDerechoPeriodo, "Periodo", Periodo);
                Motor.EjecutarNoQuery(dcDelVacacionesDerechoPeriodo);
            }
        }


        //Insertar Liquidacion Base Proceso

        public void InsertarLiquidacionBaseProceso(decimal NumVinculacion, string CodNomina, int CodProcesoLiquidacionDet, enumProcesoL CodProceso, DateTime FechaIni, DateTime FechaFin)
        {

            // Only values are bound here, because dcInsLiquidacionBaseProceso must already exist
            // with these parameter names. The vinculacion value comes from the dNumVinculacion
            // field, not from the NumVinculacion argument.
            Motor.ValorParam(dcInsLiquidacionBaseProceso, "NumVinculacion", dNumVinculacion);
            Motor.ValorParam(dcInsLiquidacionBaseProceso, "CodNomina", CodNomina);
            Motor.ValorParam(dcInsLiquidacionBaseProceso, "CodProcesoLiquidacionDet", CodProcesoLiquidacionDet);
            // The enum is sent as its integer value.
            Motor.ValorParam(dcInsLiquidacionBaseProceso, "CodProceso", (int)CodProceso);
            Motor.ValorParam(dcInsLiquidacionBaseProceso, "FechaIni", FechaIni);
            Motor.ValorParam(dcInsLiquidacionBaseProceso, "FechaFin", FechaFin);
            Motor.EjecutarNoQuery(dcInsLiquidacionBaseProceso);
        }

        public void EliminarLiquidacionBaseProceso(decimal NumVinculacion, string CodNomina, int CodProcesoLiquidacionDet)
        {
            // Same pattern as the insert: the delete command is prepared beforehand, and the
            // vinculacion is again taken from dNumVinculacion.
            Motor.ValorParam(dcDelLiquidacionBaseProceso, "NumVinculacion", dNumVinculacion);
            Motor.ValorParam(dcDelLiquidacionBaseProceso, "CodNomina", CodNomina);
            Motor.ValorParam(dcDelLiquidacionBaseProceso, "CodProcesoLiquidacionDet", CodProcesoLiquidacionDet);
            Motor.EjecutarNoQuery(dcDelLiquidacionBaseProceso);

        }

        /// <summary>
        /// Binds the vinculacion, process code and start date to a prepared scalar query and
        /// returns its single value as a payroll code.
        /// </summary>
        public string CodNominaOtroProceso(decimal NumVinculacion, enumProcesoL CodProceso, DateTime FechaIni)
        {

            Motor.ValorParam(dcSelCodNominaOtroProceso, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSelCodNominaOtroProceso, "CodProceso", (int)CodProceso);
            Motor.ValorParam(dcSelCodNominaOtroProceso, "FechaIni", FechaIni);
            // The empty string is the default passed to LeerEscalar, and its result is cast to
            // string.
            return (string)Motor.LeerEscalar(dcSelCodNominaOtroProceso, "");
        }

        /// <summary>
        /// Same shape as CodNominaOtroProceso, but it runs the separately prepared
        /// dcSelCodNominaOtroProcesoLiqDef command.
        /// </summary>
        public string CodNominaOtroProcesoLiqdef(decimal NumVinculacion, enumProcesoL CodProceso, DateTime FechaIni)
        {

            Motor.ValorParam(dcSelCodNominaOtroProcesoLiqDef, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSelCodNominaOtroProcesoLiqDef, "CodProceso", (int)CodProceso);
            Motor.ValorParam(dcSelCodNominaOtroProcesoLiqDef, "FechaIni", FechaIni);
            return (string)Motor.LeerEscalar(dcSelCodNominaOtroProcesoLiqDef, "");
        }

        /// <summary>
        /// Same shape again, run against the prepared dcSelCodNominaOtroProcesoPen command.
        /// </summary>
        public string CodNominaOtroProcesoPen(decimal NumVinculacion, enumProcesoL CodProceso, DateTime FechaIni)
        {

            Motor.ValorParam(dcSelCodNominaOtroProcesoPen, "NumVinculacion", NumVinculacion);
            Motor.ValorParam(dcSelCodNominaOtroProcesoPen, "CodProceso", (int)CodProceso);
            Motor.ValorParam(dcSelCodNominaOtroProcesoPen, "FechaIni", FechaIni);
            return (string)Motor.LeerEscalar(dcSelCodNominaOtroProcesoPen, "");
        }


        //Indica si el reemplazo tiene referencia en la vinculación anterior, aparte que dicha vinculación se encuentre inactiva 
       public decimal ExisteReferenciaVinculacionInactiva(decimal numVinculacion, decimal vinculacionDet)
        {
            // This command is created without a using block and is built fresh on each call.
            IDbCommand dcValidarVinculacionReferenciada = Motor.CrearCommand(cnBD);
            // Counts detail rows of the given vinculacion and detail number whose referenced
            // vinculacion has CodVinculacionEstado 2. The join goes through RefNumVinculacion, so
            // detail rows without a reference never count.
            dcValidarVinculacionReferenciada.CommandText = "SELECT COUNT(1)" +
                                       " FROM VINCULACIONDET_TPP VD" +
                                       " INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.REFNUMVINCULACION" +
                                       " WHERE V.CODVINCULACIONESTADO = 2 AND" +
                                             " VD.NUMVINCULACION = " + Motor.CrearParam(dcValidarVinculacionReferenciada, "NumVinculacion", numVinculacion) + " AND" +
                                             " VD.VINCULACIONDET = " + Motor.CrearParam(dcValidarVinculacionReferenciada, "VinculacionDet", vinculacionDet);
            // The count is returned as a decimal rather than a flag, so callers test it against
            // zero. The scalar is turned into a string and parsed back, which works for whatever
            // numeric type the provider returns.
            return decimal.Parse((Motor.LeerEscalar(dcValidarVinculacionReferenciada, 0)).ToString());
        }


        //Indica si el reemplazo tiene referencia en la vinculación anterior
        public bool ValidaRemplazo(decimal NumVinculacion, decimal RefNumvinculacion)
        {
            // Returns true when at least one detail row of NumVinculacion refers to
            // RefNumvinculacion with TipoReg 2 and a hiring level in the configured list.
            IDbCommand dcValidarCount = Motor.CrearCommand(cnBD);
            // sCodNivelContratacionAusencias is pasted in as raw SQL inside IN (...), so it must
            // hold a valid comma-separated list. An empty value would make the statement invalid.
            dcValidarCount.CommandText = "SELECT COUNT(1) FROM VINCULACIONDET_TPP WHERE 1 = 1" +
                                        " AND REFNUMVINCULACION = " + Motor.CrearParam(dcValidarCount, "RefNumvinculacion", RefNumvinculacion)
                                        + " AND NUMVINCULACION = " + Motor.CrearParam(dcValidarCount, "NumVinculacion", NumVinculacion) +
                                        " AND TIPOREG = 2" +
                                        " AND CODNIVELCONTRATACION IN (" + sCodNivelContratacionAusencias + ")";
            // Any count other than zero, for example 3, gives true.
            if (decimal.Parse((Motor.LeerEscalar(dcValidarCount, 0)).ToString()) != decimal.Zero)
            {
                return true;
            }
            else
            {
                return false;
            }

        }


        //Valida si existe la referencia en vincuacionDet

        public bool ValidaAusenciaVinculacion(decimal RefNumvinculacion, object dtFechaRetiro)
        {
            // Returns true when the latest absence-type detail row of RefNumvinculacion has an end
            // date and, if a retirement date is given, that end date is before it.
            IDbCommand dcValidarCount = Motor.CrearCommand(cnBD);


            // The inner MAX picks the highest VinculacionDet whose labour situation is in
            // sCodSituacionLaboralAusencias. NombreParam reuses the RefNumvinculacion parameter
            // already created, so only one value is bound. The outer query then checks just that
            // one row for a non-null FechaFin.
            dcValidarCount.CommandText = "SELECT COUNT(1) FROM VINCULACIONDET_TPP WHERE 1 = 1 " +
                                        " AND NUMVINCULACION = " + Motor.CrearParam(dcValidarCount, "RefNumvinculacion", RefNumvinculacion) +
                                        " AND VINCULACIONDET =" +
                                        "(SELECT MAX(VINCULACIONDET) VINCULACIONDET FROM VINCULACIONDET_TPP WHERE 1 = 1" +
                                        " AND NUMVINCULACION = " + this.Motor.NombreParam("RefNumvinculacion") +
                                        " AND CODSITUACIONLABORAL IN (" + sCodSituacionLaboralAusencias + "))" +
                                        " AND FECHAFIN IS NOT NULL";

            // DBNull.Value prints as an empty string, so both tests fail only for DBNull and the
            // retirement filter is added for any other value.
            if (dtFechaRetiro != DBNull.Value || dtFechaRetiro.ToString() != "")
            {
                dcValidarCount.CommandText += " AND FECHAFIN < " + Motor.CrearParam(dcValidarCount, "FechaRetiro", dtFechaRetiro);
            }


            // A count of one means the latest absence row has closed. Zero means it is still open,
            // it ended on or after the retirement date, or there is no such row.
            if (decimal.Parse((Motor.LeerEscalar(dcValidarCount, 0)).ToString()) != decimal.Zero)
            {
                return true;
            }
            else
            {
                return false;
            }

        }



        /// <summary>
        /// La comparacion hecha captura las fechas que o son mayores a la liquidacion menores a la fecha de ligquidacion pero su fecha fin
        /// si lo sea
        /// Capturar desde la fecha de liquidacion hasta la fecha final como los dias trabajados del mismo mes
        /// </summary>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        /// <returns></returns>

        public int DiasAusenciaNovVinculacion(DateTime FechaIni, DateTime FechaFin, decimal NumVinculacion)
        {
            // Reads the absence situation codes from configuration entry 6144 with "0" as the
            // default, instead of using the sCodSituacionLaboralAusencias field.
            int iDiasAusencia = 0;
            string s_CodSituacionLaboralAusencias = Motor.LeerConfiguracion(6144, "0");

            // Opens its own connection, so the count runs apart from cnBD.
            using (IDbConnection cnAusencias = Motor.CrearConnection())
            {
                using (IDbCommand dcAusencias = Motor.CrearCommand(cnAusencias))
                {
                    // For each absence row overlapping the window, the start is clipped up to
                    // FechaIni and the end clipped down to FechaFin, with an open end treated as
                    // FechaFin. Motor.Sql.restarDias gives the span, and the CASE adds one so both
                    // ends count: a span of 4 from the 10th to the 14th adds 5 days. A row is
                    // taken if it starts inside the window, or if it ends on or after FechaIni and
                    // starts no later than FechaFin.
                    dcAusencias.CommandText = @"
            SELECT SUM(CASE WHEN DIAS = 0 THEN 1 ELSE DIAS+1 END) FROM
            (
                 SELECT 
                        " + Motor.Sql.restarDias("(CASE WHEN FechaIni >= " + Motor.Sql.ConvDate(Motor.CrearParam(dcAusencias, "FechaIni", FechaIni)) + " THEN FECHAINI ELSE " + Motor.Sql.ConvDate(Motor.NombreParam("FechaIni")) + " END)",
                         "(CASE WHEN FechaFin >= " + Motor.Sql.ConvDate(Motor.CrearParam(dcAusencias, "FechaFin", FechaFin)) + " THEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + " ELSE (CASE WHEN FECHAFIN IS NULL THEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + " ELSE FECHAFIN END) END)") + @" DIAS
                FROM NOVVINCULACION_TPP WHERE 1 = 1 
                    AND ESTADO = 'R' 
                    AND CODSITUACIONLABORAL IN (" + s_CodSituacionLaboralAusencias + @")
                    AND NumVinculacion = " + Motor.CrearParam(dcAusencias, "NumVinculacion", NumVinculacion) + @"
                    AND ( FechaIni BETWEEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaIni")) + " AND " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + @"
                    OR FechaFin BETWEEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaIni")) + " AND (CASE WHEN FechaFin IS NULL THEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + @" ELSE FECHAFIN END) AND FechaIni <= " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + @")

                UNION ALL
                
                SELECT
                        " + Motor.Sql.restarDias("(CASE WHEN FechaIni >= " + Motor.Sql.ConvDate(Motor.NombreParam("FechaIni")) + " THEN FECHAINI ELSE " + Motor.Sql.ConvDate(Motor.NombreParam("FechaIni")) + " END)",
                         "(CASE WHEN FechaFin >= " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + " THEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + " ELSE (CASE WHEN FECHAFIN IS NULL THEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + " ELSE FECHAFIN END) END)") + @" DIAS
                FROM VINCULACIONDET_TPP VD WHERE 1 = 1
                    AND CODSITUACIONLABORAL IN (" + s_CodSituacionLaboralAusencias + @")
                    AND NUMVINCULACION = " + Motor.NombreParam("NumVinculacion") + @"
                     AND ( FechaIni BETWEEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaIni")) + " AND " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + @"
                    OR FechaFin BETWEEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaIni")) + " AND (CASE WHEN FechaFin IS NULL THEN " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + @" ELSE FECHAFIN END) AND FechaIni <= " + Motor.Sql.ConvDate(Motor.NombreParam("FechaFin")) + @")
            ) Q";

                    // UNION ALL adds rows from recorded novelties (Estado 'R') and from
                    // vinculacion detail, so an absence kept in both tables counts twice. The
                    // summed scalar is parsed as int.
                    iDiasAusencia = int.Parse((Motor.LeerEscalar(dcAusencias, "0")).ToString());
                    return iDiasAusencia;
                }
            }
        }


        /// <summary>
        /// Counts the non-working days that follow the retirement date one after another, checking
        /// each day against CALENDARIODET_TH.
        /// </summary>
        public int DiasDescansoRemunerado(DateTime FechaRetiro)
        {
            bool bCondicion = true;
            int iDiasAusenciaDesRem = 0;
            while (bCondicion)
            {
                // The date is moved forward before the check, so the retirement day itself is
                // never counted.
                FechaRetiro = FechaRetiro.AddDays(1);

                decimal valor;

                // Each day opens a new connection and command, so a long run of holidays means one
                // round trip per day.
                using (IDbConnection cnAusenciasDesRem = Motor.CrearConnection())
                {
                    using (IDbCommand dcAusenciasDesRem = Motor.CrearCommand(cnAusenciasDesRem))
                    {
                        dcAusenciasDesRem.CommandText = "SELECT (1) FROM CALENDARIODET_TH WHERE FECHANOHABIL = " + Motor.CrearParam(dcAusenciasDesRem, "Fecha", FechaRetiro) + " ";
                        // The query returns 1 when the day is in the calendar as non-working.
                        // Otherwise LeerEscalar's default "0" is expected, which parses to zero.
                        valor = decimal.Parse(Motor.LeerEscalar(dcAusenciasDesRem, "0").ToString());

                    }
                }

                // The count grows only while the days stay non-working. The first working day ends
                // the loop without being counted.
                if (valor.Equals(decimal.One))
                {
                    iDiasAusenciaDesRem++;
                }
                else
                {
                    bCondicion = false;
                }
                // The Sunday check runs after counting, so a non-working Sunday is included and
                // then stops the loop. Retiring on a Friday with Saturday and Sunday non-working
                // gives 2. A working Saturday gives 0.
                if (FechaRetiro.DayOfWeek == DayOfWeek.Sunday)
                {
                    bCondicion = false;
                }
            }


            return iDiasAusenciaDesRem;
        }

        //Se creo el parametro de sitaucion laboral para controlar cuales ausencias pueden generar liquidación
        public bool ValidaAusenciaNovVinculacion(decimal RefNumvinculacion, DateTime dtFechaMinLiq, DateTime dtFechaMaxLiq, object dtFechaRetiro)
        {
            // Returns true when the vinculacion has a novelty with an absence situation code that
            // starts or ends inside the liquidation window.
            using (IDbCommand dcValidarCount = Motor.CrearCommand(cnBD))
            {
                // The window test takes novelties whose start or end falls between dtFechaMinLiq
                // and dtFechaMaxLiq. A novelty that begins before and ends after the window
                // matches neither test.
                dcValidarCount.CommandText = "SELECT COUNT(1) FROM NOVVINCULACION_TPP WHERE 1 = 1" +
                                              " AND NUMVINCULACION = " + Motor.CrearParam(dcValidarCount, "RefNumvinculacion", RefNumvinculacion) +
                                              " AND CODSITUACIONLABORAL IN (" + sCodSituacionLaboralAusencias + ")" +
                                              " AND((FECHAINI BETWEEN " + Motor.CrearParam(dcValidarCount, "FechaIni", dtFechaMinLiq) + " AND " + Motor.CrearParam(dcValidarCount, "FechaFin", dtFechaMaxLiq) + ") " +
                                              "OR(FECHAFIN BETWEEN " + Motor.NombreParam("FechaIni") + " AND " + Motor.NombreParam("FechaFin") + "))";

                // As in ValidaAusenciaVinculacion, the retirement filter is left out only when
                // dtFechaRetiro is DBNull.Value. It then keeps only novelties that ended before
                // that date.
                if (dtFechaRetiro != DBNull.Value || dtFechaRetiro.ToString() != "")
                {
                    dcValidarCount.CommandText += " AND FECHAFIN < " + Motor.CrearParam(dcValidarCount, "FechaRetiro", dtFechaRetiro);
                }

                if (decimal.Parse((Motor.LeerEscalar(dcValidarCount, 0)).ToString()) != decimal.Zero)
                {
                    return true;
                }
                return false;
            }
        }



        /// <summary>
        /// Consulta cargada para realizar el ingreso de valores al concepto de responsable en Salud
        /// </summary>
        /// <param name="NumVinculacion"></param>
        /// <param name="FechaIni"></param>
        /// <param name="FechaFin"></param>
        public void CargarLiqHistorica(decimal NumVinculacion, DateTime FechaIni, DateTime FechaFin)
        {
            // Loads historical liquidation rows of the vinculacion between the two dates into
            // TablaLiqHistorica.
            using (dcSelLiqHistorica = Motor.CrearCommand(cnBD))
            {
                // Only rows with Estado 'H' and ClaseConcepto 'VN' whose concept has a formula in
                // the row's scheme group with TipoRetAct among C, E, P, R, B or L are kept, and
                // concepts in collection LIQRET are excluded. For processes 13, 20 and 21 the
                // reference payroll NominaRef is returned as CodNomina. Valor is increased by
                // ValorAjuste_FPCL for the same vinculacion, concept and date. Rows come grouped
                // by that payroll, then start date and process, with the newest Fecha first.
                dcSelLiqHistorica.CommandText = @"Select L.CodConcepto,L.Fecha,L.FechaIni,L.CodEsquema, CASE WHEN l.CodProceso IN (13, 20, 21) THEN l.NominaRef ELSE l.CodNomina END CodNomina, " +
                    "Valor+" + Motor.Sql.Owner() + "ValorAjuste_FPCL(L.NumVinculacion,L.CodConcepto,L.Fecha) " +
                    "Valor, L.ValorNovOcasional, L.ValorNovPeriodica, l.CodProceso, l.CodProcedencia, l.FechaNomina " +
                    "From " + this._tablaLiquidacion + " L, Formula_TCL F,EsquemaFormulaGrupo_TCL EFG " +
                    "Where F.CodFormulaGrupo = EFG.CodFormulaGrupo and L.CodEsquema = EFG.CodEsquema " +
                    "and L.CodConcepto = F.CodConcepto " +
                    "and L.ClaseConcepto = 'VN' " +
                    "and F.TipoRetAct IN ('C','E','P','R','B','L') " +
                    "and L.Estado ='H' " +
                    "and NumVinculacion =" + Motor.CrearParam(dcSelLiqHistorica, "NumVinculacion", DbType.Decimal, 15) +
                    " and L.Fecha between " + Motor.CrearParam(dcSelLiqHistorica, "FechaIni", DbType.DateTime, 0) + " and " + Motor.CrearParam(dcSelLiqHistorica, "FechaFin", DbType.DateTime, 0) +
                    " AND NOT EXISTS (SELECT 1 FROM ColeccionConcepto_TCL cc WHERE cc.codcoleccion = 'LIQRET' AND cc.codconcepto = l.codconcepto) " + 
                    "ORDER BY CASE WHEN l.CodProceso IN (13, 20, 21) THEN l.NominaRef ELSE l.CodNomina END, l.FechaIni, l.CodProceso, l.Fecha DESC";
                Motor.ValorParam(dcSelLiqHistorica, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSelLiqHistorica, "FechaIni", FechaIni);
                Motor.ValorParam(dcSelLiqHistorica, "FechaFin", FechaFin);
                // The source table is the one named in _tablaLiquidacion, so the same query serves
                // whichever liquidation table the instance is set to.
                Motor.CargarDatos(TablaLiqHistorica, dcSelLiqHistorica);
            }
        }


        /// <summary>
        /// Returns a new table with the total and accumulated limits of a periodic novelty, or of
        /// the garnishment it comes from, plus the amount already pending in liquidation. The
        /// dNumVinculacion argument hides the field of the same name here.
        /// </summary>
        public LiquidacionDs.NovPeriodicaValoresDataTable CargarLimiteNovPeriodica(string sCodConcepto, decimal dNumVinculacion)
        {
            using (dcNovPeriodicaValorLimite = Motor.CrearCommand(cnBD))
            {
                // When the novelty has Origen 2 and a matching garnishment (its DetOrigen equals
                // NumEmbargo), the garnishment's total and accumulated values win whenever they
                // are not null. Otherwise the novelty's own values are used.
                dcNovPeriodicaValorLimite.CommandText = @"
                    SELECT CASE WHEN EMB.VALORTOTAL IS NOT NULL OR EMB.VALORTOTAL > 0 THEN EMB.VALORTOTAL ELSE NP.VALORTOTAL END VALORTOTAL, 
                           CASE WHEN EMB.VALORACUMULADO IS NOT NULL OR EMB.VALORACUMULADO > 0 THEN EMB.VALORACUMULADO ELSE NP.VALORACUMULADO END VALORACUMULADO,
                              (CASE WHEN   OTRO.VALOR IS  NULL THEN 0 ELSE OTRO.VALOR END ) AS  VALORLIQUIDACION,
                            NP2.CODCONCEPTO
                    FROM NOVPERIODICA_TCL NP
                    LEFT JOIN EMBARGO_TCL EMB ON EMB.NUMVINCULACION = NP.NUMVINCULACION AND
                                                 EMB.NUMEMBARGO = NP.DETORIGEN AND
                                                 NP.ORIGEN = 2
                    LEFT JOIN NOVPERIODICA_TCL NP2 ON NP2.NUMVINCULACION = EMB.NUMVINCULACION AND
                                                      NP2.DETORIGEN = EMB.NUMEMBARGO and
                                                      NP2.ORIGEN = 2
                    LEFT JOIN ( SELECT
                                        SUM( L.VALOR) valor
                                        FROM NOVPERIODICA_TCL NP
                                        LEFT JOIN EMBARGO_TCL EMB ON EMB.NUMVINCULACION = NP.NUMVINCULACION AND
                                                             EMB.NUMEMBARGO = NP.DETORIGEN AND
                                                             NP.ORIGEN = 2
                                        AND EMB.VALORACUMULADO= (CASE WHEN EMB.VALORACUMULADO IS NOT NULL THEN EMB.VALORACUMULADO
                                                           ELSE (CASE WHEN  NP.VALORACUMULADO IS NOT NULL THEN NP.VALORACUMULADO ELSE 0 end)
                                                                end)
                                        AND EMB.VALORTOTAL=(CASE WHEN EMB.VALORTOTAL IS NOT NULL THEN EMB.VALORTOTAL
                                               else (case when  NP.VALORTOTAL IS NOT NULL THEN NP.VALORTOTAL ELSE 0 END)
                                               END)
                      and emb.VALORTOTAL=(case when EMB.VALORTOTAL IS NOT NULL then EMB.VALORTOTAL
                                               else (case when  NP.VALORTOTAL IS NOT NULL then NP.VALORTOTAL else 0 end)end)
                                        LEFT JOIN NOVPERIODICA_TCL NP2 ON NP2.NUMVINCULACION = EMB.NUMVINCULACION AND
                                                                  NP2.DETORIGEN = EMB.NUMEMBARGO and
                                                                  NP2.ORIGEN = 2
                                        LEFT JOIN " + this._tablaLiquidacion + @" L ON L.NUMVINCULACION=NP2.NUMVINCULACION
                                                                    AND L.CODCONCEPTO=NP2.CODCONCEPTO
                                        WHERE 
                                        L.ESTADO='P'
                                        AND NP.NUMVINCULACION =" + Motor.CrearParam(dcNovPeriodicaValorLimite, "NumVinculacion") + @" 
                                        AND NP.CODCONCEPTO =" + Motor.CrearParam(dcNovPeriodicaValorLimite, "CodConcepto") + @" 
                                        AND (NP2.FECHAFIN >=" + Motor.Sql.Owner() + "last_day(" + Motor.Sql.ConvDate((Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) ? "SubStr(L.CodNomina,1,6)||'01','yyyymmdd')" : "SubString(L.CodNomina, 1, 6)+'01', 112)") + " Or NP2.FechaFin is Null)" +
                                        " AND (NP.FECHAFIN  >=" + Motor.Sql.Owner() + "last_day(" + Motor.Sql.ConvDate((Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle)) ? "SubStr(L.CodNomina,1,6)||'01','yyyymmdd')" : "SubString(L.CodNomina, 1, 6)+'01', 112)") + "Or NP.FechaFin is Null)" +
                                 ") Otro on 1=1 " +
                    @"WHERE NP.CODCONCEPTO = " + Motor.NombreParam("CodConcepto") + @" AND
                          NP.NUMVINCULACION = " + Motor.NombreParam("NumVinculacion") + @" AND
                          NP.ESTADO = 'R' AND 
                         (NP.VALORACUMULADO IS NOT NULL OR EMB.VALORACUMULADO IS NOT NULL) AND
                         (NP.VALORTOTAL IS NOT NULL OR EMB.VALORTOTAL IS NOT NULL)

                          
                    ";

                Motor.ValorParam(dcNovPeriodicaValorLimite, "CodConcepto", sCodConcepto);
                Motor.ValorParam(dcNovPeriodicaValorLimite, "NumVinculacion", dNumVinculacion);

                // A new table is returned on each call, so the caller owns it and nothing is
                // stored in dsLiquidacion.
                LiquidacionDs.NovPeriodicaValoresDataTable tblNovPeriodicaValores = new LiquidacionDs.NovPeriodicaValoresDataTable();
                Motor.CargarDatos(tblNovPeriodicaValores, dcNovPeriodicaValorLimite);


                return tblNovPeriodicaValores;
            }

        }






        /// <summary>
        /// Loads the entitlement rows for one vinculacion and period into TablaVacacionesDerecho,
        /// ready for CargarVacacionesDerecho's callers to read.
        /// </summary>
        public void CargarVacacionesDerecho(decimal NumVinculacion, decimal Periodo)
        {
            using (dcSelVacacionesDerecho = Motor.CrearCommand(cnBD))
            {
                dcSelVacacionesDerecho.CommandText = "Select Periodo,CodVacacionesMetodo,Dias,DiasTipo,FechaIni,FechaFin,Estado,AcumuladoDiasL, CodNomina " +
                "From VacacionesDerecho_TCL where NumVinculacion=" + Motor.CrearParam(dcSelVacacionesDerecho, "NumVinculacion") + " and Periodo=" + Motor.CrearParam(dcSelVacacionesDerecho, "Periodo");

                Motor.ValorParam(dcSelVacacionesDerecho, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSelVacacionesDerecho, "Periodo", Periodo);
                Motor.CargarDatos(TablaVacacionesDerecho, dcSelVacacionesDerecho);
            }
        }



        /// <summary>
        /// Returns the highest entitlement period recorded for the vinculacion.
        /// </summary>
        public decimal VacacionesUltimoPerido(decimal NumVinculacion)
        {
            // The vinculacion number is placed straight into the filter text as its string form,
            // because this LeerEscalar overload takes a column, a table and a filter instead of a
            // command.
            string filtro = " NumVinculacion=" + NumVinculacion.ToString();
            // decimal.Zero is passed as the default, and the result is cast to decimal.
            return (decimal)Motor.LeerEscalar("Max(Periodo)", "VacacionesDerecho_TCL", filtro, decimal.Zero);
        }

    }
}

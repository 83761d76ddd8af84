/*
 * Reads payroll liquidation and employment data for the employee and contract held in the instance
 * fields dCodEmpleado and dNumVinculacion, returning counts, sums and values in force at a given
 * date. Each method builds a SQL command through Motor on the connection cnBD: named placeholders
 * come from CrearParam inside the text, values are bound afterwards with ValorParam, and a scalar
 * is read back with a default for when no value comes back. The lookups on VinculacionDet_TPP
 * share one filter, which keeps rows whose FechaIni is on or before the date and whose FechaFin is
 * on or after it or null, and leaves out TipoReg 4. The last-payment methods pass the date from
 * FechaUltimoPago into SumaValorFecha or SumaValorFechaEstado. PorcRteFte falls back to
 * PorcTablaRetencion when the retention row's procedure is 1.
 */
using System;
using System.Data;

using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
    public partial class LiquidacionBD : BaseBD
    {
        //METODOS 
        
        public decimal RegistrosHistoricos(string CodConcepto, DateTime FechaIni, DateTime FechaFin)
        {
            // Counts liquidation rows in state "H" for one concept of the current employee and
            // contract. BETWEEN includes both FechaIni and FechaFin. LeerEscalar gets no default
            // here, and the scalar is turned into a decimal by parsing its string form.
            using (dcRegistrosHistoricos = Motor.CrearCommand(cnBD))
            {
                // Each name given to CrearParam must match the name later passed to ValorParam
                // exactly, or the bound value will not reach its placeholder.
                dcRegistrosHistoricos.CommandText = "Select count(*) from " + _tablaLiquidacion + " Where Estado=" + Motor.CrearParam(dcRegistrosHistoricos, "Estado")
                                        + " and CodEmpleado =" + Motor.CrearParam(dcRegistrosHistoricos, "CodEmpleado")
                                        + " and NumVinculacion=" + Motor.CrearParam(dcRegistrosHistoricos, "NumVinculacion")
                                        + " and CodConcepto =" + Motor.CrearParam(dcRegistrosHistoricos, "CodConcepto")
                                        + " and Fecha between " + Motor.CrearParam(dcRegistrosHistoricos, "FechaIni", DbType.Date) + " and " + Motor.CrearParam(dcRegistrosHistoricos, "FechaFin", DbType.Date);
                Motor.ValorParam(dcRegistrosHistoricos, "Estado", "H");
                Motor.ValorParam(dcRegistrosHistoricos, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcRegistrosHistoricos, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcRegistrosHistoricos, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcRegistrosHistoricos, "FechaIni", FechaIni);
                Motor.ValorParam(dcRegistrosHistoricos, "FechaFin", FechaFin);
                return decimal.Parse(Motor.LeerEscalar(dcRegistrosHistoricos).ToString());
            }
        }

        ///<summary>
        /// Consulta la suma de valores liquidación de un concepto partiendo de una fecha, pero cualquiera que sea el mes que se
        /// está trabajando.
        ///</summary>
        public decimal SumaConceptoDesde(string CodConcepto, DateTime FechaIni, DateTime FechaCorte)
        {
            decimal SumaDes;
            // Despite its name, UltDiaMesIni holds the first day of the month after FechaIni.
            // AddMonths(1) carries December over into January of the next year, so the year is
            // taken from the shifted date as well as the month.
            DateTime UltDiaMesIni = new DateTime(FechaIni.AddMonths(1).Year, FechaIni.AddMonths(1).Month, 1);

            // The first segment runs from FechaIni to the last day of FechaIni's own month, which
            // is one day before UltDiaMesIni.
            SumaDes = this.ValorFechasIni(CodConcepto, FechaIni, UltDiaMesIni.AddDays(-1));

            // Caps the first-month amount at the day count that Fecha.DiferenciaDias gives between
            // FechaIni and the month end. For example, if that segment sums to 28 and the
            // difference is 20, SumaDes becomes 20, while a sum of 15 stays 15.
            if (SumaDes > Fecha.DiferenciaDias(FechaIni, Fecha.UltimoDiaMes(FechaIni))) SumaDes = (Fecha.DiferenciaDias(FechaIni, Fecha.UltimoDiaMes(FechaIni)));

            // The second segment, from the first day of the next month through FechaCorte, is
            // added without any cap.
            SumaDes += ValorFechasIni(CodConcepto, UltDiaMesIni, FechaCorte);

            return SumaDes;
        }
       
        /// <summary>
        /// Sums Valor over rows in state "P" for the concept, with no date filter, so every pending
        /// row of the current employee and contract counts. decimal.Zero is the default handed to
        /// LeerEscalar for the case with no value.
        /// </summary>
        public decimal SumaValorActual(string CodConcepto)
        {
            using (dcSumaValorActual = Motor.CrearCommand(cnBD))
            {
                dcSumaValorActual.CommandText = "Select sum(Valor) from " + _tablaLiquidacion + " Where Estado=" + Motor.CrearParam(dcSumaValorActual, "Estado")
                                        + " and CodEmpleado =" + Motor.CrearParam(dcSumaValorActual, "CodEmpleado")
                                        + " and NumVinculacion=" + Motor.CrearParam(dcSumaValorActual, "NumVinculacion")
                                        + " and CodConcepto =" + Motor.CrearParam(dcSumaValorActual, "CodConcepto");
                Motor.ValorParam(dcSumaValorActual, "Estado", "P");
                Motor.ValorParam(dcSumaValorActual, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaValorActual, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSumaValorActual, "CodConcepto", CodConcepto);
                return (decimal)Motor.LeerEscalar(dcSumaValorActual, decimal.Zero);
            }
        }

        /// <summary>
        /// Works from the NumVinculacion argument rather than the instance field, and matches only
        /// retirements flagged RetiroConfirmado = 'S'. When nothing is found, the default new
        /// DateTime() (DateTime.MinValue) is returned, and callers can test against it.
        /// </summary>
        public DateTime ObtenerRetiroFecha(decimal NumVinculacion)
        {
            using (dcRetiroFecha = Motor.CrearCommand(cnBD))
            {
                dcRetiroFecha.CommandText = "Select RetiroFecha from Vinculacion_tpp where numvinculacion = " 
                    + Motor.CrearParam(dcRetiroFecha, "NumVinculacion") 
                    + " and RetiroConfirmado = 'S'";
                Motor.ValorParam(dcRetiroFecha, "NumVinculacion", NumVinculacion);
                return (DateTime) Motor.LeerEscalar(dcRetiroFecha, new DateTime());

            } 
        }

        /// <summary>
        /// Returns the Basico in force on Fecha. The Fecha placeholder is created once with
        /// CrearParam and referenced again through NombreParam, so the same bound value is compared
        /// against both FechaIni and FechaFin. A row with a null FechaFin counts as still open.
        /// </summary>
        public decimal BasicoFecha(DateTime Fecha)
        {
            using (dcBasicoFecha = Motor.CrearCommand(cnBD))
            {
                dcBasicoFecha.CommandText = "Select Basico from VinculacionDet_TPP where CodEmpleado=" + Motor.CrearParam(dcBasicoFecha, "CodEmpleado")
                    + " and TipoReg!=4 and NumVinculacion=" + Motor.CrearParam(dcBasicoFecha, "NumVinculacion")
                    + " and FechaIni  <=" + Motor.CrearParam(dcBasicoFecha, "Fecha", DbType.Date)
                    + " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcBasicoFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcBasicoFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcBasicoFecha, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcBasicoFecha, decimal.Zero);
            }
        }

        /// <summary>
        /// Chooses between the assignment salary and the base salary of the row in force on Fecha.
        /// Res stays 0 when no row matches.
        /// </summary>
        public decimal BasicoEncargo(DateTime Fecha)
        {
            Decimal Res = 0;
            // The command text and parameters are prepared here, and the command is run afterwards
            // through a data reader, because three columns are needed instead of one scalar.
            using (dcBasicoEncargo = Motor.CrearCommand(cnBD))
            {
                dcBasicoEncargo.CommandText = "Select Basico,CodEncargo,BasicoEncargo from VinculacionDet_TPP where CodEmpleado=" + Motor.CrearParam(dcBasicoEncargo, "CodEmpleado")
                    + " and TipoReg!=4 and  NumVinculacion=" + Motor.CrearParam(dcBasicoEncargo, "NumVinculacion")
                    + " and FechaIni  <=" + Motor.CrearParam(dcBasicoEncargo, "Fecha", DbType.Date)
                    + " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcBasicoEncargo, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcBasicoEncargo, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcBasicoEncargo, "Fecha", Fecha);
            }            
            // The connection is opened by hand for the reader, and the finally block closes it
            // even when a cast from a row value throws.
            cnBD.Open();
            try
            {
                IDataReader drEj = Motor.CrearDataReader(dcBasicoEncargo);
                if (drEj.Read()) 
                {
                    // BasicoEncargo is used only when both CodEncargo and BasicoEncargo are
                    // non-null. For example, a row with CodEncargo set but BasicoEncargo null
                    // returns Basico instead.
                    if(drEj["CodEncargo"] != DBNull.Value && drEj["BasicoEncargo"]!=DBNull.Value)
                        Res=(decimal)drEj["BasicoEncargo"];
                    else
                        Res=(decimal)drEj["Basico"];
                }
                // Only the first row read is used. The reader is closed before the return, so the
                // connection closes in finally after the value has been taken.
                drEj.Close();
                drEj.Dispose();
                return Res;
            }
            finally
            {
                cnBD.Close(); 
            }            
        }

        /// <summary>
        /// Joins the risk group of the row in force on Fecha and divides PorcRiesgo by 100.0 in
        /// SQL, so the result is a fraction. A stored 0.522, for instance, comes back as 0.00522.
        /// The decimal literal keeps the division from being integer division.
        /// </summary>
        public decimal PorcRiesgo(DateTime Fecha)
        {
            using (dcPorcRiesgo = Motor.CrearCommand(cnBD))
            {
                dcPorcRiesgo.CommandText = "Select PorcRiesgo/100.0 from VinculacionDet_TPP VD,GrupoRiesgo_TPP GR Where VD.CodGrupoRiesgo= GR.CodGrupoRiesgo and CodEmpleado=" + Motor.CrearParam(dcPorcRiesgo, "CodEmpleado")
                    + " and VD.TipoReg!=4 and NumVinculacion=" + Motor.CrearParam(dcPorcRiesgo, "NumVinculacion")
                    + " and FechaIni  <=" + Motor.CrearParam(dcPorcRiesgo, "Fecha", DbType.Date)
                    + " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcPorcRiesgo, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcPorcRiesgo, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcPorcRiesgo, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcPorcRiesgo, decimal.Zero);
            }
        }

        /// <summary>
        /// Sums the signed expression from ValorSigno() for one concept on exactly one date, in any
        /// state. ValorUltimoPago and ValorUltimoPagoDesde use it to total the payment found by
        /// FechaUltimoPago.
        /// </summary>
        public decimal SumaValorFecha(string CodConcepto, DateTime Fecha)
        {
            using (dcSumaValorFecha = Motor.CrearCommand(cnBD))
            {
                dcSumaValorFecha.CommandText = "Select sum(" + this.ValorSigno() + ") from " + _tablaLiquidacion + " where" 
                    + " CodEmpleado=" + Motor.CrearParam(dcSumaValorFecha, "CodEmpleado") 
                    + " and NumVinculacion=" + Motor.CrearParam(dcSumaValorFecha, "NumVinculacion")
                    + " and CodConcepto=" + Motor.CrearParam(dcSumaValorFecha, "CodConcepto")                    
                    + " and Fecha =" + Motor.CrearParam(dcSumaValorFecha, "Fecha", DbType.Date);
                Motor.ValorParam(dcSumaValorFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaValorFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSumaValorFecha, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcSumaValorFecha, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcSumaValorFecha, decimal.Zero);
            }
        }


        /// <summary>
        /// Sums Valor by concept type and class over an inclusive FechaNomina range, not over the
        /// Fecha column. An empty estado leaves the state filter out. The Estado placeholder is
        /// created only when estado is non-empty, and the binding further down uses the same test,
        /// so the two conditions must stay in step.
        /// </summary>
        public decimal SumaFechaNomina(string TipoConcepto, string ClaseConcepto, DateTime FechaIni, DateTime FechaFin, string CondAdicional, string estado = "" )
        {
            using (IDbCommand dcSumaFecha = Motor.CrearCommand(cnBD))
            {
                dcSumaFecha.CommandText = "Select sum(Valor) from " + _tablaLiquidacion + " L where"
                    + " CodEmpleado=" + Motor.CrearParam(dcSumaFecha, "CodEmpleado")
                    + " and NumVinculacion=" + Motor.CrearParam(dcSumaFecha, "NumVinculacion")
                    + " and L.TipoConcepto=" + Motor.CrearParam(dcSumaFecha, "TipoConcepto")
                    + " and L.ClaseConcepto=" + Motor.CrearParam(dcSumaFecha, "ClaseConcepto")
                    + (estado != "" ? " AND L.estado = "+Motor.CrearParam(dcSumaFecha,"Estado") : "")
                    + " and FechaNomina between " + Motor.CrearParam(dcSumaFecha, "FechaIni", DbType.Date)
                    + " and " + Motor.CrearParam(dcSumaFecha, "FechaFin", DbType.Date);
                // CondAdicional is inserted as written into an EXISTS subquery that is checked
                // against the Concepto_TCL row of each liquidation line. It must therefore be a
                // valid boolean SQL expression over that table. An empty string skips the
                // subquery.
                if (CondAdicional != "")
                    dcSumaFecha.CommandText = dcSumaFecha.CommandText + " and exists (Select * from Concepto_TCL where L.CodConcepto = Concepto_TCL.CodConcepto and " + CondAdicional + ")";
                Motor.ValorParam(dcSumaFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSumaFecha, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcSumaFecha, "ClaseConcepto", ClaseConcepto);
                if (estado != "")
                { 
                    Motor.ValorParam(dcSumaFecha, "Estado", estado);
                }
                Motor.ValorParam(dcSumaFecha, "FechaIni", FechaIni);
                Motor.ValorParam(dcSumaFecha, "FechaFin", FechaFin);
                return (decimal)Motor.LeerEscalar(dcSumaFecha, decimal.Zero);
            }
        }

        /// <summary>
        /// Joins Vinculacion_TPP on both contract and employee but filters only on the employee, so
        /// the sum covers every contract the employee has. dNumVinculacion is not used here.
        /// </summary>
        public decimal SumaFechaNominaEmpleado(string TipoConcepto, string ClaseConcepto, DateTime FechaIni, DateTime FechaFin, string CondAdicional)
        {
            using (IDbCommand dcSumaFecha = Motor.CrearCommand(cnBD))
            {
                dcSumaFecha.CommandText = "Select sum(Valor) from " + _tablaLiquidacion + " L, Vinculacion_TPP v where v.Numvinculacion = L.NumVinculacion And v.CodEmpleado = L.Codempleado " +
                    "And v.CodEmpleado=" + Motor.CrearParam(dcSumaFecha, "CodEmpleado")
                    + " and L.TipoConcepto=" + Motor.CrearParam(dcSumaFecha, "TipoConcepto")
                    + " and L.ClaseConcepto=" + Motor.CrearParam(dcSumaFecha, "ClaseConcepto")
                    + " and FechaNomina between " + Motor.CrearParam(dcSumaFecha, "FechaIni", DbType.Date)
                    + " and " + Motor.CrearParam(dcSumaFecha, "FechaFin", DbType.Date);
                if (CondAdicional != "")
                    dcSumaFecha.CommandText = dcSumaFecha.CommandText + " and exists (Select * from Concepto_TCL where L.CodConcepto = Concepto_TCL.CodConcepto and " + CondAdicional + ")";
                Motor.ValorParam(dcSumaFecha, "CodEmpleado", dCodEmpleado);               
                Motor.ValorParam(dcSumaFecha, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcSumaFecha, "ClaseConcepto", ClaseConcepto);                
                Motor.ValorParam(dcSumaFecha, "FechaIni", FechaIni);
                Motor.ValorParam(dcSumaFecha, "FechaFin", FechaFin);
                return (decimal)Motor.LeerEscalar(dcSumaFecha, decimal.Zero);
            }
        }

        /// <summary>
        /// Sums signed values (ValorSigno) of concepts whose Concepto_TCL.TipoConcepto is 'I', over
        /// the Fecha column. The contract number comes from the argument, not from the instance
        /// field.
        /// </summary>
        public decimal SumaFechaNominaEmpleadoProm(DateTime FechaIni, DateTime FechaFin, decimal NumVinculacion)
        {
            using (IDbCommand dcSumaFecha = Motor.CrearCommand(cnBD))
            {
                dcSumaFecha.CommandText = "Select sum(" + this.ValorSigno() + ") from " + _tablaLiquidacion + " L, Vinculacion_TPP v, Concepto_TCL c where "+
                    "v.Numvinculacion = L.NumVinculacion And v.CodEmpleado = L.Codempleado And L.CodConcepto = c.CodConcepto " + 
                    "And v.CodEmpleado=" + Motor.CrearParam(dcSumaFecha, "CodEmpleado")
                    + " and l.numvinculacion= " + Motor.CrearParam(dcSumaFecha, "NumVinculacion")
                    + " and c.TipoConcepto in ('I') "
                    + " and Fecha between " + Motor.CrearParam(dcSumaFecha, "FechaIni", DbType.Date)
                    + " and " + Motor.CrearParam(dcSumaFecha, "FechaFin", DbType.Date);                
                Motor.ValorParam(dcSumaFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaFecha, "NumVinculacion", NumVinculacion);
                Motor.ValorParam(dcSumaFecha, "FechaIni", FechaIni);
                Motor.ValorParam(dcSumaFecha, "FechaFin", FechaFin);
                return (decimal)Motor.LeerEscalar(dcSumaFecha, decimal.Zero);
            }
        }

        /// <summary>
        /// Same shape as SumaFechaNomina without the state filter, but the range is applied to
        /// l.Fecha instead of FechaNomina. Both bounds are inclusive.
        /// </summary>
        public decimal SumaHNominaFecha(string TipoConcepto, string ClaseConcepto, DateTime FechaIni, DateTime FechaFin, string CondAdicional)
        {
            using (IDbCommand dcSumaFecha = Motor.CrearCommand(cnBD))
            {
                dcSumaFecha.CommandText = "SELECT SUM(l.Valor) FROM " + _tablaLiquidacion + " l WHERE l.CodEmpleado = "
                        + Motor.CrearParam(dcSumaFecha, "CodEmpleado") + " AND l.NumVinculacion = "
                        + Motor.CrearParam(dcSumaFecha, "NumVinculacion") + " AND l.TipoConcepto = "
                        + Motor.CrearParam(dcSumaFecha, "TipoConcepto") + " AND l.ClaseConcepto = "
                        + Motor.CrearParam(dcSumaFecha, "ClaseConcepto") + " AND l.Fecha BETWEEN "
                        + Motor.CrearParam(dcSumaFecha, "FechaIni", DbType.Date) + " AND "
                        + Motor.CrearParam(dcSumaFecha, "FechaFin", DbType.Date);
                if (CondAdicional != "")
                dcSumaFecha.CommandText = dcSumaFecha.CommandText + " AND EXISTS "
                                        + "(SELECT 'X' FROM Concepto_TCL WHERE Concepto_TCL.CodConcepto = l.CodConcepto AND "
                                        + CondAdicional + ")";

                Motor.ValorParam(dcSumaFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSumaFecha, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcSumaFecha, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcSumaFecha, "FechaIni", FechaIni);
                Motor.ValorParam(dcSumaFecha, "FechaFin", FechaFin);
                return (decimal)Motor.LeerEscalar(dcSumaFecha, decimal.Zero);
            }
        }

        /// <summary>
        /// Bounds the sum by CodNomina codes instead of dates. Both limits are inclusive and
        /// compared as text by the database, so a code such as '10' sorts before '9'.
        /// </summary>
        public decimal SumaHistNomina(string TipoConcepto, string ClaseConcepto, string NominaIni, string NominaFin, string CondAdicional)
        {
            using (IDbCommand dcSumaFecha = Motor.CrearCommand(cnBD))
            {
                dcSumaFecha.CommandText = "SELECT SUM(l.Valor) FROM " + _tablaLiquidacion + " l WHERE l.CodEmpleado = "
                        + Motor.CrearParam(dcSumaFecha, "CodEmpleado") + " AND l.NumVinculacion = "
                        + Motor.CrearParam(dcSumaFecha, "NumVinculacion") + " AND l.TipoConcepto = "
                        + Motor.CrearParam(dcSumaFecha, "TipoConcepto") + " AND l.ClaseConcepto = "
                        + Motor.CrearParam(dcSumaFecha, "ClaseConcepto") + " AND l.CodNomina <= "
                        + Motor.CrearParam(dcSumaFecha, "NominaFin") + " AND l.CodNomina >= "
                        + Motor.CrearParam(dcSumaFecha, "NominaIni");

                if (CondAdicional != "")
                     dcSumaFecha.CommandText = dcSumaFecha.CommandText + " AND EXISTS "
                                            + "(SELECT 'X' FROM Concepto_TCL WHERE Concepto_TCL.CodConcepto = l.CodConcepto AND "
                                            + CondAdicional + ")";

                Motor.ValorParam(dcSumaFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSumaFecha, "TipoConcepto", TipoConcepto);
                Motor.ValorParam(dcSumaFecha, "ClaseConcepto", ClaseConcepto);
                Motor.ValorParam(dcSumaFecha, "NominaIni", NominaIni);
                Motor.ValorParam(dcSumaFecha, "NominaFin", NominaFin);
                return (decimal)Motor.LeerEscalar(dcSumaFecha, decimal.Zero);
            }
        }

        /// <summary>
        /// Three parameters get their values through the CrearParam overload that takes a value,
        /// and only the two dates are bound afterwards. These dates use DbType.DateTime, so any
        /// time of day takes part in the comparison, unlike the Date parameters elsewhere. The sum
        /// covers all contracts of the employee. The default 0 is parsed through ToString, which
        /// accepts either an int or a decimal result.
        /// </summary>
        public decimal SumaEmpFecha(string CodConcepto, string ClaseConcepto, DateTime FechaIni, DateTime FechaFin)
        {
            using (IDbCommand sumac = Motor.CrearCommand(cnBD))
            {
                sumac.CommandText = "SELECT SUM(l.Valor) FROM " + _tablaLiquidacion + " l, Vinculacion_TPP v WHERE " 
                                  + "v.NumVinculacion = l.NumVinculacion "
                                  + "AND v.CodEmpleado = " + Motor.CrearParam(sumac, "CodEmpleado", dCodEmpleado)
                                  + " AND l.CodConcepto = " + Motor.CrearParam(sumac, "CodConcepto", CodConcepto)
                                  + " AND l.ClaseConcepto = " + Motor.CrearParam(sumac, "ClaseConcepto", ClaseConcepto)
                                  + " AND l.Fecha <= " + Motor.CrearParam(sumac, "FechaFin", DbType.DateTime)
                                  + " AND l.Fecha >= " + Motor.CrearParam(sumac, "FechaIni", DbType.DateTime);
                Motor.ValorParam(sumac, "FechaIni", FechaIni);
                Motor.ValorParam(sumac, "FechaFin", FechaFin);
                return decimal.Parse(Motor.LeerEscalar(sumac, 0).ToString());
            }
        }

        /// <summary>
        /// Adds ValorActual to the stored total of one concept in one payroll for the current
        /// employee and contract, but only when FechaFinActual equals FechaFinMax.
        /// </summary>
        public decimal SumaNominaConcepto(string CodConcepto, string CodNomina, DateTime FechaFinActual, DateTime FechaFinMax, decimal ValorActual = 0)
        {
            using (IDbCommand sumac = Motor.CrearCommand(cnBD))
            {
                // The null-to-zero wrapper is ISNULL on SQL Server and NVL otherwise, and Oracle
                // gets FROM dual because its SELECT needs a table. For example, stored rows
                // summing to 500 with ValorActual 120 give 620, and with no stored rows they give
                // 0 + 120 = 120.
                if (FechaFinActual.Equals(FechaFinMax))
                {
                    sumac.CommandText = "SELECT ("
                                      + (Motor.Certificado.TipoBD.Equals(EnumTipoBD.SqlServer) ? "ISNULL(" : "NVL(")
                                      + "(SELECT SUM(l.Valor) "
                                      + " FROM " + _tablaLiquidacion + " l, Vinculacion_TPP v WHERE "
                                      + "v.NumVinculacion = l.NumVinculacion "
                                      + "AND v.CodEmpleado = " + Motor.CrearParam(sumac, "CodEmpleado", dCodEmpleado)
                                      + " AND v.Numvinculacion = " + Motor.CrearParam(sumac, "NumVinculacion", dNumVinculacion)
                                      + " AND l.CodConcepto = " + Motor.CrearParam(sumac, "CodConcepto", CodConcepto)
                                      + " AND l.CodNomina = " + Motor.CrearParam(sumac, "CodNomina", CodNomina) + "),0)) "
                                      + " + " + Motor.CrearParam(sumac, "ValorActual", ValorActual) + " AS TOTAL"
                                      + (Motor.Certificado.TipoBD.Equals(EnumTipoBD.Oracle) ? " FROM dual" : "");
                    return decimal.Parse(Motor.LeerEscalar(sumac, 0).ToString());
                }
                // When the dates differ, zero is returned and ValorActual is ignored.
                return decimal.Zero;
            }
        }

        /// <summary>
        /// Like SumaValorFecha, but also restricted to one Estado, so rows of the same concept and
        /// date in other states are left out.
        /// </summary>
        public decimal SumaValorFechaEstado(string CodConcepto, DateTime Fecha,string Estado)
        {
            using (dcSumaValorFechaEstado = Motor.CrearCommand(cnBD))
            {
                dcSumaValorFechaEstado.CommandText = "Select sum(" + this.ValorSigno() + ") from " + _tablaLiquidacion + " where" 
                                                   + " CodEmpleado=" + Motor.CrearParam(dcSumaValorFechaEstado, "CodEmpleado") 
                                                   + " and NumVinculacion=" + Motor.CrearParam(dcSumaValorFechaEstado, "NumVinculacion")
                                                   + " and CodConcepto=" + Motor.CrearParam(dcSumaValorFechaEstado, "CodConcepto")
                                                   + " and Estado=" + Motor.CrearParam(dcSumaValorFechaEstado, "Estado")
                                                   + " and Fecha =" + Motor.CrearParam(dcSumaValorFechaEstado, "Fecha", DbType.Date);
                Motor.ValorParam(dcSumaValorFechaEstado, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcSumaValorFechaEstado, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcSumaValorFechaEstado, "CodConcepto", CodConcepto);
                Motor.ValorParam(dcSumaValorFechaEstado, "Estado", Estado);
                Motor.ValorParam(dcSumaValorFechaEstado, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcSumaValorFechaEstado, decimal.Zero);
            }
        }

        /// <summary>
        /// Consulta el último pago realizado para el concepto de la fecha pasada hasta la fecha Corte
        /// Realiza la suma teniendo en cuenta el signo del concepto
        /// </summary>
        public decimal ValorUltimoPago(string CodConcepto, DateTime FechaCorte)
        {
            // The search for the last payment starts at the entry date dtFechaIngreso, and the
            // date it returns is then matched exactly by SumaValorFecha.
            DateTime FechaPeriodo = FechaUltimoPago(CodConcepto, dtFechaIngreso, FechaCorte);
            return this.SumaValorFecha(CodConcepto, FechaPeriodo);
        }

        public decimal ValorUltimoPagoDesde(string CodConcepto, DateTime FechaDesde, DateTime FechaCorte)
        {
            // Moves a FechaDesde that falls before the entry date up to dtFechaIngreso, so the
            // search never looks at days before the start of employment.
            if (FechaDesde < dtFechaIngreso)
                FechaDesde = dtFechaIngreso;

            DateTime FechaPeriodo = FechaUltimoPago(CodConcepto, FechaDesde, FechaCorte);
            return this.SumaValorFecha(CodConcepto, FechaPeriodo);
        }

        public decimal UltimoPagoEstado(string CodConcepto, DateTime FechaDesde, DateTime FechaCorte, string Estado)
        {
            // Applies the same lower bound at the entry date as ValorUltimoPagoDesde.
            if (FechaDesde < dtFechaIngreso)
                FechaDesde = dtFechaIngreso;

            // The last-payment search runs with state "%", and the sum then covers only rows in
            // the given Estado on that date.
            DateTime FechaPeriodo = FechaUltimoPago(CodConcepto, FechaDesde, FechaCorte, "%");
            return this.SumaValorFechaEstado(CodConcepto, FechaPeriodo, Estado);
        }

        /// <summary>
        /// Returns the cost-centre code in force on Fecha under the shared VinculacionDet_TPP
        /// filter, or an empty string when LeerEscalar gets no value.
        /// </summary>
        public string CentroCostoFecha(DateTime Fecha)
        {
            using (dcCentroCostoFecha = Motor.CrearCommand(cnBD))
            {
                dcCentroCostoFecha.CommandText = "Select CodCentroCosto from VinculacionDet_TPP where CodEmpleado=" + Motor.CrearParam(dcCentroCostoFecha, "CodEmpleado")
                    + " and TipoReg!=4 and NumVinculacion=" + Motor.CrearParam(dcCentroCostoFecha, "NumVinculacion")
                    + " and FechaIni  <=" + Motor.CrearParam(dcCentroCostoFecha, "Fecha", DbType.Date)
                    + " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcCentroCostoFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcCentroCostoFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCentroCostoFecha, "Fecha", Fecha);
                return (string)Motor.LeerEscalar(dcCentroCostoFecha, "");
            }
        }
        
        /// <summary>
        /// Reads CodCiudadUbicacionLaboral under the same date-range filter and returns it as a
        /// decimal.
        /// </summary>
        public decimal CiudadFecha(DateTime Fecha)
        {
            using (dcCiudadFecha = Motor.CrearCommand(cnBD))
            {
                dcCiudadFecha.CommandText = "Select CodCiudadUbicacionLaboral from VinculacionDet_TPP where CodEmpleado=" + Motor.CrearParam(dcCiudadFecha, "CodEmpleado")
                    + " and TipoReg!=4 and NumVinculacion=" + Motor.CrearParam(dcCiudadFecha, "NumVinculacion")
                    + " and FechaIni  <=" + Motor.CrearParam(dcCiudadFecha, "Fecha", DbType.Date)
                    + " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcCiudadFecha, "CodEmpleado", dCodEmpleado);
                Motor.ValorParam(dcCiudadFecha, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcCiudadFecha, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcCiudadFecha, DBNull.Value);
            }
        }

        /// <summary>
        /// Looks up the retention procedure by contract and date only, without the employee code.
        /// It defaults to decimal.One, the value that PorcRteFte treats as the table-based
        /// procedure.
        /// </summary>
        public decimal ProcedimientoRteFte(DateTime Fecha)
        {
            using (dcProcedimientoRteFte = Motor.CrearCommand(cnBD))
            {
                dcProcedimientoRteFte.CommandText = "Select Procedimiento From ResultadoRetencion_TCL where NumVinculacion=" + Motor.CrearParam(dcProcedimientoRteFte, "NumVinculacion")
                    + " and FechaIni<=" + Motor.CrearParam(dcProcedimientoRteFte, "Fecha", DbType.Date)
                    + " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcProcedimientoRteFte, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcProcedimientoRteFte, "Fecha", Fecha);
                return (decimal)Motor.LeerEscalar(dcProcedimientoRteFte, decimal.One);
            }
        }

         /// <summary>
         /// Procedimiento starts at 1, so when no ResultadoRetencion_TCL row matches, the table
         /// lookup is used. If a row holds Procedimiento 2 and Porcentaje 15, the result is 15. If
         /// it holds Procedimiento 1, its Porcentaje is dropped and replaced by the table
         /// percentage for Valor.
         /// </summary>
         public decimal PorcRteFte(DateTime Fecha, decimal Valor)
        {
            decimal Res = 0;
            decimal Procedimiento = 1;

            using (dcPorcRteFte = Motor.CrearCommand(cnBD))
            {
                dcPorcRteFte.CommandText = "Select Porcentaje,Procedimiento From ResultadoRetencion_TCL where NumVinculacion=" + Motor.CrearParam(dcPorcRteFte, "NumVinculacion")
                    + " and FechaIni<=" + Motor.CrearParam(dcPorcRteFte, "Fecha", DbType.Date)
                    + " and (FechaFin  >=" + Motor.NombreParam("Fecha") + " or FechaFin is null)";
                Motor.ValorParam(dcPorcRteFte, "NumVinculacion", dNumVinculacion);
                Motor.ValorParam(dcPorcRteFte, "Fecha", Fecha);
            }
            // The connection is opened by hand for the reader and closed in finally before
            // PorcTablaRetencion runs its own command.
            cnBD.Open();
            try
            {
                IDataReader drEj = Motor.CrearDataReader(dcPorcRteFte);
                if (drEj.Read()) 
                {                    
                    Procedimiento = (decimal)drEj["Procedimiento"];
                    Res = (decimal)drEj["Porcentaje"];
                }
                drEj.Close();
                drEj.Dispose();
            }
            finally
            {
                cnBD.Close(); 
            }            

            // The table branch runs after the connection is closed, and it overwrites any
            // Porcentaje read from the row.
            if (Procedimiento == 1) // En caso de ser por Tabla
                Res = this.PorcTablaRetencion(Fecha, Valor); // Obtiene el porcentaje de retención por fecha

            return Res;
        }

         /// <summary>
         /// Finds the retention bracket whose validity dates contain Fecha and whose ValorMin to
         /// ValorMax range contains Base. Both checks use BETWEEN, so values on a boundary match.
         /// It returns zero when no bracket matches.
         /// </summary>
         public decimal PorcTablaRetencion(DateTime Fecha, decimal Base) 
         {
             using (dcPorcTablaRetencion = Motor.CrearCommand(cnBD))
             {
                 dcPorcTablaRetencion.CommandText = "Select Porcentaje from TablaRetencion_TCL where "
                                                  + Motor.CrearParam(dcPorcTablaRetencion, "Fecha", DbType.Date)
                                                  + " between FechaIni and FechaFin and "
                                                  + Motor.CrearParam(dcPorcTablaRetencion, "Base") + " between ValorMin and ValorMax";
                 Motor.ValorParam(dcPorcTablaRetencion, "Fecha", Fecha);
                 Motor.ValorParam(dcPorcTablaRetencion, "Base", Base);
                 return (decimal)Motor.LeerEscalar(dcPorcTablaRetencion, decimal.Zero);
             }
         }

         /// <summary>
         /// Uses the same bracket filter as PorcTablaRetencion but returns the Valor column. The
         /// two filters must stay identical for both methods to read the same row for a given Fecha
         /// and Base.
         /// </summary>
         public decimal ValorTablaRetencion(DateTime Fecha, decimal Base)
         {
             using (dcValorTablaRetencion = Motor.CrearCommand(cnBD))
             {
                 dcValorTablaRetencion.CommandText = "Select Valor from TablaRetencion_TCL where "
                                                  + Motor.CrearParam(dcValorTablaRetencion, "Fecha", DbType.Date)
                                                  + " between FechaIni and FechaFin and "
                                                  + Motor.CrearParam(dcValorTablaRetencion, "Base") + " between ValorMin and ValorMax";
                 Motor.ValorParam(dcValorTablaRetencion, "Fecha", Fecha);
                 Motor.ValorParam(dcValorTablaRetencion, "Base", Base);
                 return (decimal)Motor.LeerEscalar(dcValorTablaRetencion, decimal.Zero);
             }
         }

    }
}

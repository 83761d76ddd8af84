/*
 * Data access for retroactive liquidation of one vinculación. It reads settled liquidation rows
 * and process details from Liquidacion_TCL and related tables, and copies them into the working
 * table LiquidacionRetroactivo_TCL. The rest of the class updates, deletes and reads aggregated
 * concepts in that working table. All commands are built on the single connection this instance
 * creates, and Dispose releases that connection. Reads of the working table return only rows that
 * were already inserted, for example by CopiarALiquidacionRetroactivo.
 */
using System;
using System.Collections.Generic;
using System.Data;
using EVROLIN.HG.BD;
using System.Linq;
using EvbeLio.CL.Modelo;

namespace EvbeLio.CL.BD
{
	public class LiquidarRetroactivoBD : BaseBD
	{
		/// <summary>
		/// Shared by every command this class creates. It is set to null after disposal, so any
		/// call made after Dispose fails.
		/// </summary>
		private IDbConnection cnBD;

		public LiquidarRetroactivoBD(Motor MotorBD)
			: base(MotorBD)
		{
			this.cnBD = Motor.CrearConnection();
		}

		/// <summary>
		/// The connection is disposed only on the managed path (disposing true). The field is
		/// cleared in both cases.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.cnBD.Dispose();
			}

			cnBD = null;
			base.Dispose(disposing);
		}

		/// <summary>
		/// Returns process details whose process allows retroactive recalculation, whose header is
		/// in state 'H', that start or are cut on or after fechaIniProceso, and that have
		/// liquidation rows for the vinculación inside the retroactive range. Rows sort by the
		/// codnomina part that SubStr3(…, "0", "6") extracts, then by orden, then by last
		/// liquidation date. Because orden is 2 when codproceso = 1 and 1 otherwise, codproceso 2
		/// comes before codproceso 1 within the same nómina group.
		/// </summary>
		public DataTable CargarProcesosLiquidacion(DateTime fechaIniProceso, decimal numVinculacion, DateTime fechaIniRetroactivos, DateTime fechaFinRetroactivos)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				DataTable tabla = new DataTable();
				comando.CommandText = string.Format(@"
                    SELECT pl.codnomina, pl.codprocesoliquidaciondet, pl.codproceso, pl.codfrecuencia, pl.fechacorte, pl.codconceptogrupo, pl.fechaini, pl.fechafin
                    , CASE WHEN pl.codproceso = 1 THEN 2 ELSE 1 END orden
                    , (SELECT MAX(l.fechaliquidacion) FROM Liquidacion_TCL l WHERE l.numvinculacion = {0} AND l.codnomina = pl.codnomina AND l.codproceso = pl.codproceso) fechaliquidacion
                    FROM ProcesoLiquidacionDet_TCL pl
                    INNER JOIN ProcesoLiquidacion_TCL p ON p.codnomina = pl.codnomina
                    INNER JOIN Proceso_TCL pr ON pr.codproceso = pl.codproceso
                    WHERE pr.aplicaretroactivo = 'S'
                    AND (pl.fechaini >= {1} OR pl.fechacorte >= {2})
                    AND p.estado = 'H'
                    AND EXISTS (
                     SELECT 1 FROM Liquidacion_TCL l WHERE l.numvinculacion = {3} AND l.codnomina = pl.codnomina AND l.codproceso = pl.codproceso
                     AND l.fecha BETWEEN {4} AND {5}
                    )
                    ORDER BY {6}, orden, fechaliquidacion, pl.codprocesoliquidaciondet", numVinculacion, Motor.Sql.Fecha(fechaIniProceso), Motor.Sql.Fecha(fechaIniProceso), numVinculacion, Motor.Sql.Fecha(fechaIniRetroactivos), Motor.Sql.Fecha(fechaFinRetroactivos), Motor.Sql.SubStr3("pl.codnomina", "0", "6"));
				Motor.CargarDatos(tabla, comando);
				return tabla;
			}
		}

		/// <summary>
		/// Returns the earliest detail start date, using fechacorte when fechaini is null, among
		/// 'VN' rows in the range whose header is 'H'. DateTime.MinValue is passed to LeerEscalar
		/// as the fallback value.
		/// </summary>
		public DateTime ObtenerFechaIniProceso(decimal numVinculacion, DateTime fechaIni, DateTime fechaFin)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				comando.CommandText = "SELECT MIN(CASE WHEN pl.fechaini IS NOT NULL THEN pl.fechaini ELSE pl.fechacorte END) fecha"
					+ " FROM Liquidacion_TCL l"
					+ " INNER JOIN ProcesoLiquidacionDet_TCL pl ON pl.codnomina = l.codnomina AND pl.codproceso = l.codproceso"
					+ " INNER JOIN ProcesoLiquidacion_TCL p ON p.codnomina = pl.codnomina"
					+ string.Format(" WHERE l.numvinculacion = {0}", numVinculacion)
					+ " AND l.fecha BETWEEN " + Motor.Sql.Fecha(fechaIni) + " AND " + Motor.Sql.Fecha(fechaFin)
					+ " AND p.estado = 'H' AND l.claseconcepto = 'VN'";
				return Convert.ToDateTime(Motor.LeerEscalar(comando, DateTime.MinValue));
			}
		}

		/// <summary>
		/// Removes every working row of the vinculación, whatever its nómina or process. The
		/// overload further down removes only a narrower slice.
		/// </summary>
		public void BorrarLiquidacionRetroactivo(decimal numVinculacion)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				comando.CommandText = string.Format("DELETE FROM LiquidacionRetroactivo_TCL WHERE numvinculacion = {0}", numVinculacion);
				Motor.EjecutarNoQuery(comando);
			}
		}

		/// <summary>
		/// An update that matches no row does not raise an error; the table is left unchanged.
		/// </summary>
		public void ActualizarEstadoLiquidacionRetroactivo(decimal numVinculacion, string codNomina, decimal codProceso, string estado)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				comando.CommandText = "UPDATE LiquidacionRetroactivo_TCL SET estado = " + Motor.Sql.Cadena(estado)
					+ string.Format(" WHERE numvinculacion = {0}", numVinculacion)
					+ " AND codnomina = " + Motor.Sql.Cadena(codNomina)
					+ string.Format(" AND codproceso = {0}", codProceso);
				Motor.EjecutarNoQuery(comando);
			}
		}

		/// <summary>
		/// Inserts with SELECT l.* and no column list, so LiquidacionRetroactivo_TCL must have the
		/// same column order as Liquidacion_TCL. DISTINCT stops a row from being inserted more than
		/// once when several details share its nómina and process. Nothing is deleted first, so a
		/// repeated call adds the rows again unless a table key rejects them.
		/// </summary>
		public void CopiarALiquidacionRetroactivo(decimal numVinculacion, DateTime fechaIniCopia, DateTime fechaIniProceso, DateTime fechaIniRetroactivo)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				comando.CommandText = "INSERT INTO LiquidacionRetroactivo_TCL"
					+ " SELECT DISTINCT l.*"
					+ " FROM Liquidacion_TCL l"
					+ " INNER JOIN ProcesoLiquidacionDet_TCL pl ON pl.codnomina = l.codnomina AND pl.codproceso = l.codproceso"
					+ " INNER JOIN ProcesoLiquidacion_TCL p ON p.codnomina = pl.codnomina"
					+ " WHERE l.numvinculacion = " + Motor.CrearParam(comando, "numVinculacion", numVinculacion)
					+ " AND ((pl.fechaini < " + Motor.CrearParam(comando, "fechaIniProceso", fechaIniProceso) + " AND pl.fechafin >= " + Motor.CrearParam(comando, "fechaIniCopia", fechaIniCopia) + ")"
					+ " OR (pl.fechacorte < " + Motor.NombreParam("fechaIniProceso") + " AND pl.fechaCorte >= " + Motor.NombreParam("fechaIniCopia") + ")"
					+ " OR (l.fecha < " + Motor.CrearParam(comando, "fechaIniRetroactivo", fechaIniRetroactivo) + " AND l.fecha >= " + Motor.NombreParam("fechaIniCopia") + "))"
					+ " AND p.estado = 'H'"
					;
				Motor.EjecutarNoQuery(comando);
			}
		}

		/// <summary>
		/// Aggregates settled rows per concept, date, schema and cost center, reports the class as
		/// 'ND' and subtracts 'RI' rows; for example, 100 VN with 30 RI gives 70. codNomina needs
		/// at least six characters for Substring. procesosRetroactivos is written literally into
		/// the IN list, so it needs at least one element.
		/// </summary>
		public DataTable CargarConceptosLiquidacionHistorica(decimal numVinculacion, string codNomina, decimal codProceso, List<int> procesosRetroactivos, DateTime fechaIniRetroactivo, DateTime fechaFinRetroactivo, DateTime fechaIniFrecuencia, DateTime fechaFinFrecuencia)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				DataTable tabla = new DataTable();
				// TKT_1156924: ajustar consulta para traer la informacion de prioridad de descuento a fin de controlar el orden en que se aplican los descuentos en la liquidacion retroactiva
				comando.CommandText = "SELECT"
					+ " L.CODCONCEPTO"
					+ " , C.TIPOCONCEPTO"
					+ " , 'ND' CLASECONCEPTO"
					+ " , L.FECHA"
					+ " , MIN(L.FECHAINI) FECHAINI"
					+ " , SUM(CASE WHEN L.CLASECONCEPTO = 'RI' THEN L.VALOR * (-1) ELSE L.VALOR END) VALOR"
					+ " , L.CODESQUEMA"
					+ " , L.CODCENTROCOSTO"
					+ " , C.PRIORIDADDESCUENTO"
					+ " FROM LIQUIDACION_TCL L"
					+ " INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO"
					+ " INNER JOIN ("
					+ " SELECT CGD.CODCONCEPTO, MIN(CG.CODPROCESO) CODPROCESO"
					+ " FROM CONCEPTOGRUPODET_TCL CGD"
					+ " INNER JOIN CONCEPTOGRUPO_TCL CG ON CGD.CODCONCEPTOGRUPO = CG.CODCONCEPTOGRUPO"
					+ " INNER JOIN PROCESO_TCL P ON CG.CODPROCESO = P.CODPROCESO"
					+ " WHERE P.APLICARETROACTIVO = 'S'"
					+ " AND P.CODPROCESO <> 4"
					+ " GROUP BY CGD.CODCONCEPTO"
					+ " ) P ON l.CODCONCEPTO = P.CODCONCEPTO AND P.CODPROCESO = " + Motor.CrearParam(comando, "codProceso", codProceso)
					+ " LEFT JOIN ("
					+ " SELECT CODNOMINA, CODPROCESO"
					+ " FROM LIQUIDACION_TCL"
					+ " WHERE NUMVINCULACION = " + Motor.CrearParam(comando, "numVinculacion", numVinculacion)
					+ " AND CODNOMINA LIKE " + Motor.CrearParam(comando, "periodo", codNomina.Substring(0, 6)) + " " + Motor.Sql.Concat() + " '%'"
					+ " GROUP BY CODNOMINA, CODPROCESO"
					+ " ) L2 ON P.CODPROCESO = L2.CODPROCESO"
					+ " WHERE L.NUMVINCULACION = " + Motor.NombreParam("numVinculacion")
					+ " AND L.ESTADO = 'H'"
					+ " AND ("
					+ " (L.CODNOMINA = " + Motor.CrearParam(comando, "codNomina", codNomina)
					+ " AND L.CODPROCESO = " + Motor.NombreParam("codProceso")
					+ " AND L.CLASECONCEPTO = 'VN'"
					+ " AND L.FECHA BETWEEN " + Motor.CrearParam(comando, "fechaIniRetroactivo", fechaIniRetroactivo)
					+ " AND " + Motor.CrearParam(comando, "fechaFinRetroactivo", fechaFinRetroactivo)
					+ ")"
					+ " OR (((L.CODNOMINA <> " + Motor.NombreParam("codNomina")
					+ " AND L.NOMINAREF = " + Motor.NombreParam("codNomina")
					+ ") OR (L2.CODNOMINA = " + Motor.NombreParam("codNomina")
					+ " AND L.NOMINAREF IS NULL))"
					+ " AND L.CODPROCESO IN (" + string.Join(",", procesosRetroactivos) + ")"
					+ " AND L.FECHA BETWEEN " + Motor.CrearParam(comando, "fechaIniFrecuencia", fechaIniFrecuencia)
					+ " AND " + Motor.CrearParam(comando, "fechaFinFrecuencia", fechaFinFrecuencia)
					+ ")"
					+ " OR (L.CODNOMINA <> " + Motor.NombreParam("codNomina")
					+ " AND L.CODPROCESO = " + Motor.NombreParam("codProceso")
					+ " AND L.CLASECONCEPTO IN ('RJ','RI')"
					+ " AND L.FECHA BETWEEN " + Motor.NombreParam("fechaIniFrecuencia")
					+ " AND " + Motor.NombreParam("fechaFinFrecuencia")
					+ ")"
					+ ")"
					+ " AND NOT EXISTS ("
					+ " SELECT 1 FROM NOVPERIODICA_TCL NP"
					+ " WHERE NP.NUMVINCULACION = L.NUMVINCULACION"
					+ " AND NP.CODCONCEPTO = L.CODCONCEPTO"
					+ " AND C.TIPOCONCEPTO = 'D'"
					+ " AND NP.FECHAINI <= L.FECHA"
					+ " AND NP.FECHAFIN IS NOT NULL"
					+ " AND NP.FECHAFIN >= L.FECHAINI"
					+ " AND NP.FECHAFIN <= " + Motor.NombreParam("fechaFinRetroactivo")
					+ ")"
					+ " GROUP BY L.CODCONCEPTO, C.TIPOCONCEPTO, L.FECHA, L.CODESQUEMA, L.CODCENTROCOSTO, C.PRIORIDADDESCUENTO";
				Motor.CargarDatos(tabla, comando);
				return tabla;
			}
		}

		/// <summary>
		/// Reads the working table, grouped by concept, class, schema, cost center and the month
		/// and year of FECHA. It sums the column named by campoValor and filters on FECHAINI.
		/// </summary>
		public DataTable CargarConceptosLiquidacionRetroactivo(decimal numVinculacion, string codNomina, decimal codProceso, DateTime fechaIniRetroactivo, string nominaRef = "", string campoValor = "VALOR")
		{
			// The column name is concatenated into the SQL and cannot be a parameter, so only
			// letters, digits and underscore are accepted. "VALOR_AJ" passes, while "VALOR;" or an
			// empty value falls back to VALOR.
			if (string.IsNullOrEmpty(campoValor) || !campoValor.All(ch => char.IsLetterOrDigit(ch) || ch == '_'))
				campoValor = "VALOR";

			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				DataTable tabla = new DataTable();
				comando.CommandText = @"SELECT L.CODCONCEPTO, C.TIPOCONCEPTO, L.CLASECONCEPTO, MAX(L.FECHA) FECHA , MIN(L.FECHAINI) FECHAINI,SUM(L." + campoValor + ") VALOR, L.CODESQUEMA, L.CODCENTROCOSTO, C.PRIORIDADDESCUENTO," + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + "," + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year")) +
					" FROM LIQUIDACIONRETROACTIVO_TCL L INNER JOIN CONCEPTO_TCL C ON C.CODCONCEPTO = L.CODCONCEPTO" +
					" WHERE L.NUMVINCULACION = " + Motor.CrearParam(comando, "numVinculacion", numVinculacion) +
					" AND L.CODNOMINA = " + Motor.CrearParam(comando, "codNomina", codNomina) +
					" AND L.CODPROCESO = " + Motor.CrearParam(comando, "codProceso", codProceso) +
					" AND L.FECHAINI >= " + Motor.CrearParam(comando, "fechaIniRetroactivo", fechaIniRetroactivo);
				// The NOMINAREF filter applies only when nominaRef is non-blank; the empty default
				// reads all references.
				if (!String.IsNullOrWhiteSpace(nominaRef))
					comando.CommandText += " AND L.NOMINAREF = " + Motor.CrearParam(comando, "nominaRef", nominaRef);
				comando.CommandText += " GROUP BY L.CODCONCEPTO, C.TIPOCONCEPTO, L.CLASECONCEPTO, L.CODESQUEMA, L.CODCENTROCOSTO, C.PRIORIDADDESCUENTO, " + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "month")) + "," + Motor.Sql.ConvChar(Motor.Sql.DatePart("L.FECHA", "year"));

				Motor.CargarDatos(tabla, comando);
				return tabla;
			}
		}

		/// <summary>
		/// Returns the concept and class pairs of collection 'LIQRETNOAPL'.
		/// </summary>
		public DataTable ConceptosNoAplica()
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				DataTable tabla = new DataTable();
				comando.CommandText = @"
							SELECT cc.codconcepto, cc.claseconcepto
							FROM ColeccionConcepto_TCL cc
							WHERE cc.codcoleccion = 'LIQRETNOAPL'";
				Motor.CargarDatos(tabla, comando);
				return tabla;
			}
		}

		/// <summary>
		/// Any exception is swallowed, including a missing table or a NUMVINCULACION that cannot be
		/// cast to decimal. The list is returned with whatever rows were added before the failure,
		/// possibly none.
		/// </summary>
		public List<ConceptoLog> ConceptosLog()
		{
			List<ConceptoLog> log = new List<ConceptoLog>();
			try {
				using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
				{
					DataTable tabla = new DataTable();
					comando.CommandText = @"
                    SELECT NUMVINCULACION, CODCONCEPTO, PERIODO
                    FROM CONCEPTOLOG";
					Motor.CargarDatos(tabla, comando);

					if (tabla.Rows.Count > 0)
					{
						for (int i = 0; i < tabla.Rows.Count; i++)
							log.Add(new ConceptoLog { 
								NumVinculacion = (decimal)tabla.Rows[i]["NUMVINCULACION"],
								CodConcepto = tabla.Rows[i]["CODCONCEPTO"].ToString(), 
								Periodo = tabla.Rows[i]["PERIODO"].ToString() 
							});
					}
				}
			}
			catch
			{}
			return log;
		}

		/// <summary>
		/// 0 is passed to LeerEscalar as the fallback value.
		/// </summary>
		public decimal ObtenerCodVinculacionEstado(decimal numVinculacion)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				comando.CommandText = "SELECT codvinculacionestado FROM Vinculacion_TPP"
					+ string.Format(" WHERE numvinculacion = {0}", numVinculacion);
				return Convert.ToDecimal(Motor.LeerEscalar(comando, 0));
			}
		}

		/// <summary>
		/// Deletes only rows of this nómina and process dated on or after fechaIniRetroactivo. The
		/// comparison uses fecha, while CargarConceptosLiquidacionRetroactivo filters on FECHAINI.
		/// </summary>
		public void BorrarLiquidacionRetroactivo(decimal numVinculacion, string codNomina, decimal codProceso, DateTime fechaIniRetroactivo)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				comando.CommandText = string.Format("DELETE FROM LiquidacionRetroactivo_TCL WHERE numvinculacion = {0}", numVinculacion)
					+ " AND codnomina = " + Motor.Sql.Cadena(codNomina)
					+ string.Format(" AND codproceso = {0}", codProceso)
					+ " AND fecha >= " + Motor.Sql.Fecha(fechaIniRetroactivo);
				Motor.EjecutarNoQuery(comando);
			}
		}

		/// <summary>
		/// Counts the vinculación's NovRetroActivo_TCL rows in state 'P'.
		/// </summary>
		public decimal ObtenerConteoretroactivo(decimal numVinculacion, DateTime Fechaini)
		{
			using (IDbCommand comando = Motor.CrearCommand(this.cnBD))
			{
				comando.CommandText = "SELECT count(numvinculacion) FROM NovRetroActivo_TCL"
					+ string.Format(" WHERE numvinculacion = {0}", numVinculacion)
					+ "  and ESTADO = 'P' " 
					;
				return Convert.ToDecimal(Motor.LeerEscalar(comando, 0));
			}
		}
	}
}

/*
 * Reads an employee's employment and salary records so they can be validated, through three kinds
 * of access: LINQ queries over contexts built per call from a connection string, the pensioner
 * context taken from the Motor, and raw SQL run with Dapper on an Oracle connection. The
 * constructor takes its contexts and a connection string from the Motor it receives. The grade and
 * labour-situation lookups open their own context and dispose it before returning. The
 * history-date methods run against the shared pensioner context. The employment history builds one
 * SQL statement with parameters and maps its rows to HistoriaLaboral_MPE.
 */
using Dapper;

using FendaNo.BD.Contexto;
using FendaNo.BD.Contexto.TO;
using FendaNo.Modelo.Particular.PE;
using FendaNo.Modelo.PE;
using FendaNo.Modelo.PP.TO;
using FendaNo.Modelo.Pensionado;

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace FendaNo.BD.PP.TO
{
	public partial class ValidacionInformacionBD_TO : BaseBD
	{
		private FendaNo.BD.Contexto.TO.PPContexto_TO _contextoExterna;
		private FendaNo.BD.Contexto.TO.BDContextoCertificacion_TO _contexto;
		private PensionadoContexto_TO _pensionadoContexto;
		private PensionadoContexto _pensionadoContexto1;
		private readonly IDbConnection _dbConnection;
		/// <summary>
		/// Record types accepted as valid detail rows; the SQL in CargarHistoriaLaboral filters on
		/// the same values with TIPOREG IN (1, 2).
		/// </summary>
		private List<decimal> TIPOREGLISTA = new List<decimal>() { 1, 2 };
		public ValidacionInformacionBD_TO(Motor MotorBD) : base(MotorBD)
		{
			_contextoExterna = MotorBD.PPContexto_TO;
			_contexto = MotorBD.BDContextoCertificacion_TO;
			_pensionadoContexto = MotorBD.PensionadoContexto_TO;
			// The connection is only constructed here, not opened.
			_dbConnection = new Oracle.ManagedDataAccess.Client.OracleConnection(MotorBD.CadenaConexionPEPrestacionContextoTO);
			_pensionadoContexto1 = MotorBD.PensionadoContexto;
		}
		#region METODOS VALIDACION
		/// <summary>
		/// Returns grade and fiscal-effect data from the detail row with the latest FECHAINILIQ
		/// among rows whose FECHAINI is set and whose type is 1 or 2, or null when there is no such
		/// row.
		/// </summary>
		public InformacionEscalafon_TO CargarInformacionEscalafon(decimal codEmpleado, string cadenaConexion)
		{
			// The context is disposed when the using block ends, so the query must be executed
			// inside it, which FirstOrDefault does.
			using (var peContexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
			{
				var query = from VD in peContexto.VinculacionDet_MPP
											where VD.CODEMPLEADO == codEmpleado && VD.FECHAINI != null && TIPOREGLISTA.Contains(VD.TIPOREG)
											orderby VD.FECHAINILIQ descending
											select new InformacionEscalafon_TO
											{
												// The acting grade takes precedence, and the plain
												// grade is used only when GRADOENCARGO is null.
												Grado = VD.GRADOENCARGO ?? VD.GRADO,
												FechaEfectosFiscales = VD.FECHAINI,
												NumeroActoAdministrativo = VD.NUMEROACTOADMINISTRATIVO,
												FechaActoAdministrativo = VD.FECHAACTOADMINISTRATIVO
											};
				return query.FirstOrDefault();
			}
		}
		/// <summary>
		/// Builds the employment history from the UNION of three row sets ordered by FECHAINI:
		/// detail novelty rows, one synthesized 'Retiro' row per confirmed retirement, and one
		/// synthesized 'Vinculacion' row.
		/// </summary>
		public List<HistoriaLaboral_MPE> CargarHistoriaLaboral(Motor motor, decimal codEmpleado, decimal codEntidad, string cadenaConexion)
		{
			try
			{
				// This local connection hides the field of the same name and uses the connection
				// string passed in, not the one from the constructor.
				IDbConnection _dbConnection = new Oracle.ManagedDataAccess.Client.OracleConnection(cadenaConexion);
				List<IDbDataParameter> parametros = new List<IDbDataParameter>();
				// Each CrearParamEF call receives the parametros list, which is later copied into
				// Dapper's parameters, and its returned text is spliced into the SQL; codEntidad
				// and codEmpleado are each passed three times, once per branch. The retirement
				// branch needs RETIROCONFIRMADO = 'S' and uses the retirement date as both
				// FECHAINI and FECHAFIN. It and the vinculacion branch join only the detail row
				// with the greatest FECHAINI of that vinculacion. The vinculacion branch uses the
				// company entry date as FECHAINI and also requires ALIASNUMERO_FRH on CODESQUEMA
				// to return '1', inside the subquery as well. UNION drops rows that are identical.
				string sql = @"
                SELECT
                0 CODHISTORIALABORAL
                , " + motor.Sql.ConvNumber(motor.CrearParamEF(parametros, codEntidad, motor.Certificado.ProveedorBD)) + @" CODENTIDAD
                , VD.VINCULACIONNOVEDAD NOVEDAD
                , VD.ACTOADMINISTRATIVO
                , VD.NUMEROACTOADMINISTRATIVO
                , VD.FECHAACTOADMINISTRATIVO
                , V.POSESIONFECHA
                , VD.FECHAINI
                , VD.FECHAFIN
                , VD.BASICO
                , VD.BASICOENCARGO
                , 'N' ESNOVEDADRETIRO
                , VD.NUMVINCULACION
                , VD.VINCULACIONDET
                , VD.CODEMPLEADO
                , 'N' ESNOVEDADVINCULACION
                , VD.CODVINCULACIONNOVEDAD CODNOVEDAD
                , VD.CODACTOADMINISTRATIVO
                , V.POSESIONCODACTOADMINISTRATIVO
                , V.POSESIONNUMERO
                FROM VINCULACIONDET_VIPP VD
                INNER JOIN VINCULACION_TPP V ON V.NUMVINCULACION = VD.NUMVINCULACION
                WHERE V.CODEMPLEADO = " + motor.CrearParamEF(parametros, codEmpleado, motor.Certificado.ProveedorBD) + @"
                AND V.CODVINCULACIONESTADO IN (1, 2)
                AND VD.TIPOREG IN (1, 2)
                AND VD.FECHAINI IS NOT NULL 
                UNION
                SELECT 
                0 CODHISTORIALABORAL
                , " + motor.Sql.ConvNumber(motor.CrearParamEF(parametros, codEntidad, motor.Certificado.ProveedorBD)) + @" CODENTIDAD
                , 'Retiro' NOVEDAD
                , AA.ACTOADMINISTRATIVO
                , V.RETIRONUMEROACTOADMINISTRATIVO NUMEROACTOADMINISTRATIVO
                , V.RETIROFECHAACTOADMINISTRATIVO FECHAACTOADMINISTRATIVO
                , V.POSESIONFECHA
                , V.RETIROFECHA FECHAINI
                , V.RETIROFECHA FECHAFIN
                , VD.BASICO
                , VD.BASICOENCARGO
                , 'S' ESNOVEDADRETIRO
                , VD.NUMVINCULACION
                , VD.VINCULACIONDET
                , V.CODEMPLEADO
                , 'S' ESNOVEDADVINCULACION
                , 0 CODNOVEDAD
                , V.RETIROCODACTOADMINISTRATIVO CODACTOADMINISTRATIVO
                , V.POSESIONCODACTOADMINISTRATIVO
                , V.POSESIONNUMERO
                FROM VINCULACION_TPP V
                INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO = V.RETIROCODACTOADMINISTRATIVO
                WHERE V.CODEMPLEADO = " + motor.CrearParamEF(parametros, codEmpleado, motor.Certificado.ProveedorBD) + @"
                AND V.RETIROFECHA IS NOT NULL AND V.RETIROCONFIRMADO IS NOT NULL AND V.RETIROCONFIRMADO = 'S'
                AND V.CODVINCULACIONESTADO IN (1, 2)
                AND VD.TIPOREG IN (1, 2)
                AND VD.FECHAINI IS NOT NULL 
                AND VD.FECHAINI = (
                    SELECT MAX(VD2.FECHAINI)
                    FROM VINCULACIONDET_TPP VD2
                    WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION
                    AND VD2.TIPOREG IN (1, 2)
                    AND VD2.FECHAINI IS NOT NULL
                )
                UNION
                SELECT 
                0 CODHISTORIALABORAL
                , " + motor.Sql.ConvNumber(motor.CrearParamEF(parametros, codEntidad, motor.Certificado.ProveedorBD)) + @" CODENTIDAD
                , 'Vinculacion' NOVEDAD
                , AA.ACTOADMINISTRATIVO
                , V.NOMBRAMIENTONUMERO NUMEROACTOADMINISTRATIVO
                , V.NOMBRAMIENTOFECHA FECHAACTOADMINISTRATIVO
                , V.POSESIONFECHA
                , V.FECHAINGRESOEMPRESA FECHAINI
                , V.RETIROFECHA FECHAFIN
                , VD.BASICO
                , VD.BASICOENCARGO
                , 'N' ESNOVEDADRETIRO
                , VD.NUMVINCULACION
                , VD.VINCULACIONDET
                , V.CODEMPLEADO
                , 'S' ESNOVEDADVINCULACION
                , 0 CODNOVEDAD
                , V.NOMBRAMIENTOCODACTOADMIN CODACTOADMINISTRATIVO
                , V.POSESIONCODACTOADMINISTRATIVO
                , V.POSESIONNUMERO
                FROM VINCULACION_TPP V
                INNER JOIN VINCULACIONDET_TPP VD ON V.NUMVINCULACION = VD.NUMVINCULACION
                LEFT JOIN ACTOADMINISTRATIVO_TH AA ON AA.CODACTOADMINISTRATIVO = V.NOMBRAMIENTOCODACTOADMIN
                WHERE V.CODEMPLEADO = " + motor.CrearParamEF(parametros, codEmpleado, motor.Certificado.ProveedorBD) + @"
                AND V.CODVINCULACIONESTADO IN (1, 2)
                AND VD.TIPOREG IN (1, 2)
                AND VD.FECHAINI IS NOT NULL 
                AND " + motor.Sql.Owner() + "ALIASNUMERO_FRH('IXDEDOR_DESQU', " + motor.Sql.ConvChar("VD.CODESQUEMA") + @") = '1'
                AND VD.FECHAINI = (
                    SELECT MAX(VD2.FECHAINI)
                    FROM VINCULACIONDET_TPP VD2
                    WHERE VD2.NUMVINCULACION = VD.NUMVINCULACION
                    AND VD2.TIPOREG IN (1, 2)
                    AND VD2.FECHAINI IS NOT NULL
                    AND " + motor.Sql.Owner() + "ALIASNUMERO_FRH('IXDEDOR_DESQU', " + motor.Sql.ConvChar("VD2.CODESQUEMA") + @") = '1'
                )
                ORDER BY FECHAINI";

				var queryParameters = new DynamicParameters();
				foreach (IDbDataParameter param in parametros)
				{
					// Name, value and DbType are copied so Dapper binds each placeholder with the
					// same type the Motor chose.
					queryParameters.Add(param.ParameterName, param.Value, (DbType)param.DbType);
				}
				// Dapper opens the closed connection for the query and closes it afterwards.
				var empleadosVigencia = _dbConnection.Query<HistoriaLaboral_MPE>(sql, queryParameters).ToList();
				return empleadosVigencia;
			}
			catch (Exception ex)
			{
				// Only the original message is carried into the new exception, prefixed with the
				// entity and the two codes.
				throw new Exception($"Params: {motor.Certificado.Entidad}-{codEmpleado}-{codEntidad}. Error: {ex.Message}");
			}
		}
		/// <summary>
		/// Earliest liquidation date with state "H" for the concept across all of the employee's
		/// vinculaciones, or null when there is none.
		/// </summary>
		public DateTime? HistoriaSalarialFechaMinima(decimal codEmpleado, string codConcepto)
		{
			var query = from l in _pensionadoContexto1.Liquidacion_MCL
									join v in _pensionadoContexto1.Vinculacion_MPP on l.NUMVINCULACION equals v.NUMVINCULACION
									where v.CODEMPLEADO == codEmpleado && l.CODCONCEPTO == codConcepto && l.ESTADO == "H"
									select l.FECHA;

			// Any guards Min, which throws on an empty sequence of a non-nullable type; this
			// issues two queries.
			return query.Any() ? query.Min() : (DateTime?)null;
		}

		/// <summary>
		/// The cut-off is the latest confirmed retirement date. Without one, it is the latest "H"
		/// liquidation date for the concept. For example, an employee with neither gets the current
		/// time.
		/// </summary>
		public DateTime HistoriaSalarialFechaCorte(decimal codEmpleado, string codConcepto)
		{
			var fechaCorte = (from v in _pensionadoContexto1.Vinculacion_MPP
												where v.CODEMPLEADO == codEmpleado && (v.RETIROFECHA != null && v.RETIROCONFIRMADO == 'S')
												select v.RETIROFECHA).Max();

			if (fechaCorte.HasValue)
				return fechaCorte.Value;

			return (from l in _pensionadoContexto1.Liquidacion_MCL
							join v in _pensionadoContexto1.Vinculacion_MPP on l.NUMVINCULACION equals v.NUMVINCULACION
							where v.CODEMPLEADO == codEmpleado && l.CODCONCEPTO == codConcepto && l.ESTADO == "H"
							select (DateTime?)l.FECHA).Max() ?? DateTime.Now;
		}

		/// <summary>
		/// Returns the first situation row for the employee, or null; with no ordering, which row
		/// comes back when several match is not fixed.
		/// </summary>
		public SituacionLaboral_VPP ObtenerSituacionLaboralEmpleado(decimal codEmpleado, string cadenaConexion)
		{
			using (var peContexto = new PEParticularContexto(cadenaConexion, this.Motor.Settings))
			{
				return peContexto.SituacionLaboral_VPP.Where(x => x.CODEMPLEADO == codEmpleado).FirstOrDefault();
			}
		}
		#endregion
	}
}

/*
 * Writes and queries rows of NovVinculacion_TPP for one relation number, NumVinculacion. The
 * constructor prepares fixed insert, update and delete commands on one shared connection.
 * Insertar, Actualizar and Borrar fill those commands' parameters and run them between a
 * permission check and an audit entry. Further helpers read the highest sequence number, delete or
 * restate every row tied to an Origen/DetOrigen pair, and test whether a date range overlaps
 * existing rows. The prepared commands are reused on every call, so one instance rebinds fresh
 * values into the same command objects each time.
 */
using System;
using EVROLIN.HG.BD;

namespace EvbeLio.PP.BD
{
	public class NovVinculacionBD : BaseBD
		{
		/// <summary>
		/// Fuente de datos de NovVinculacion de recursos humanos
		/// </summary>
		private System.Data.IDbConnection cnBD;
		/// <summary>
		/// These command objects are created once in the constructor and all run on cnBD. Each call
		/// rebinds their values instead of rebuilding the SQL.
		/// </summary>
		private System.Data.IDbCommand dcIns;
		private System.Data.IDbCommand dcUpd;
		private System.Data.IDbCommand dcDel;
		private System.Data.IDbCommand dcSel;
		
		/// <summary>
		/// Public values for callers. No method of this class reads them, and the Origen column is
		/// filled only from the Origen arguments.
		/// </summary>
		public static readonly decimal Origen_Ausencias = 2;
		public static readonly decimal Origen_Vacaciones = 4;
		
		/// <summary>
		/// Constructor que inicializa la fuente de datos
		/// </summary>
		public NovVinculacionBD(Motor MotorBD):base(MotorBD)
			{
			// One connection serves the prepared commands and the helpers that build commands on
			// cnBD. SecuenciaNovVinculacion opens a connection of its own instead.
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			
			// Motor.CrearParam registers a named parameter on the command and returns the
			// placeholder text spliced into the SQL. ValorParam later fills it by that same name,
			// so the names used in Insertar, Actualizar and Borrar must match the ones registered
			// here. The three date columns are typed as Date.
			dcIns.CommandText = "Insert into NovVinculacion_TPP" +
				"(NumVinculacion,SecuenciaNovVinculacion,CodVinculacionNovedad,FechaIni,FechaFin,CodActoAdministrativo,ActoAdministrativoFecha,ActoAdministrativoNumero,Origen,DetOrigen, CodSituacionLaboral, ESTADO)" +
				" values(" +
				Motor.CrearParam(dcIns, "NumVinculacion") + "," + 
				Motor.CrearParam(dcIns, "SecuenciaNovVinculacion") + "," + 
				Motor.CrearParam(dcIns, "CodVinculacionNovedad") + "," + 
				Motor.CrearParam(dcIns, "FechaIni", System.Data.DbType.Date) + "," + 
				Motor.CrearParam(dcIns, "FechaFin", System.Data.DbType.Date) + "," + 
				Motor.CrearParam(dcIns, "CodActoAdministrativo") + "," + 
				Motor.CrearParam(dcIns, "ActoAdministrativoFecha", System.Data.DbType.Date) + "," + 
				Motor.CrearParam(dcIns, "ActoAdministrativoNumero") + "," + 
				Motor.CrearParam(dcIns, "Origen") + "," + 
				Motor.CrearParam(dcIns, "DetOrigen") + "," + 
				Motor.CrearParam(dcIns, "CodSituacionLaboral") + "," + 
				Motor.CrearParam(dcIns, "Estado") + ")";
			
			// The row is located by NumVinculacion, FechaIni and SecuenciaNovVinculacion, so
			// FechaIni cannot be changed through this command. CodSituacionLaboral and Estado are
			// not in the SET list and keep their stored values.
			dcUpd.CommandText = "Update NovVinculacion_TPP set " +
				"SecuenciaNovVinculacion=" + Motor.CrearParam(dcUpd, "SecuenciaNovVinculacion") + "," + 
				"CodVinculacionNovedad=" + Motor.CrearParam(dcUpd, "CodVinculacionNovedad") + "," + 
				"FechaFin=" + Motor.CrearParam(dcUpd, "FechaFin", System.Data.DbType.Date) + "," + 
				"CodActoAdministrativo=" + Motor.CrearParam(dcUpd, "CodActoAdministrativo") + "," + 
				"ActoAdministrativoFecha=" + Motor.CrearParam(dcUpd, "ActoAdministrativoFecha", System.Data.DbType.Date) + "," + 
				"ActoAdministrativoNumero=" + Motor.CrearParam(dcUpd, "ActoAdministrativoNumero") + "," + 
				"Origen=" + Motor.CrearParam(dcUpd, "Origen") + ","+ 
				"DetOrigen=" + Motor.CrearParam(dcUpd, "DetOrigen") + 
				" where NumVinculacion=" + Motor.CrearParam(dcUpd, "NumVinculacion") +
				" And FechaIni=" + Motor.CrearParam(dcUpd, "FechaIni", System.Data.DbType.Date) +
				" and SecuenciaNovVinculacion=" + Motor.CrearParam(dcUpd, "SecuenciaNovVinculacion");
			
			// Only NumVinculacion and SecuenciaNovVinculacion pick the row to delete. Unlike the
			// update, FechaIni plays no part here.
			dcDel.CommandText = "Delete from NovVinculacion_TPP where NumVinculacion=" + Motor.CrearParam(dcDel, "NumVinculacion") +
				" and SecuenciaNovVinculacion=" + Motor.CrearParam(dcDel, "SecuenciaNovVinculacion");
			}
		/// <summary>
		/// Libera los recursos
		/// </summary>
		protected override void Dispose(bool disposing)
			{
			// With disposing true, the connection and all four commands are disposed. The fields
			// are cleared in both cases, and the base class is released last.
			if (disposing)
				{
				//* los objetos primitivos se liberan automaticamente */
				cnBD.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				}
			cnBD = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
			}
		/// <summary>
		/// Implementa el patrón de Insertar
		/// </summary>
		public void Insertar(decimal NumVinculacion,decimal SecuenciaNovVinculacion,decimal CodVinculacionNovedad,DateTime FechaIni,object FechaFin,object CodActoAdministrativo,object ActoAdministrativoFecha,object ActoAdministrativoNumero,decimal Origen,decimal DetOrigen,decimal CodSituacionLaboral, object Estado)
			{
		    //Xml de la Inserción		    
			string pXml = " NumVinculacion=" + NumVinculacion.ToString() +
							 " SecuenciaNovVinculacion=" + SecuenciaNovVinculacion.ToString() +
							 " CodVinculacionNovedad=" + CodVinculacionNovedad.ToString() +
							 " FechaIni=" + FechaIni.ToString() +
							 " FechaFin=" + FechaFin.ToString() +
							 "CodActoAdministrativo=" + CodActoAdministrativo.ToString() +
							 " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() +
							 " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString() +
							 " Origen=" + Origen.ToString() +
							 " DetOrigen=" + DetOrigen.ToString();
			// Both permission checks come before any value is bound or the insert runs. The first
			// is the generic insert right on NovVinculacion, the second the check for this
			// particular relation.
			Motor.Seguridad.Permiso("NovVinculacion", "I");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);
			Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcIns, "SecuenciaNovVinculacion", SecuenciaNovVinculacion);
			Motor.ValorParam(dcIns, "CodVinculacionNovedad", CodVinculacionNovedad);
			Motor.ValorParam(dcIns, "FechaIni", FechaIni);
			Motor.ValorParam(dcIns, "FechaFin", FechaFin);
			Motor.ValorParam(dcIns, "CodActoAdministrativo", CodActoAdministrativo);
			Motor.ValorParam(dcIns, "ActoAdministrativoFecha", ActoAdministrativoFecha);
			Motor.ValorParam(dcIns, "ActoAdministrativoNumero", ActoAdministrativoNumero);
			Motor.ValorParam(dcIns, "Origen", Origen);
			Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
			Motor.ValorParam(dcIns, "CodSituacionLaboral", CodSituacionLaboral);
			Motor.ValorParam(dcIns, "Estado", Estado);
			Motor.EjecutarNoQuery(dcIns);
			// The audit call is reached only after EjecutarNoQuery returns. The text built above
			// covers ten values; CodSituacionLaboral and Estado are bound for the insert but do
			// not appear in it.
			Motor.Auditoria.Pista("PP", "NovVinculacion", "I", pXml);
			}
		/// <summary>
		/// Implementa el patrón de Actualizar
		/// </summary>
		public void Actualizar(decimal NumVinculacion,decimal SecuenciaNovVinculacion,decimal CodVinculacionNovedad,DateTime FechaIni,object FechaFin,object CodActoAdministrativo,object ActoAdministrativoFecha,object ActoAdministrativoNumero,decimal Origen,decimal DetOrigen)
			{
		    // Auditoria
		    string pXml = " NumVinculacion=" + NumVinculacion.ToString() +
							 " SecuenciaNovVinculacion=" + SecuenciaNovVinculacion.ToString() +
							 " CodVinculacionNovedad=" + CodVinculacionNovedad.ToString() +
							 " FechaIni=" + FechaIni.ToString() +
							 " FechaFin=" + FechaFin.ToString() +
							 "CodActoAdministrativo=" + CodActoAdministrativo.ToString() +
							 " ActoAdministrativoFecha=" + ActoAdministrativoFecha.ToString() +
							 " ActoAdministrativoNumero=" + ActoAdministrativoNumero.ToString() +
							 " Origen=" + Origen.ToString() +
							 " DetOrigen=" + DetOrigen.ToString();
			// Same order as Insertar: update permission, relation check, binding, execution, then
			// an audit entry. Unlike Insertar's audit call, this one also receives NumVinculacion.
			Motor.Seguridad.Permiso("NovVinculacion", "U");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);
			Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcUpd, "SecuenciaNovVinculacion", SecuenciaNovVinculacion);
			Motor.ValorParam(dcUpd, "CodVinculacionNovedad", CodVinculacionNovedad);
			Motor.ValorParam(dcUpd, "FechaIni", FechaIni);
			Motor.ValorParam(dcUpd, "FechaFin", FechaFin);
			Motor.ValorParam(dcUpd, "CodActoAdministrativo", CodActoAdministrativo);
			Motor.ValorParam(dcUpd, "ActoAdministrativoFecha", ActoAdministrativoFecha);
			Motor.ValorParam(dcUpd, "ActoAdministrativoNumero", ActoAdministrativoNumero);
			Motor.ValorParam(dcUpd, "Origen", Origen);
			Motor.ValorParam(dcUpd, "DetOrigen", DetOrigen);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista(NumVinculacion, "PP", "NovVinculacion", "U", pXml);
			}
		/// <summary>
		/// Implementa el patrón de Borrar
		/// </summary>
		public void Borrar(decimal NumVinculacion,decimal SecuenciaNovVinculacion)
			{
		    //Xml del Borrado
		    string pXml = " NumVinculacion=" + NumVinculacion.ToString() + " SecuenciaNovVinculacion=" + SecuenciaNovVinculacion.ToString();			
			// Only the two keys are recorded in the audit text. The audit call here passes an
			// empty string ahead of that text.
			Motor.Seguridad.Permiso("NovVinculacion", "D");
			Motor.Seguridad.PermisoVinculacion(NumVinculacion);
			Motor.ValorParam(dcDel, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcDel, "SecuenciaNovVinculacion", SecuenciaNovVinculacion);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista(NumVinculacion, "PP", "NovVinculacion", "D", "", pXml);
			}

        /// <summary>
        /// Returns the current MAX of SecuenciaNovVinculacion for the relation, not the next free
        /// value. For example, if the highest stored sequence is 3, this returns 3, and any next
        /// number has to be derived from it. It uses its own connection and command, both disposed
        /// when the method ends, rather than cnBD.
        /// </summary>
        public decimal SecuenciaNovVinculacion(decimal NumVinculacion)
        {
            using (System.Data.IDbConnection cnEje = Motor.CrearConnection())
            using (System.Data.IDbCommand dcEje = Motor.CrearCommand(cnEje))
            {
                dcEje.CommandText = "SELECT MAX(SECUENCIANOVVINCULACION) FROM NOVVINCULACION_TPP WHERE NUMVINCULACION = " +
                                     Motor.CrearParam(dcEje, "NumVinculacion", NumVinculacion);
                // The scalar is converted to text and parsed, so whatever LeerEscalar returns must
                // be in a form decimal.Parse accepts.
                decimal Retorno = decimal.Parse(Motor.LeerEscalar(dcEje, 0).ToString());
                return Retorno;
            }
        }

        /// <summary>
        /// Removes every row of the relation whose Origen and DetOrigen both match, which can be
        /// several rows at once. It makes none of the Seguridad or Auditoria calls that Borrar
        /// makes.
        /// </summary>
        public void BorrarNovedadesOrigen(decimal NumVinculacion, decimal Origen, decimal DetOrigen)
        {
            using (System.Data.IDbCommand dcEje = Motor.CrearCommand(cnBD))
            {
                dcEje.CommandText = "DELETE FROM NovVinculacion_TPP WHERE NumVinculacion = " + Motor.CrearParam(dcEje, "NumVinculacion", NumVinculacion) +
                                    " AND Origen = " + Motor.CrearParam(dcEje, "Origen", Origen) +
                                    " AND DetOrigen = " + Motor.CrearParam(dcEje, "DetOrigen", DetOrigen);
                Motor.EjecutarNoQuery(dcEje);
            }
        }

        /// <summary>
        /// Sets ESTADO on every row of the relation with the given Origen/DetOrigen pair. Setting
        /// it to 'A' takes those rows out of the overlap test in ValidarFechasOcurrencia.
        /// </summary>
        public void ActualizarEstadoNovedad(decimal NumVinculacion, decimal Origen, decimal DetOrigen, string Estado)
        {
            using (System.Data.IDbCommand dcEje = Motor.CrearCommand(cnBD))
            {
                dcEje.CommandText = "UPDATE NOVVINCULACION_TPP SET ESTADO=" + Motor.CrearParam(dcEje, "Estado", Estado) +
                                    " WHERE NUMVINCULACION=" + Motor.CrearParam(dcEje, "NumVinculacion", NumVinculacion) +
                                    " AND ORIGEN=" + Motor.CrearParam(dcEje, "Origen", Origen) +
                                    " AND DETORIGEN=" + Motor.CrearParam(dcEje, "DetOrigen", DetOrigen);
                Motor.EjecutarNoQuery(dcEje);
            }
        }


        /// <summary>
        /// Valida las fechas para las ausencias de las Vacaciones
        /// </summary>
        public bool ValidarFechasOcurrencia(decimal NumVinculacion, DateTime FechaIniOcurrencia, DateTime FechaFinOcurrencia)
        {
            // Returns true when no row of the relation overlaps the new period.
            // Rows whose ESTADO is 'A' are not counted.
            using (System.Data.IDbCommand dcEje = Motor.CrearCommand(cnBD))
            {
                // The three BETWEEN tests catch a stored row whose range holds the new start,
                // holds the new end, or starts inside the new range. For example, a stored 10–20
                // period overlaps a new 5–12 through the end date, and a new 1–30 through its own
                // start. Each date is bound twice under distinct names, because each placeholder
                // gets its own parameter.
                dcEje.CommandText = @"SELECT 
                                                1
                                            FROM 
                                                NOVVINCULACION_TPP 
                                            WHERE
                                                1=1
                                                AND (" + Motor.CrearParam(dcEje, "FechaIniOcurrencia", FechaIniOcurrencia) + @" BETWEEN FECHAINI AND FECHAFIN OR " +
                                              Motor.CrearParam(dcEje, "FechaFinOcurrencia", FechaFinOcurrencia) + @" BETWEEN FECHAINI AND FECHAFIN OR FECHAINI BETWEEN " +
                                              Motor.CrearParam(dcEje, "FechaIniOcurrencia2", FechaIniOcurrencia) + @" AND " +
                                              Motor.CrearParam(dcEje, "FechaFinOcurrencia2", FechaFinOcurrencia) + @")
                                                AND NUMVINCULACION=" + Motor.CrearParam(dcEje, "NumVinculacion", NumVinculacion) + @" AND ESTADO NOT IN('A')";
                // A matching row yields 1, which parses to a nonzero decimal and gives false. Only
                // a result equal to zero returns true.
                decimal Resultado = decimal.Parse(Motor.LeerEscalar(dcEje, 0).ToString());
                if (Resultado.Equals(decimal.Zero))
                    return true;
                else
                    return false;
            }
        }



	}
}

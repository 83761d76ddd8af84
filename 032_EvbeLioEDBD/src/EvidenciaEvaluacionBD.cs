/*
 * Stores and reads evidence entries in EvidenciaEvaluacion_TED, keyed by evaluation, employee and
 * sequence. The constructor prepares parameterized insert, update, delete and select commands on
 * one connection. Insertar, Actualizar, Borrar and Seleccionar each check the table permission for
 * their action letter and the employee permission, bind values to their command, run it and record
 * an audit entry. Seleccionar fills an internal typed data set that DataSource reads. CargarFiltro
 * builds a new query from whichever keys are non-empty and exposes the rows through
 * DataSourceFiltro.
 */
using System.Data;

using EVROLIN.HG.BD;

using EvbeLio.ED.Modelo;



namespace EvbeLio.ED.BD

{
	public class EvidenciaEvaluacionBD:BaseBD

    {

		/// <summary>
		/// Filled by Seleccionar and read back through DataSource.
		/// </summary>
		EvidenciaEvaluacionDs dsEvidenciaEvaluacion;

		IDbCommand dcIns;

		IDbCommand dcUpd;

		IDbCommand dcDel;

		IDbCommand dcSel;

		IDbConnection cnBD;

		IDbDataAdapter daDatos;



		IDbCommand dcSelFiltro;

		IDbDataAdapter daFiltro;

		EvidenciaEvaluacionFltDs dsFiltro;





		public EvidenciaEvaluacionBD(Motor MotorBD) : base(MotorBD)

		{

			dsEvidenciaEvaluacion=new EvidenciaEvaluacionDs();

			

			cnBD = Motor.CrearConnection();

			dcIns=Motor.CrearCommand(cnBD);

			dcUpd=Motor.CrearCommand(cnBD);

			dcDel=Motor.CrearCommand(cnBD);

			dcSel=Motor.CrearCommand(cnBD);

			// The adapter wraps dcSel, so the values Seleccionar binds to dcSel decide what
			// CargarDatos loads.
			daDatos=Motor.CrearDataAdapter(dcSel);







			// Placeholder text comes from Motor.CrearParam, and the methods below bind values
			// under these same names.
			dcIns.CommandText = "Insert into EvidenciaEvaluacion_TED(CodEvaluacion,CodEmpleado,Secuencia,Evidencia) values(" + 

				Motor.CrearParam(dcIns,"CodEvaluacion") + "," + 

				Motor.CrearParam(dcIns,"CodEmpleado") + "," + 

				Motor.CrearParam(dcIns,"Secuencia") + "," + 

				Motor.CrearParam(dcIns,"Evidencia")	+ ")";



			// Only Evidencia changes; the three key columns locate the row.
			dcUpd.CommandText = "Update EvidenciaEvaluacion_TED" + 

				" set Evidencia=" + Motor.CrearParam(dcUpd,"Evidencia") + 

				" where CodEvaluacion=" + Motor.CrearParam(dcUpd,"CodEvaluacion")  + 

				" And CodEmpleado=" + Motor.CrearParam(dcUpd,"CodEmpleado")  + 

				" And Secuencia=" + Motor.CrearParam(dcUpd,"Secuencia") + "";



			dcDel.CommandText = "Delete from EvidenciaEvaluacion_TED " + 

				" where CodEvaluacion=" + Motor.CrearParam(dcDel,"CodEvaluacion")  + 

				" And CodEmpleado=" + Motor.CrearParam(dcDel,"CodEmpleado")  + 

				" And Secuencia=" + Motor.CrearParam(dcDel,"Secuencia")		 + "";



			dcSel.CommandText = "Select CodEvaluacion,CodEmpleado,Secuencia,Evidencia from EvidenciaEvaluacion_TED " + 

				" where CodEvaluacion=" + Motor.CrearParam(dcSel,"CodEvaluacion")  + 

				" And CodEmpleado=" + Motor.CrearParam(dcSel,"CodEmpleado")  + 

				" And Secuencia=" + Motor.CrearParam(dcSel,"Secuencia") + "";

		}



		public void Insertar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,string Evidencia)

		{

            // Evidencia must not be null, because its ToString call here throws before any
            // permission check or write.
            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Evidencia=" + Evidencia.ToString();
			// Both permission checks come before any SQL runs, and the audit entry after
			// EjecutarNoQuery is written only if that call returns without throwing.
			Motor.Seguridad.Permiso("EvidenciaEvaluacion","I");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);

			Motor.ValorParam(dcIns,"CodEvaluacion",CodEvaluacion);

			Motor.ValorParam(dcIns,"CodEmpleado",CodEmpleado);

			Motor.ValorParam(dcIns,"Secuencia",Secuencia);

			Motor.ValorParam(dcIns,"Evidencia",Evidencia);



			Motor.EjecutarNoQuery(dcIns);

            // The Pk text, including the evidence, becomes the audit detail for action I.
            Motor.Auditoria.Pista(CodEvaluacion,"ED", "EvidenciaEvaluacion","I", Pk);


		}



		public void Actualizar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia,string Evidencia)

		{

            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString() + " Evidencia=" + Evidencia.ToString();
			Motor.Seguridad.Permiso("EvidenciaEvaluacion","U");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);

			Motor.ValorParam(dcUpd,"CodEvaluacion",CodEvaluacion);

			Motor.ValorParam(dcUpd,"CodEmpleado",CodEmpleado);

			Motor.ValorParam(dcUpd,"Secuencia",Secuencia);

			Motor.ValorParam(dcUpd,"Evidencia",Evidencia);



			Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista(CodEvaluacion,"ED", "EvidenciaEvaluacion","U", Pk);



		}



		public void Seleccionar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia)

		{

            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString();
			Motor.Seguridad.Permiso("EvidenciaEvaluacion","S");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);
			Motor.ValorParam(dcSel,"CodEvaluacion",CodEvaluacion);

			Motor.ValorParam(dcSel,"CodEmpleado",CodEmpleado);

			Motor.ValorParam(dcSel,"Secuencia",Secuencia);

			// Loads into table EvidenciaEvaluacion_TED of dsEvidenciaEvaluacion, which DataSource
			// returns.
			Motor.CargarDatos(dsEvidenciaEvaluacion,daDatos,"EvidenciaEvaluacion_TED");

            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvidenciaEvaluacion", "S", Pk);


		}



		public void Borrar(decimal CodEvaluacion,decimal CodEmpleado,decimal Secuencia)

		{

            string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " Secuencia=" + Secuencia.ToString();
			Motor.Seguridad.Permiso("EvidenciaEvaluacion","D");
			Motor.Seguridad.PermisoEmpleado(CodEmpleado);

			Motor.ValorParam(dcDel,"CodEvaluacion",CodEvaluacion);

			Motor.ValorParam(dcDel,"CodEmpleado",CodEmpleado);

			Motor.ValorParam(dcDel,"Secuencia",Secuencia);

			Motor.EjecutarNoQuery(dcDel);


            Motor.Auditoria.Pista(CodEvaluacion, "ED", "EvidenciaEvaluacion", "D", Pk);


		}



		public DataTable DataSource

		{

			get{return dsEvidenciaEvaluacion.Tables["EvidenciaEvaluacion_TED"];}

		}

		

		/// <summary>
		/// Neither argument may be null, since ToString is called on both; an empty string drops
		/// that condition, so two empty values select every row.
		/// </summary>
		public void CargarFiltro(object CodEvaluacion, object CodEmpleado)

		{

			string Condicion="";

			string Concatenador=" Where ";

			string Pk = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString();
			Motor.Seguridad.Permiso("EvidenciaEvaluacion","S");
			// The employee permission is checked only when CodEmpleado reads as a number, so an
			// empty CodEmpleado skips it.
			if(EVROLIN.HG.Comun.Validar.EsNumero(CodEmpleado.ToString()))
				Motor.Seguridad.PermisoEmpleado(decimal.Parse(CodEmpleado.ToString()));



			string CommandText;



			CommandText="SELECT " +

				"CodEvaluacion" +

				", CodEmpleado" +

				", Secuencia" +

				", Evidencia" +

				" FROM EvidenciaEvaluacion_TED";



			// Concatenador starts as Where and becomes And after the first condition; with
			// CodEvaluacion 15 and an empty CodEmpleado, the query ends in Where CodEvaluacion=
			// followed by the Motor.Sql.Numero text for 15.
			if(CodEvaluacion.ToString() != "")

			{

				Condicion = Condicion + Concatenador + "CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());				

				Concatenador=" And ";

			}

			if(CodEmpleado.ToString() != "")

			{

				Condicion = Condicion + Concatenador + "CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString());				

				Concatenador=" And ";

			}







			// A new command, data set and adapter are built on each call, so DataSourceFiltro
			// shows only the latest filter.
			dcSelFiltro=Motor.CrearCommand(cnBD);

			dsFiltro=new EvidenciaEvaluacionFltDs();

			daFiltro=Motor.CrearDataAdapter(dcSelFiltro);

			dcSelFiltro.CommandText = CommandText + Condicion;

			Motor.CargarDatos(dsFiltro,daFiltro,"Filtro");

			// The audit entry needs a numeric evaluation code, so it is written only when
			// CodEvaluacion is non-empty.
			if(CodEvaluacion.ToString() != "")
				Motor.Auditoria.Pista(decimal.Parse(CodEvaluacion.ToString()), "ED", "EvidenciaEvaluacion", "S", Pk);



		}



		public DataTable DataSourceFiltro

		{

			// dsFiltro stays null until CargarFiltro runs, so reading this property earlier
			// throws.
			get{return dsFiltro.Tables["Filtro"];}

		}



	}

}

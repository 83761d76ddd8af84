/*
 * Stores accident-at-work reports in the ACCIDENTETRABAJO_TSS table, together with two child
 * tables that hold witnesses and additional items linked to a report through CODREPORTE. The
 * constructor opens one connection from the Motor and prepares the main-table insert, update,
 * delete and single-row select with fixed SQL. After that, Insertar, Actualizar, Borrar and
 * Seleccionar only bind values to those commands. The child-table methods work differently: they
 * rewrite the text and parameters of shared commands on every call, so calls on one instance must
 * not overlap. Each operation checks permission through Motor.Seguridad.Permiso, runs through the
 * Motor and, except the child-table loads, records an audit entry through Motor.Auditoria.Pista.
 * Loaded rows land in dsPrincipal under a table name, and the matching DataSource property reads
 * them back, so a load call must come before that property is read.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Derives from BaseBD, whose constructor receives the Motor; every method here relies on that
	/// Motor property for permission checks, parameter creation, execution, data loading and
	/// auditing.
	/// </summary>
	public class ReporteAccidenteBD:BaseBD
	{
		/// <summary>
		/// In-memory dataset that receives every load. Seleccionar fills ACCIDENTETRABAJO_TSS,
		/// CargarTestigo fills ACCIDENTETRABAJOTES_TSS and CargarAdicional fills
		/// ACCIDENTETRABAJOADI_TSS, and the three DataSource properties read those same table names
		/// back.
		/// </summary>
		private ReporteAccidenteDs dsPrincipal;
		/// <summary>
		/// Insert command for the main table. Its text and named parameters are fixed in the
		/// constructor, and Insertar only assigns values to them.
		/// </summary>
		private IDbCommand dcIns;
		/// <summary>
		/// Shared working command for the child tables. InsertarTestigo, EliminarTestigo,
		/// InsertarAdicional and EliminarAdicional each clear its parameters and replace its text
		/// before running it.
		/// </summary>
		private IDbCommand dcInsDatos;
		/// <summary>
		/// Update command whose SET list covers every column except the key, with CODREGISTRO in
		/// the WHERE clause.
		/// </summary>
		private IDbCommand dcUpd;
		/// <summary>
		/// Delete command that removes main-table rows matching one CODREGISTRO.
		/// </summary>
		private IDbCommand dcDel;
		/// <summary>
		/// Single-row select. It is the select command of daDatos, so binding its key and then
		/// filling daDatos loads one report.
		/// </summary>
		private IDbCommand dcSel;
		/// <summary>
		/// Select command wrapped by daDatosFecha. CargarTestigo and CargarAdicional both overwrite
		/// its text and parameters on each call.
		/// </summary>
		private IDbCommand dcSelFechas;
        /// <summary>
        /// Created on cnBD in the constructor and wrapped by daDatosCC.
        /// </summary>
        private IDbCommand dcSelCC;
        /// <summary>
        /// Created on cnBD in the constructor and wrapped by daSelGeneral.
        /// </summary>
        private IDbCommand dcSelGeneral;
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// The single connection that every command created in the constructor is bound to, and
        /// also each command returned by CargarFiltro.
        /// </summary>
        private IDbConnection cnBD;
		/// <summary>
		/// Adapter over dcSel, filled by Seleccionar.
		/// </summary>
		private IDbDataAdapter daDatos;
		/// <summary>
		/// Adapter over dcSelFechas, reused by both child-table loads; the table name passed to
		/// CargarDatos keeps their results apart inside dsPrincipal.
		/// </summary>
		private IDbDataAdapter daDatosFecha;
		private IDbDataAdapter daDatosCC;
		private IDbDataAdapter daFiltro;
		/// <summary>
		/// Public dataset read by DataSourceFiltro, which looks up a table named Filtro in it.
		/// </summary>
		public DataSet dsFiltro;
		private IDbDataAdapter daSelGeneral;
		//---------------------------------------------------------------------------------------------------
		public ReporteAccidenteBD(Motor MotorBD):base(MotorBD)
		{
			dsPrincipal=new ReporteAccidenteDs();
			// One connection is created here, and every command below is bound to it, so all of
			// them work against the same connection object.
			cnBD=Motor.CrearConnection();
			dcIns=Motor.CrearCommand(cnBD);
			dcInsDatos=Motor.CrearCommand(cnBD);
			dcUpd=Motor.CrearCommand(cnBD);
			dcDel=Motor.CrearCommand(cnBD);
			dcSel=Motor.CrearCommand(cnBD);
			dcSelFechas=Motor.CrearCommand(cnBD);
			dcSelCC=Motor.CrearCommand(cnBD);			
			dcSelGeneral =Motor.CrearCommand(cnBD);

			// Each adapter wraps one command, so changing that command's text or parameters later
			// changes what the adapter loads.
			daDatos=Motor.CrearDataAdapter(dcSel);
			daDatosFecha=Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC=Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral=Motor.CrearDataAdapter(dcSelGeneral);
			
			//---------------------------------------
			//Prepara los comandos para la Insercion
			//---------------------------------------
			dcIns.CommandText="Insert into ACCIDENTETRABAJO_TSS(CodRegistro, CodSeccional, NombreEmpresa, NITEmpresa, ActividadEconomica, CodigoCIIU, DireccionEmpresa, TelefonoEmpresa, CodCiudad, CodEdificio, FechaInvestigacion, Clasificacion, Gravidez, ReporteFurat, SoporteReporte, CodEmpleado, RelacionLaboral, FechaOcurrencia, DiaEvento, RangoHora,  JornadaOcurreEvento,  TiempoLaboradoPrevioACC,  LugarACC,  LugarACCObs,  LesionTipo,  LesionTipoObs, TipoAccidente, LaborRealizando, DescripcionEvento, ComoPrevenir, ParteCuerpo, DiasIncapacidad, ClasificacionPeligro, DescripcionPeligro, DescripcionPeligro2, ActosInseguros1, ActosInseguros2, CondicionesInseguras1, CondicionesInseguras2, FactoresPersonales1, FactoresPersonales2, FactoresTrabajo1, FactoresTrabajo2, IdentificacionJefe, IdentificacionCopasst, CoordinadorSST, TrabajadorAccidentado, ProfesionalSST, FechaSeguimiento, GeneraPCL, PorcentajePCL, Observaciones, TipoEvento, LicenciaProfesional, NombreProfesional, CargoProfesional, NumIncapacidad, GeneraAccion) "+
			"values("+Motor.CrearParam(dcIns,"CodRegistro")+","+Motor.CrearParam(dcIns,"CodSeccional")+","+Motor.CrearParam(dcIns,"NombreEmpresa")+","+Motor.CrearParam(dcIns,"NITEmpresa")+","+Motor.CrearParam(dcIns,"ActividadEconomica")+","+Motor.CrearParam(dcIns,"CodigoCIIU")+","+Motor.CrearParam(dcIns,"DireccionEmpresa")+","+Motor.CrearParam(dcIns,"TelefonoEmpresa")+","+Motor.CrearParam(dcIns,"CodCiudad")+","+Motor.CrearParam(dcIns,"CodEdificio")+","+Motor.CrearParam(dcIns,"FechaInvestigacion")+","+Motor.CrearParam(dcIns,"Clasificacion")+","+Motor.CrearParam(dcIns,"Gravidez")+","+Motor.CrearParam(dcIns,"ReporteFurat")+","+Motor.CrearParam(dcIns,"SoporteReporte")+","+Motor.CrearParam(dcIns,"CodEmpleado")+","+Motor.CrearParam(dcIns,"RelacionLaboral")+","+Motor.CrearParam(dcIns,"FechaOcurrencia")+","+Motor.CrearParam(dcIns,"DiaEvento")+","+Motor.CrearParam(dcIns,"RangoHora")+","+ Motor.CrearParam(dcIns,"JornadaOcurreEvento")+","+ Motor.CrearParam(dcIns,"TiempoLaboradoPrevioACC")+","+ Motor.CrearParam(dcIns,"LugarACC")+","+ Motor.CrearParam(dcIns,"LugarACCObs")+","+ Motor.CrearParam(dcIns,"LesionTipo")+","+ Motor.CrearParam(dcIns,"LesionTipoObs")+","+Motor.CrearParam(dcIns,"TipoAccidente")+","+Motor.CrearParam(dcIns,"LaborRealizando")+","+Motor.CrearParam(dcIns,"DescripcionEvento")+","+Motor.CrearParam(dcIns,"ComoPrevenir")+","+Motor.CrearParam(dcIns,"ParteCuerpo")+","+Motor.CrearParam(dcIns,"DiasIncapacidad")+","+Motor.CrearParam(dcIns,"ClasificacionPeligro")+","+Motor.CrearParam(dcIns,"DescripcionPeligro")+","+Motor.CrearParam(dcIns,"DescripcionPeligro2")+","+Motor.CrearParam(dcIns,"ActosInseguros1")+","+Motor.CrearParam(dcIns,"ActosInseguros2")+","+Motor.CrearParam(dcIns,"CondicionesInseguras1")+","+Motor.CrearParam(dcIns,"CondicionesInseguras2")+","+Motor.CrearParam(dcIns,"FactoresPersonales1")+","+Motor.CrearParam(dcIns,"FactoresPersonales2")+","+Motor.CrearParam(dcIns,"FactoresTrabajo1")+","+Motor.CrearParam(dcIns,"FactoresTrabajo2")+","+Motor.CrearParam(dcIns,"IdentificacionJefe")+","+Motor.CrearParam(dcIns,"IdentificacionCopasst")+","+Motor.CrearParam(dcIns,"CoordinadorSST")+","+Motor.CrearParam(dcIns,"TrabajadorAccidentado")+","+Motor.CrearParam(dcIns,"ProfesionalSST")+","+Motor.CrearParam(dcIns,"FechaSeguimiento")+","+Motor.CrearParam(dcIns,"GeneraPCL")+","+Motor.CrearParam(dcIns,"PorcentajePCL")+","+Motor.CrearParam(dcIns,"Observaciones")+","+Motor.CrearParam(dcIns,"TipoEvento")+","+Motor.CrearParam(dcIns,"LicenciaProfesional")+","+Motor.CrearParam(dcIns,"NombreProfesional")+","+Motor.CrearParam(dcIns,"CargoProfesional")+","+Motor.CrearParam(dcIns,"NumIncapacidad")+","+Motor.CrearParam(dcIns,"GeneraAccion")+")";

			//--------------------------------------------
			//Prepara los comandos para la Actualización
			//--------------------------------------------
			dcUpd.CommandText="Update ACCIDENTETRABAJO_TSS set CodSeccional="+Motor.CrearParam(dcUpd,"CodSeccional")+", CodCiudad="+Motor.CrearParam(dcUpd,"CodCiudad")+", NombreEmpresa="+Motor.CrearParam(dcUpd,"NombreEmpresa")+", NITEmpresa="+Motor.CrearParam(dcUpd,"NITEmpresa")+", ActividadEconomica="+Motor.CrearParam(dcUpd,"ActividadEconomica")+", CodigoCIIU="+Motor.CrearParam(dcUpd,"CodigoCIIU")+", DireccionEmpresa="+Motor.CrearParam(dcUpd,"DireccionEmpresa")+", TelefonoEmpresa="+Motor.CrearParam(dcUpd,"TelefonoEmpresa")+", CodEdificio="+Motor.CrearParam(dcUpd,"CodEdificio")+", FechaInvestigacion="+Motor.CrearParam(dcUpd,"FechaInvestigacion")+", Clasificacion="+Motor.CrearParam(dcUpd,"Clasificacion")+", Gravidez="+Motor.CrearParam(dcUpd,"Gravidez")+", ReporteFurat="+Motor.CrearParam(dcUpd,"ReporteFurat")+", SoporteReporte="+Motor.CrearParam(dcUpd,"SoporteReporte")+", CodEmpleado="+Motor.CrearParam(dcUpd,"CodEmpleado")+", RelacionLaboral="+Motor.CrearParam(dcUpd,"RelacionLaboral")+", FechaOcurrencia="+Motor.CrearParam(dcUpd,"FechaOcurrencia")+", DiaEvento="+Motor.CrearParam(dcUpd,"DiaEvento")+", RangoHora="+Motor.CrearParam(dcUpd,"RangoHora")+", JornadaOcurreEvento="+Motor.CrearParam(dcUpd,"JornadaOcurreEvento")+",TiempoLaboradoPrevioACC="+ Motor.CrearParam(dcUpd,"TiempoLaboradoPrevioACC")+",LugarACC="+Motor.CrearParam(dcUpd,"LugarACC")+",LugarACCObs="+Motor.CrearParam(dcUpd,"LugarACCObs")+",LesionTipo="+Motor.CrearParam(dcUpd,"LesionTipo")+",LesionTipoObs="+Motor.CrearParam(dcUpd,"LesionTipoObs")+",TipoAccidente="+Motor.CrearParam(dcUpd,"TipoAccidente")+", LaborRealizando="+Motor.CrearParam(dcUpd,"LaborRealizando")+", DescripcionEvento="+Motor.CrearParam(dcUpd,"DescripcionEvento")+", ComoPrevenir="+Motor.CrearParam(dcUpd,"ComoPrevenir")+", ParteCuerpo="+Motor.CrearParam(dcUpd,"ParteCuerpo")+", DiasIncapacidad="+Motor.CrearParam(dcUpd,"DiasIncapacidad")+", ClasificacionPeligro="+Motor.CrearParam(dcUpd,"ClasificacionPeligro")+", DescripcionPeligro="+Motor.CrearParam(dcUpd,"DescripcionPeligro")+", DescripcionPeligro2="+Motor.CrearParam(dcUpd,"DescripcionPeligro2")+", ActosInseguros1="+Motor.CrearParam(dcUpd,"ActosInseguros1")+", ActosInseguros2="+Motor.CrearParam(dcUpd,"ActosInseguros2")+", CondicionesInseguras1="+Motor.CrearParam(dcUpd,"CondicionesInseguras1")+", CondicionesInseguras2="+Motor.CrearParam(dcUpd,"CondicionesInseguras2")+", FactoresPersonales1="+Motor.CrearParam(dcUpd,"FactoresPersonales1")+", FactoresPersonales2="+Motor.CrearParam(dcUpd,"FactoresPersonales2")+", FactoresTrabajo1="+Motor.CrearParam(dcUpd,"FactoresTrabajo1")+", FactoresTrabajo2="+Motor.CrearParam(dcUpd,"FactoresTrabajo2")+", IdentificacionJefe="+Motor.CrearParam(dcUpd,"IdentificacionJefe")+", IdentificacionCopasst="+Motor.CrearParam(dcUpd,"IdentificacionCopasst")+", CoordinadorSST="+Motor.CrearParam(dcUpd,"CoordinadorSST")+", TrabajadorAccidentado="+Motor.CrearParam(dcUpd,"TrabajadorAccidentado")+", ProfesionalSST="+Motor.CrearParam(dcUpd,"ProfesionalSST")+", FechaSeguimiento="+Motor.CrearParam(dcUpd,"FechaSeguimiento")+", GeneraPCL="+Motor.CrearParam(dcUpd,"GeneraPCL")+", PorcentajePCL="+Motor.CrearParam(dcUpd,"PorcentajePCL")+", Observaciones="+Motor.CrearParam(dcUpd,"Observaciones")+", TipoEvento="+Motor.CrearParam(dcUpd,"TipoEvento")+", LicenciaProfesional="+Motor.CrearParam(dcUpd,"LicenciaProfesional")+", NombreProfesional="+Motor.CrearParam(dcUpd,"NombreProfesional")+", CargoProfesional="+Motor.CrearParam(dcUpd,"CargoProfesional")+", NumIncapacidad="+Motor.CrearParam(dcUpd,"NumIncapacidad")+", GeneraAccion="+Motor.CrearParam(dcUpd,"GeneraAccion")+" where CODREGISTRO="+Motor.CrearParam(dcUpd,"CODREGISTRO");
			//--------------------------------------------
			//Prepara los comandos para el borrado
			//--------------------------------------------
			dcDel.CommandText="Delete from ACCIDENTETRABAJO_TSS  where CODREGISTRO="+Motor.CrearParam(dcDel,"CODREGISTRO");

			//---------------------------------------------
			//Prepara el comando para cargar un solo registro
			//--------------------------------------------
			dcSel.CommandText="Select CodRegistro, CodSeccional, NombreEmpresa, NITEmpresa, ActividadEconomica, CodigoCIIU, DireccionEmpresa, TelefonoEmpresa, CodCiudad, CodEdificio, FechaInvestigacion, Clasificacion, Gravidez, ReporteFurat, SoporteReporte, CodEmpleado, RelacionLaboral, FechaOcurrencia, DiaEvento, RangoHora, JornadaOcurreEvento,  TiempoLaboradoPrevioACC,  LugarACC,  LugarACCObs,  LesionTipo,  LesionTipoObs, TipoAccidente, LaborRealizando, DescripcionEvento, ComoPrevenir, ParteCuerpo, DiasIncapacidad, ClasificacionPeligro, DescripcionPeligro, DescripcionPeligro2, ActosInseguros1, ActosInseguros2, CondicionesInseguras1, CondicionesInseguras2, FactoresPersonales1, FactoresPersonales2, FactoresTrabajo1, FactoresTrabajo2, IdentificacionJefe, IdentificacionCopasst, CoordinadorSST, TrabajadorAccidentado, ProfesionalSST, FechaSeguimiento, GeneraPCL, PorcentajePCL, Observaciones, TipoEvento, LicenciaProfesional, NombreProfesional, CargoProfesional, NumIncapacidad, GeneraAccion from ACCIDENTETRABAJO_TSS  where CODREGISTRO="+Motor.CrearParam(dcSel,"CODREGISTRO");
		}
		//---------------------------------------------------------------------------------------------------------------
		protected override void Dispose(bool disposing)
		{
			// Managed objects are disposed only when disposing is true. The nulling below runs in
			// both cases, so any later call that reaches one of these fields throws
			// NullReferenceException.
			if (disposing)
			{
				cnBD.Dispose();
				dsPrincipal.Dispose();
				dcIns.Dispose();
				dcInsDatos.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				dcSelFechas.Dispose();
				dcSelCC .Dispose();
			}
			cnBD=null;
			dsPrincipal=null;
			dcIns=null;
			dcInsDatos=null;
			dcUpd=null;
			dcDel=null;
			dcSel=null;
			dcSelFechas=null;
			dcSelCC =null;
			// Base cleanup runs last, after this class has released its own fields.
			base.Dispose(disposing);	
		}
		#region Testigos
		/// <summary>
		/// Adds one witness row linked to a report through CODREPORTE, which receives the
		/// oCodigoGrupo argument. All five arguments must be non-null, because each one has
		/// ToString called on it for the audit text; DBNull.Value is accepted.
		/// </summary>
		public void InsertarTestigo(object oCodigoRegistro,object oCodigoGrupo,object oIdentificacion,object oNombre,object oCargo)
		{
			// Permission is checked before the shared command is touched or run.
			Motor.Seguridad.Permiso("ACCIDENTETRABAJOTES_TSS ","I");			
			// Clearing is required because dcInsDatos is shared by four methods. Without it,
			// parameters left by an earlier insert or delete on either child table would stay in
			// the collection alongside the new ones.
			dcInsDatos.Parameters.Clear();
			// The three-argument CrearParam receives its value directly, unlike the constructor's
			// two-argument calls that ValorParam fills later. Its return value is the placeholder
			// spliced into the SQL, which is why the text and the parameters are rebuilt together.
			dcInsDatos.CommandText="INSERT INTO ACCIDENTETRABAJOTES_TSS (CODREGISTRO, CODREPORTE, IDENTIFICACION, NOMBRE, CARGO) "+
				" VALUES ("+Motor.CrearParam(dcInsDatos,"CODREGISTRO",oCodigoRegistro)+", "+Motor.CrearParam(dcInsDatos,"CODREPORTE",oCodigoGrupo)+", "+Motor.CrearParam(dcInsDatos,"IDENTIFICACION",oIdentificacion)+", "+Motor.CrearParam(dcInsDatos,"NOMBRE",oNombre)+", "+Motor.CrearParam(dcInsDatos,"CARGO",oCargo)+")";

			// Runs the insert; the audit entry below is written only if this call returns
			// normally.
			Motor.EjecutarNoQuery(dcInsDatos);
			// In the audit text, the oCodigoGrupo value appears under the label CODINVESTIGACION,
			// although the column it was written to is CODREPORTE.
			string vDetallle=String.Format("CODREGISTRO={0},CODINVESTIGACION={1},IDENTIFICACION={2},NOMBRE={3},CARGO={4}",
				oCodigoRegistro.ToString(),oCodigoGrupo.ToString(),oIdentificacion.ToString(),oNombre.ToString(),oCargo.ToString());
			// The audit call takes the fixed first argument SO, the table name, the operation
			// letter (I, U, D or S in this class) and the detail string.
			Motor.Auditoria.Pista("SO","ACCIDENTETRABAJOTES_TSS ","I",vDetallle);
		}
		/// <summary>
		/// Loads all witness rows of one report, selected by CODREPORTE, into dsPrincipal's
		/// ACCIDENTETRABAJOTES_TSS table, where DataSourceTestigo reads them. Unlike Seleccionar,
		/// this writes no audit entry.
		/// </summary>
		public void CargarTestigo(decimal oCodGrupo)
		{			
			Motor.Seguridad.Permiso("ACCIDENTETRABAJOTES_TSS","S");			
			// daDatosFecha is shared with CargarAdicional, so the old parameters and text are
			// discarded before this query is set.
			daDatosFecha.SelectCommand.Parameters.Clear();
			daDatosFecha.SelectCommand.CommandText="SELECT CODREGISTRO, CODREPORTE, IDENTIFICACION, NOMBRE, CARGO from  ACCIDENTETRABAJOTES_TSS t1 " +
				"where CODREPORTE = "+Motor.CrearParam(daDatosFecha.SelectCommand,"CODREPORTE",oCodGrupo)+"";

			// The table name given here is the one DataSourceTestigo looks up; changing one
			// requires changing the other.
			Motor.CargarDatos(dsPrincipal,daDatosFecha,"ACCIDENTETRABAJOTES_TSS");			
		}
		/// <summary>
		/// Returns the table that CargarTestigo fills.
		/// </summary>
		public DataTable DataSourceTestigo
		{
			get{return dsPrincipal.Tables["ACCIDENTETRABAJOTES_TSS"];}
		}
		/// <summary>
		/// Deletes one witness row by its own CODREGISTRO, not every witness of a report.
		/// oCodRegistro must be non-null for the audit text.
		/// </summary>
		public void EliminarTestigo(object oCodRegistro)
		{
			Motor.Seguridad.Permiso("ACCIDENTETRABAJOTES_TSS ","D");			
			// The shared command is reset for the same reason as in InsertarTestigo.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText="DELETE FROM ACCIDENTETRABAJOTES_TSS  WHERE CODREGISTRO = "+Motor.CrearParam(dcInsDatos,"CODREGISTRO",oCodRegistro);
			Motor.EjecutarNoQuery(dcInsDatos);
			// Only the key is recorded, because the deleted row's other values are not read here.
			string vDetallle=String.Format("CODREGISTRO={0}",oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO","ACCIDENTETRABAJOTES_TSS ","D",vDetallle);
		}
		#endregion

		#region Adicionales
		/// <summary>
		/// Adds one additional-item row for a report. oCodTipo is the code that CargarAdicional
		/// later joins to ACCIDENTETRABAJOPARAMETRO_TSS.CODREGISTRO, and oTipo is the category
		/// value CargarAdicional filters on. Every argument must be non-null for the audit text.
		/// </summary>
		public void InsertarAdicional(object oCodigoRegistro,object oCodigoGrupo,object oCodTipo, object oTipo)
		{
			Motor.Seguridad.Permiso("ACCIDENTETRABAJOADI_TSS ","I");			
			// The shared dcInsDatos is reset, which is needed for the same reason as in
			// InsertarTestigo.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText="INSERT INTO ACCIDENTETRABAJOADI_TSS (CODREGISTRO, CODREPORTE, CODTIPO, TIPO) "+
				" VALUES ("+Motor.CrearParam(dcInsDatos,"CODREGISTRO",oCodigoRegistro)+", "+Motor.CrearParam(dcInsDatos,"CODREPORTE",oCodigoGrupo)+", "+Motor.CrearParam(dcInsDatos,"CODTIPO",oCodTipo)+", "+Motor.CrearParam(dcInsDatos,"TIPO",oTipo)+")";

			Motor.EjecutarNoQuery(dcInsDatos);
			string vDetallle=String.Format("CODREGISTRO={0},CODREPORTE={1},CODTIPO={2},TIPO={3}",
				oCodigoRegistro.ToString(),oCodigoGrupo.ToString(),oCodTipo.ToString(),oTipo.ToString());
			Motor.Auditoria.Pista("SO","ACCIDENTETRABAJOADI_TSS ","I",vDetallle);
		}
		/// <summary>
		/// Loads the additional items of one report and one TIPO, with each row's DETALLE taken
		/// from the parameter table's VALOR. Because of the inner join, a row whose CODTIPO has no
		/// matching parameter CODREGISTRO is left out. Example: with oCodGrupo 7 and Tipo X, only
		/// rows with CODREPORTE 7 and TIPO X that have a matching parameter row come back.
		/// </summary>
		public void CargarAdicional(decimal oCodGrupo, string Tipo)
		{			
			Motor.Seguridad.Permiso("ACCIDENTETRABAJOADI_TSS","S");			
			// Shared with CargarTestigo; each of them resets the command before use.
			daDatosFecha.SelectCommand.Parameters.Clear();
			// t2.VALOR is aliased DETALLE, so readers of DataSourceAdicional find that value in a
			// column named DETALLE.
			daDatosFecha.SelectCommand.CommandText="SELECT t1.CODREGISTRO, t1.CODREPORTE, t1.CODTIPO, t1.TIPO, t2.VALOR DETALLE from  ACCIDENTETRABAJOADI_TSS t1\r\n" +
				"INNER JOIN ACCIDENTETRABAJOPARAMETRO_TSS t2 ON (t1.CODTIPO = t2.CODREGISTRO)\r\n" +
				"where t1.TIPO = "+Motor.CrearParam(daDatosFecha.SelectCommand,"TIPO",Tipo)+" AND t1.CODREPORTE = "+Motor.CrearParam(daDatosFecha.SelectCommand,"CODREPORTE",oCodGrupo)+"";

			// The target table name must match the one DataSourceAdicional looks up.
			Motor.CargarDatos(dsPrincipal,daDatosFecha,"ACCIDENTETRABAJOADI_TSS");			
		}
		/// <summary>
		/// Returns the table that CargarAdicional fills.
		/// </summary>
		public DataTable DataSourceAdicional
		{
			get{return dsPrincipal.Tables["ACCIDENTETRABAJOADI_TSS"];}
		}
		/// <summary>
		/// Deletes one additional-item row by its own CODREGISTRO. oCodRegistro must be non-null
		/// for the audit text.
		/// </summary>
		public void EliminarAdicional(object oCodRegistro)
		{
			Motor.Seguridad.Permiso("ACCIDENTETRABAJOADI_TSS ","D");			
			// The shared command is reset before it is reused for this delete.
			dcInsDatos.Parameters.Clear();
			dcInsDatos.CommandText="DELETE FROM ACCIDENTETRABAJOADI_TSS  WHERE CODREGISTRO = "+Motor.CrearParam(dcInsDatos,"CODREGISTRO",oCodRegistro);
			Motor.EjecutarNoQuery(dcInsDatos);
			string vDetallle=String.Format("CODREGISTRO={0}",oCodRegistro.ToString());
			Motor.Auditoria.Pista("SO","ACCIDENTETRABAJOADI_TSS ","D",vDetallle);
		}
		#endregion

		///<summary>Agregar un nuevo registro a la tabla ACCIDENTETRABAJO_TSS</summary>
		//---------------------------------------------------------------------------------------------------------------
		public void Insertar(object CodRegistro, object CodSeccional, object NombreEmp, object Nit, object ActEconomica, object CodCIIU, object Direccion, object oTelefono, object CodCiudad, object CodEdificio, object FechaInvestigacion, object Clasificacion, object Gravidez, object ReporteFurat, object SoporteReporte, object CodEmpleado, object RelacionLaboral, object FechaOcurrencia, object DiaEvento, object RangoHora, object JornadaOcurreEvento,object TiempoLaboradoPrevioACC,object LugarACC,object LugarACCObs,object LesionTipo,object LesionTipoObs, object TipoAccidente, object LaborRealizando, object DescripcionEvento, object ComoPrevenir, object ParteCuerpo, object DiasIncapacidad, object ClasificacionPeligro, object DescripcionPeligro, object DescripcionPeligro2, object ActosInseguros1, object ActosInseguros2, object CondicionesInseguras1, object CondicionesInseguras2, object FactoresPersonales1, object FactoresPersonales2, object FactoresTrabajo1, object FactoresTrabajo2, object IdentificacionJefe, object IdentificacionCopasst, object CoordinadorSST, object TrabajadorAccidentado, object ProfesionalSST, object FechaSeguimiento, object GeneraPCL, object PorcentajePCL, object Observaciones, object TipoEvento, object LicenciaProfesional, object NombreProfesional, object CargoProfesional, object NumIncapacidad, object GeneraAccion)
		{
			// The audit text is built before the permission check and calls ToString on each
			// argument. A null argument therefore throws here, before any check or database work,
			// while DBNull.Value is accepted.
			string vDetallle=" CodRegistro="+CodRegistro.ToString()+" CodSeccional="+CodSeccional.ToString()+"NombreEmpresa="+NombreEmp.ToString()+"NITEmpresa="+Nit.ToString()+"ActividadEconomica="+ActEconomica.ToString()+"CodigoCIIU="+CodCIIU.ToString()+"DireccionEmpresa="+Direccion.ToString()+ "TelefonoEmpresa="+oTelefono.ToString()+" CodCiudad="+CodCiudad.ToString()+" CodEdificio="+CodEdificio.ToString()+" FechaInvestigacion="+FechaInvestigacion.ToString()+" Clasificacion="+Clasificacion.ToString()+" Gravidez="+Gravidez.ToString()+" ReporteFurat="+ReporteFurat.ToString()+" SoporteReporte="+SoporteReporte.ToString()+" CodEmpleado="+CodEmpleado.ToString()+" RelacionLaboral="+RelacionLaboral.ToString()+" FechaOcurrencia="+FechaOcurrencia.ToString()+" DiaEvento="+DiaEvento.ToString()+" RangoHora="+RangoHora.ToString()+"JornadaOcurreEvento="+JornadaOcurreEvento.ToString()+"TiempoLaboradoPrevioACC="+TiempoLaboradoPrevioACC.ToString()+"LugarACC="+LugarACC.ToString()+"LugarACCObs="+LugarACCObs.ToString()+"LesionTipo="+LesionTipo.ToString()+"LesionTipoObs="+LesionTipoObs.ToString()+" TipoAccidente="+TipoAccidente.ToString()+" LaborRealizando="+LaborRealizando.ToString()+" DescripcionEvento="+DescripcionEvento.ToString()+" ComoPrevenir="+ComoPrevenir.ToString()+" ParteCuerpo="+ParteCuerpo.ToString()+" DiasIncapacidad="+DiasIncapacidad.ToString()+" ClasificacionPeligro="+ClasificacionPeligro.ToString()+" DescripcionPeligro="+DescripcionPeligro.ToString()+" DescripcionPeligro2="+DescripcionPeligro2.ToString()+" ActosInseguros1="+ActosInseguros1.ToString()+" ActosInseguros2="+ActosInseguros2.ToString()+" CondicionesInseguras1="+CondicionesInseguras1.ToString()+" CondicionesInseguras2="+CondicionesInseguras2.ToString()+" FactoresPersonales1="+FactoresPersonales1.ToString()+" FactoresPersonales2="+FactoresPersonales2.ToString()+" FactoresTrabajo1="+FactoresTrabajo1.ToString()+" FactoresTrabajo2="+FactoresTrabajo2.ToString()+" IdentificacionJefe="+IdentificacionJefe.ToString()+" IdentificacionCopasst="+IdentificacionCopasst.ToString()+" CoordinadorSST="+CoordinadorSST.ToString()+" TrabajadorAccidentado="+TrabajadorAccidentado.ToString()+" ProfesionalSST="+ProfesionalSST.ToString()+" FechaSeguimiento="+FechaSeguimiento.ToString()+" GeneraPCL="+GeneraPCL.ToString()+" PorcentajePCL="+PorcentajePCL.ToString()+" Observaciones="+Observaciones.ToString()+" TipoEvento="+TipoEvento.ToString()+" LicenciaProfesional="+LicenciaProfesional.ToString()+" NombreProfesional="+NombreProfesional.ToString()+" CargoProfesional="+CargoProfesional.ToString();

			//Seguridad
			Motor.Seguridad.Permiso("ACCIDENTETRABAJO_TSS","I");
			//Coloca los valores a insertar
			Motor.ValorParam(dcIns,"CodRegistro", CodRegistro);
			// Each name here matches one passed to CrearParam for dcIns in the constructor. Adding
			// a column means adding it to the column list, the values list and this block.
			Motor.ValorParam(dcIns,"CodSeccional", CodSeccional);
			Motor.ValorParam(dcIns,"NombreEmpresa", NombreEmp);
			Motor.ValorParam(dcIns,"NITEmpresa", Nit);
			Motor.ValorParam(dcIns,"ActividadEconomica", ActEconomica);
			Motor.ValorParam(dcIns,"CodigoCIIU", CodCIIU);
			Motor.ValorParam(dcIns,"DireccionEmpresa", Direccion);
			Motor.ValorParam(dcIns,"TelefonoEmpresa", oTelefono);
			Motor.ValorParam(dcIns,"CodCiudad", CodCiudad);
			Motor.ValorParam(dcIns,"CodEdificio", CodEdificio);
			Motor.ValorParam(dcIns,"FechaInvestigacion", FechaInvestigacion);
			Motor.ValorParam(dcIns,"Clasificacion",Clasificacion);
			Motor.ValorParam(dcIns,"Gravidez", Gravidez);
			Motor.ValorParam(dcIns,"ReporteFurat", ReporteFurat);
			Motor.ValorParam(dcIns,"SoporteReporte", SoporteReporte);
			Motor.ValorParam(dcIns,"CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcIns,"RelacionLaboral", RelacionLaboral);			
			Motor.ValorParam(dcIns,"FechaOcurrencia", FechaOcurrencia);	
			Motor.ValorParam(dcIns,"DiaEvento", DiaEvento);
			Motor.ValorParam(dcIns,"RangoHora", RangoHora);
			Motor.ValorParam(dcIns,"JornadaOcurreEvento", JornadaOcurreEvento);
			Motor.ValorParam(dcIns,"TiempoLaboradoPrevioACC", TiempoLaboradoPrevioACC);
			Motor.ValorParam(dcIns,"LugarACC", LugarACC);
			Motor.ValorParam(dcIns,"LugarACCObs", LugarACCObs);
			Motor.ValorParam(dcIns,"LesionTipo", LesionTipo);
			Motor.ValorParam(dcIns,"LesionTipoObs", LesionTipoObs);
			Motor.ValorParam(dcIns,"TipoAccidente",TipoAccidente);
			Motor.ValorParam(dcIns,"LaborRealizando", LaborRealizando);
			Motor.ValorParam(dcIns,"DescripcionEvento", DescripcionEvento);
			Motor.ValorParam(dcIns,"ComoPrevenir", ComoPrevenir);
			Motor.ValorParam(dcIns,"ParteCuerpo", ParteCuerpo);
			Motor.ValorParam(dcIns,"DiasIncapacidad", DiasIncapacidad);
			Motor.ValorParam(dcIns,"ClasificacionPeligro", ClasificacionPeligro);
			Motor.ValorParam(dcIns,"DescripcionPeligro", DescripcionPeligro);
			Motor.ValorParam(dcIns,"DescripcionPeligro2", DescripcionPeligro2);
			Motor.ValorParam(dcIns,"ActosInseguros1", ActosInseguros1);
			Motor.ValorParam(dcIns,"ActosInseguros2", ActosInseguros2);
			Motor.ValorParam(dcIns,"CondicionesInseguras1", CondicionesInseguras1);
			Motor.ValorParam(dcIns,"CondicionesInseguras2", CondicionesInseguras2);
			Motor.ValorParam(dcIns,"FactoresPersonales1", FactoresPersonales1);			
			Motor.ValorParam(dcIns,"FactoresPersonales2", FactoresPersonales2);
			Motor.ValorParam(dcIns,"FactoresTrabajo1", FactoresTrabajo1);
			Motor.ValorParam(dcIns,"FactoresTrabajo2", FactoresTrabajo2);
			Motor.ValorParam(dcIns,"IdentificacionJefe", IdentificacionJefe);
			Motor.ValorParam(dcIns,"IdentificacionCopasst", IdentificacionCopasst);
			Motor.ValorParam(dcIns,"CoordinadorSST", CoordinadorSST);
			Motor.ValorParam(dcIns,"TrabajadorAccidentado", TrabajadorAccidentado);
			Motor.ValorParam(dcIns,"ProfesionalSST", ProfesionalSST);
			Motor.ValorParam(dcIns,"FechaSeguimiento", FechaSeguimiento);
			Motor.ValorParam(dcIns,"GeneraPCL", GeneraPCL);
			Motor.ValorParam(dcIns,"PorcentajePCL", PorcentajePCL);
			Motor.ValorParam(dcIns,"Observaciones", Observaciones);
			Motor.ValorParam(dcIns,"TipoEvento", TipoEvento);
			Motor.ValorParam(dcIns,"LicenciaProfesional", LicenciaProfesional);
			Motor.ValorParam(dcIns,"NombreProfesional", NombreProfesional);
			Motor.ValorParam(dcIns,"CargoProfesional", CargoProfesional);
			Motor.ValorParam(dcIns,"NumIncapacidad", NumIncapacidad);
			// Every parameter is reassigned on each call, so no value from an earlier Insertar
			// carries over into the next one.
			Motor.ValorParam(dcIns,"GeneraAccion",GeneraAccion);
			//Ejecuta el Insert
			Motor.EjecutarNoQuery(dcIns);
			//Auditoria
			Motor.Auditoria.Pista("SO","ACCIDENTETRABAJO_TSS","I",vDetallle);
		}
		///<summary>Actualiza un registro de la tabla ACCIDENTETRABAJO_TSS.</summary>
		//---------------------------------------------------------------------------------------------------------------
		public void Actualizar(object CodRegistro, object CodSeccional, object NombreEmp, object Nit, object ActEconomica, object CodCIIU, object Direccion, object oTelefono, object CodCiudad, object CodEdificio, object FechaInvestigacion, object Clasificacion, object Gravidez, object ReporteFurat, object SoporteReporte, object CodEmpleado, object RelacionLaboral, object FechaOcurrencia, object DiaEvento, object RangoHora, object JornadaOcurreEvento, object TiempoLaboradoPrevioACC, object LugarACC, object LugarACCObs, object LesionTipo, object LesionTipoObs, object TipoAccidente, object LaborRealizando, object DescripcionEvento, object ComoPrevenir, object ParteCuerpo, object DiasIncapacidad, object ClasificacionPeligro, object DescripcionPeligro, object DescripcionPeligro2, object ActosInseguros1, object ActosInseguros2, object CondicionesInseguras1, object CondicionesInseguras2, object FactoresPersonales1, object FactoresPersonales2, object FactoresTrabajo1, object FactoresTrabajo2, object IdentificacionJefe, object IdentificacionCopasst, object CoordinadorSST, object TrabajadorAccidentado, object ProfesionalSST, object FechaSeguimiento, object GeneraPCL, object PorcentajePCL, object Observaciones, object TipoEvento, object LicenciaProfesional, object NombreProfesional, object CargoProfesional, object NumIncapacidad, object GeneraAccion)
		{
			// Built before the permission check, as in Insertar, so every argument must be
			// non-null. Every column is overwritten by the update, so callers must pass the
			// current value of any field they are not changing.
			string vDetallle=" CodRegistro="+CodRegistro.ToString()+" CodSeccional="+CodSeccional.ToString()+"NombreEmpresa="+NombreEmp.ToString()+"NITEmpresa="+Nit.ToString()+"ActividadEconomica="+ActEconomica.ToString()+"CodigoCIIU="+CodCIIU.ToString()+"DireccionEmpresa="+Direccion.ToString()+ "TelefonoEmpresa="+oTelefono.ToString()+" CodCiudad="+CodCiudad.ToString()+" CodEdificio="+CodEdificio.ToString()+" FechaInvestigacion="+FechaInvestigacion.ToString()+" Clasificacion="+Clasificacion.ToString()+" Gravidez="+Gravidez.ToString()+" ReporteFurat="+ReporteFurat.ToString()+" SoporteReporte="+SoporteReporte.ToString()+" CodEmpleado="+CodEmpleado.ToString()+" RelacionLaboral="+RelacionLaboral.ToString()+" FechaOcurrencia="+FechaOcurrencia.ToString()+" DiaEvento="+DiaEvento.ToString()+" RangoHora="+RangoHora.ToString()+"JornadaOcurreEvento="+JornadaOcurreEvento.ToString()+"TiempoLaboradoPrevioACC="+TiempoLaboradoPrevioACC.ToString()+"LugarACC="+LugarACC.ToString()+"LugarACCObs="+LugarACCObs.ToString()+"LesionTipo="+LesionTipo.ToString()+"LesionTipoObs="+LesionTipoObs.ToString()+" TipoAccidente="+TipoAccidente.ToString()+" LaborRealizando="+LaborRealizando.ToString()+" DescripcionEvento="+DescripcionEvento.ToString()+" ComoPrevenir="+ComoPrevenir.ToString()+" ParteCuerpo="+ParteCuerpo.ToString()+" DiasIncapacidad="+DiasIncapacidad.ToString()+" ClasificacionPeligro="+ClasificacionPeligro.ToString()+" DescripcionPeligro="+DescripcionPeligro.ToString()+" DescripcionPeligro2="+DescripcionPeligro2.ToString()+" ActosInseguros1="+ActosInseguros1.ToString()+" ActosInseguros2="+ActosInseguros2.ToString()+" CondicionesInseguras1="+CondicionesInseguras1.ToString()+" CondicionesInseguras2="+CondicionesInseguras2.ToString()+" FactoresPersonales1="+FactoresPersonales1.ToString()+" FactoresPersonales2="+FactoresPersonales2.ToString()+" FactoresTrabajo1="+FactoresTrabajo1.ToString()+" FactoresTrabajo2="+FactoresTrabajo2.ToString()+" IdentificacionJefe="+IdentificacionJefe.ToString()+" IdentificacionCopasst="+IdentificacionCopasst.ToString()+" CoordinadorSST="+CoordinadorSST.ToString()+" TrabajadorAccidentado="+TrabajadorAccidentado.ToString()+" ProfesionalSST="+ProfesionalSST.ToString()+" FechaSeguimiento="+FechaSeguimiento.ToString()+" GeneraPCL="+GeneraPCL.ToString()+" PorcentajePCL="+PorcentajePCL.ToString()+" Observaciones="+Observaciones.ToString()+" TipoEvento="+TipoEvento.ToString()+" LicenciaProfesional="+LicenciaProfesional.ToString()+" NombreProfesional="+NombreProfesional.ToString()+" CargoProfesional="+CargoProfesional.ToString();

			//Seguridad
			Motor.Seguridad.Permiso("ACCIDENTETRABAJO_TSS","U");
			//Coloca los valores a actualizar
			Motor.ValorParam(dcUpd,"CodRegistro", CodRegistro);
			// CodRegistro, bound just above, is the WHERE key. The values from here on go into the
			// SET list, and each name matches one in the constructor's update text.
			Motor.ValorParam(dcUpd,"CodSeccional", CodSeccional);
			Motor.ValorParam(dcUpd,"NombreEmpresa", NombreEmp);
			Motor.ValorParam(dcUpd,"NITEmpresa", Nit);
			Motor.ValorParam(dcUpd,"ActividadEconomica", ActEconomica);
			Motor.ValorParam(dcUpd,"CodigoCIIU", CodCIIU);
			Motor.ValorParam(dcUpd,"DireccionEmpresa", Direccion);			
			Motor.ValorParam(dcUpd,"TelefonoEmpresa", oTelefono);
			Motor.ValorParam(dcUpd,"CodCiudad", CodCiudad);
			Motor.ValorParam(dcUpd,"CodEdificio", CodEdificio);
			Motor.ValorParam(dcUpd,"FechaInvestigacion", FechaInvestigacion);
			Motor.ValorParam(dcUpd,"Clasificacion",Clasificacion);
			Motor.ValorParam(dcUpd,"Gravidez", Gravidez);
			Motor.ValorParam(dcUpd,"ReporteFurat", ReporteFurat);
			Motor.ValorParam(dcUpd,"SoporteReporte", SoporteReporte);
			Motor.ValorParam(dcUpd,"CodEmpleado", CodEmpleado);
			Motor.ValorParam(dcUpd,"RelacionLaboral", RelacionLaboral);
			Motor.ValorParam(dcUpd,"FechaOcurrencia", FechaOcurrencia);
			Motor.ValorParam(dcUpd,"DiaEvento", DiaEvento);
			Motor.ValorParam(dcUpd,"RangoHora", RangoHora);
			Motor.ValorParam(dcUpd,"JornadaOcurreEvento", JornadaOcurreEvento);			
			Motor.ValorParam(dcUpd,"TiempoLaboradoPrevioACC", TiempoLaboradoPrevioACC);
			Motor.ValorParam(dcUpd,"LugarACC", LugarACC);
			Motor.ValorParam(dcUpd,"LugarACCObs", LugarACCObs);
			Motor.ValorParam(dcUpd,"LesionTipo", LesionTipo);
			Motor.ValorParam(dcUpd,"LesionTipoObs", LesionTipoObs);
			Motor.ValorParam(dcUpd,"TipoAccidente",TipoAccidente);
			Motor.ValorParam(dcUpd,"LaborRealizando", LaborRealizando);
			Motor.ValorParam(dcUpd,"DescripcionEvento", DescripcionEvento);
			Motor.ValorParam(dcUpd,"ComoPrevenir", ComoPrevenir);
			Motor.ValorParam(dcUpd,"ParteCuerpo", ParteCuerpo);
			Motor.ValorParam(dcUpd,"DiasIncapacidad", DiasIncapacidad);
			Motor.ValorParam(dcUpd,"ClasificacionPeligro", ClasificacionPeligro);
			Motor.ValorParam(dcUpd,"DescripcionPeligro", DescripcionPeligro);
			Motor.ValorParam(dcUpd,"DescripcionPeligro2", DescripcionPeligro2);
			Motor.ValorParam(dcUpd,"ActosInseguros1", ActosInseguros1);
			Motor.ValorParam(dcUpd,"ActosInseguros2", ActosInseguros2);
			Motor.ValorParam(dcUpd,"CondicionesInseguras1", CondicionesInseguras1);
			Motor.ValorParam(dcUpd,"CondicionesInseguras2", CondicionesInseguras2);
			Motor.ValorParam(dcUpd,"FactoresPersonales1", FactoresPersonales1);			
			Motor.ValorParam(dcUpd,"FactoresPersonales2", FactoresPersonales2);
			Motor.ValorParam(dcUpd,"FactoresTrabajo1", FactoresTrabajo1);
			Motor.ValorParam(dcUpd,"FactoresTrabajo2", FactoresTrabajo2);
			Motor.ValorParam(dcUpd,"IdentificacionJefe", IdentificacionJefe);
			Motor.ValorParam(dcUpd,"IdentificacionCopasst", IdentificacionCopasst);
			Motor.ValorParam(dcUpd,"CoordinadorSST", CoordinadorSST);
			Motor.ValorParam(dcUpd,"TrabajadorAccidentado", TrabajadorAccidentado);
			Motor.ValorParam(dcUpd,"ProfesionalSST", ProfesionalSST);
			Motor.ValorParam(dcUpd,"FechaSeguimiento", FechaSeguimiento);
			Motor.ValorParam(dcUpd,"GeneraPCL", GeneraPCL);
			Motor.ValorParam(dcUpd,"PorcentajePCL", PorcentajePCL);
			Motor.ValorParam(dcUpd,"Observaciones", Observaciones);
			Motor.ValorParam(dcUpd,"TipoEvento", TipoEvento);
			Motor.ValorParam(dcUpd,"LicenciaProfesional", LicenciaProfesional);
			Motor.ValorParam(dcUpd,"NombreProfesional", NombreProfesional);
			Motor.ValorParam(dcUpd,"CargoProfesional", CargoProfesional);
			Motor.ValorParam(dcUpd,"NumIncapacidad", NumIncapacidad);
			// If no row has the given key, the update statement changes no row.
			Motor.ValorParam(dcUpd,"GeneraAccion",GeneraAccion);
			//Ejecuta el Update
			Motor.EjecutarNoQuery(dcUpd);
			//auditoria
			Motor.Auditoria.Pista("SO","ACCIDENTETRABAJO_TSS","U",vDetallle);
		}
		//---------------------------------------------------------------------------------------------------------------
		///<summary>Carga los datos de un registro de la tabla ACCIDENTETRABAJO_TSS.</summary>
		public void Seleccionar(decimal CodRegistro)
		{
			// Loads the one report with this key into dsPrincipal's ACCIDENTETRABAJO_TSS table for
			// DataSource. Unlike the child-table loads, this read is also audited, with operation
			// letter S.
			string vDetallle=" CodRegistro="+CodRegistro.ToString();
			Motor.Seguridad.Permiso("ACCIDENTETRABAJO_TSS","S");
			// Only the key parameter changes between calls; the select text stays as the
			// constructor built it.
			Motor.ValorParam(dcSel,"CodRegistro",CodRegistro);
			// daDatos wraps dcSel, so filling it runs the select that was just bound.
			Motor.CargarDatos(dsPrincipal,daDatos,"ACCIDENTETRABAJO_TSS");
			Motor.Auditoria.Pista("SO","ACCIDENTETRABAJO_TSS","S",vDetallle);
		}
		//---------------------------------------------------------------------------------------------------------------
		///<summary>Eliminar un registro de la tabla ACCIDENTETRABAJO_TSS.</summary>
		public void Borrar(decimal CodRegistro)
		{
			// Removes the main report row by key. The delete command itself names only
			// ACCIDENTETRABAJO_TSS; the witness and additional tables are not mentioned in it.
			string vDetallle=" CodRegistro="+CodRegistro.ToString();
			Motor.Seguridad.Permiso("ACCIDENTETRABAJO_TSS","D");
			// The select, update and delete texts all filter on the same CODREGISTRO key.
			Motor.ValorParam(dcDel,"CodRegistro",CodRegistro);			
			//ejecuta eliminar
			Motor.EjecutarNoQuery(dcDel);
			//Auditoria
			Motor.Auditoria.Pista("SO","ACCIDENTETRABAJO_TSS","D",vDetallle);
		}

		/// <summary>
		/// Returns a new command on cnBD whose text holds only AND conditions, for a caller to
		/// attach to its own query; the caller owns and runs it. Both arguments must be non-null,
		/// and an empty one adds nothing. Example: an empty CodEmpleado with CodSeccional 12 gives
		/// " AND CODEMPRESA = " followed by the placeholder, with "12" bound as a string.
		/// </summary>
		public IDbCommand CargarFiltro(object CodEmpleado, object CodSeccional)
		{
			IDbCommand dcFiltro_=Motor.CrearCommand(cnBD);
			{
				// The text and parameters of the employee condition come from
				// Motor.Sql.DividirParaLike, which receives the command they are added to.
				if((CodEmpleado.ToString()!=""))
					dcFiltro_.CommandText += " AND "+ Motor.Sql.DividirParaLike(CodEmpleado.ToString(),"CODEMPLEADO",dcFiltro_);
				
				// The CodSeccional value is compared against the CODEMPRESA column and bound in
				// its string form.
				if(CodSeccional.ToString()!="")
					dcFiltro_.CommandText += " AND CODEMPRESA = "+ Motor.CrearParam(dcFiltro_,"CODEMPRESA" ,CodSeccional.ToString());

				// The command is not disposed here, because the caller still needs it.
				return dcFiltro_;
			}
		}
		//----------------------------------------------------------------------------------------------------------
		public DataTable DataSourceFiltro
		{
			// Reads the Filtro table from the public dsFiltro field.
			get{return dsFiltro.Tables["Filtro"];}
		}
		//----------------------------------------------------------------------------------------------------------
		//Expone la tabla cargada para enlaces de datos
		public DataTable DataSource
		{
			// Returns the table that Seleccionar fills.
			get{return dsPrincipal.Tables["ACCIDENTETRABAJO_TSS"];}
		}
	}
}

/*
 * Reads and writes rows of SolicitudTrasladoMasivo_TPP, identified by CodTrasladoMasivo and
 * NumVinculacion, and records each change in the audit trail. The constructor builds the insert,
 * update, delete and select commands once over a single connection, and each public method only
 * binds values and runs them. Insert, update and delete first check a permission. Updates and
 * deletes load a before image through the non-auditing Seleccionar overload, execute, then reload
 * an after image where relevant, and pass the JSON snapshots to Motor.Auditoria.Pista. Helper
 * queries derive dates and checks for the transfer, and CargarFiltro feeds a search grid through
 * DataSourceFiltro.
 */
using System;

using EVROLIN.HG.BD;

using System.Data;

using System.Data.Common;


namespace EvbeLio.PP.BD
{
	/// <summary>
	///	Descripción breve de SolicitudTrasladoMasivo.
	/// </summary>

	public class SolicitudTrasladoMasivoBD : BaseBD
	{
		/// <summary>
		/// Holds rows for callers. DataSource exposes it, and only the two-argument Seleccionar
		/// fills it.
		/// </summary>
		private SolicitudTrasladoMasivoDs dsSolicitudTrasladoMasivo;

		/// <summary>
		/// Separate dataset for audit snapshots, so loading before and after images never replaces
		/// the rows a caller has read through DataSource.
		/// </summary>
		private SolicitudTrasladoMasivoDs dsSolicitudTrasladoMasivoAuditoria;


		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcUpdFormulario;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		/// <summary>
		/// dcSelFiltro, daFiltro and dsFiltro are recreated on each CargarFiltro call rather than
		/// in the constructor.
		/// </summary>
		IDbCommand dcSelFiltro;


		/// <summary>
		/// Single connection shared by every command created here, including the filter commands.
		/// </summary>
		private IDbConnection cnBD;

		private IDbDataAdapter daDatos;
		IDbDataAdapter daFiltro;

      
	        private SolicitudTrasladoMasivoFltDs dsFiltro;
		


		//--------------------------------------------------------------
		public SolicitudTrasladoMasivoBD(Motor MotorBD) : base (MotorBD)
		{
	            dsSolicitudTrasladoMasivo = new SolicitudTrasladoMasivoDs();

		    dsSolicitudTrasladoMasivoAuditoria = new SolicitudTrasladoMasivoDs();
			//Creamos la conexión
			cnBD=Motor.CrearConnection();


			//Creamos los comandos
			dcIns=Motor.CrearCommand(cnBD);
			dcUpdFormulario =Motor.CrearCommand(cnBD);
			dcUpd=Motor.CrearCommand(cnBD);
			dcDel=Motor.CrearCommand(cnBD);
			dcSel=Motor.CrearCommand(cnBD);

	    
			// The one adapter is tied to dcSel, so both Seleccionar overloads fill their dataset
			// from whatever key values were last bound to dcSel.
			daDatos =Motor.CrearDataAdapter(dcSel);

			//Sentencia Sql Insert
			dcIns.CommandText="Insert into SolicitudTrasladoMasivo_TPP(CodTrasladoMasivo,NumVinculacion,VinculacionDet,EsValida,Calificacion,DatosFormulario,Obs,ValorCriterio)"+
				" values(" + Motor.CrearParam(dcIns,"CodTrasladoMasivo")+ ","+ Motor.CrearParam(dcIns,"NumVinculacion")+ ","+ Motor.CrearParam(dcIns,"VinculacionDet")+ "," + Motor.CrearParam(dcIns,"EsValida") +
			        "," + Motor.CrearParam(dcIns,"Calificacion") +
				"," + Motor.CrearParam(dcIns,"DatosFormulario") + "," + Motor.CrearParam(dcIns,"Obs") + "," + 
			        Motor.CrearParam(dcIns,"ValorCriterio")+")"; 

			//Sentencia Sql Update
			dcUpd.CommandText="Update SolicitudTrasladoMasivo_TPP set  EsValida=" + Motor.CrearParam(dcUpd,"EsValida") +
				",Calificacion="+ Motor.CrearParam(dcUpd,"Calificacion")  +",ValorCriterio=" + Motor.CrearParam(dcUpd,"ValorCriterio") +
				",Obs=" + Motor.CrearParam(dcUpd,"Obs") + 
				" where  CodTrasladoMasivo=" + Motor.CrearParam(dcUpd,"CodTrasladoMasivo")+ " And NumVinculacion=" + Motor.CrearParam(dcUpd,"NumVinculacion") + " And VinculacionDet="  + 
				Motor.CrearParam(dcUpd,"VinculacionDet");

			// Unlike dcUpd, this statement has no VinculacionDet condition, so it changes every
			// detail row of the transfer and vinculación pair.
			dcUpdFormulario.CommandText="Update SolicitudTrasladoMasivo_TPP set DatosFormulario=" + Motor.CrearParam(dcUpdFormulario,"DatosFormulario") + 
				" ,Calificacion=" + Motor.CrearParam(dcUpdFormulario,"Calificacion") + ",ValorCriterio=" + Motor.CrearParam(dcUpdFormulario,"ValorCriterio") +
				" where  CodTrasladoMasivo=" + Motor.CrearParam(dcUpdFormulario,"CodTrasladoMasivo")+ " And NumVinculacion=" + Motor.CrearParam(dcUpdFormulario,"NumVinculacion");

			//Sentencia Sql delete
			dcDel.CommandText="Delete from SolicitudTrasladoMasivo_TPP "+
				" where  CodTrasladoMasivo=" + Motor.CrearParam(dcDel,"CodTrasladoMasivo")+ " And NumVinculacion=" + Motor.CrearParam(dcDel,"NumVinculacion");
			//Sentencia Sql Select
	      dcSel.CommandText="Select CodTrasladoMasivo,NumVinculacion,VinculacionDet,EsValida,Calificacion,DatosFormulario,Obs,ValorCriterio" +
				" from SolicitudTrasladoMasivo_TPP "+
				" where  CodTrasladoMasivo=" + Motor.CrearParam(dcSel,"CodTrasladoMasivo")+ " And NumVinculacion=" + Motor.CrearParam(dcSel,"NumVinculacion");

		}

		//--------------------------------------------------------------------------------------------------------
		// Limpieza de recursos
		//--------------------------------------------------------------------------------------------------------
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				cnBD.Dispose();
				dsSolicitudTrasladoMasivo.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcUpdFormulario.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}

			// References are cleared whether or not disposing is true.
			cnBD = null;
			dsSolicitudTrasladoMasivo=null;
			dcIns=null;
			dcUpd=null;
			dcUpdFormulario =null;
			dcDel=null;
			dcSel=null;
			base.Dispose (disposing);
		}

		//--------------------------------------------------------------
		// SolicitudTrasladoMasivo
		// Inserción de registro
		//--------------------------------------------------------------
		public void Insertar(decimal CodTrasladoMasivo, decimal NumVinculacion,decimal VinculacionDet, object EsValida, object Calificacion , 
			object DatosFormulario, object Obs,object ValorCriterio)
		{
			Motor.Seguridad.Permiso("SolicitudTrasladoMasivo", "I");

			Motor.ValorParam(dcIns,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcIns,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcIns,"VinculacionDet",VinculacionDet);
			Motor.ValorParam(dcIns,"EsValida",EsValida);
			Motor.ValorParam(dcIns,"Calificacion",Calificacion);
			Motor.ValorParam(dcIns,"DatosFormulario",DatosFormulario);
			Motor.ValorParam(dcIns,"Obs",Obs);
			Motor.ValorParam(dcIns,"ValorCriterio",ValorCriterio);

			Motor.EjecutarNoQuery(dcIns);

			// The row is re-read after the insert so the audit entry carries the stored values as
			// JSON, with NumVinculacion passed as the first argument to Pista.
			Seleccionar(CodTrasladoMasivo,NumVinculacion,true);

			string OBJ="";

			OBJ =Motor.Auditoria.SerializarJson(dsSolicitudTrasladoMasivoAuditoria.Tables["SolicitudTrasladoMasivo_TPP"]);

			Motor.Auditoria.Pista(NumVinculacion,"PP", "SolicitudTrasladoMasivo", "I", OBJ);



		}
    
		//--------------------------------------------------------------
		// SolicitudTrasladoMasivo
		// Actualización de registro
		//--------------------------------------------------------------

		public void Actualizar(decimal CodTrasladoMasivo, decimal NumVinculacion, decimal VinculacionDet, object EsValida, object Calificacion ,object Obs,object ValorCriterio)
		{
			Motor.Seguridad.Permiso("SolicitudTrasladoMasivo", "U");

			Motor.ValorParam(dcUpd,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcUpd,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcUpd,"VinculacionDet",VinculacionDet);
			Motor.ValorParam(dcUpd,"EsValida",EsValida);
			Motor.ValorParam(dcUpd,"Calificacion",Calificacion);
			Motor.ValorParam(dcUpd,"Obs",Obs);
			Motor.ValorParam(dcUpd,"ValorCriterio",ValorCriterio);

			// The before image must be read before dcUpd runs; moving this after EjecutarNoQuery
			// would log the new values as both old and new. The snapshot covers all rows for the
			// two keys, while the update touches only the given VinculacionDet.
			Seleccionar(CodTrasladoMasivo,NumVinculacion,true);
			
			string OBJANT="";
			OBJANT =Motor.Auditoria.SerializarJson(dsSolicitudTrasladoMasivoAuditoria.Tables["SolicitudTrasladoMasivo_TPP"]);

			Motor.EjecutarNoQuery(dcUpd);


			Seleccionar(CodTrasladoMasivo,NumVinculacion,true);
			
			string OBJ="";
			OBJ =Motor.Auditoria.SerializarJson(dsSolicitudTrasladoMasivoAuditoria.Tables["SolicitudTrasladoMasivo_TPP"]);
			Motor.Auditoria.Pista(NumVinculacion,"PP", "SolicitudTrasladoMasivo", "U", OBJ,OBJANT);
		}


		public void ActualizarDatosFormulario(decimal CodTrasladoMasivo, decimal NumVinculacion,string DatosFormulario,decimal Calificacion, object ValorCriterio)
		{



			Motor.Seguridad.Permiso("SolicitudTrasladoMasivo", "U");

			Motor.ValorParam(dcUpdFormulario,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcUpdFormulario,"NumVinculacion",NumVinculacion);
			Motor.ValorParam(dcUpdFormulario,"DatosFormulario",DatosFormulario);
			Motor.ValorParam(dcUpdFormulario,"Calificacion",Calificacion);
			Motor.ValorParam(dcUpdFormulario,"ValorCriterio",ValorCriterio);

			
			// Follows the same before/after order as Actualizar. Here both snapshots and the
			// update span all detail rows of the pair.
			Seleccionar(CodTrasladoMasivo,NumVinculacion,true);
			
			string OBJANT="";
			OBJANT =Motor.Auditoria.SerializarJson(dsSolicitudTrasladoMasivoAuditoria.Tables["SolicitudTrasladoMasivo_TPP"]);

			Motor.EjecutarNoQuery(dcUpdFormulario);


			Seleccionar(CodTrasladoMasivo,NumVinculacion,true);
			
			string OBJ="";
			OBJ =Motor.Auditoria.SerializarJson(dsSolicitudTrasladoMasivoAuditoria.Tables["SolicitudTrasladoMasivo_TPP"]);
			Motor.Auditoria.Pista(NumVinculacion,"PP", "SolicitudTrasladoMasivo", "U", OBJ,OBJANT);			

		}


		//--------------------------------------------------------------
		// SolicitudTrasladoMasivo
		// Obtener registro
		//--------------------------------------------------------------
		public void Seleccionar(decimal CodTrasladoMasivo, decimal NumVinculacion)
		{
			Motor.Seguridad.Permiso("SolicitudTrasladoMasivo", "S");

			Motor.ValorParam(dcSel,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcSel,"NumVinculacion",NumVinculacion);


			// Fills the caller-facing dataset. Unlike the three-argument overload, this one also
			// checks the S permission and writes a read entry to the trail.
			Motor.CargarDatos(dsSolicitudTrasladoMasivo,daDatos,"SolicitudTrasladoMasivo_TPP" ); 


			string OBJ ="";
			OBJ =Motor.Auditoria.SerializarJson(dsSolicitudTrasladoMasivo.Tables["SolicitudTrasladoMasivo_TPP"]);

			Motor.Auditoria.Pista(NumVinculacion,"PP", "SolicitudTrasladoMasivo", "S", OBJ);

		}


		public void Seleccionar(decimal CodTrasladoMasivo, decimal NumVinculacion, bool esAuditoriaConsulta)
		{
			// The condition reduces to skipping the load when the provider is SqlClient and a
			// transaction is active. In that case the audit dataset keeps what it held from its
			// previous load, so the JSON the caller builds reflects that earlier state. No
			// permission check or audit entry is made here.
			if (Motor.Certificado.ProveedorBD !=EnumProveedorBD.SqlClient ||(Motor.Certificado.ProveedorBD== EnumProveedorBD.SqlClient  &&   !Motor.TransaccionActiva))
			{
				Motor.ValorParam(dcSel,"CodTrasladoMasivo",CodTrasladoMasivo);
				Motor.ValorParam(dcSel,"NumVinculacion",NumVinculacion);;

				Motor.CargarDatos(dsSolicitudTrasladoMasivoAuditoria,daDatos,"SolicitudTrasladoMasivo_TPP" ); 
			}
		}

		//--------------------------------------------------------------------------------------
		// SolicitudTrasladoMasivo
		// Eliminación de registro
		//--------------------------------------------------------------------------------------
		public void Borrar(decimal CodTrasladoMasivo, decimal NumVinculacion)
		{
			Motor.Seguridad.Permiso("SolicitudTrasladoMasivo", "D");

			Motor.ValorParam(dcDel,"CodTrasladoMasivo",CodTrasladoMasivo);
			Motor.ValorParam(dcDel,"NumVinculacion",NumVinculacion);



			// A delete logs only the before image; the new-state argument passed to Pista is an
			// empty string.
			Seleccionar(CodTrasladoMasivo,NumVinculacion,true);
			string OBJANT ="";

			OBJANT =Motor.Auditoria.SerializarJson(dsSolicitudTrasladoMasivoAuditoria.Tables["SolicitudTrasladoMasivo_TPP"]);

  
			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista(NumVinculacion,"PP", "SolicitudTrasladoMasivo", "D", "",OBJANT);

		}	



		//----------------------------------------------------------------
		public bool PoseeNivelContratacion(decimal NumVinculacion, decimal  CodNivelContratacion)
		{
			string sSQL;   
			decimal iNumReg;  
			iNumReg=0;

			sSQL= " Select Count(*) from VinculacionDet_TPP " +
				" Where CodNivelContratacion=" + CodNivelContratacion.ToString() +
				" and TipoReg=2 and NumVinculacion=" + NumVinculacion.ToString();   
			// Counts detail rows with TipoReg 2 at that level. A count of one or more gives true,
			// and an empty result falls back to "0".
			iNumReg =decimal.Parse(Motor.LeerEscalar(sSQL,"0").ToString());
			if (iNumReg==0) 
				return false;
			else
				return true;

		}


		//----------------------------------------------------------------
		public DateTime FechaAplicacion(decimal CodTrasladoMasivo)
		{
			string sSQL;   

			// 1 January 1900 is the default passed to LeerEscalar and marks "not found". A stored
			// date equal to it is also treated as missing and raises the exception.
			DateTime dFechaIni=new DateTime(1900,1,1);
			sSQL= "  Select FechaAplicacion from TrasladoMasivo_TPP Where CodTrasladoMasivo=" + 
				 CodTrasladoMasivo.ToString();   
			DateTime dFechaReal=(DateTime)Motor.LeerEscalar(sSQL,dFechaIni);
			if (dFechaReal==dFechaIni) 
				throw new ApplicationException ("No se puede obtener Fecha Aplicacion para CodTrasladoMasivo =" + CodTrasladoMasivo.ToString());

			return dFechaReal;
			
		
		}


		//----------------------------------------------------------------

		public DateTime FechaInicialDependencia(decimal NumVinculacion)
		{
			string sSQL;   



			DateTime dFechaIni=new DateTime(1900,1,1);
			DateTime dFechaReal;



			// First attempt: when the vinculación has a TipoReg 2 detail row and none of its
			// detail rows differ in CodDependencia, the company entry date is taken as the
			// dependency start.
			sSQL= " Select V.FechaIngresoEmpresa from VinculacionDet_TPP Vd, Vinculacion_TPP V Where  Vd.TipoReg=2 and not exists( Select * from VinculacionDet_TPP Vd2 " +
				" Where Vd2.NumVinculacion=Vd.NumVinculacion and Vd2.CodDependencia!=Vd.CodDependencia) and V.NumVinculacion=Vd.NumVinculacion and V.NumVinculacion="+NumVinculacion.ToString();

			dFechaReal=(DateTime)Motor.LeerEscalar(sSQL,dFechaIni);



			if (dFechaReal==dFechaIni) 
			{

				// Fallback: the earliest FechaIni among this vinculación's detail rows that is
				// later than the greatest FechaIni of its rows for which a TipoReg 2 row with a
				// different CodDependencia exists.
				sSQL = " Select Min(Vd.FechaIni), Vd.NumVinculacion from VinculacionDet_TPP Vd " +
					" Where Vd.FechaIni>(Select Max(Vd2.FechaIni) from VinculacionDet_TPP Vd2 " +
					" Where  exists( Select * from VinculacionDet_TPP Vd3 " +
					" Where Vd3.NumVinculacion=Vd2.NumVinculacion and Vd3.CodDependencia!=Vd2.CodDependencia and Vd3.TipoReg=2) and Vd2.NumVinculacion=Vd.NumVinculacion) and Vd.NumVinculacion=" + NumVinculacion.ToString() +
					" Group by Vd.NumVinculacion";

				dFechaReal=(DateTime)Motor.LeerEscalar(sSQL,dFechaIni);



			}

			// Both queries returning the sentinel means no date could be derived, so an exception
			// is raised instead of returning 1 January 1900.
			if (dFechaReal==dFechaIni) 
				throw new ApplicationException ("No se puede obtener Fecha Inicial de Dependecia para Vinculacion="+NumVinculacion.ToString());

			return dFechaReal;
			
		
		}



		// Cargar Cursores del filtro

		public void CargarFiltro(Object CodTrasladoMasivo, Object NumVinculacion,Object EsValida)
		{


			string sSQL;
			string sWhere="";


			// A fresh command, dataset and adapter are made on each call. The command and dataset
			// are disposed at the end, and DataSourceFiltro reads its table from this dsFiltro.
			dcSelFiltro=Motor.CrearCommand(cnBD);
			dsFiltro=new SolicitudTrasladoMasivoFltDs();
			daFiltro=Motor.CrearDataAdapter(dcSelFiltro);
		


			sSQL ="Select STM.CodTrasladoMasivo,TM.TrasladoMasivo,  STM.NumVinculacion,V.Vinculacion, STM.EsValida,STM.Calificacion,TM.Estado " +
				" From SolicitudTrasladoMasivo_TPP STM, TrasladoMasivo_TPP TM, Vinculacion_VIPP V Where STM.CodTrasladoMasivo=TM.CodTrasladoMasivo And STM.NumVinculacion=V.NumVinculacion";

			if (CodTrasladoMasivo.ToString()!="")
				sWhere =sWhere +" and STM.CodTrasladoMasivo =" + Motor.Sql.Numero(CodTrasladoMasivo.ToString());

			if (NumVinculacion.ToString()!="")
				sWhere =sWhere +" and STM.NumVinculacion=" +  Motor.Sql.Numero(NumVinculacion.ToString());

			if (EsValida.ToString()!="Todos")
				sWhere =sWhere +" and STM.EsValida=" +  Motor.Sql.Cadena(EsValida.ToString());


			dcSelFiltro.CommandText =sSQL+sWhere;

			Motor.CargarDatos(dsFiltro,daFiltro,"Filtro",true);

			dcSelFiltro.Dispose();
			dsFiltro.Dispose();

		}

		// Cargar Cursores del filtro

		public IDbCommand CargarFiltroII(Object CodTrasladoMasivo, Object NumVinculacion,Object EsValida)
		{


			IDbCommand odcSelFiltro;

			// The " and ..." conditions are appended to the new command's initial text, each value
			// bound as a named parameter; the caller receives the command and owns it.
			odcSelFiltro =Motor.CrearCommand(cnBD);
			{


			if (CodTrasladoMasivo.ToString()!="")
					odcSelFiltro.CommandText = odcSelFiltro.CommandText+" and CodTrasladoMasivo =" + Motor.CrearParam(odcSelFiltro,"CodTrasladoMasivo",CodTrasladoMasivo.ToString());

				if (NumVinculacion.ToString()!="")
					odcSelFiltro.CommandText =odcSelFiltro.CommandText+" and NumVinculacion=" +  Motor.CrearParam(odcSelFiltro,"NumVinculacion",NumVinculacion.ToString());

				if (EsValida.ToString()!="Todos")
					odcSelFiltro.CommandText =odcSelFiltro.CommandText+" and EsValida=" +  Motor.CrearParam(odcSelFiltro,"EsValida",EsValida.ToString());



			}
		
			return odcSelFiltro;


		}



		/// <summary>
		/// Usable only after CargarFiltro has run, because dsFiltro is first created there.
		/// </summary>
		public System.Data.DataTable DataSourceFiltro
		{
			get
			{
				return dsFiltro.Tables["Filtro"];}
		}


		
		/// <summary>
		/// Shows the table filled by the two-argument Seleccionar; audit loads go to a separate
		/// dataset and do not appear here.
		/// </summary>
		public System.Data.DataTable DataSource
		{
			get
			{
				return dsSolicitudTrasladoMasivo.Tables["SolicitudTrasladoMasivo_TPP"];}
		}

//------------------------------------------------
		
	}
}

/*
 * Data access for activities. It keeps one connection and a set of parameterized commands built in
 * the constructor. Each write or read method checks a permission through Motor.Seguridad, binds
 * values by parameter name, runs the command through Motor and then writes an audit trail entry
 * with Motor.Auditoria. Seleccionar fills an internal dataset that DataSource exposes, and
 * CargarFiltro builds a filtered join at call time for DataSourceFiltro. Smaller helpers run
 * single scalar queries to look up names, count linked equipment, read a state's options and
 * derive the next activity code, while a separate pair of commands adds and removes
 * activity-to-file links.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EvbeLio.BS.BD;

namespace EvbeLio.BS.BD
{
	public class ActividadBD: BaseBD
	{
		// objetos
		private ActividadDs dsActividad;
		/// <summary>
		/// Every command except dcSelFiltro is created once in the constructor on cnBD and reused
		/// across calls; dcSelFiltro is recreated by each CargarFiltro call.
		/// </summary>
		private IDbCommand dcIns, dcUpd, dcDel, dcSel, dcSelFiltro, dcInsArchivo, dcDelArchivo;
		private IDbConnection cnBD;
		/// <summary>
		/// daDatos wraps dcSel, while daFiltro is rebuilt by CargarFiltro around that call's fresh
		/// command.
		/// </summary>
		private IDbDataAdapter daDatos, daFiltro;
		private ActividadFltDs dsFiltro;

		// constructor
		public ActividadBD(Motor MotorBD): base(MotorBD)
		{
			dsActividad=new ActividadDs();
			// Every command below is created on this single connection.
			cnBD=Motor.CrearConnection();
			dcIns=Motor.CrearCommand(cnBD);
			dcUpd=Motor.CrearCommand(cnBD);
			dcDel=Motor.CrearCommand(cnBD);
			dcSel=Motor.CrearCommand(cnBD);
			dcInsArchivo=Motor.CrearCommand(cnBD);
			dcDelArchivo = Motor.CrearCommand(cnBD);
			// The adapter is bound to dcSel, so Seleccionar only has to set dcSel's parameter
			// before loading.
			daDatos=Motor.CrearDataAdapter(dcSel);
			// Each CrearParam call attaches a named parameter to the command and returns the text
			// spliced into the SQL at that spot, and ValorParam later fills it by the same name;
			// the two dates are declared as DbType.Date.
			dcIns.CommandText="Insert into Actividad_TBS(CodActividad,CodActividadTipo,Actividad,CodCiudad,CodEstado,FechaIni,FechaFin,Modalidad,CodResponsable,ActividadLugar,ActividadCupo,ActividadCosto, CostoProgramado,Obs,Publicar,CodInstitucion,IntensidadHoraria) values("+Motor.CrearParam(dcIns,"CodActividad")+","+Motor.CrearParam(dcIns,"CodActividadTipo")+","+Motor.CrearParam(dcIns,"Actividad")+","+Motor.CrearParam(dcIns,"CodCiudad")+","+Motor.CrearParam(dcIns,"CodEstado")+","+Motor.CrearParam(dcIns,"FechaIni", DbType.Date, 0)+","+Motor.CrearParam(dcIns,"FechaFin", DbType.Date, 0)+","+Motor.CrearParam(dcIns,"Modalidad")+","+Motor.CrearParam(dcIns,"CodResponsable")+","+Motor.CrearParam(dcIns,"ActividadLugar")+","+Motor.CrearParam(dcIns,"ActividadCupo")+","+Motor.CrearParam(dcIns,"ActividadCosto")+","+Motor.CrearParam(dcIns,"CostoProgramado")+","+Motor.CrearParam(dcIns,"Obs")+","+Motor.CrearParam(dcIns,"Publicar")+"," + Motor.CrearParam(dcIns, "CodInstitucion") + "," + Motor.CrearParam(dcIns, "IntensidadHoraria") + ")";
			// CodActividad appears only in the where clause, so an update never changes the key
			// and overwrites every other column.
			dcUpd.CommandText="Update Actividad_TBS set CodActividadTipo="+Motor.CrearParam(dcUpd,"CodActividadTipo")+",Actividad="+Motor.CrearParam(dcUpd,"Actividad")+",CodCiudad="+Motor.CrearParam(dcUpd,"CodCiudad")+",CodEstado="+Motor.CrearParam(dcUpd,"CodEstado")+",FechaIni="+Motor.CrearParam(dcUpd,"FechaIni", DbType.Date, 0)+",FechaFin="+Motor.CrearParam(dcUpd,"FechaFin", DbType.Date, 0)+",Modalidad="+Motor.CrearParam(dcUpd,"Modalidad")+",CodResponsable="+Motor.CrearParam(dcUpd,"CodResponsable")+",ActividadLugar="+Motor.CrearParam(dcUpd,"ActividadLugar")+",ActividadCupo="+Motor.CrearParam(dcUpd,"ActividadCupo")+",ActividadCosto="+Motor.CrearParam(dcUpd,"ActividadCosto")+",CostoProgramado="+Motor.CrearParam(dcUpd,"CostoProgramado")+",Obs="+Motor.CrearParam(dcUpd,"Obs")+",Publicar="+Motor.CrearParam(dcUpd,"Publicar")+",CodInstitucion="+Motor.CrearParam(dcUpd,"CodInstitucion")+",IntensidadHoraria="+Motor.CrearParam(dcUpd,"IntensidadHoraria")+" where CodActividad="+Motor.CrearParam(dcUpd,"CodActividad");
			dcDel.CommandText="Delete from Actividad_TBS  where CodActividad="+Motor.CrearParam(dcDel,"CodActividad");
			dcSel.CommandText="Select CodActividad,CodActividadTipo,CodCiudad,CodEstado,FechaIni,FechaFin,Modalidad,CodResponsable,ActividadLugar,ActividadCupo,ActividadCosto, CostoProgramado,Obs,Publicar,Actividad,CodInstitucion,IntensidadHoraria from Actividad_TBS  where  CodActividad="+Motor.CrearParam(dcSel,"CodActividad");
			dcInsArchivo.CommandText = "Insert Into ActividadArchivo_TBS(CodActividad,CodArchivo) Values(" + Motor.CrearParam(dcInsArchivo, "CodActividad") + "," + Motor.CrearParam(dcInsArchivo, "CodArchivo") + ")";
			// Matches on both keys, so only one activity-file link is removed.
			dcDelArchivo.CommandText = "Delete From ActividadArchivo_TBS Where CodActividad=" + Motor.CrearParam(dcDelArchivo, "CodActividad") + " And CodArchivo=" + Motor.CrearParam(dcDelArchivo, "CodArchivo");
		}
		// miembros
		protected override void Dispose(bool disposing) {
			// Managed objects are disposed only on an explicit Dispose, while the references are
			// cleared either way before the base class runs its own cleanup.
			if(disposing) {
				cnBD.Dispose();
				dsActividad.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD=null;
			dsActividad=null;
			dcIns=null;
			dcUpd=null;
			dcDel=null;
			dcSel=null;

			base.Dispose(disposing);
		}
		public void Insertar(decimal CodActividad, decimal CodActividadTipo, string Actividad, decimal CodCiudad, string CodEstado, DateTime FechaIni, DateTime FechaFin, string Modalidad, object CodResponsable, object ActividadLugar, object ActividadCupo, object ActividadCosto, object CostoProgramado, object Obs, string Publicar, object oCodInstiticion, object oIntensidadHoraria)
		{
			// The audit text is built first by calling ToString on every argument, so none of them
			// may be null; e.g. Modalidad "I" contributes " Modalidad=I".
			string sAud=" CodActividad="+CodActividad.ToString()+" CodActividadTipo="+CodActividadTipo.ToString()+"Actividad = "+Actividad+" CodCiudad="+CodCiudad.ToString()+" CodEstado="+CodEstado.ToString()+" FechaIni="+FechaIni.ToString()+" FechaFin="+FechaFin.ToString()+" Modalidad="+Modalidad.ToString()+" CodResponsable="+CodResponsable.ToString()+" ActividadLugar="+ActividadLugar.ToString()+" ActividadCupo="+ActividadCupo.ToString()+" ActividadCosto="+ActividadCosto.ToString()+" CostoProgramado="+CostoProgramado.ToString()+" Obs="+Obs.ToString()+" Publicar="+Publicar.ToString()+" CodInstitucion=" + oCodInstiticion.ToString() + " IntensidadHoraria=" + oIntensidadHoraria.ToString();
			// The permission check comes before any value is bound or the insert runs.
			Motor.Seguridad.Permiso("Actividad", "I");
			Motor.ValorParam(dcIns,"CodActividad",CodActividad);
			Motor.ValorParam(dcIns,"CodActividadTipo",CodActividadTipo);
			Motor.ValorParam(dcIns,"Actividad",Actividad);
			Motor.ValorParam(dcIns,"CodCiudad",CodCiudad);
			Motor.ValorParam(dcIns,"CodEstado",CodEstado);
			Motor.ValorParam(dcIns,"FechaIni",FechaIni);
			Motor.ValorParam(dcIns,"FechaFin",FechaFin);
			Motor.ValorParam(dcIns,"Modalidad",Modalidad);
			Motor.ValorParam(dcIns,"CodResponsable",CodResponsable);
			Motor.ValorParam(dcIns,"ActividadLugar",ActividadLugar);
			Motor.ValorParam(dcIns,"ActividadCupo",ActividadCupo);
			Motor.ValorParam(dcIns,"ActividadCosto",ActividadCosto);
			Motor.ValorParam(dcIns,"CostoProgramado",CostoProgramado);
			Motor.ValorParam(dcIns,"Obs",Obs);
			Motor.ValorParam(dcIns,"Publicar",Publicar);
			Motor.ValorParam(dcIns, "CodInstitucion", oCodInstiticion);
			Motor.ValorParam(dcIns, "IntensidadHoraria", oIntensidadHoraria);
			Motor.EjecutarNoQuery(dcIns);
			// The trail entry is reached only if EjecutarNoQuery returns without throwing.
			Motor.Auditoria.Pista("BS","Actividad","I",sAud);
		}

		public void Actualizar(decimal CodActividad, decimal CodActividadTipo, string Actividad, decimal CodCiudad, string CodEstado, DateTime FechaIni, DateTime FechaFin, string Modalidad, object CodResponsable, object ActividadLugar, object ActividadCupo, decimal ActividadCosto, decimal CostoProgramado, object Obs, string Publicar, decimal oCodInstiticion, decimal oIntensidadHoraria)
		{
			// Built like Insertar's audit text, but costs, institution and hours arrive here as
			// decimals rather than objects.
			string sAud=" CodActividad="+CodActividad.ToString()+" CodActividadTipo="+CodActividadTipo.ToString()+"Actividad = "+Actividad+" CodCiudad="+CodCiudad.ToString()+" CodEstado="+CodEstado.ToString()+" FechaIni="+FechaIni.ToString()+" FechaFin="+FechaFin.ToString()+" Modalidad="+Modalidad.ToString()+" CodResponsable="+CodResponsable.ToString()+" ActividadLugar="+ActividadLugar.ToString()+" ActividadCupo="+ActividadCupo.ToString()+" ActividadCosto="+ActividadCosto.ToString()+" CostoProgramado="+CostoProgramado.ToString()+" Obs="+Obs.ToString()+" Publicar="+Publicar.ToString()+"CodInstitucion=" + oCodInstiticion.ToString() + "IntensidadHoraria" + oIntensidadHoraria.ToString();
			Motor.Seguridad.Permiso("Actividad", "U");
			Motor.ValorParam(dcUpd,"CodActividad",CodActividad);
			Motor.ValorParam(dcUpd,"CodActividadTipo",CodActividadTipo);
			Motor.ValorParam(dcUpd,"Actividad",Actividad);
			Motor.ValorParam(dcUpd,"CodCiudad",CodCiudad);
			Motor.ValorParam(dcUpd, "CodEstado", CodEstado);
			Motor.ValorParam(dcUpd,"FechaIni",FechaIni);
			Motor.ValorParam(dcUpd,"FechaFin",FechaFin);
			Motor.ValorParam(dcUpd,"Modalidad",Modalidad);
			Motor.ValorParam(dcUpd,"CodResponsable",CodResponsable);
			Motor.ValorParam(dcUpd,"ActividadLugar",ActividadLugar);
			Motor.ValorParam(dcUpd,"ActividadCupo",ActividadCupo);
			Motor.ValorParam(dcUpd,"ActividadCosto",ActividadCosto);
			Motor.ValorParam(dcUpd,"CostoProgramado",CostoProgramado);
			Motor.ValorParam(dcUpd,"Obs",Obs);
			Motor.ValorParam(dcUpd,"Publicar",Publicar);
			Motor.ValorParam(dcUpd, "CodInstitucion", oCodInstiticion);
			Motor.ValorParam(dcUpd, "IntensidadHoraria", oIntensidadHoraria);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("BS","Actividad","U",sAud);
		}
		/// <summary>
		/// Loads one activity by key into dsActividad, which callers then read through DataSource;
		/// the binding has to come before CargarDatos because daDatos runs dcSel.
		/// </summary>
		public void Seleccionar(decimal CodActividad)
		{
			string sAud=" CodActividad="+CodActividad.ToString();
			Motor.Seguridad.Permiso("Actividad", "S");
			Motor.ValorParam(dcSel,"CodActividad",CodActividad);
			Motor.CargarDatos(dsActividad,daDatos,"Actividad_TBS");
			Motor.Auditoria.Pista("BS","Actividad","S",sAud);
		}
		/// <summary>
		/// Deletes the Actividad_TBS row by key only; this method does not touch
		/// ActividadArchivo_TBS rows.
		/// </summary>
		public void Borrar(decimal CodActividad)
		{
			string sAud=" CodActividad="+CodActividad.ToString();
			Motor.Seguridad.Permiso("Actividad", "D");
			Motor.ValorParam(dcDel,"CodActividad",CodActividad);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("BS","Actividad","D",sAud);
		}
		/// <summary>
		/// Reflects whatever the last Seleccionar call loaded.
		/// </summary>
		public DataTable DataSource
		{
			get {return( dsActividad.Tables["Actividad_TBS"] );} 
		}
		
		/// <summary>
		/// The code is appended as decimal text rather than bound, and the cast assumes LeerEscalar
		/// yields a string, such as the "" default passed in.
		/// </summary>
		public string ValidaCiudad( decimal CodCiudad )
		{
			string sSql;
			string sNomCiudad="";
			sSql="Select Ciudad from Ciudad_TH where CodCiudad="+CodCiudad.ToString();
			sNomCiudad=(string)Motor.LeerEscalar(sSql,"");
			return sNomCiudad;
		}
		/// <summary>
		/// Only matches activities in the view with Modalidad 'I' and CodActividadGrupo '6'.
		/// </summary>
		public string ValidaActividad( decimal CodActividad )
		{
			string sSql;
			string sNomActividad="";
			sSql="Select Actividad from Actividad_VIBS where CodActividad="+CodActividad.ToString()+" and Modalidad='I' And CodActividadGrupo='6'";
			sNomActividad=(string)Motor.LeerEscalar(sSql,"");
			return sNomActividad;
		}
		public string ValidaActividadTipo( decimal CodActividadTipo )
		{
			string sSql;
			string sNomActividad="";
			sSql="Select ActividadTipo from ActividadTipo_TBS where CodActividadTipo="+CodActividadTipo.ToString();
			sNomActividad=(string)Motor.LeerEscalar(sSql,"");
			return sNomActividad;
		}

		/// <summary>
		/// Unlike the Valida methods, formats the key through Motor.Sql.Numero and converts the
		/// scalar with ToString instead of a cast.
		/// </summary>
		public string ObtenerActividad(decimal CodActividad)
		{
			string strSql = "SELECT Actividad FROM Actividad_TBS WHERE CodActividad = " + Motor.Sql.Numero(CodActividad);
			string NomActividad = Motor.LeerEscalar(strSql, "").ToString();
			return NomActividad;
		}

		public string ValidaInstitucion(decimal CodInstitucion)
		{
			string sSql;
			string sNomInstitucion = "";
			sSql = "Select Institucion from Institucion_TH where CodInstitucion=" + CodInstitucion.ToString();
			sNomInstitucion = (string)Motor.LeerEscalar(sSql, "");
			return sNomInstitucion;
		}

		/// <summary>
		/// Returns true when no Equipo_TBS row references the activity; e.g. a count of 3 gives
		/// false and 0 gives true. The code arrives as a string and is trimmed before
		/// Motor.Sql.Numero formats it.
		/// </summary>
		public bool ControlEquipo(string CodActividad)
		{
			string sSql;
			decimal NoOpc;
			sSql = "Select Count(*)Equipos From Equipo_TBS Where CodActividad=" + Motor.Sql.Numero(CodActividad.Trim());
			// decimal.Parse throws if the scalar text is not numeric.
			NoOpc = decimal.Parse(Motor.LeerEscalar(sSql, "").ToString());
			if (NoOpc > 0)
				return false; 
			else
				return true;
		}

		/// <summary>
		/// Reads the Opciones column for one state, with the code formatted as a string value
		/// through Motor.Sql.Cadena.
		/// </summary>
		public int OpcionEstado(string CodEstado)
		{
			string sSql;
			int Opc;
			sSql = "Select Opciones From Estado_TBS  Where CodEstado=" + Motor.Sql.Cadena(CodEstado);
			// int.Parse throws if the value read is not integer text.
			Opc = int.Parse(Motor.LeerEscalar(sSql, 0).ToString());
			return Opc;
		}
		public void CargarFiltro(decimal CodActividadTipo,decimal CodCiudad,string CodEstado, string Modalidad)
		{
            
            string strWhere = "";
            // A new command, dataset and adapter are created on every call.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new ActividadFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            string strSelFiltro = "SELECT A.CodActividad, AT.ActividadTipo, a.Actividad, C.Ciudad, E.Estado, A.FechaIni, A.FechaFin, A.ActividadLugar, A.Modalidad, A.ActividadCupo, E.Opciones From Actividad_TBS A, ActividadTipo_TBS AT, Ciudad_TH C, Estado_TBS E where A.CodActividadTipo = AT.CodActividadTipo And A.CodCiudad = C.CodCiudad  and A.CodEstado = E.CodEstado ";

            if (CodActividadTipo.ToString() != "0")
                strWhere += " And A.CodActividadTipo=" + CodActividadTipo.ToString();
            if (CodCiudad != 0)
                strWhere+=" And A.CodCiudad="+CodCiudad.ToString();
            if (CodEstado.ToString() != "")
                strWhere += " And A.CodEstado=" + Motor.Sql.Cadena(CodEstado.ToString());
            if(Modalidad.ToString() != "")
                strWhere += " And A.Modalidad=" + Motor.Sql.Cadena(Modalidad.ToString());
            dcSelFiltro.CommandText= strSelFiltro+strWhere;
            Motor.CargarDatos(dsFiltro,daFiltro,"Filtro",true);
			dcSelFiltro.Dispose();
			dsFiltro.Dispose();
		}
		public IDbCommand CargarGrid(decimal CodActividadTipo, decimal CodCiudad, string CodEstado, string Modalidad)
		{
			IDbCommand dcSelFiltro = Motor.CrearCommand(cnBD);
			{
				if (CodActividadTipo > 0 && !string.IsNullOrWhiteSpace(CodActividadTipo.ToString()))
					dcSelFiltro.CommandText += " AND CODACTIVIDADTIPO = " + CodActividadTipo;
				if (CodCiudad > 0 && !string.IsNullOrWhiteSpace(CodCiudad.ToString()))
					dcSelFiltro.CommandText += " AND CODCIUDAD = " + CodCiudad;
				if (!string.IsNullOrWhiteSpace(CodEstado))
					dcSelFiltro.CommandText += " AND CODESTADO = " + Motor.Sql.Cadena(CodEstado);
				if (!string.IsNullOrWhiteSpace(Modalidad))
					dcSelFiltro.CommandText += " AND MODALIDAD = " + Motor.Sql.Cadena(Modalidad);

				return dcSelFiltro;
			}
		}

        public DataTable DataSourceFiltro
		{
			get {return( dsFiltro.Tables["Filtro"] );} 
		}
		/// <summary>
		/// The next code is the current maximum plus one, e.g. a maximum of 41 gives 42; "0" is the
		/// default handed to LeerEscalar.
		/// </summary>
		public decimal CalcularCodActividad()
		{
			string sSql;
			string iResult;
			sSql = "Select max(CodActividad) from Actividad_TBS";
			iResult = Motor.LeerEscalar(sSql, "0").ToString();
			return decimal.Parse(iResult) + 1;
		}
        /// <summary>
        /// Links a file to an activity under the Actividad insert permission, while the audit entry
        /// is recorded under ActividadArchivo.
        /// </summary>
        public void InsertarArchivo(decimal CodActividad,decimal CodArchivo)
        {
            string  sAud="CodActividad="+CodActividad.ToString()+" CodArchivo="+CodArchivo.ToString();
            Motor.Seguridad.Permiso("Actividad", "I");
            Motor.ValorParam(dcInsArchivo, "CodActividad",CodActividad);
            Motor.ValorParam(dcInsArchivo, "CodArchivo", CodArchivo);
            Motor.EjecutarNoQuery(dcInsArchivo);
            Motor.Auditoria.Pista("BS","ActividadArchivo", "I", sAud);
        }

         /// <summary>
         /// Removes one link, checked against the Actividad delete permission and audited under
         /// ActividadArchivo.
         /// </summary>
         public void BorrarArchivo(decimal CodActividad, decimal CodArchivo)
        {
          string sAud=" CodActividad="+CodActividad.ToString()+" CodArchivo="+CodArchivo.ToString();
			Motor.Seguridad.Permiso("Actividad", "D" );
			Motor.ValorParam(dcDelArchivo,"CodActividad",CodActividad);
            Motor.ValorParam(dcDelArchivo, "CodArchivo", CodArchivo);
			Motor.EjecutarNoQuery(dcDelArchivo);
            Motor.Auditoria.Pista("BS","ActividadArchivo", "D", sAud);
        }
	}
}

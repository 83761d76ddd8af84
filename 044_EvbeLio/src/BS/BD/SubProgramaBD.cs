/*
 * Reads and writes SubPrograma_TBS rows keyed by the pair CodPrograma and CodSubPrograma. The
 * constructor opens one connection and builds four parameterised commands (insert, update, delete,
 * select) that are reused on every call. Each write or select method first calls
 * Motor.Seguridad.Permiso with a one-letter action code, then fills that command's parameters and
 * executes it. After the command returns, it logs the key values through Motor.Auditoria.Pista.
 * Other methods read single values with Motor.LeerEscalar, compare enrolments against Cupo, or
 * build filtered queries. ProgramaLsSel sets up a list selector over Programa_TBS.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EvbeLio.BS.BD
{
	public class SubProgramaBD : BaseBD
	{
		/// <summary>
		/// Target of Seleccionar; DataSource reads its SubPrograma_TBS table.
		/// </summary>
		SubProgramaDs dsSubPrograma;
		/// <summary>
		/// Built once in the constructor with their parameters already declared, so each call only
		/// has to set new parameter values through Motor.ValorParam.
		/// </summary>
		IDbCommand dcIns,dcUpd,dcDel,dcSel;
		IDbConnection cnBD;
		/// <summary>
		/// Wraps dcSel, so Motor.CargarDatos with this adapter runs the key select.
		/// </summary>
		IDbDataAdapter daDatos;
		/// <summary>
		/// These three are created again on each CargarFiltro call; DataSourceFiltro reads the
		/// "Filtro" table of dsFiltro.
		/// </summary>
		IDbCommand dcSelFiltro;
		IDbDataAdapter daFiltro;
		SubProgramaFltDs dsFiltro;		
		
		public SubProgramaBD(Motor MotorBD) : base(MotorBD)
		{
			dsSubPrograma = new SubProgramaDs();
			
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			
			daDatos = Motor.CrearDataAdapter(dcSel);                                                                                                                                                                        			            
         			
			// The order of the parameters must match the column list. The parameter named "Estado"
			// feeds column CodEstado, so ValorParam calls must use "Estado" and not the column
			// name.
			dcIns.CommandText = "Insert into SubPrograma_TBS(CodPrograma,CodSubPrograma,CodCiudad,SubPrograma,CodEstado,Nivel"
			+ ",FechaIni,FechaFin,Lugar,Cupo,Costo,CostoEmpleado,Obs,CalificacionInstitucion,CodIcfes,Publicar) values("
			+ Motor.CrearParam(dcIns,"CodPrograma")
			+ "," + Motor.CrearParam(dcIns,"CodSubPrograma")
			+ "," + Motor.CrearParam(dcIns,"CodCiudad")
			+ "," + Motor.CrearParam(dcIns,"SubPrograma")
			+ "," + Motor.CrearParam(dcIns,"Estado")
			+ "," + Motor.CrearParam(dcIns,"Nivel")
			+ "," + Motor.CrearParam(dcIns,"FechaIni", DbType.Date)
			+ "," + Motor.CrearParam(dcIns,"FechaFin", DbType.Date)
			+ "," + Motor.CrearParam(dcIns,"Lugar")
			+ "," + Motor.CrearParam(dcIns,"Cupo")
			+ "," + Motor.CrearParam(dcIns,"Costo")
			+ "," + Motor.CrearParam(dcIns,"CostoEmpleado")
			+ "," + Motor.CrearParam(dcIns,"Obs")
			+ "," + Motor.CrearParam(dcIns,"CalificacionInstitucion")
			+ "," + Motor.CrearParam(dcIns,"CodIcfes")
			+ "," + Motor.CrearParam(dcIns,"Publicar")		
			+ ")";

			// The two key columns appear only in the where clause, so an update can never move a
			// row to another key.
			dcUpd.CommandText = "Update SubPrograma_TBS set "
				+ "CodCiudad=" + Motor.CrearParam(dcUpd,"CodCiudad")
					+ ",SubPrograma=" + Motor.CrearParam(dcUpd,"SubPrograma")
					+ ",CodEstado=" + Motor.CrearParam(dcUpd,"Estado")
					+ ",Nivel=" + Motor.CrearParam(dcUpd,"Nivel")
					+ ",FechaIni=" + Motor.CrearParam(dcUpd,"FechaIni", DbType.Date)
					+ ",FechaFin=" + Motor.CrearParam(dcUpd,"FechaFin", DbType.Date)
					+ ",Lugar=" + Motor.CrearParam(dcUpd,"Lugar")
					+ ",Cupo=" + Motor.CrearParam(dcUpd,"Cupo")
					+ ",Costo=" + Motor.CrearParam(dcUpd,"Costo")
					+ ",CostoEmpleado=" + Motor.CrearParam(dcUpd,"CostoEmpleado")
					+ ",Obs=" + Motor.CrearParam(dcUpd,"Obs")
					+ ",CalificacionInstitucion=" + Motor.CrearParam(dcUpd,"CalificacionInstitucion")
					+ ",CodIcfes=" + Motor.CrearParam(dcUpd,"CodIcfes")		
					+ ",Publicar=" + Motor.CrearParam(dcUpd,"Publicar")							
				+ " where CodPrograma=" + Motor.CrearParam(dcUpd,"CodPrograma")
				+ " And CodSubPrograma=" + Motor.CrearParam(dcUpd,"CodSubPrograma")
				;

			// Deletes by the full key pair, the same pair that the update and select commands use.
			dcDel.CommandText = "Delete from SubPrograma_TBS "
				+ " where CodPrograma=" + Motor.CrearParam(dcDel,"CodPrograma")
				+ " And CodSubPrograma=" + Motor.CrearParam(dcDel,"CodSubPrograma")
				;

			// Reads all sixteen columns that the insert writes, filtered by the full key pair.
			dcSel.CommandText = "Select "			
				+ "CodPrograma,CodSubPrograma,CodCiudad,SubPrograma,CodEstado,Nivel,FechaIni,FechaFin,Lugar,Cupo,Costo,CostoEmpleado,Obs,CalificacionInstitucion,CodIcfes,Publicar"				
				+ " from SubPrograma_TBS "
				+ " where CodPrograma=" + Motor.CrearParam(dcSel,"CodPrograma")
				+ " And CodSubPrograma=" + Motor.CrearParam(dcSel,"CodSubPrograma")
				;
		}
		/// <summary>
		/// Commands, the connection and the dataset are disposed only when disposing is true. Their
		/// references are nulled in either case before the base class is called.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				cnBD.Dispose();
				dsSubPrograma.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsSubPrograma = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			base.Dispose(disposing);
		}
		
		
		
		public void Insertar(decimal CodPrograma
							,decimal CodSubPrograma
							,object CodCiudad
							,string SubPrograma
							,string Estado
							,decimal Nivel
							,DateTime FechaIni
							,DateTime FechaFin
							,object Lugar
							,object Cupo
							,object Costo
							,object CostoEmpleado
							,object Obs
							,object CalificacionInstitucion
							,object CodIcfes
							,string Publicar
							)
		{
			// Builds the audit text as " Name=value" pairs. Object parameters go through ToString,
			// so a DBNull.Value argument shows as an empty value. Publicar is not part of this
			// text.
			string EstrCam = " CodPrograma=" +CodPrograma.ToString()
                + " CodSubPrograma=" +CodSubPrograma.ToString()
                + " CodCiudad=" +CodCiudad.ToString()
                + " SubPrograma=" +SubPrograma.ToString()
                + " Estado=" +Estado.ToString()
                + " Nivel=" +Nivel.ToString()
                + " FechaIni=" +FechaIni.ToString()
                + " FechaFin=" +FechaFin.ToString()
                + " Lugar=" +Lugar.ToString()
                + " Cupo=" +Cupo.ToString()
                + " Costo=" +Costo.ToString()
                + " CostoEmpleado=" +CostoEmpleado.ToString()
                + " Obs=" +Obs.ToString()
                + " CalificacionInstitucion=" +CalificacionInstitucion.ToString()
                + " CodIcfes=" +CodIcfes.ToString()
				;
				// Action code "I" is checked before any parameter is touched.
				Motor.Seguridad.Permiso("SubPrograma","I");
			Motor.ValorParam(dcIns,"CodPrograma",CodPrograma);
				Motor.ValorParam(dcIns,"CodSubPrograma",CodSubPrograma);
				Motor.ValorParam(dcIns,"CodCiudad",CodCiudad);
				Motor.ValorParam(dcIns,"SubPrograma",SubPrograma);
				Motor.ValorParam(dcIns,"Estado",Estado);
				Motor.ValorParam(dcIns,"Nivel",Nivel);
				Motor.ValorParam(dcIns,"FechaIni",FechaIni);
				Motor.ValorParam(dcIns,"FechaFin",FechaFin);
				Motor.ValorParam(dcIns,"Lugar",Lugar);
				Motor.ValorParam(dcIns,"Cupo",Cupo);
				Motor.ValorParam(dcIns,"Costo",Costo);
				Motor.ValorParam(dcIns,"CostoEmpleado",CostoEmpleado);
				Motor.ValorParam(dcIns,"Obs",Obs);
				Motor.ValorParam(dcIns,"CalificacionInstitucion",CalificacionInstitucion);
				Motor.ValorParam(dcIns,"CodIcfes",CodIcfes);
				Motor.ValorParam(dcIns,"Publicar",Publicar);							
			// The audit entry below is written only after this execute call returns.
			Motor.EjecutarNoQuery(dcIns);
				Motor.Auditoria.Pista("BS", "SubPrograma", "I", EstrCam);
		}
		
		
		
		public void Actualizar(decimal CodPrograma
							,decimal CodSubPrograma
							,object CodCiudad
							,string SubPrograma
							,string Estado
							,decimal Nivel
							,DateTime FechaIni
							,DateTime FechaFin
							,object Lugar
							,object Cupo
							,object Costo
							,object CostoEmpleado
							,object Obs
							,object CalificacionInstitucion
							,object CodIcfes
							,string Publicar
							)
		{
			// Same audit text layout as Insertar; Publicar is again left out.
			string Estrcam = " CodPrograma=" +CodPrograma.ToString()
                + " CodSubPrograma=" +CodSubPrograma.ToString()
                + " CodCiudad=" +CodCiudad.ToString()
                + " SubPrograma=" +SubPrograma.ToString()
                + " Estado=" +Estado.ToString()
                + " Nivel=" +Nivel.ToString()
                + " FechaIni=" +FechaIni.ToString()
                + " FechaFin=" +FechaFin.ToString()
                + " Lugar=" +Lugar.ToString()
                + " Cupo=" +Cupo.ToString()
                + " Costo=" +Costo.ToString()
                + " CostoEmpleado=" +CostoEmpleado.ToString()
                + " Obs=" +Obs.ToString()
                + " CalificacionInstitucion=" +CalificacionInstitucion.ToString()
                + " CodIcfes=" +CodIcfes.ToString()
				;
				// Action code "U" is checked first, then every column and both key parameters are
				// set before execution.
				Motor.Seguridad.Permiso("SubPrograma","U");
			Motor.ValorParam(dcUpd,"CodPrograma",CodPrograma);
				Motor.ValorParam(dcUpd,"CodSubPrograma",CodSubPrograma);
				Motor.ValorParam(dcUpd,"CodCiudad",CodCiudad);
				Motor.ValorParam(dcUpd,"SubPrograma",SubPrograma);
				Motor.ValorParam(dcUpd,"Estado",Estado);
				Motor.ValorParam(dcUpd,"Nivel",Nivel);
				Motor.ValorParam(dcUpd,"FechaIni",FechaIni);
				Motor.ValorParam(dcUpd,"FechaFin",FechaFin);
				Motor.ValorParam(dcUpd,"Lugar",Lugar);
				Motor.ValorParam(dcUpd,"Cupo",Cupo);
				Motor.ValorParam(dcUpd,"Costo",Costo);
				Motor.ValorParam(dcUpd,"CostoEmpleado",CostoEmpleado);
				Motor.ValorParam(dcUpd,"Obs",Obs);
				Motor.ValorParam(dcUpd,"CalificacionInstitucion",CalificacionInstitucion);
				Motor.ValorParam(dcUpd,"CodIcfes",CodIcfes);
				Motor.ValorParam(dcUpd,"Publicar",Publicar);							
			Motor.EjecutarNoQuery(dcUpd);
				Motor.Auditoria.Pista("BS", "SubPrograma", "U", Estrcam);
		}
		
		public void Seleccionar(decimal CodPrograma
							,decimal CodSubPrograma
							)
		{
			// Only the key pair goes into the audit text for reads.
			string Estrcam = " CodPrograma=" +CodPrograma.ToString()
                + " CodSubPrograma=" +CodSubPrograma.ToString()
				;
				Motor.Seguridad.Permiso("SubPrograma","S");	
			Motor.ValorParam(dcSel,"CodPrograma",CodPrograma);
				Motor.ValorParam(dcSel,"CodSubPrograma",CodSubPrograma);
				// Loads the selected row(s) into the dataset's SubPrograma_TBS table, which
				// DataSource then exposes.
				Motor.CargarDatos(dsSubPrograma,daDatos,"SubPrograma_TBS");
				Motor.Auditoria.Pista("BS", "SubPrograma", "S", Estrcam);
		}
		
		public void Borrar(decimal CodPrograma
							,decimal CodSubPrograma
							)
		{
			// Deletion is audited with the key pair only.
			string Estrcam = " CodPrograma=" +CodPrograma.ToString()
                + " CodSubPrograma=" +CodSubPrograma.ToString()
				;
				Motor.Seguridad.Permiso("SubPrograma","D");
			Motor.ValorParam(dcDel,"CodPrograma",CodPrograma);
				Motor.ValorParam(dcDel,"CodSubPrograma",CodSubPrograma);
			Motor.EjecutarNoQuery(dcDel);
				Motor.Auditoria.Pista("BS", "SubPrograma", "D", Estrcam);
		}
		
		/// <summary>
		/// The parameter order is CodSubPrograma then CodPrograma, the reverse of the other
		/// methods. The method returns true when one more enrolment fits.
		/// </summary>
		public bool ControlCupo(decimal CodSubPrograma, decimal CodPrograma)
		{
			string Qry = "Select count(*) Inscritos from Inscripcion_TBS " +
						" Where CodSubPrograma = " + CodSubPrograma.ToString() + 
						" and CodPrograma = " + CodPrograma.ToString();
			// The scalar result is turned into text and parsed as a decimal to get the enrolment
			// count.
			decimal Ins = decimal.Parse(Motor.LeerEscalar(Qry, 0).ToString());
			
			// With no enrolments, the Cupo lookup is skipped entirely.
			if (Ins == 0)
				return true;
			
			Qry = "Select Cupo From SubPrograma_TBS " +
						" Where CodSubPrograma = " + CodSubPrograma.ToString() + 
						" and CodPrograma = " + CodPrograma.ToString();
			decimal Cup = decimal.Parse(Motor.LeerEscalar(Qry, 0).ToString());
					
			// A Cupo of 0 always passes. Example: with Cupo 30, 29 enrolled gives true and 30
			// enrolled gives false. With Cupo 0, 100 enrolled still gives true.
			if ((Ins < Cup) || (Cup == 0))
				return true;
			else
				return false;
			
		}
		
		/// <summary>
		/// Filters by codsubprograma only, not by CodPrograma. The date is returned as the ToString
		/// text of the scalar.
		/// </summary>
		public string ObtenerFechaIniSubPrograma(decimal CodSubPrograma)
		{
            string Qry = "select fechaini from subprograma_tbs where codsubprograma = " + CodSubPrograma.ToString();
            string Fec = Motor.LeerEscalar(Qry, 0).ToString();
			return Fec;
		}
		
		/// <summary>
		/// Same lookup as ObtenerFechaIniSubPrograma, reading the fechafin column.
		/// </summary>
		public string ObtenerFechaFinSubPrograma(decimal CodSubPrograma)
		{
            string Qry = "select fechafin from subprograma_tbs where codsubprograma = " + CodSubPrograma.ToString();
            string Fec = Motor.LeerEscalar(Qry, 0).ToString();
			return Fec;
		}
		
		/// <summary>
		/// Returns the raw codestado value as text, with the same codsubprograma-only filter.
		/// </summary>
		public string ObtenerEstadoSubPrograma(decimal CodSubPrograma)
		{
            string Qry = "select codestado from subprograma_tbs where codsubprograma = " + CodSubPrograma.ToString();
            return Motor.LeerEscalar(Qry, 0).ToString();
		}
		/// <summary>
		/// Reads the table that Seleccionar loads into dsSubPrograma.
		/// </summary>
		public DataTable DataSource { get { return dsSubPrograma.Tables["SubPrograma_TBS"]; } }
		
		
		
		
		
		
			
		/// <summary>
		/// Any filter given as an empty string is skipped. Non-empty codes are converted with
		/// Motor.Sql.Numero and dates with Fecha.ParseFecha before they become parameters. Results
		/// land in the "Filtro" table.
		/// </summary>
		public void CargarFiltro(string CodPrograma, string CodCiudad, string CodIcfes, string CodEstado, string FechaIni, string FechaFin, string Lugar)
		{
			string Qry;
			string Sel = "";
			
			dcSelFiltro = Motor.CrearCommand(cnBD);
			// Joins subprograms to city and state through where conditions, so each optional
			// filter only has to append another " And" clause.
			Qry = "Select S.CodPrograma, S.CodSubPrograma, S.SubPrograma, C.Ciudad, S.Nivel, S.FechaIni, S.FechaFin, ES.Estado, ES.Opciones From SubPrograma_TBS S, Ciudad_TH C, Estado_TBS ES " +
					"Where S.CodCiudad = C.CodCiudad  And S.CodEstado=ES.CodEstado";
			
			if (CodPrograma != "")
				Sel = Sel + " And CodPrograma=" + Motor.CrearParam(dcSelFiltro, "CodPrograma", Motor.Sql.Numero(CodPrograma));
			
			if (CodCiudad != "")
				Sel = Sel + " And S.CodCiudad=" + Motor.CrearParam(dcSelFiltro, "CodCiudad", Motor.Sql.Numero(CodCiudad));
			
			if (CodIcfes != "")
				Sel = Sel + " And CodIcfes=" + Motor.CrearParam(dcSelFiltro, "CodIcfes", Motor.Sql.Numero(CodIcfes));
			
			if (CodEstado != "")
				Sel = Sel + " And S.CodEstado=" + Motor.CrearParam(dcSelFiltro, "CodEstado", Motor.Sql.Numero(CodEstado));
			
			if (FechaIni != "")
				Sel = Sel + " And FechaIni=" + Motor.CrearParam(dcSelFiltro, "FechaIni", Fecha.ParseFecha(FechaIni));
			
			if (FechaFin != "")
				Sel = Sel + " And FechaFin=" + Motor.CrearParam(dcSelFiltro, "FechaFin", Fecha.ParseFecha(FechaFin));
										
			// The Lugar fragment is appended exactly as DividirParaLike returns it, and it adds
			// its parameters to dcSelFiltro.
			if (Lugar != "")
				Sel = Sel + Motor.Sql.DividirParaLike(Lugar, "Lugar", dcSelFiltro);
			
				
			dsFiltro = new SubProgramaFltDs();
			
			// The adapter wraps dcSelFiltro, and CommandText is set afterwards. The full text
			// therefore has to be in place before CargarDatos runs.
			daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

			// Parameters were already added to the command while Sel was built, so only the text
			// is still missing here.
			dcSelFiltro.CommandText = Qry + Sel;
				
			Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");
				
			dcSelFiltro.Dispose();
				
			dsFiltro.Dispose();
				
		}
		
		
		
					
	  /// <summary>
	  /// Returns a new command that holds only condition fragments and their parameters. Null or
	  /// whitespace arguments are skipped, and the caller receives the command to use.
	  /// </summary>
	  public IDbCommand CargarGrid(string CodPrograma, string CodCiudad, string CodIcfes, string CodEstado, string FechaIni, string FechaFin, string Lugar)
	  {
		  IDbCommand dcSelFiltr;
		  dcSelFiltr = Motor.CrearCommand(cnBD);
			{
				// Each present filter appends " And column = param". If every argument is blank,
				// CommandText stays as CrearCommand left it.
				if (!string.IsNullOrWhiteSpace(CodPrograma))
	                dcSelFiltr.CommandText += " And CodPrograma = " + Motor.CrearParam(dcSelFiltr, "CodPrograma", Motor.Sql.Numero(CodPrograma));
	            
	            if (!string.IsNullOrWhiteSpace(CodCiudad))
	                dcSelFiltr.CommandText += " And CodCiudad = " + Motor.CrearParam(dcSelFiltr, "CodCiudad", Motor.Sql.Numero(CodCiudad));
	            
	            if (!string.IsNullOrWhiteSpace(CodIcfes))
	                dcSelFiltr.CommandText += " And CodIcfes = " + Motor.CrearParam(dcSelFiltr, "CodIcfes", Motor.Sql.Numero(CodIcfes));
	            
	            // CodEstado is passed as the raw string here, while CargarFiltro converts it with
	            // Motor.Sql.Numero.
	            if (!string.IsNullOrWhiteSpace(CodEstado))
	                dcSelFiltr.CommandText += " And CodEstado = " + Motor.CrearParam(dcSelFiltr, "CodEstado", CodEstado);
	            
	            if (!string.IsNullOrWhiteSpace(FechaIni))
	                dcSelFiltr.CommandText += " And FechaIni = " + Motor.CrearParam(dcSelFiltr, "FechaIni", Fecha.ParseFecha(FechaIni));
	            
	            if (!string.IsNullOrWhiteSpace(FechaFin))
	                dcSelFiltr.CommandText += " And FechaFin = " + Motor.CrearParam(dcSelFiltr, "FechaFin", Fecha.ParseFecha(FechaFin));
	            
	            // Unlike CargarFiltro, this adds an explicit " AND " before the DividirParaLike
	            // fragment.
	            if (!string.IsNullOrWhiteSpace(Lugar))
	                dcSelFiltr.CommandText += " AND " + Motor.Sql.DividirParaLike(Lugar, "Lugar", dcSelFiltr);
	            
	            return dcSelFiltr;              
			}
	  }

	  /// <summary>
	  /// Reads the "Filtro" table filled by the last CargarFiltro call.
	  /// </summary>
	  public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }
		
		
		#region ObtenerSubPrograma
		
		public string ObtenerSubPrograma(decimal CodSubPrograma)
		{
			string SQL="";
			string Valor="";
			
			// The decimal key is concatenated into the text. The scalar is cast to string, with ""
			// passed as the second LeerEscalar argument.
			SQL= "Select SubPrograma from SubPrograma_TBS where CodSubPrograma=" + CodSubPrograma;
			Valor = (string)Motor.LeerEscalar(SQL,"");
			return Valor;
		}
		#endregion
	}
	//--------------------------------las listas----------------------------
		
	public class ProgramaLsSel : LsSel
	{
		/// <summary>
		/// Passes Programa_TBS as the table, CodPrograma as the key column and Programa as the text
		/// column to LsSel, along with false. It then stores the caller's AgregarItemTodo choice.
		/// </summary>
		public ProgramaLsSel(Motor MotorBD, bool AgregarItemTodo): base(MotorBD, "Programa_TBS", "CodPrograma", "Programa", false)
		{
			this.AgregarItemTodo = AgregarItemTodo;
		}
	}	
}

/*
 * Wraps table access for evaluation scores. CalificacionEvaluacion2BD keeps one connection and
 * four prepared commands (insert, update, delete, select), all keyed on evaluation, employee and
 * attribute. Each public operation on those commands checks a permission code through
 * Motor.Seguridad, fills the parameters, runs the command and then writes an audit entry. Loaded
 * rows go into typed datasets exposed by the DataSource properties, so a load method must run
 * before its matching property is read. Further methods write and delete rows of
 * CalificacionEvidencia_TED, read score sums and the upper limit per attribute type, and build
 * filtered joins. The small classes around it only pass table, code and description column names
 * to inherited lookup and list bases.
 */
using System.Data;

namespace EvbeLio.ED.BD
{
/// <summary>
/// Declares no members beyond an empty constructor.
/// </summary>
public class BuscarEDBD
{
    public BuscarEDBD()
    {            
    }
}

	/// <summary>
	/// BuscarDescripcionCompromisoTipoBD.
	/// </summary>
	public class BuscarDescripcionCompromisoTipo : EVROLIN.HG.BD.BuscarDescripcion
	{
		/// <summary>
		/// Constructor por default de la clase BuscarDescripcionCompromisoTipoBD.
		/// </summary>		
		public BuscarDescripcionCompromisoTipo(EVROLIN.HG.BD.Motor MotorBD) 			
			: base(MotorBD, "CompromisoTipo_TED", "CodCompromisoTipo", "CompromisoTipo")
		{           
		}    	
	}
	/// <summary>
	/// BuscarDescripcionAtributoBD.
	/// </summary>
	public class BuscarDescripcionAtributo : EVROLIN.HG.BD.BuscarDescripcion
	{
		/// <summary>
		/// Constructor por default de la clase BuscarDescripcionAtributoBD.
		/// </summary>		
		public BuscarDescripcionAtributo(EVROLIN.HG.BD.Motor MotorBD) 			
			: base(MotorBD, "Atributo_TEO", "CodAtributo", "Atributo")
		{           
		}    	
	}
	/// <summary>
	/// BuscarDescripcionModeloEvaluacionBD.
	/// </summary>
	public class BuscarDescripcionModeloEvaluacion : EVROLIN.HG.BD.BuscarDescripcion
	{
		/// <summary>
		/// Constructor por default de la clase BuscarDescripcionModeloEvaluacionBD.
		/// </summary>		
		public BuscarDescripcionModeloEvaluacion(EVROLIN.HG.BD.Motor MotorBD) 			
			: base(MotorBD, "EVALUACIONMODELO_TED", "CODMODELO", "DESCRIPCION")
		{           
		}    	
	}
	/// <summary>
	/// BuscarDescripcionCargoEmpresaBD.
	/// </summary>
	public class BuscarDescripcionCargoEmpresa : EVROLIN.HG.BD.BuscarDescripcion
	{
		/// <summary>
		/// Constructor por default de la clase BuscarDescripcionCargoEmpresaBD.
		/// </summary>		
		public BuscarDescripcionCargoEmpresa(EVROLIN.HG.BD.Motor MotorBD) 			
			: base(MotorBD, "CARGOEMPRESA_TPP", "CODCARGOEMPRESA", "CARGOEMPRESA")
		{           
		}    	

	}
/// <summary>
/// CalificacionEvaluacion2BD.
/// </summary>
public class CalificacionEvaluacion2BD : EVROLIN.HG.BD.BaseBD
{
	#region Atributos
	/// <summary>
	/// Typed dataset that Seleccionar fills through daDatos; DataSource reads its
	/// CalificacionEvaluacion2_TED table.
	/// </summary>
	private CalificacionEvaluacion2Ds dsCalificacionEvaluacion2;
	private IDbCommand dcIns; 
	private IDbCommand dcUpd; 
	private IDbCommand dcDel;
	private IDbCommand dcSel;
	/// <summary>
	/// The single connection created in the constructor, shared by every command of this class,
	/// including the ones the evidence and filter methods build on each call.
	/// </summary>
	private IDbConnection cnBD;	
	private IDbDataAdapter daDatos;
	#endregion

	#region Constructores
	/// <summary>
	/// Constructor por default de la clase CalificacionEvaluacion2BD.
	/// </summary>
	/// <param name="MotorBD">Parámetro MotorBD de tipo Motor.</param>
	public CalificacionEvaluacion2BD(EVROLIN.HG.BD.Motor MotorBD) : base(MotorBD)
	{
		// dsCalificacionEvaluacion2
		dsCalificacionEvaluacion2 = new CalificacionEvaluacion2Ds();

		// Creamos los objetos de accesos a datos.
		cnBD = Motor.CrearConnection();
		// All four commands are bound to cnBD, and daDatos wraps dcSel, so the parameters set on
		// dcSel before CargarDatos decide which rows Seleccionar loads.
		dcIns = Motor.CrearCommand(cnBD); 
		dcUpd = Motor.CrearCommand(cnBD); 
		dcDel = Motor.CrearCommand(cnBD);
		dcSel = Motor.CrearCommand(cnBD);
		daDatos = Motor.CrearDataAdapter(dcSel);

		// Creamos los Statements SQL.
		dcIns.CommandText = "Insert into CalificacionEvaluacion2_TED(" + "CodEvaluacion,CodEmpleado,CodAtributo,CodAtributoTipo,Calificacion" + ") values(" +	Motor.CrearParam(dcIns, "CodEvaluacion") + "," +	Motor.CrearParam(dcIns, "CodEmpleado") + "," +	Motor.CrearParam(dcIns, "CodAtributo") + "," +	Motor.CrearParam(dcIns, "CodAtributoTipo") + "," +	Motor.CrearParam(dcIns, "Calificacion") + ")";

		// The three key columns appear only in the where clause. Actualizar can therefore change
		// CodAtributoTipo and Calificacion but cannot move a score to another evaluation, employee
		// or attribute. The same three-column key drives Borrar and Seleccionar.
		dcUpd.CommandText = "Update CalificacionEvaluacion2_TED set " + "CodAtributoTipo=" +	Motor.CrearParam(dcUpd, "CodAtributoTipo") + "," + "Calificacion=" +	Motor.CrearParam(dcUpd, "Calificacion") + " where " + "CodEvaluacion=" +	Motor.CrearParam(dcUpd, "CodEvaluacion") + 
			" And "	+ "CodEmpleado=" +	Motor.CrearParam(dcUpd, "CodEmpleado") + 
			" And "	+ "CodAtributo=" +	Motor.CrearParam(dcUpd, "CodAtributo") ;

		dcDel.CommandText = "Delete from CalificacionEvaluacion2_TED " + " where " + "CodEvaluacion=" +	Motor.CrearParam(dcDel, "CodEvaluacion") + 
			" And "	+ "CodEmpleado=" +	Motor.CrearParam(dcDel, "CodEmpleado") + 
			" And "	+ "CodAtributo=" +	Motor.CrearParam(dcDel, "CodAtributo") ;
		dcSel.CommandText = "Select CodEvaluacion,CodEmpleado,CodAtributo,CodAtributoTipo,Calificacion from CalificacionEvaluacion2_TED " + " where " + "CodEvaluacion=" +	Motor.CrearParam(dcSel, "CodEvaluacion") + 
			" And "	+ "CodEmpleado=" +	Motor.CrearParam(dcSel, "CodEmpleado") + 
			" And "	+ "CodAtributo=" +	Motor.CrearParam(dcSel, "CodAtributo") ;		
	}
	#endregion

	#region Métodos
	/// <summary>
	/// Método Insertar para CalificacionEvaluacion2BD. 
	/// </summary>
	public void Insertar(decimal CodEvaluacion, decimal CodEmpleado, decimal CodAtributo, decimal CodAtributoTipo, decimal Calificacion)
	{
		// The audit text lists every value as name=value pairs. For example, Insertar(10, 20, 3,
		// 1, 25.5) gives " CodEvaluacion=10 CodEmpleado=20 CodAtributo=3 CodAtributoTipo=1
		// Calificacion=25.5", with decimals formatted by the current culture.
		string CadenaAudit; 
		CadenaAudit = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " CodAtributo=" + CodAtributo.ToString() + " CodAtributoTipo=" + CodAtributoTipo.ToString() + " Calificacion=" + Calificacion.ToString();

		Motor.Seguridad.Permiso("CalificacionEvaluacion2", "I");		
		Motor.ValorParam(dcIns, "CodEvaluacion", CodEvaluacion);
		Motor.ValorParam(dcIns, "CodEmpleado", CodEmpleado);
		Motor.ValorParam(dcIns, "CodAtributo", CodAtributo);
		Motor.ValorParam(dcIns, "CodAtributoTipo", CodAtributoTipo);
		Motor.ValorParam(dcIns, "Calificacion", Calificacion);
		Motor.EjecutarNoQuery(dcIns);
		// The audit entry is written only after EjecutarNoQuery returns, so an insert that throws
		// leaves no trail entry; the evaluation code is passed as the first argument.
		Motor.Auditoria.Pista(CodEvaluacion, "ED", "CalificacionEvaluacion2", "I", CadenaAudit);
	}

	/// <summary>
	/// Método Actualizar para CalificacionEvaluacion2BD. 
	/// </summary>
	public void Actualizar(decimal CodEvaluacion, decimal CodEmpleado, decimal CodAtributo, decimal CodAtributoTipo, decimal Calificacion)
	{
		string CadenaAudit; 
		CadenaAudit = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " CodAtributo=" + CodAtributo.ToString() + " CodAtributoTipo=" + CodAtributoTipo.ToString() + " Calificacion=" + Calificacion.ToString();

		// Same order as Insertar but with action code U: permission, parameters, execution, then
		// audit.
		Motor.Seguridad.Permiso("CalificacionEvaluacion2", "U");		
		Motor.ValorParam(dcUpd, "CodEvaluacion", CodEvaluacion);
		Motor.ValorParam(dcUpd, "CodEmpleado", CodEmpleado);
		Motor.ValorParam(dcUpd, "CodAtributo", CodAtributo);
		Motor.ValorParam(dcUpd, "CodAtributoTipo", CodAtributoTipo);
		Motor.ValorParam(dcUpd, "Calificacion", Calificacion);
		// The statement matches on the three key parameters; if no row has that key, nothing
		// changes.
		Motor.EjecutarNoQuery(dcUpd);
		Motor.Auditoria.Pista(CodEvaluacion, "ED", "CalificacionEvaluacion2", "U", CadenaAudit);
	}


	/// <summary>
	/// Método Seleccionar para CalificacionEvaluacion2BD. 
	/// </summary>
	public void Seleccionar(decimal CodEvaluacion, decimal CodEmpleado, decimal CodAtributo)
	{
		string CadenaAudit; 
		CadenaAudit = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " CodAtributo=" + CodAtributo.ToString();

		// Action code S; only the three key parameters are set because dcSel has no others.
		Motor.Seguridad.Permiso("CalificacionEvaluacion2", "S");
		Motor.ValorParam(dcSel, "CodEvaluacion", CodEvaluacion);
		Motor.ValorParam(dcSel, "CodEmpleado", CodEmpleado);
		Motor.ValorParam(dcSel, "CodAtributo", CodAtributo);
		// Fills the CalificacionEvaluacion2_TED table of the shared dataset through daDatos, whose
		// select command is dcSel; DataSource then returns that table.
		Motor.CargarDatos(dsCalificacionEvaluacion2, daDatos, "CalificacionEvaluacion2_TED");	
		Motor.Auditoria.Pista(CodEvaluacion, "ED", "CalificacionEvaluacion2", "S", CadenaAudit);	
	}

	/// <summary>
	/// Método Borrar para CalificacionEvaluacion2BD. 
	/// </summary>
	public void Borrar(decimal CodEvaluacion, decimal CodEmpleado, decimal CodAtributo)
	{
		string CadenaAudit; 
		CadenaAudit = " CodEvaluacion=" + CodEvaluacion.ToString() + " CodEmpleado=" + CodEmpleado.ToString() + " CodAtributo=" + CodAtributo.ToString();

		// Action code D; the row with the three-part key is then deleted.
		Motor.Seguridad.Permiso("CalificacionEvaluacion2", "D");		
		Motor.ValorParam(dcDel, "CodEvaluacion", CodEvaluacion);
		Motor.ValorParam(dcDel, "CodEmpleado", CodEmpleado);
		Motor.ValorParam(dcDel, "CodAtributo", CodAtributo);
		Motor.EjecutarNoQuery(dcDel);
		Motor.Auditoria.Pista(CodEvaluacion, "ED", "CalificacionEvaluacion2", "D", CadenaAudit);
	}

	#endregion

	#region Propiedades

	/// <summary>
	/// Returns the table loaded by Seleccionar. It belongs to the dataset created in the
	/// constructor, so the dataset itself exists before any load.
	/// </summary>
	public DataTable DataSource
	{
		get {return dsCalificacionEvaluacion2.Tables["CalificacionEvaluacion2_TED"]; }
	}

	/// <summary>	
	/// Método BorrarCalificacionEvidencias
	/// </summary>
	public void BorrarCalificacionEvidencias(decimal CodEvaluacion, decimal CodEmpleado,decimal CodEvidencia)
	{
		// Unlike the prepared commands, this one is built on cnBD for each call and disposed at
		// the end. No permission check or audit entry is made here.
		IDbCommand DelCalificacionEvidencias;
		DelCalificacionEvidencias= Motor.CrearCommand(cnBD);
		DelCalificacionEvidencias.CommandText =		"delete from CalificacionEvidencia_TED " + " where " + "CodEvaluacion=" +	Motor.CrearParam(DelCalificacionEvidencias, "CodEvaluacion") + 
			" And "	+ "CodEmpleado=" +	Motor.CrearParam(DelCalificacionEvidencias, "CodEmpleado") + 
			" And "	+ "CodEvidencia=" +	Motor.CrearParam(DelCalificacionEvidencias, "CodEvidencia") ;
		// Values are passed as strings made from the decimals, whereas the prepared commands
		// receive decimal values.
		Motor.ValorParam(DelCalificacionEvidencias, "CodEvaluacion",CodEvaluacion.ToString());
		Motor.ValorParam(DelCalificacionEvidencias, "CodEmpleado", CodEmpleado.ToString());
		Motor.ValorParam(DelCalificacionEvidencias, "CodEvidencia", CodEvidencia.ToString());						
		Motor.EjecutarNoQuery(DelCalificacionEvidencias);
		DelCalificacionEvidencias.Dispose();
		return;
	}
	/// <summary>	
	/// Método InsertarCalificacionEvidencias
	/// </summary>
	public void InsertarCalificacionEvidencia(decimal CodEvaluacion, decimal CodEmpleado, decimal CodAtributo, decimal CodEvidencia)
	{
		// Built, run and disposed per call like the evidence delete; each row links an evidence
		// code to an evaluation, employee and attribute.
		IDbCommand InsCalificacionEvidencias;
		InsCalificacionEvidencias = Motor.CrearCommand(cnBD);
		InsCalificacionEvidencias.CommandText =		"Insert into CalificacionEvidencia_TED (" +
			"CodEvaluacion, CodEmpleado, CodAtributo, CodEvidencia" + 	") values (" + 
			Motor.CrearParam (InsCalificacionEvidencias, "CodEvaluacion") + "," +
			Motor.CrearParam (InsCalificacionEvidencias, "CodEmpleado") + "," +
			Motor.CrearParam (InsCalificacionEvidencias, "CodAtributo") + "," +
			Motor.CrearParam (InsCalificacionEvidencias, "CodEvidencia") + ")";			
		Motor.ValorParam(InsCalificacionEvidencias, "CodEvaluacion", CodEvaluacion.ToString());
		Motor.ValorParam(InsCalificacionEvidencias, "CodEmpleado", CodEmpleado.ToString());
		Motor.ValorParam(InsCalificacionEvidencias, "CodAtributo", CodAtributo.ToString());
		Motor.ValorParam(InsCalificacionEvidencias, "CodEvidencia", CodEvidencia.ToString());			
		Motor.EjecutarNoQuery(InsCalificacionEvidencias);
		InsCalificacionEvidencias.Dispose();
		return;
	}
	/// <summary>	
	/// Método CalificacionLimite
	/// </summary>
	public decimal CalificacionLimite(decimal CodAtributoTipo)
	{
		string QueryLimite;
		// The attribute type code is written into the SQL text itself rather than passed as a
		// parameter.
		QueryLimite="Select LimiteSuperior  From CalificacionLimite_TED Where CodAtributoTipo=" + 
			CodAtributoTipo.ToString();
		// The scalar is turned into text: empty text returns 0, otherwise it is parsed, so a
		// LimiteSuperior of 100 gives 100.
		string readerLimite=Motor.LeerEscalar(QueryLimite,"").ToString();		
		if (readerLimite=="")
			return 0; 
		return decimal.Parse(readerLimite);
	}
	/// <summary>	
	/// Método CalificacionAcumulado
	/// </summary>
	public decimal CalificacionAcumulado(decimal CodEvaluacion, decimal CodEmpleado,decimal CodAtributoTipo)
	{
		string QueryAcumulado;
		// Sums Calificacion only over rows of one attribute type for one evaluation and employee.
		// It shares the CodAtributoTipo key with CalificacionLimite, so both values describe the
		// same type.
		QueryAcumulado="Select sum(Calificacion) as Acumulado From CalificacionEvaluacion2_TED Where " + 
			"CodEvaluacion=" + CodEvaluacion.ToString() + 
			" and CodEmpleado=" + CodEmpleado.ToString() + 
			" and CodAtributoTipo=" + CodAtributoTipo.ToString();
		string readerLimite=Motor.LeerEscalar(QueryAcumulado,"").ToString();				
		// Empty result text gives 0; otherwise the sum is parsed. For example, scores of 20 and 15
		// of the same type give 35.
		if (readerLimite=="")
			return 0; 
		return decimal.Parse(readerLimite);
	}

	#endregion

	/// <summary>
	/// State for CargarFiltro. All three fields are null until that method runs, so
	/// DataSourceFiltro must not be read before then.
	/// </summary>
	IDbCommand dcSelFiltro; 
	IDbDataAdapter daFiltro;
	CalificacionEvaluacion2FltDs dsFiltro; 

	public void CargarFiltro(object CodEmpleado, object CodEvaluacion)
	{
		string SelFiltro;
		// The base query already ends with a where clause of join conditions, so each added filter
		// starts with And.
		string Filtro="";
		string AndFiltro=" And ";

		SelFiltro="SELECT CalificacionEvaluacion2_TED.CodEvaluacion, "
			+ "CalificacionEvaluacion2_TED.CodEmpleado, "
			+ "CalificacionEvaluacion2_TED.CodAtributo,"
			+ "CalificacionEvaluacion2_TED.CodAtributoTipo, "
			+ "Evaluacion_TED.Evaluacion, "
			+ "Empleado_VIPP.Empleado, "
			+ "Atributo_TEO.Atributo, "
			+ "AtributoTipo_TEO.AtributoTipo, "
			+ "CalificacionEvaluacion2_TED.Calificacion "
			+ "FROM CalificacionEvaluacion2_TED, "
			+ "Evaluacion_TED, "
			+ "Empleado_VIPP, "
			+ "Atributo_TEO, "
			+ "AtributoTipo_TEO where "
			+ "CalificacionEvaluacion2_TED.CodEvaluacion = Evaluacion_TED.CodEvaluacion "
			+ "and CalificacionEvaluacion2_TED.CodEmpleado = Empleado_VIPP.CodEmpleado "
			+ "and CalificacionEvaluacion2_TED.CodAtributo=Atributo_TEO.CodAtributo "
			+ "and CalificacionEvaluacion2_TED.CodAtributoTipo=AtributoTipo_TEO.CodAtributoTipo";
		// The codes arrive as objects, and an empty string skips that condition. For example,
		// CodEvaluacion "" with CodEmpleado 5 adds only " And
		// CalificacionEvaluacion2_TED.CodEmpleado=" followed by what Motor.Sql.Numero returns for
		// "5".
		if (CodEvaluacion.ToString()!="") 
		{
			Filtro=AndFiltro+"CalificacionEvaluacion2_TED.CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
			AndFiltro=" And ";
		}
		if (CodEmpleado.ToString()!="") 
		{
			Filtro=Filtro + AndFiltro + "CalificacionEvaluacion2_TED.CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) ;
			AndFiltro=" And ";
		}				
		
		
	 	// A new command, dataset and adapter replace the previous ones on every call, so
	 	// DataSourceFiltro shows only the latest load.
	 	dcSelFiltro = Motor.CrearCommand(cnBD);
		dsFiltro= new CalificacionEvaluacion2FltDs();
		daFiltro = Motor.CrearDataAdapter(dcSelFiltro);		
		dcSelFiltro.CommandText = SelFiltro + Filtro;
		Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");				
	}

	/// <summary>
	/// Throws NullReferenceException if CargarFiltro has not run yet, because dsFiltro is still
	/// null.
	/// </summary>
	public System.Data.DataTable DataSourceFiltro
	{
		get{ return dsFiltro.Tables["Filtro"] ;}
	}


	/// <summary>
	/// State for CargarFiltroEvidencias; these fields are null until that method runs, like the
	/// other filter fields.
	/// </summary>
	IDbCommand dcSelFiltroEvidencias; 
	IDbDataAdapter daFiltroEvidencias;
	CalificacionEvidenciasFltDs dsFiltroEvidencias; 

	public void CargarFiltroEvidencias(decimal CodEvaluacion, decimal CodEmpleado, decimal CodEvidencia)
	{
		string SelFiltro;
		string Filtro="";
		// The base query has no where clause, so the first condition added starts with where and
		// later ones start with And.
		string AndFiltro=" where ";

		SelFiltro="SELECT CodEvaluacion, "
			+ "CodEmpleado, "
			+ "CodAtributo,"
			+ " CodEvidencia "
			+ "FROM CalificacionEvidencia_TED " ;
		// Conditions are appended in a fixed order (evaluation, employee, evidence), each value
		// passing through Motor.Sql.Numero. With all three present the tail reads " where
		// CodEvaluacion=… And CodEmpleado=… And CodEvidencia=…".
		if (CodEvaluacion.ToString()!="") 
		{
			Filtro=AndFiltro+"CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString());
			AndFiltro=" And ";
		}
		if (CodEmpleado.ToString()!="") 
		{
			Filtro=Filtro + AndFiltro + "CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString()) ;
			AndFiltro=" And ";
		}				
		if (CodEvidencia.ToString()!="") 
		{
			Filtro=Filtro + AndFiltro + "CodEvidencia=" + Motor.Sql.Numero(CodEvidencia.ToString()) ;
			AndFiltro=" And ";
		}				
		
		
	 	// Recreated on each call; results go to the FiltroEvidencias table read by
	 	// DataSourceFiltroEvidencias.
	 	dcSelFiltroEvidencias = Motor.CrearCommand(cnBD);
		dsFiltroEvidencias = new CalificacionEvidenciasFltDs();
		daFiltroEvidencias = Motor.CrearDataAdapter(dcSelFiltroEvidencias);		
		dcSelFiltroEvidencias.CommandText = SelFiltro + Filtro;
		Motor.CargarDatos(dsFiltroEvidencias, daFiltroEvidencias, "FiltroEvidencias");				
	}

	/// <summary>
	/// Throws NullReferenceException if CargarFiltroEvidencias has not run, because
	/// dsFiltroEvidencias is still null.
	/// </summary>
	public System.Data.DataTable DataSourceFiltroEvidencias
	{
		get{ return dsFiltroEvidencias.Tables["FiltroEvidencias"] ;}
	}

	/// <summary>
	/// AcumulaCalificacionEvaluacion. Busca la sumatoria de las calificaciones de cada atributo para validar no exceder
	/// el 100%.
	/// </summary>
	public decimal AcumulaCalificacionEvaluacion(decimal CodEvaluacion, decimal CodEmpleado)
	{
		string SelSuma;
		string Suma="";
		// Sums every score of the evaluation and employee across all attribute types, unlike
		// CalificacionAcumulado, which restricts the sum to one type.
		SelSuma="Select sum(Calificacion) from CalificacionEvaluacion2_TED where CodEvaluacion=" + Motor.Sql.Numero(CodEvaluacion.ToString()) + " and CodEmpleado=" + Motor.Sql.Numero(CodEmpleado.ToString());
		// Unlike the other scalar reads, the result is cast to string rather than converted with
		// ToString, and the second argument is "0" instead of an empty string.
		Suma=(string)Motor.LeerEscalar(SelSuma,"0");
		return decimal.Parse(Suma);

	}
}
/// <summary>
/// AtributoEvidenciaLsSel.
/// </summary>
public class AtributoEvidenciaLsSel : EVROLIN.HG.BD.LsSel
	{
		/// <summary>
		/// Constructor de la clase AtributoEvidenciaLsSel.
		/// </summary>
		/// <param name="MotorBD">Parámetro MotorBD de tipo Motor.</param>
		/// <param name="AgregarItemTodo">Parámetro AgregarItemTodo de tipo bool.</param>
	    public AtributoEvidenciaLsSel(EVROLIN.HG.BD.Motor MotorBD, bool AgregarItemTodo) 			
			: base(MotorBD, "AtributosCalificados_VIED", "CodAtributo", "Atributo", false)
    	{    
		// The base constructor receives false; the caller's value is assigned to the inherited
		// AgregarItemTodo only after the base constructor has run.
		this.AgregarItemTodo = AgregarItemTodo;
    	}		
	} 
}

/*
 * Reads and writes acquisition-of-goods control records, their hazard rows and their linked
 * support documents in the database. The constructor opens one shared connection and builds fixed
 * parameterized commands for the main table and the support table. Each operation checks a
 * permission through Motor.Seguridad, binds values, runs its command and then writes an audit
 * trail through Motor.Auditoria. Query results go into one ControlBienesDs dataset, and the
 * DataSource properties expose its tables. As a result, a read must be run before its property is
 * used.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using System.Linq;

namespace EvbeLio.SO.BD
{
	/// <summary>
	/// Descripción breve de ControlBienesBD.
	/// </summary>
	//==========================
	public class ControlBienesBD: BaseBD
	//==========================
	{
	//Declaración de Variables
	private ControlBienesDs dsControLBienes;
		// Declaración de variables
	private IDbCommand dcIns;
	/// <summary>
	/// Inserts one support row. InsertarFichaTecnica always runs it right after dcDelFicha.
	/// </summary>
	private IDbCommand dcInsFicha;
	/// <summary>
	/// Shared by InsertarPeligro and BorrarPeligro. Its text and parameters are rebuilt on every
	/// call, not set once in the constructor.
	/// </summary>
	private IDbCommand dcInsDatos;
	private IDbCommand dcUpd;
	private IDbCommand dcDel;
	private IDbCommand dcDelFicha;
	private IDbCommand dcSel;
	/// <summary>
	/// Reused by CargarPeligros. Its text is replaced on each call, and daDatosFecha runs whatever
	/// text it holds at that moment.
	/// </summary>
	private IDbCommand dcSelFechas;
	private IDbCommand dcSelCC;
	private IDbCommand dcSelGeneral;
	private IDbCommand dcSelFiltro; 
	/// <summary>
	/// Every command created here and in CargarFiltro and ExisteRegistroPeligro is bound to this
	/// single connection.
	/// </summary>
	private IDbConnection cnBD;
	private IDbDataAdapter daDatos;
	private IDbDataAdapter daDatosFecha;
	private IDbDataAdapter daDatosCC;
	private IDbDataAdapter daFiltro;
	private IDbDataAdapter daSelGeneral;
	/// <summary>
	/// This field is public. DataSourceFiltro reads its Filtro table.
	/// </summary>
	public DataSet dsFiltro;

	/// <summary>
	/// Inicializa una nueva instancia de la clase ControlBienesBD.
	/// </summary>
	//-----------------------------------------
	public ControlBienesBD(Motor MotorBD) : base(MotorBD)
	//-----------------------------------------
	{
		// Holds the tables filled by Seleccionar and CargarPeligros, which the DataSource
		// properties read.
		dsControLBienes = new ControlBienesDs();

		cnBD = Motor.CrearConnection();

		// Commands with fixed text get their parameters here through CrearParam, and the methods
		// later only set values with ValorParam. A name passed to ValorParam must therefore match
		// a name created here.
		dcIns = Motor.CrearCommand(cnBD);
		dcInsFicha = Motor.CrearCommand(cnBD);
		dcInsDatos = Motor.CrearCommand(cnBD);
		dcUpd = Motor.CrearCommand(cnBD);
		dcDel = Motor.CrearCommand(cnBD);
		dcDelFicha = Motor.CrearCommand(cnBD);
		dcSel = Motor.CrearCommand(cnBD);
		dcSelFechas = Motor.CrearCommand(cnBD);
		dcSelCC = Motor.CrearCommand(cnBD);
		dcSelGeneral = Motor.CrearCommand(cnBD);

		// Each adapter wraps its select command, so Motor.CargarDatos runs the command's current
		// text and parameters.
		daDatos = Motor.CrearDataAdapter(dcSel);
		daDatosFecha = Motor.CrearDataAdapter(dcSelFechas);
		daDatosCC = Motor.CrearDataAdapter(dcSelCC);
		daSelGeneral = Motor.CrearDataAdapter(dcSelGeneral);
			
		dcIns.CommandText = "Insert into ADQUISICIONBIENES_TSS(" +
			"CODCONTROL, " +
			"CODACTIVIDAD, " +
			"CODCLASIFICACION, " +
			"CODELEMENTO, " +
			"PELIGROASOCIADO, " +
			"CODSOPORTEEJEMPLO, " +
			"NORMATIVIDAD, " +
			"DESCRIPCION, " +
			"TIPOENTREGA, " +
			"REPOSICION, " +
			"OBSERVACIONES, " +
			"CODSOPORTEFICHA, " +
			"CODEMPRESA) " +
			"values (" +
			Motor.CrearParam(dcIns, "CODCONTROL") + "," +
			Motor.CrearParam(dcIns, "CODACTIVIDAD") + "," +
			Motor.CrearParam(dcIns, "CODCLASIFICACION") + "," +
			Motor.CrearParam(dcIns, "CODELEMENTO") + "," +
			Motor.CrearParam(dcIns, "PELIGROASOCIADO") + "," +
			Motor.CrearParam(dcIns, "CODSOPORTEEJEMPLO") + "," +
			Motor.CrearParam(dcIns, "NORMATIVIDAD") + "," +
			Motor.CrearParam(dcIns, "DESCRIPCION") + "," +
			Motor.CrearParam(dcIns, "TIPOENTREGA") + "," +
			Motor.CrearParam(dcIns, "REPOSICION") + "," +
			Motor.CrearParam(dcIns, "OBSERVACIONES") + "," +
			Motor.CrearParam(dcIns, "CODSOPORTEFICHA") + "," +
			Motor.CrearParam(dcIns, "CODEMPRESA") +
			")";

		// FECHA is not supplied by the caller. InsertarFichaTecnica fills it with the time of the
		// call.
		dcInsFicha.CommandText = "Insert into ADQUISICIONBIENESSOP_TSS(" +
						"CODREGISTRO, " +
						"CODMATRIZ, " +
						"CODSOPORTE, " +
						"CODEMPRESA, " +
						"FECHA) " +
						"values (" +
						Motor.CrearParam(dcInsFicha, "CODREGISTRO") + "," +
						Motor.CrearParam(dcInsFicha, "CODMATRIZ") + "," +
						Motor.CrearParam(dcInsFicha, "CODSOPORTE") + "," +
						Motor.CrearParam(dcInsFicha, "CODEMPRESA") + "," +
						Motor.CrearParam(dcInsFicha, "FECHA") +
						")";
						
			
		// Keyed by CODCONTROL. CODEMPRESA is not in the set list, so an update never changes the
		// company stored by Insertar.
		dcUpd.CommandText = "Update ADQUISICIONBIENES_TSS set " +
				"CODACTIVIDAD=" + Motor.CrearParam(dcUpd,"CODACTIVIDAD") + ", " +
				"CODCLASIFICACION=" + Motor.CrearParam(dcUpd,"CODCLASIFICACION") + ", " +
				"CODELEMENTO=" + Motor.CrearParam(dcUpd,"CODELEMENTO") + ", " +
				"PELIGROASOCIADO=" + Motor.CrearParam(dcUpd,"PELIGROASOCIADO") + ", " +
				"CODSOPORTEEJEMPLO=" + Motor.CrearParam(dcUpd,"CODSOPORTEEJEMPLO") + ", " +
				"NORMATIVIDAD=" + Motor.CrearParam(dcUpd,"NORMATIVIDAD") + ", " +
				"DESCRIPCION=" + Motor.CrearParam(dcUpd,"DESCRIPCION") + ", " +
				"TIPOENTREGA=" + Motor.CrearParam(dcUpd,"TIPOENTREGA") + ", " +
				"REPOSICION=" + Motor.CrearParam(dcUpd,"REPOSICION") + ", " +
				"OBSERVACIONES=" + Motor.CrearParam(dcUpd,"OBSERVACIONES") + ", " +
				"CODSOPORTEFICHA=" + Motor.CrearParam(dcUpd,"CODSOPORTEFICHA") +
				" where CODCONTROL=" + Motor.CrearParam(dcUpd,"CODCONTROL");
				
		
		dcDel.CommandText = "Delete from ADQUISICIONBIENES_TSS  " +
			"where CODCONTROL=" + Motor.CrearParam(dcDel, "CODCONTROL");
			
		// Removes every support row for one matrix and company pair, not a single row.
		dcDelFicha.CommandText = "Delete from ADQUISICIONBIENESSOP_TSS  " +
			"where CODMATRIZ=" + Motor.CrearParam(dcDelFicha, "CODMATRIZ") + " " +
			"AND CODEMPRESA=" + Motor.CrearParam(dcDelFicha, "CODEMPRESA");


		dcSel.CommandText = "Select " +
			"CODCONTROL, " +
			"CODACTIVIDAD, " +
			"CODCLASIFICACION, " +
			"CODELEMENTO, " +
			"PELIGROASOCIADO, " +
			"CODSOPORTEEJEMPLO, " +
			"NORMATIVIDAD, " +
			"DESCRIPCION, " +
			"TIPOENTREGA, " +
			"REPOSICION, " +
			"OBSERVACIONES, " +
			"CODSOPORTEFICHA " +
			"from ADQUISICIONBIENES_TSS  " +
			"where CODCONTROL=" + Motor.CrearParam(dcSel, "CODCONTROL");
			
	  }
	  
		//---------------------------------------------------
		protected override void Dispose(bool disposing)
		//---------------------------------------------------
		{
			// Managed resources are released only when disposing is true. The fields are nulled in
			// both paths.
			if (disposing)
			{
				cnBD.Dispose();
				dsControLBienes.Dispose();
		
				dcIns.Dispose();
				dcInsFicha.Dispose();
				dcDelFicha.Dispose();
				dcInsDatos.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				dcSelFechas.Dispose();
				dcSelCC.Dispose();
			}
			cnBD = null;
			dsControLBienes = null;
			dcIns = null;
			dcInsFicha = null;
			dcDelFicha = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			dcSelFechas = null;
			dcSelCC = null;
			
					
			// The base dispose runs last, after this class has released its own commands and
			// connection.
			base.Dispose(disposing);
		}
    //OPERACIONES
	#region Operaciones
	
		public void InsertarPeligro(
    object CODPELIGRO, //Código interno.
    object CODCONTROL, //Código interno.
    object CODCLASIFICACION, //Código interno.
    object CODDESCRIPCION, //Código interno.
    object CODDESCRIPCION2 //Código interno.
)
{
    // The permission check comes before the write. The audit trail is written only if
    // EjecutarNoQuery returns without throwing.
    Motor.Seguridad.Permiso("ADQUISICIONBIENESPELIGRO_TSS ", "I");
    // Clearing first drops the parameters left by the previous InsertarPeligro or BorrarPeligro
    // call on this shared command.
    dcInsDatos.Parameters.Clear();
    dcInsDatos.CommandText = "INSERT INTO ADQUISICIONBIENESPELIGRO_TSS "
        + "(CODPELIGRO, CODCONTROL, CODCLASIFICACION, CODDESCRIPCION, CODDESCRIPCION2) "
        + " VALUES "
        + "(" + Motor.CrearParam(dcInsDatos, "CODPELIGRO", CODPELIGRO) + ", "
        + Motor.CrearParam(dcInsDatos, "CODCONTROL", CODCONTROL) + ", "
        + Motor.CrearParam(dcInsDatos, "CODCLASIFICACION", CODCLASIFICACION) + ", "
        + Motor.CrearParam(dcInsDatos, "CODDESCRIPCION", CODDESCRIPCION) + ", "
        + Motor.CrearParam(dcInsDatos, "CODDESCRIPCION2", CODDESCRIPCION2) + ")";
    Motor.EjecutarNoQuery(dcInsDatos);
    // Each argument is turned into text after the insert has already run. A null argument
    // therefore throws at this point, and no audit entry is written.
    string registro = string.Format("CODPELIGRO={0},CODCONTROL={1},CODCLASIFICACION={2},CODDESCRIPCION={3},CODDESCRIPCION2={4}",
        CODPELIGRO.ToString(), CODCONTROL.ToString(), CODCLASIFICACION.ToString(), CODDESCRIPCION.ToString(), CODDESCRIPCION2.ToString());
    Motor.Auditoria.Pista("SO", "ADQUISICIONBIENESPELIGRO_TSS ", "I", registro);
}

public void BorrarPeligro(
    object CODPELIGRO //Código interno.
)
{
    Motor.Seguridad.Permiso("ADQUISICIONBIENESPELIGRO_TSS ", "D");
    dcInsDatos.Parameters.Clear();
    // The placeholder is named CODDETALLE but carries the CODPELIGRO value. The name only has to
    // agree with itself within this statement.
    dcInsDatos.CommandText = "DELETE FROM ADQUISICIONBIENESPELIGRO_TSS "
        + "WHERE CODPELIGRO = " + Motor.CrearParam(dcInsDatos, "CODDETALLE", CODPELIGRO) ;
    Motor.EjecutarNoQuery(dcInsDatos);
    string registro = string.Format("CODPELIGRO={0}",
        CODPELIGRO.ToString());
    Motor.Auditoria.Pista("SO", "ADQUISICIONBIENESPELIGRO_TSS ", "D", registro);
}

public void  CargarPeligros(
	String oCodControl
)
{
Motor.Seguridad.Permiso("ADQUISICIONBIENESPELIGRO_TSS","S");
dcSelFechas.Parameters.Clear();
// Joins the same lookup table three times by CODCLASIFICACION to get the text of the
// classification and of both descriptions. The joins are LEFT, so a code with no lookup row still
// returns with a null text. The GROUP BY covers every selected column and merges duplicate result
// rows.
dcSelFechas.CommandText = "SELECT t1.CODPELIGRO, t1.CODCLASIFICACION, t2.VALOR CLASIFICACION, t1.CODDESCRIPCION, t3.VALOR DESCRIPCION, t1.CODDESCRIPCION2, t4.VALOR DESCRIPCION2  \r\n\t\t\t\tfrom " +
" ADQUISICIONBIENESPELIGRO_TSS  t1 LEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t2 ON t1.CODCLASIFICACION = t2.CODCLASIFICACION \r\n\t\t\t\tLEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t3 ON t1.CODDESCRIPCION = t3.CODCLASIFICACION \r\n\t\t\t\tLEFT JOIN CLASIFICACIONPELIGROSTIPO_TSS t4 ON t1.CODDESCRIPCION2 = t4.CODCLASIFICACION " +
"\r\n                WHERE  t1.CODCONTROL = " + Motor.CrearParam(dcSelFechas,"CODCONTROL", oCodControl) + "\r\n\t\t\t\tGROUP BY \r\n\t\t\t\tT1.CODPELIGRO,\r\n                T1.CODCLASIFICACION, \r\n\t\t\t\tT2.VALOR , \r\n\t\t\t\tT1.CODDESCRIPCION, \r\n\t\t\t\tT3.VALOR , \r\n\t\t\t\tT1.CODDESCRIPCION2,\r\n\t\t\t\tT4.VALOR " ;
			// Fills the ADQUISICIONBIENESPELIGRO_TSS table of the dataset, which DataSourceFechas
			// returns.
			Motor.CargarDatos(dsControLBienes, daDatosFecha, "ADQUISICIONBIENESPELIGRO_TSS");
}
	//---------------------------------------------------
public void Insertar(
    object CodControl,  //Código interno.
    object CodActividad,  //Código interno.
    object CodClasificacion,  //Código interno.
    object CodElemento,  //Código interno.
    object PeligroAsociado,  //Código interno.
    object CodSoporteEjemplo,  //Código interno.
    object Normatividad,  //Código interno.
    object Descripcion,  //Código interno.
    object TipoEntrega,  //Código interno.
    object Reposicion,  //Código interno.
    object Observaciones,  //Código interno.
    object CodSoporteFicha,  //Código interno.
    object CodEmpresa  //Código interno.
)
//---------------------------------------------------
{
		
		// The audit text is built before the permission check. A null argument throws here, before
		// any database work. CodEmpresa does not appear in this text.
		string registro = " CodControl=" + CodControl.ToString() + " CodActividad=" + CodActividad.ToString() + " CodClasificacion=" + CodClasificacion.ToString() + " CodElemento=" + CodElemento.ToString() + "PeligroAsociado=" + PeligroAsociado.ToString() + " CodSoporteEjemplo =" + CodSoporteEjemplo.ToString() + " Normatividad=" + Normatividad.ToString() + " Descripcion=" + Descripcion.ToString() + " TipoEntrega=" + TipoEntrega.ToString() + " Reposicion=" + Reposicion.ToString() + " Observaciones=" + Observaciones.ToString() + " CodSoporteFicha=" + CodSoporteFicha.ToString()  ;

		Motor.Seguridad.Permiso("ADQUISICIONBIENES","I");
					// These parameters stay on the prebuilt command between calls, so all thirteen
					// are set on every call to avoid leaving earlier values.
					Motor.ValorParam(dcIns,"CODCONTROL", CodControl);
					Motor.ValorParam(dcIns,"CODACTIVIDAD", CodActividad);
					Motor.ValorParam(dcIns,"CODCLASIFICACION", CodClasificacion);
					Motor.ValorParam(dcIns,"CODELEMENTO", CodElemento);
					Motor.ValorParam(dcIns,"PELIGROASOCIADO", PeligroAsociado);
					Motor.ValorParam(dcIns,"CODSOPORTEEJEMPLO", CodSoporteEjemplo);
					Motor.ValorParam(dcIns,"NORMATIVIDAD", Normatividad);
					Motor.ValorParam(dcIns,"DESCRIPCION", Descripcion);
					Motor.ValorParam(dcIns,"TIPOENTREGA", TipoEntrega);
					Motor.ValorParam(dcIns,"REPOSICION", Reposicion);
					Motor.ValorParam(dcIns,"OBSERVACIONES", Observaciones);
					Motor.ValorParam(dcIns,"CODSOPORTEFICHA", CodSoporteFicha);
					Motor.ValorParam(dcIns,"CODEMPRESA", CodEmpresa);
			// The audit entry is written only after the insert returns.
			Motor.EjecutarNoQuery(dcIns);
		Motor.Auditoria.Pista("SO", "ADQUISICIONBIENES", "I", registro);
     }
     
 //---------------------------------------------------
public void InsertarFichaTecnica(
    object CodRegistro,  //Código interno.
    object CodMatriz,  //Código interno.
    object CodSoporte,  //Código interno.
    object CodEmpresa  //Código interno.
)
//---------------------------------------------------
{
		
		// The audit text is built first, so a null argument stops the method before the delete
		// runs.
		string registro = " CodRegistro=" + CodRegistro.ToString() + " CodMatriz=" + CodMatriz.ToString() + " CodSoporte=" + CodSoporte.ToString() + " CodEmpresa=" + CodEmpresa.ToString() ;

		Motor.Seguridad.Permiso("ADQUISICIONBIENESSOP","I");
					// Delete-then-insert replaces the whole support list of the pair. For example,
					// with matrix 5 and company 1 holding two rows, both rows are deleted and one
					// new row is inserted. Only the insert permission is checked for both steps.
					Motor.ValorParam(dcDelFicha,"CODEMPRESA", CodEmpresa);	
					Motor.ValorParam(dcDelFicha,"CODMATRIZ", CodMatriz);					
			Motor.EjecutarNoQuery(dcDelFicha);
			Motor.ValorParam(dcInsFicha,"CODREGISTRO", CodRegistro);
					Motor.ValorParam(dcInsFicha,"CODMATRIZ", CodMatriz);
					Motor.ValorParam(dcInsFicha,"CODSOPORTE", CodSoporte);
					Motor.ValorParam(dcInsFicha,"CODEMPRESA", CodEmpresa);
					// Stamped with the local clock of the machine running this code.
					Motor.ValorParam(dcInsFicha,"FECHA", DateTime.Now);
			Motor.EjecutarNoQuery(dcInsFicha);
		Motor.Auditoria.Pista("SO", "ADQUISICIONBIENESSOP", "I", registro);
     }
     
     
     //---------------------------------------------------
public void Actualizar(
    object CodControl,  //Código interno.
    object CodActividad,  //Código interno.
    object CodClasificacion,  //Código interno.
    object CodElemento,  //Código interno.
    object PeligroAsociado,  //Código interno.
    object CodSoporteEjemplo,  //Código interno.
    object Normatividad,  //Código interno.
    object Descripcion,  //Código interno.
    object TipoEntrega,  //Código interno.
    object Reposicion,  //Código interno.
    object Observaciones,  //Código interno.
    object CodSoporteFicha  //Código interno.
)
//---------------------------------------------------
{
		
		// Built before any database work. A null argument throws here and nothing is updated.
		string registro = " CodControl=" + CodControl.ToString() + " CodActividad=" + CodActividad.ToString() + " CodClasificacion=" + CodClasificacion.ToString() + " CodElemento=" + CodElemento.ToString() + "PeligroAsociado=" + PeligroAsociado.ToString() + " CodSoporteEjemplo =" + CodSoporteEjemplo.ToString() + " Normatividad=" + Normatividad.ToString() + " Descripcion=" + Descripcion.ToString() + " TipoEntrega=" + TipoEntrega.ToString() + " Reposicion=" + Reposicion.ToString() + " Observaciones=" + Observaciones.ToString() + " CodSoporteFicha=" + CodSoporteFicha.ToString()  ;

		Motor.Seguridad.Permiso("ADQUISICIONBIENES","U");
					// CODCONTROL selects the row, and the other eleven values overwrite its
					// columns.
					Motor.ValorParam(dcUpd,"CODCONTROL", CodControl);
					Motor.ValorParam(dcUpd,"CODACTIVIDAD", CodActividad);
					Motor.ValorParam(dcUpd,"CODCLASIFICACION", CodClasificacion);
					Motor.ValorParam(dcUpd,"CODELEMENTO", CodElemento);
					Motor.ValorParam(dcUpd,"PELIGROASOCIADO", PeligroAsociado);
					Motor.ValorParam(dcUpd,"CODSOPORTEEJEMPLO", CodSoporteEjemplo);
					Motor.ValorParam(dcUpd,"NORMATIVIDAD", Normatividad);
					Motor.ValorParam(dcUpd,"DESCRIPCION", Descripcion);
					Motor.ValorParam(dcUpd,"TIPOENTREGA", TipoEntrega);
					Motor.ValorParam(dcUpd,"REPOSICION", Reposicion);
					Motor.ValorParam(dcUpd,"OBSERVACIONES", Observaciones);
					Motor.ValorParam(dcUpd,"CODSOPORTEFICHA", CodSoporteFicha);
			Motor.EjecutarNoQuery(dcUpd);
		Motor.Auditoria.Pista("SO", "ADQUISICIONBIENES", "U", registro);
     }
     
  //---------------------------------------------------
public void Seleccionar(
    decimal CodControl  //Código interno.
)
//---------------------------------------------------
{
		
		// Reads are audited too, with action S, after the data is loaded.
		string registro = " CodControl=" + CodControl.ToString()  ;

		Motor.Seguridad.Permiso("ADQUISICIONBIENES","S");
					Motor.ValorParam(dcSel,"CodControl", CodControl);
			// Loads into the ADQUISICIONBIENES_TSS table that DataSource returns.
			Motor.CargarDatos(dsControLBienes, daDatos, "ADQUISICIONBIENES_TSS");
		Motor.Auditoria.Pista("SO", "ADQUISICIONBIENES", "S", registro);
     }
    
      //---------------------------------------------------
public void Borrar(
    decimal CodControl  //Código interno.
)
//---------------------------------------------------
{
		
		string registro = " CodControl=" + CodControl.ToString()  ;

		Motor.Seguridad.Permiso("ADQUISICIONBIENES","D");
					// Removes the row with this CODCONTROL from ADQUISICIONBIENES_TSS only. Rows
					// in the hazard and support tables are not touched here.
					Motor.ValorParam(dcDel,"CodControl", CodControl);
			Motor.EjecutarNoQuery(dcDel);
		Motor.Auditoria.Pista("SO", "ADQUISICIONBIENES", "D", registro);
     }
    
     
	public IDbCommand CargarFiltro(
	 object CodActividad,//Código de la Actividad.
	 object CodClasificacion,//Código de la Clasificacion.
	 object CodElemento,//Código del Elemento.
	 object CodEmpresa )//Código de la empresa  
   {
		// The new command starts with empty text and is returned to the caller undisposed, so the
		// caller owns it.
		IDbCommand dcFiltro = Motor.CrearCommand(cnBD);
		{			
			// Only non-empty criteria add a clause, and each clause starts with " AND ". For
			// example, if only CodActividad is filled, the text becomes " AND " plus the clause
			// DividirParaLike builds for CodActividad. If all three are empty, the text stays
			// empty.
			if(CodActividad.ToString() != "")
				dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(CodActividad.ToString(), "CodActividad", dcFiltro);
				
			if (CodClasificacion.ToString() != "")
				dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(CodClasificacion.ToString(), "CodClasificacion", dcFiltro);			

			if (CodElemento.ToString() != "")
				dcFiltro.CommandText = dcFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(CodElemento.ToString(), "CodElemento", dcFiltro);
					
			return dcFiltro;
		}
  }

	//---------------------------------------------------
	public bool ExisteRegistroPeligro(
		object CODPELIGRO, //Código interno.
		object CODCONTROL, //Código interno.
		object CODCLASIFICACION, //Código interno.
		object CODDESCRIPCION, //Código interno.
		object CODDESCRIPCION2 //Código interno.
	)
	//---------------------------------------------------
	{
		IDbCommand dcExiste;
		// The using block disposes the counting command even when the query or the parse throws.
		using (dcExiste = Motor.CrearCommand(cnBD))
		{

			// The match compares four columns. CODPELIGRO takes no part in the query.
			dcExiste.CommandText = $"SELECT COUNT(*) FROM ADQUISICIONBIENESPELIGRO_TSS WHERE CODCONTROL = {Motor.CrearParam(dcExiste, "CODCONTROL", CODCONTROL)} AND CODCLASIFICACION = {Motor.CrearParam(dcExiste, "CODCLASIFICACION", CODCLASIFICACION)} AND CODDESCRIPCION = {Motor.CrearParam(dcExiste, "CODDESCRIPCION", CODDESCRIPCION)} AND CODDESCRIPCION2 = {Motor.CrearParam(dcExiste, "CODDESCRIPCION2", CODDESCRIPCION2)}";
			// If the scalar comes back empty, LeerEscalar is given "0" to use. For example, a
			// count of 2 becomes "2", parses to 2, and 2 > 0 returns true.
			return decimal.Parse(Motor.LeerEscalar(dcExiste, "0").ToString()) > 0;
		}
	}
#endregion Operaciones
	
	#region Propiedades
	
	//---------------------------------------------------
	public System.Data.DataTable DataSourceFiltro
	// Propiedad de filtro
	//---------------------------------------------------
	{
	get
	{
		// Reads the Filtro table from the public dsFiltro dataset.
		return this.dsFiltro.Tables["Filtro"];
	}
	}
	
		//---------------------------------------------------
	public DataTable DataSource
		//---------------------------------------------------
		{
			get
			{
				// Returns the table Seleccionar filled. Its contents depend on the last
				// Seleccionar call.
				return this.dsControLBienes.Tables["ADQUISICIONBIENES_TSS"];
			}
		}
				//---------------------------------------------------
	public DataTable DataSourceFechas
		//---------------------------------------------------
		{
			get
			{
				// Returns the hazard rows loaded by the last CargarPeligros call, including the
				// joined text columns.
				return this.dsControLBienes.Tables["ADQUISICIONBIENESPELIGRO_TSS"];
			}
		}
	#endregion Propiedades

  }
  
 
}

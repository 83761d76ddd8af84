/*
 * Handles course enrollment data on one connection created from Motor. It inserts enrollment rows
 * and records an audit trace, loads an employee's document data into a DataSet read through Datos,
 * and reads course dates. It also checks seat capacity and whether a course is in state 'I'.
 * ObtenerInfoBasicaEmpleado must run before Datos is read.
 */
using System;using System.Data;using EVROLIN.HG.BD;using EVROLIN.HG.Proceso;using EVROLIN.HG.Comun;
namespace EvbeLio.EL.BD{
public class InscripcionCursoCapacitacionBD :BaseBD{private IDbConnection cnBD;private IDbCommand dcSel,dcIns,dcDel,dcSelDatosEmpleado,dcSelValCurso;private IDbDataAdapter daDatos, daDatosEmpleado;private DataSet dsDatosEmpleado;
public InscripcionCursoCapacitacionBD(Motor Motor) : base(Motor) {
	cnBD = Motor.CrearConnection();

	dcSel = Motor.CrearCommand(cnBD);
	dcIns = Motor.CrearCommand(cnBD);
	dcDel = Motor.CrearCommand(cnBD);
	dcSelDatosEmpleado = Motor.CrearCommand(cnBD);
	dcSelValCurso = Motor.CrearCommand(cnBD);

	daDatos = Motor.CrearDataAdapter(dcSel);
	daDatosEmpleado = Motor.CrearDataAdapter(dcSelDatosEmpleado);

	// The insert text is built once here. Each CrearParam call adds a parameter to dcIns and its
	// result is spliced into the SQL as that parameter's placeholder, so Insertar only assigns
	// values. FechaInscripcion is declared as DbType.Date.
	dcIns.CommandText="Insert into CursoInscripcion_TBS(CodCursoCapacitacion,Fila,CodEmpleado,TipoDocumento,NumDocumento,Participante,Relacion,FechaInscripcion,CodResultado,Obs,Estado) values("+Motor.CrearParam(dcIns,"CodCursoCapacitacion")+","+Motor.CrearParam(dcIns,"Fila")+","+Motor.CrearParam(dcIns,"CodEmpleado")+","+Motor.CrearParam(dcIns,"TipoDocumento")+","+Motor.CrearParam(dcIns,"NumDocumento")+","+Motor.CrearParam(dcIns,"Participante")+","+Motor.CrearParam(dcIns,"Relacion")+","+Motor.CrearParam(dcIns,"FechaInscripcion",DbType.Date,0)+","+Motor.CrearParam(dcIns,"CodResultado")+","+Motor.CrearParam(dcIns,"Obs")+","+Motor.CrearParam(dcIns,"Estado")+")";
}
public void Insertar(decimal CodCursoCapacitacion,decimal Fila,decimal CodEmpleado,decimal TipoDocumento,string NumDocumento,string Participante,string Relacion,DateTime FechaInscripcion,string CodResultado,object Obs,string Estado) {
// The trace text is recorded under "BS", "InscripcionCursoCapacitacion", action "I" only after
// EjecutarNoQuery returns, so a failing insert leaves no trace.
string pista=" CodCursoCapacitacion="+CodCursoCapacitacion+" Fila="+Fila+" CodEmpleado="+CodEmpleado+" TipoDocumento="+TipoDocumento+" NumDocumento="+NumDocumento+" Participante="+Participante+" Relacion="+Relacion+" FechaInscripcion="+FechaInscripcion+" CodResultado="+CodResultado+" Obs="+Obs+" Estado"+Estado;
Motor.ValorParam(dcIns,"CodCursoCapacitacion",CodCursoCapacitacion);Motor.ValorParam(dcIns,"Fila",Fila);Motor.ValorParam(dcIns,"CodEmpleado",CodEmpleado);Motor.ValorParam(dcIns,"TipoDocumento",TipoDocumento);Motor.ValorParam(dcIns,"NumDocumento",NumDocumento);Motor.ValorParam(dcIns,"Participante",Participante);Motor.ValorParam(dcIns,"Relacion",Relacion);Motor.ValorParam(dcIns,"FechaInscripcion",FechaInscripcion);Motor.ValorParam(dcIns,"CodResultado",CodResultado);Motor.ValorParam(dcIns,"Obs",Obs);Motor.ValorParam(dcIns,"Estado",Estado);Motor.EjecutarNoQuery(dcIns);Motor.Auditoria.Pista("BS","InscripcionCursoCapacitacion","I",pista);
}
 public void ObtenerInfoBasicaEmpleado(decimal codEmpleado)
 {
     // Each call replaces the previous DataSet, so Datos reflects only the latest employee loaded.
     dsDatosEmpleado = new DataSet();
     dcSelDatosEmpleado.CommandText = "select CODTIPODOCUMENTO, NUMDOCUMENTO, EMPLEADO  from EMPLEADO_VIPP  WHERE CODEMPLEADO = " + Motor.CrearParam(dcSelDatosEmpleado, "codEmpleado", codEmpleado);
     Motor.CargarDatos(dsDatosEmpleado, daDatosEmpleado, "DatosEmpleado");
 }
     public DateTime ObtenerFechaFinCurso(decimal CodCursoCapacitacion)
 {
  string sql = @"SELECT FECHAHORAFIN 
                        FROM CURSOCAPACITACION_TBS 
                        WHERE CODCURSOCAPACITACION =" + Motor.Sql.Numero(CodCursoCapacitacion);
     // DateTime.MinValue is passed as LeerEscalar's default, and the cast expects a DateTime
     // result.
     DateTime value = (DateTime)Motor.LeerEscalar(sql, DateTime.MinValue);
     return value;
 }

    public DateTime ObtenerFechaCursoInscripcion(decimal CodCursoCapacitacion, string Campo)
    {
     // Campo is concatenated as a column name rather than bound, so only names made of letters,
     // digits and underscores are queried. For example, "FECHAHORAFIN" passes, while "FECHA;X"
     // returns DateTime.MinValue without reaching the database.
     if (!EsNombreCampo(Campo))
         return DateTime.MinValue;
     string sql = @"SELECT " + Campo + @" 
                        FROM CURSOCAPACITACION_TBS 
                        WHERE CODCURSOCAPACITACION =" + Motor.Sql.Numero(CodCursoCapacitacion);
     DateTime value = (DateTime)Motor.LeerEscalar(sql, DateTime.MinValue);
     return value;
 }
    private static bool EsNombreCampo(string Campo)
    {
     // Null or empty names are rejected before the character loop.
     if (string.IsNullOrEmpty(Campo))
         return false;
     foreach (char c in Campo)
         if (!char.IsLetterOrDigit(c) && c != '_')
             return false;
     return true;
    }
    public bool ControlCupo(decimal CodCursoCapacitacion)
 {
  string sql = "Select count(*)Inscritos from CursoInscripcion_TBS " +
         " Where CodCursoCapacitacion = " + CodCursoCapacitacion;
     // The scalar is converted through ToString and Decimal.Parse, so any numeric type the
     // provider returns for count(*) is accepted.
     decimal Inscritos = Decimal.Parse(Motor.LeerEscalar(sql, 0).ToString());
     // With no enrollments the course is open, and Cupo is not read.
     if (Inscritos == 0)
         return true;
     sql = "Select Cupo From CursoCapacitacion_TBS " +
         " Where CodCursoCapacitacion = " + CodCursoCapacitacion;
     decimal Cupo = Decimal.Parse(Motor.LeerEscalar(sql, 0).ToString());
     // A Cupo of 0 means no limit. With Cupo 20, 19 enrolled returns true and 20 returns false.
     if (Inscritos < Cupo || Cupo == 0)
         return true;
     else
         return false;
 }
    public bool VigenciaCursoCapacitacion(decimal CodCursoCapacitacion)
    {
        // The query returns the literal 'Capacitacion' only for a matching course with codEstado
        // 'I'. Otherwise LeerEscalar yields the "" default, which maps to false below.
        dcSelValCurso.CommandText = "Select 'Capacitacion' from CURSOCAPACITACION_TBS " +
                " where CodCursoCapacitacion =" + Motor.CrearParam(dcSelValCurso, "CodCursoCapacitacion")+
                " and codEstado ='I'";
        string pista = " CodCursoCapacitacion=" + CodCursoCapacitacion ;
        Motor.ValorParam(dcSelValCurso, "CodCursoCapacitacion", CodCursoCapacitacion);
     string resp = (string)Motor.LeerEscalar(dcSelValCurso, "");
    
     // The "S" audit entry is written whatever the result.
     Motor.Auditoria.Pista("BS", "Capacitacion", "S", pista);
     if (resp == "")
         return false;
     else
         return true;
 }
    public DataTable Datos
    {
        get
        {
            // This property reads the DataSet created by ObtenerInfoBasicaEmpleado and returns its
            // "DatosEmpleado" table.
            return dsDatosEmpleado.Tables["DatosEmpleado"];
        }
    }
/// <summary>
/// When disposing is true, the connection, dcSel, dcIns and dcDel are disposed. Those four fields
/// are set to null in either case before base.Dispose runs.
/// </summary>
protected override void Dispose(bool disposing){if(disposing){cnBD.Dispose();dcSel.Dispose();dcIns.Dispose();dcDel.Dispose();}cnBD=null;dcSel=null;dcIns=null;dcDel=null;base.Dispose(disposing);}
}
}

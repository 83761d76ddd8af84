/*
 * Data access for the TEMAML_TSS table. The constructor prepares insert, update, delete and select
 * commands with named parameters on one connection. Each public CRUD method fills those
 * parameters, checks a permission through Motor.Seguridad, runs the command and then writes an
 * audit entry. Seleccionar loads rows into an internal dataset read back through DataSource, while
 * ValidaCodTema and Tema run direct scalar lookups.
 */
namespace EvbeLio.SO.BD
{
using System.Data;
using EVROLIN.HG.BD;

public class TemaMLBD : BaseBD
{
	private TemaMLDs dsTema;
	private IDbCommand dcIns,dcUpd,dcDel,dcSel,dcSelFiltro;
    private IDbConnection cnBD;
    private IDbDataAdapter daDatos;
	private IDbDataAdapter daFiltro;
	public DataSet dsFiltro;
    public TemaMLBD(Motor MotorBD):base(MotorBD)
	{
		dsTema=new TemaMLDs();

        cnBD = Motor.CrearConnection();

        dcIns=Motor.CrearCommand(cnBD);
        dcUpd=Motor.CrearCommand(cnBD);
        dcDel=Motor.CrearCommand(cnBD);
        dcSel=Motor.CrearCommand(cnBD);
        // The adapter wraps dcSel, so the CODTEMA value set on dcSel just before CargarDatos
        // decides which row Seleccionar loads.
        daDatos=Motor.CrearDataAdapter(dcSel);
		dcIns.CommandText="Insert into TEMAML_TSS(CODTEMA,TEMA) values("+
		 Motor.CrearParam(dcIns,"CODTEMA")+","+
		 Motor.CrearParam(dcIns,"TEMA")+")";

		dcUpd.CommandText="Update TEMAML_TSS set "+
	     "TEMA="+Motor.CrearParam(dcUpd,"TEMA")+" where "+
         "CODTEMA="+Motor.CrearParam(dcUpd,"CODTEMA");

		dcDel.CommandText="Delete from TEMAML_TSS  where "+
		 "CODTEMA="+Motor.CrearParam(dcDel,"CODTEMA");
		
	
		dcSel.CommandText="Select CODTEMA,TEMA from TEMAML_TSS "+
		" where CODTEMA="+Motor.CrearParam(dcSel,"CODTEMA");
	}
    /// <summary>
    /// References are cleared even when disposing is false; only the managed Dispose calls depend
    /// on disposing.
    /// </summary>
    protected override void Dispose(bool disposing)
	{
		if(disposing)
        {
            cnBD.Dispose();

            dsTema.Dispose();

			dcIns.Dispose();
			dcUpd.Dispose();
			dcDel.Dispose();
			dcSel.Dispose();
        }

        cnBD = null;

        dsTema = null;
        
        dcIns = null;
        dcUpd = null;
        dcDel = null;
        dcSel = null;

        base.Dispose(disposing);
    }
	public void Insertar(decimal CodTema,string Tema)
	{
		// For CodTema 5 and Tema "X" the audit text is " CodTema=5 Tema=X".
		string DatosAudita=" CodTema="+CodTema.ToString()+" Tema="+Tema.ToString();

		Motor.Seguridad.Permiso("TemaML","I");

		Motor.ValorParam(dcIns,"CodTema",CodTema);
		Motor.ValorParam(dcIns,"Tema",Tema);

		// If execution throws, the audit line below is never reached, so only commands that ran
		// are recorded.
		Motor.EjecutarNoQuery(dcIns);

        Motor.Auditoria.Pista("SO","TemaML","I",DatosAudita);
	}
	public void Actualizar(decimal CodTema,string Tema)
	{
		string DatosAudita=" CodTema="+CodTema.ToString()+" Tema="+Tema.ToString();

		Motor.Seguridad.Permiso("TemaML","U");

		Motor.ValorParam(dcUpd,"CodTema",CodTema);
		Motor.ValorParam(dcUpd,"Tema",Tema);

		Motor.EjecutarNoQuery(dcUpd);

        Motor.Auditoria.Pista("SO","TemaML","U",DatosAudita);
	}

	public void Seleccionar(decimal CodTema)
	{

		string DatosAudita=" CodTema="+CodTema.ToString();

		Motor.Seguridad.Permiso("TemaML","S");

		Motor.ValorParam(dcSel,"CodTema",CodTema);
		Motor.CargarDatos(dsTema,daDatos,"TemaML_TSS");

        Motor.Auditoria.Pista("SO","TemaML","S",DatosAudita);
	}
	public void Borrar(decimal CodTema)
	{
		string DatosAudita=" CodTema="+CodTema.ToString();

		Motor.Seguridad.Permiso("TemaML","D");

		Motor.ValorParam(dcDel,"CodTema",CodTema);

		Motor.EjecutarNoQuery(dcDel);

        Motor.Auditoria.Pista("SO","TemaML","D",DatosAudita);
	}
	public bool ValidaCodTema(decimal CodTema)
	{
		string sqlsentencia="Select Tema From TemaML_TSS where CodTema=" + CodTema.ToString();
        string cod =(string)Motor.LeerEscalar(sqlsentencia,"");

        // "" is the default passed to LeerEscalar, so true means no Tema was found and the code is
        // still unused.
        if (cod == "")
            return true;
        return false;
	}
	public string Tema(decimal CodTema)
	{
		string sqlsentencia="Select Tema From TemaML_TSS where CodTema=" + CodTema.ToString();
        string cod =(string)Motor.LeerEscalar(sqlsentencia,"");
		return cod;
	}



	public IDbCommand CargarFiltro(object Tema)
	{
		// The new command starts with empty text, so the result holds only an " AND ..." fragment
		// for TEMA, or no text when Tema is empty.
		IDbCommand dc;

		dc=Motor.CrearCommand(cnBD);
		{
			if(Tema.ToString()!="")
				dc.CommandText= dc.CommandText +
								" AND "+Motor.Sql.DividirParaLike(Tema.ToString(),"TEMA",dc) ;

			return dc;
		}
    }
	public DataTable DataSourceFiltro
	{
		get	
		{
			// Reads the "Filtro" table of the public dsFiltro field.
			return dsFiltro.Tables["Filtro"];
		}
	}
	public DataTable DataSource
	{
		get
		{
			return dsTema.Tables["TemaML_TSS"];
		}
	}
}

}

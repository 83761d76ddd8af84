/*
 * Data access for the EscalaValores_TSS table. The constructor opens one connection and prepares
 * four parameterized commands for insert, update, delete and select-by-key. Insertar, Actualizar,
 * Seleccionar and Borrar each build an audit text, call Motor.Seguridad.Permiso, set parameters,
 * run their command and then call Motor.Auditoria.Pista, so the audit entry comes only after the
 * statement has run. Seleccionar fills the internal dataset that DataSource exposes. CargarFiltro
 * builds a separate command from optional search values.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.SS.BD
{
  public class EscalaValoresBD : BaseBD
  {
    /// <summary>
    /// Filled by Seleccionar through daDatos and read back through DataSource.
    /// </summary>
    private EscalaValoresDs dsEscalaValores;
    private IDbCommand dcIns;
    private IDbCommand dcUpd;
    private IDbCommand dcDel;
    private IDbCommand dcSel;
    private IDbConnection cnBD;
    private IDbDataAdapter daDatos;

    private IDbCommand dcSelFiltro;
    private IDbDataAdapter daFiltro;
    /// <summary>
    /// DataSourceFiltro reads the "Filtro" table of this dataset.
    /// </summary>
    private EscalaValoresFltDs dsFiltro;

    public EscalaValoresBD(Motor MotorBD) : base( MotorBD )
    {
      dsEscalaValores= new EscalaValoresDs();
      dsFiltro= new EscalaValoresFltDs();
      cnBD = Motor.CrearConnection();
      dcIns = Motor.CrearCommand(cnBD);
      dcUpd = Motor.CrearCommand(cnBD);
      dcDel = Motor.CrearCommand(cnBD);
      dcSel = Motor.CrearCommand(cnBD);
      // The adapter wraps dcSel, so Seleccionar only has to set the key parameter before loading.
      daDatos = Motor.CrearDataAdapter(dcSel);

      // The parameter names given to CrearParam must match the names later passed to ValorParam,
      // because values are assigned by name.
      dcIns.CommandText = "Insert into EscalaValores_TSS(CodEscalaValores,EscalaValores,CodMaestroEscala)" + 
      " values(" + Motor.CrearParam(dcIns, "CodEscalaValores") + 
             "," + Motor.CrearParam(dcIns, "EscalaValores") + 
             "," + Motor.CrearParam(dcIns, "CodMaestroEscala")+")";

      dcUpd.CommandText = "Update EscalaValores_TSS set EscalaValores=" + Motor.CrearParam(dcUpd, "EscalaValores") + 
      ",CodMaestroEscala=" + Motor.CrearParam(dcUpd, "CodMaestroEscala")+
      " where CodEscalaValores=" + Motor.CrearParam(dcUpd, "CodEscalaValores");

      dcDel.CommandText = "Delete from EscalaValores_TSS  where CodEscalaValores=" + Motor.CrearParam(dcDel, "CodEscalaValores");

      dcSel.CommandText = "Select CodEscalaValores,EscalaValores,CodMaestroEscala from EscalaValores_TSS  "+
      "where CodEscalaValores=" + Motor.CrearParam(dcSel, "CodEscalaValores");
    }

    /// <summary>
    /// The fields are set to null whether or not disposing is true, but the objects are disposed
    /// only when it is true.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if( disposing )
      {
        cnBD.Dispose();
        dsEscalaValores.Dispose();
        dcIns.Dispose();
        dcUpd.Dispose();
        dcDel.Dispose();
        dcSel.Dispose();
      }
      cnBD = null;
      dsEscalaValores = null;
      dcIns = null;
      dcUpd = null;
      dcDel = null;
      dcSel = null;
      base.Dispose(disposing);
    }

    public void Insertar(decimal CodEscalaValores,string EscalaValores,decimal CodMaestroEscala)
    {
      // The audit text is built first, so a null EscalaValores throws NullReferenceException
      // before the permission check or any database work.
      string pista = " CodEscalaValores=" + CodEscalaValores.ToString()+ 
      " EscalaValores=" + EscalaValores.ToString()+ 
      " CodMaestroEscala=" + CodMaestroEscala.ToString();
      // The same letter (I, U, S or D) is passed to both Permiso and Pista in each method.
      Motor.Seguridad.Permiso("EscalaValores","I");

      Motor.ValorParam(dcIns,"CodEscalaValores",CodEscalaValores);
      Motor.ValorParam(dcIns,"EscalaValores",EscalaValores);
      Motor.ValorParam(dcIns,"CodMaestroEscala",CodMaestroEscala);

      Motor.EjecutarNoQuery(dcIns);
      Motor.Auditoria.Pista("SS","EscalaValores","I",pista);
    }

    public void Actualizar(decimal CodEscalaValores,string EscalaValores,decimal CodMaestroEscala)
    {
      string pista = " CodEscalaValores=" + CodEscalaValores.ToString()+ 
      " EscalaValores=" + EscalaValores.ToString()+ 
      " CodMaestroEscala=" + CodMaestroEscala.ToString();
      Motor.Seguridad.Permiso("EscalaValores","U");
      Motor.ValorParam(dcUpd,"CodEscalaValores",CodEscalaValores);
      Motor.ValorParam(dcUpd,"EscalaValores",EscalaValores);
      Motor.ValorParam(dcUpd,"CodMaestroEscala",CodMaestroEscala);

      Motor.EjecutarNoQuery(dcUpd);
      Motor.Auditoria.Pista("SS","EscalaValores","U",pista);
    }

    public void Seleccionar(decimal CodEscalaValores)
    {
      string pista = " CodEscalaValores=" + CodEscalaValores.ToString();
      Motor.Seguridad.Permiso("EscalaValores","S");
      Motor.ValorParam(dcSel,"CodEscalaValores",CodEscalaValores);

      // The rows are loaded into the "EscalaValores_TSS" table, which is the table that DataSource
      // returns.
      Motor.CargarDatos(dsEscalaValores,daDatos,"EscalaValores_TSS");
      Motor.Auditoria.Pista("SS","EscalaValores","S",pista);
    }

    public void Borrar(decimal CodEscalaValores)
    {
      string pista = " CodEscalaValores=" + CodEscalaValores.ToString();
      Motor.Seguridad.Permiso("EscalaValores","D");
      Motor.ValorParam(dcDel,"CodEscalaValores",CodEscalaValores);

      Motor.EjecutarNoQuery(dcDel);
      Motor.Auditoria.Pista("SS","EscalaValores","D",pista);
    }

    public DataTable DataSource
    {
      get{return dsEscalaValores.Tables["EscalaValores_TSS"];}
    }
    /// <summary>
    /// Each argument's ToString() is compared with "", so an empty value skips its clause and a
    /// null argument throws. Every clause that is added begins with " AND ". For example,
    /// EscalaValores "" and CodMaestroEscala 5 give the text " AND CODMAESTROESCALA =
    /// &lt;param&gt;". The caller must put a SELECT and a WHERE condition in front of that text.
    /// When both values are blank, CommandText stays empty.
    /// </summary>
    public IDbCommand CargarFiltro(Object EscalaValores,
				    Object CodMaestroEscala)
    {
      IDbCommand dcFlt;
      dcFlt= Motor.CrearCommand(cnBD);
      {
      if(EscalaValores.ToString()!="") dcFlt.CommandText+= " AND "+Motor.Sql.DividirParaLike(
      EscalaValores.ToString(),"ESCALAVALORES",dcFlt); 
      // The code value is passed as a string parameter and is not put directly into the SQL text.
      if(CodMaestroEscala.ToString()!="") dcFlt.CommandText+= " AND "+ 
      "CODMAESTROESCALA = " + Motor.CrearParam(dcFlt,"CODMAESTROESCALA",CodMaestroEscala.ToString());
      }
      return dcFlt;
    }
    public DataTable DataSourceFiltro
    {
      get{return dsFiltro.Tables["Filtro"];}
    }
  }
}

/*
 * Reads and writes rows of the INDICADORGO_TSS table through one connection and a fixed set of
 * parameterized commands that the constructor builds once from the Motor engine. Insertar,
 * Actualizar, Seleccionar and Borrar follow the same order: build an audit text, check the
 * permission code (I, U, S or D), fill parameter values, run the command, and only then record the
 * audit trail. Seleccionar loads its row into the dataset exposed by DataSource. The lookup
 * methods run their own scalar queries with fallback values. CargarFiltro returns a new command
 * whose text is made of extra conditions.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
	public class IndicadorGOBD: BaseBD
	{
		/// <summary>
		/// Holds the rows that Seleccionar loads; DataSource reads its INDICADORGO_TSS table.
		/// </summary>
		IndicadorGODs dsIndicador;
		IDbCommand dcIns,dcUpd,dcDel,dcSel,dcSelFiltro;
		IDbConnection cnBD;
		IDbDataAdapter daDatos,daFiltro;
		public System.Data.DataSet dsFiltro;
		/// <summary>
		/// Every command shares cnBD. The SQL text for each command is built from the placeholder
		/// that CrearParam returns for that command, so each command gets its own parameter set,
		/// which ValorParam later fills.
		/// </summary>
		public IndicadorGOBD(Motor MotorBD):base(MotorBD)
		{
			dsIndicador=new IndicadorGODs();
			cnBD=Motor.CrearConnection();
			dcIns=Motor.CrearCommand(cnBD);
			dcUpd=Motor.CrearCommand(cnBD);
			dcDel=Motor.CrearCommand(cnBD);
			dcSel=Motor.CrearCommand(cnBD);
			daDatos=Motor.CrearDataAdapter(dcSel);
			dcIns.CommandText="Insert into INDICADORGO_TSS(CODINDICADOR,CODOBJETIVO,CODTIPOINDICADOR,CODPERIODICIDAD,CODUNIDAD,INDICADOR,DEFINICION,FORMULA,INTERPRETACION,FUENTE) values("+Motor.CrearParam(dcIns,"CODINDICADOR")+","+Motor.CrearParam(dcIns,"CODOBJETIVO")+","+Motor.CrearParam(dcIns,"CODTIPOINDICADOR")+","+Motor.CrearParam(dcIns,"CODPERIODICIDAD")+","+Motor.CrearParam(dcIns,"CODUNIDAD")+","+Motor.CrearParam(dcIns,"INDICADOR")+","+Motor.CrearParam(dcIns,"DEFINICION")+","+Motor.CrearParam(dcIns,"FORMULA")+","+Motor.CrearParam(dcIns,"INTERPRETACION")+","+Motor.CrearParam(dcIns,"FUENTE")+")";
			// CODOBJETIVO is not in the SET list, so an indicator's objective cannot be changed
			// through Actualizar once it has been inserted.
			dcUpd.CommandText="Update INDICADORGO_TSS set CODTIPOINDICADOR="+Motor.CrearParam(dcUpd,"CODTIPOINDICADOR")+",CODPERIODICIDAD="+Motor.CrearParam(dcUpd,"CODPERIODICIDAD")+",CODUNIDAD="+Motor.CrearParam(dcUpd,"CODUNIDAD")+",INDICADOR="+Motor.CrearParam(dcUpd,"INDICADOR")+",DEFINICION="+Motor.CrearParam(dcUpd,"DEFINICION")+",FORMULA="+Motor.CrearParam(dcUpd,"FORMULA")+",INTERPRETACION="+Motor.CrearParam(dcUpd,"INTERPRETACION")+",FUENTE="+Motor.CrearParam(dcUpd,"FUENTE")+" where CODINDICADOR="+Motor.CrearParam(dcUpd,"CODINDICADOR");
			dcDel.CommandText="Delete from INDICADORGO_TSS  where CODINDICADOR="+Motor.CrearParam(dcDel,"CODINDICADOR");
			dcSel.CommandText="Select CODINDICADOR,CODOBJETIVO,CODTIPOINDICADOR,CODPERIODICIDAD,CODUNIDAD,INDICADOR,DEFINICION,FORMULA,INTERPRETACION,FUENTE from INDICADORGO_TSS where CODINDICADOR="+Motor.CrearParam(dcSel,"CODINDICADOR");
		}
		/// <summary>
		/// When disposing is true, the connection, the dataset and the four fixed commands are
		/// released. The fields are nulled in both cases before the base class runs its own
		/// cleanup.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				cnBD.Dispose();
				dsIndicador.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD=null;
			dsIndicador=null;                
			dcIns=null;
			dcUpd=null;
			dcDel=null;
			dcSel=null;
			base.Dispose(disposing);
		}
		public void Insertar(decimal CodIndicador,decimal CodObjetivo,decimal CodTipoIndicador,decimal CodPeriodicidad,decimal CodUnidad,string Indicador,string Definicion,string Formula,string Interpretacion,string Fuente)
		{
			// Every string argument must be non-null, because ToString is called on each one. A
			// null value throws here, before the permission check or any database work.
			string strDatos=" CodIndicador="+CodIndicador.ToString() +" CodObjetivo="+CodObjetivo.ToString() +" CodTipoIndicador="+CodTipoIndicador.ToString() +" CodPeriodicidad="+CodPeriodicidad.ToString() +" CodUnidad="+CodUnidad.ToString() +" Indicador="+Indicador.ToString() +" Definicion="+Definicion.ToString() +" Formula="+Formula.ToString() +" Interpretacion="+Interpretacion.ToString() +" Fuente="+Fuente.ToString();
			// The permission check runs before any parameter is set. Because it comes first, a
			// denied caller never reaches the insert.
			Motor.Seguridad.Permiso("INDICADORGO","I");
			Motor.ValorParam(dcIns,"CodIndicador",CodIndicador);
			Motor.ValorParam(dcIns,"CodObjetivo",CodObjetivo);
			Motor.ValorParam(dcIns,"CodTipoIndicador",CodTipoIndicador);
			Motor.ValorParam(dcIns,"CodPeriodicidad",CodPeriodicidad);
			Motor.ValorParam(dcIns,"CodUnidad",CodUnidad);
			Motor.ValorParam(dcIns,"Indicador",Indicador);
			Motor.ValorParam(dcIns,"Definicion",Definicion);
			Motor.ValorParam(dcIns,"Formula",Formula);
			Motor.ValorParam(dcIns,"Interpretacion",Interpretacion);
			Motor.ValorParam(dcIns,"Fuente",Fuente);
			Motor.EjecutarNoQuery(dcIns);
			// The audit record is written only after EjecutarNoQuery returns. A failed insert
			// leaves no trail.
			Motor.Auditoria.Pista("SO","INDICADORGO","I",strDatos);
		}
		public void Actualizar(decimal CodIndicador,decimal CodTipoIndicador,decimal CodPeriodicidad,decimal CodUnidad,string Indicador,string Definicion,string Formula,string Interpretacion,string Fuente)
		{
			string strDatos=" CodIndicador="+CodIndicador.ToString()+" CodTipoIndicador="+CodTipoIndicador.ToString()+" CodPeriodicidad="+CodPeriodicidad.ToString()+" CodUnidad="+CodUnidad.ToString()+" Indicador="+Indicador.ToString()+" Definicion="+Definicion.ToString()+" Formula="+Formula.ToString()+" Interpretacion="+Interpretacion.ToString()+" Fuente="+Fuente.ToString();
			Motor.Seguridad.Permiso("INDICADORGO","U");
			Motor.ValorParam(dcUpd,"CodIndicador",CodIndicador);
			Motor.ValorParam(dcUpd,"CodTipoIndicador",CodTipoIndicador);
			Motor.ValorParam(dcUpd,"CodPeriodicidad",CodPeriodicidad);
			Motor.ValorParam(dcUpd,"CodUnidad",CodUnidad);
			Motor.ValorParam(dcUpd,"Indicador",Indicador);
			Motor.ValorParam(dcUpd,"Definicion",Definicion);
			Motor.ValorParam(dcUpd,"Formula",Formula);
			Motor.ValorParam(dcUpd,"Interpretacion",Interpretacion);
			Motor.ValorParam(dcUpd,"Fuente",Fuente);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO","INDICADORGO","U",strDatos);
		}
		public void Seleccionar(decimal CodIndicador)
		{
			string strDatos=" CodIndicador="+CodIndicador.ToString();
			Motor.Seguridad.Permiso("INDICADORGO","S");
			Motor.ValorParam(dcSel,"CodIndicador",CodIndicador);
			// The data adapter was built over dcSel, so the CodIndicador value set just before
			// this call decides which row fills the INDICADORGO_TSS table.
			Motor.CargarDatos(dsIndicador,daDatos,"INDICADORGO_TSS");
			Motor.Auditoria.Pista("SO","INDICADORGO","S",strDatos);
		}
		public void Borrar(decimal CodIndicador)
		{
			string strDatos=" CodIndicador="+CodIndicador.ToString();
			Motor.Seguridad.Permiso("INDICADORGO","D");
			Motor.ValorParam(dcDel,"CodIndicador",CodIndicador);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO","INDICADORGO","D",strDatos);
		}
		/// <summary>
		/// Returns true when the lookup yields the empty-string default. For example, code 5 runs
		/// "...where CodIndicador=5", and a "" result means the code is reported as free.
		/// </summary>
		public bool ValidaCodIndicador(decimal CodIndicador)
		{
			string strSQL="Select Indicador From INDICADORGO_TSS where CodIndicador="+CodIndicador.ToString();
			string Res=(string)Motor.LeerEscalar(strSQL,"");
			if (Res=="") return true;
			return false;
		}
		public decimal ValidaIndicadorImportacion(string Indicador,decimal CodObjetivo)
		{
			// A null name becomes "" and single quotes are doubled, so a name such as ab'c becomes
			// 'ab''c' inside the literal.
			string Consulta="Select CodIndicador From INDICADORGO_TSS where Indicador='"+(Indicador ?? "").Replace("'","''")+"' AND CodObjetivo="+CodObjetivo.ToString();                        
			// Returns the matching code, or 0 when the scalar falls back to its default.
			decimal Resultado=Convert.ToDecimal(Motor.LeerEscalar(Consulta,0));                        
			return Resultado;                       
		}
		public string Indicador(decimal CodIndicador)
		{
			string strSQL="Select Indicador From INDICADORGO_TSS where CodIndicador="+CodIndicador.ToString();
			// Returns the name for the code, or the "" default from LeerEscalar.
			string Res=(string)Motor.LeerEscalar(strSQL,"");
			return Res;
		}
		public IDbCommand CargarFiltro(object Indicador,object Objetivo)
		{
			// This local variable hides the field of the same name. Each call creates a new
			// command on the shared connection and hands it to the caller.
			IDbCommand dcSelFiltro=Motor.CrearCommand(this.cnBD);
			{
				// A filter is added only when its argument's text is not empty. Each filter adds "
				// AND " followed by the condition that DividirParaLike builds for its column, and
				// DividirParaLike may also add parameters to this command.
				if(Objetivo.ToString()!="") dcSelFiltro.CommandText=dcSelFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Objetivo.ToString(),"CODOBJETIVO",dcSelFiltro);
				if(Indicador.ToString()!="") dcSelFiltro.CommandText=dcSelFiltro.CommandText + " AND " + Motor.Sql.DividirParaLike(Indicador.ToString(),"CODINDICADOR",dcSelFiltro);				
				return dcSelFiltro;
			}
		}
		public DataTable DataSourceFiltro
		{
			// Reads the "Filtro" table from the public dsFiltro dataset, which this class does not
			// fill itself.
			get{return this.dsFiltro.Tables["Filtro"];}
		}
		public DataTable DataSource
		{
			get{return dsIndicador.Tables["INDICADORGO_TSS"];}
		}
	}
}

/*
 * Reads and writes rows of the METAGO_TSS table, keyed by CODMETA, through one connection and four
 * commands whose SQL the constructor builds. Insertar, Actualizar, Borrar and Seleccionar each
 * build an audit text, call Motor.Seguridad.Permiso with their operation letter, bind parameters,
 * run their command and only then record the audit trail. An exception thrown earlier in any of
 * them therefore leaves no trail. Seleccionar fills dsMeta through daDatos, which wraps dcSel, and
 * DataSource exposes the loaded table. The remaining helpers run scalar queries built by string
 * concatenation.
 */
using System;
using System.Data;
using System.Data.OleDb;
using EVROLIN.HG.BD;
namespace EvbeLio.SO.BD
{
	public class MetaGOBD : BaseBD
	{

		private  MetaGODs dsMeta = null;
		private IDbCommand  dcIns = null;
		private IDbCommand  dcUpd = null;
		private IDbCommand  dcDel = null;
		private IDbCommand  dcSel = null;
		
		private  IDbCommand dcSelFiltro = null;
		/// <summary>
		/// Creates a fresh command on the shared connection and appends one AND clause per
		/// non-empty argument, produced by Motor.Sql.DividirParaLike for the matching column; for
		/// example, Objetivo "" and Indicador "3" add only the CODINDICADOR clause. The returned
		/// command is not stored in any field here, so the caller owns it.
		/// </summary>
		public IDbCommand CargarFiltro(object Indicador, object Objetivo, object Meta)
		{
				IDbCommand dcAux = Motor.CrearCommand(cnBD);
				{
					if (Objetivo.ToString()!="")
					dcAux.CommandText = dcAux.CommandText +
					" AND " + Motor.Sql.DividirParaLike(Objetivo.ToString(),"CODOBJETIVO",dcAux);
					
					if (Indicador.ToString()!="")
					dcAux.CommandText = dcAux.CommandText +
					" AND " + Motor.Sql.DividirParaLike(Indicador.ToString(),"CODINDICADOR",dcAux);
					
					if (Meta.ToString()!="")
					dcAux.CommandText = dcAux.CommandText +
					" AND " + Motor.Sql.DividirParaLike(Meta.ToString(),"CODMETA",dcAux);
					
					return dcAux;
				}
	        }
		/// <summary>
		/// Every command created in this class runs on this connection, and Dispose releases it.
		/// </summary>
		private IDbConnection cnBD = null;
		public MetaGOBD(Motor MotorBD) : base(MotorBD)
		{
			dsMeta = new MetaGODs();
			cnBD = Motor.CrearConnection();
			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			

			// The adapter wraps dcSel, so the CODMETA value bound in Seleccionar decides which
			// rows CargarDatos loads.
			daDatos = Motor.CrearDataAdapter(dcSel);
			

			dcIns.CommandText="Insert into METAGO_TSS(CODMETA,CODINDICADOR,ANNO,META,RESULTADO, RESULTADOANTERIOR) values("+
			    	Motor.CrearParam(dcIns,"CODMETA")+ "," +
					Motor.CrearParam(dcIns,"CODINDICADOR")+ "," +
					Motor.CrearParam(dcIns,"ANNO")+	"," +
					Motor.CrearParam(dcIns,"META")+"," +
					Motor.CrearParam(dcIns,"RESULTADO")+"," +
					Motor.CrearParam(dcIns,"RESULTADOANTERIOR")+")";

			// Only ANNO, META and the two result columns change; CODINDICADOR keeps the value it
			// was inserted with.
			dcUpd.CommandText="Update METAGO_TSS set "+
			    	"ANNO="+Motor.CrearParam(dcUpd,"ANNO")+ "," +
					"META="+Motor.CrearParam(dcUpd,"META")+ "," +
					"RESULTADO="+Motor.CrearParam(dcUpd,"RESULTADO")+"," +
					"RESULTADOANTERIOR="+Motor.CrearParam(dcUpd,"RESULTADOANTERIOR") +
					" where CODMETA="+Motor.CrearParam(dcUpd,"CODMETA");

			dcDel.CommandText="Delete from METAGO_TSS " +
										
						" where CODMETA="+Motor.CrearParam(dcDel,"CODMETA");

			dcSel.CommandText="Select CODMETA,CODINDICADOR,ANNO,META,RESULTADO,RESULTADOANTERIOR from METAGO_TSS"+
						" where CODMETA="+Motor.CrearParam(dcSel,"CODMETA");



		}


		/// <summary>
		/// Managed members are released only when disposing, but the references are cleared in both
		/// cases before the base class runs.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				cnBD.Dispose();
				dsMeta.Dispose();
				dcIns.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
			}
			cnBD = null;
			dsMeta = null;
			dcIns = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;

			base.Dispose(disposing);
		}
	
			
		public void Insertar(decimal CodMeta, decimal CodIndicador, decimal Anno, string Meta, string Resultado, string ResultadoAnterior)
		{
			// Built before the permission check; because ToString is called on the string
			// arguments, a null Meta, Resultado or ResultadoAnterior throws here.
			string stDatosAuditoria = " CodMeta="+CodMeta.ToString()+" CodIndicador="+CodIndicador.ToString()+" Anno="+Anno.ToString()+" Meta="+Meta.ToString()+" Resultado="+Resultado.ToString()+" ResultadoAnterior="+ResultadoAnterior.ToString();
			Motor.Seguridad.Permiso("METAGO","I");
			Motor.ValorParam(dcIns,"CodMeta",CodMeta);
			Motor.ValorParam(dcIns,"CodIndicador",CodIndicador);
			Motor.ValorParam(dcIns,"Anno",Anno);
			Motor.ValorParam(dcIns,"Meta",Meta);
			Motor.ValorParam(dcIns,"Resultado",Resultado);
			Motor.ValorParam(dcIns,"ResultadoAnterior",ResultadoAnterior);

			// Auditing follows execution, so a failed insert records no trail.
			Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("SO","METAGO","I",stDatosAuditoria);
		}

		public void Actualizar(decimal CodMeta, decimal Anno, string Meta, string Resultado, string ResultadoAnterior)
		{
			string stDatosAuditoria = " CodMeta="+CodMeta.ToString()+" Anno="+Anno.ToString()+" Meta="+Meta.ToString()+" Resultado="+Resultado.ToString()+" ResultadoAnterior="+ResultadoAnterior.ToString();
			Motor.Seguridad.Permiso("METAGO","U");
			Motor.ValorParam(dcUpd,"Anno",Anno);
			Motor.ValorParam(dcUpd,"Meta",Meta);
			Motor.ValorParam(dcUpd,"Resultado",Resultado);
			Motor.ValorParam(dcUpd,"CodMeta",CodMeta);
			Motor.ValorParam(dcUpd,"ResultadoAnterior",ResultadoAnterior);

			Motor.EjecutarNoQuery(dcUpd);
		    Motor.Auditoria.Pista("SO","METAGO","U",stDatosAuditoria);
		}

		public void Seleccionar(decimal CodMeta)
		{
			string stDatosAuditoria = " CodMeta="+CodMeta.ToString();
			Motor.Seguridad.Permiso("METAGO","S");
			Motor.ValorParam(dcSel,"CodMeta",CodMeta);

			// Reloads the METAGO_TSS table of dsMeta, which DataSource then returns.
			Motor.CargarDatos(dsMeta,daDatos,"METAGO_TSS");
			Motor.Auditoria.Pista("SO","METAGO","S",stDatosAuditoria);
		}


		public void Borrar(decimal CodMeta)
		{
			string stDatosAuditoria = " CodMeta="+CodMeta.ToString();
			Motor.Seguridad.Permiso("METAGO","D");
			Motor.ValorParam(dcDel,"CodMeta",CodMeta);

			Motor.EjecutarNoQuery(dcDel);
		    Motor.Auditoria.Pista("SO","METAGO","D",stDatosAuditoria);
		}

		private IDbDataAdapter daDatos = null;
		private IDbDataAdapter daFiltro = null;
		public System.Data.DataSet dsFiltro = null;


		public System.Data.DataTable DataSourceFiltro{get{return dsFiltro.Tables["Filtro"];}}
		public System.Data.DataTable DataSource{get{ return dsMeta.Tables["METAGO_TSS"];}}

		public bool ValidaCodMeta(decimal CodMeta)
		{
			// Returns true only when the Anno lookup gives back exactly the "" that is also passed
			// to LeerEscalar as its second argument; any other value means the code is already in
			// use and yields false.
			string stSQL = "Select Anno From METAGO_TSS where CodMeta=" +CodMeta.ToString();
				string Valor=(string)Motor.LeerEscalar(stSQL, "");
			if (Valor=="")	
				return true;
			else 
				return false;	
		}

public decimal ValidaMetaImportacion(decimal AnnoMeta, decimal CodIndicador)
		{
			// Matches a year and indicator, with the year compared as a quoted literal. Here 0 is
			// passed as LeerEscalar's second argument, and a null scalar converts to 0 through
			// Convert.ToDecimal.
			string stSQL = "Select CodMeta From METAGO_TSS where Anno='" +AnnoMeta.ToString()+"' AND "+"CodIndicador=" +CodIndicador.ToString();
				decimal Campo=  Convert.ToDecimal(Motor.LeerEscalar(stSQL, 0));
			return Campo;
	
		}
        public string MetaAnno(decimal CodMeta)
        {
            
            string stSQL = "Select Anno From METAGO_TSS where CodMeta=" + CodMeta.ToString();
            string Anno;
            // The scalar is turned into text with ToString, so a null result would throw here
            // rather than return.
            object Valor = Motor.LeerEscalar(stSQL, "");
            Anno = Valor.ToString();
                

            return Anno;
                
        }
    }
}

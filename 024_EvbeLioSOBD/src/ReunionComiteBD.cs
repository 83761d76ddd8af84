/*
 * Handles data access for committee meeting rows in COMITEPARITARIOREUNION_TSS. The constructor
 * opens no connection itself but creates one shared connection plus the commands and adapters
 * bound to it. Each public operation follows the same order: build a log string, check permission,
 * bind parameters by name, run the statement through Motor, then record an audit entry.
 * Seleccionar fills an internal dataset that DataSource exposes, while CargarFiltro only builds a
 * command for the caller to use.
 */
using System.Data;
using System.Data.OleDb;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.SO.BD
{
	public class ReunionComiteBD : BaseBD
	{
		ReunionComiteDs dsPrincipal;
		IDbCommand 
			dcIns, 
			dcInsDatos,
			dcUpd,
			dcDel,
			dcSel,
			dcSelFechas,
			dcSelCC,
			dcSelGeneral,
			dcSelFiltro;
		IDbConnection cnBD;
		IDbDataAdapter 
			daDatos, 
			daDatosFecha,
			daDatosCC, daFiltro,
			daSelGeneral;
		public DataSet dsFiltro; 

		public ReunionComiteBD(Motor MotorBD): base(MotorBD)
		{
			// Holds the rows loaded by Seleccionar; DataSource reads its table by the same name.
			dsPrincipal	= new ReunionComiteDs();

			////Creación de los Command
			cnBD 		= Motor.CrearConnection();
			dcIns 		= Motor.CrearCommand(cnBD);
			dcInsDatos	= Motor.CrearCommand(cnBD);
			dcUpd 		= Motor.CrearCommand(cnBD);
			dcDel		= Motor.CrearCommand(cnBD);
			dcSel		= Motor.CrearCommand(cnBD);
			dcSelFechas = Motor.CrearCommand(cnBD);
			dcSelCC		= Motor.CrearCommand(cnBD);
			dcSelGeneral= Motor.CrearCommand(cnBD);

			// Each adapter wraps one select command, so setting a parameter on dcSel changes what
			// daDatos loads.
			daDatos 	= Motor.CrearDataAdapter(dcSel);
			daDatosFecha= Motor.CrearDataAdapter(dcSelFechas);
			daDatosCC 	= Motor.CrearDataAdapter(dcSelCC);
			daSelGeneral= Motor.CrearDataAdapter(dcSelGeneral);

            // CrearParam registers a named parameter on dcIns and returns the placeholder spliced
            // into the SQL; Insertar later fills each one by the same name through ValorParam.
            dcIns.CommandText = "Insert into COMITEPARITARIOREUNION_TSS(CODREUNION, CODCOMITE, FECHA, DETALLE, SOPORTE, FECHAPROXIMA)" + " values(" + Motor.CrearParam(dcIns, "CODREUNION") + "," + Motor.CrearParam(dcIns, "CODCOMITE") + "," + Motor.CrearParam(dcIns, "FECHA") + "," + Motor.CrearParam(dcIns, "DETALLE") + "," + Motor.CrearParam(dcIns, "SOPORTE") + "," + Motor.CrearParam(dcIns, "FECHAPROXIMA") + ")";
			dcDel.CommandText = "Delete from COMITEPARITARIOREUNION_TSS " + " where CODREUNION=" + Motor.CrearParam(dcDel, "CODREUNION");
            
            dcSel.CommandText = "Select CODREUNION, CODCOMITE, FECHA, DETALLE, SOPORTE, FECHAPROXIMA " + " from COMITEPARITARIOREUNION_TSS " + " where CODREUNION=" + Motor.CrearParam(dcSel, "CODREUNION");
        }

		protected override void Dispose(bool disposing)
		{
			// Managed objects are disposed only when disposing is true, but the fields are cleared
			// in both paths before base cleanup.
			if (disposing)
			{
				cnBD.Dispose();
				dsPrincipal.Dispose();
				dcIns.Dispose();
				dcInsDatos.Dispose();
				dcUpd.Dispose();
				dcDel.Dispose();
				dcSel.Dispose();
				dcSelFechas.Dispose();
				dcSelCC.Dispose();
			}
			cnBD = null;
			dsPrincipal = null;
			dcIns = null;
			dcInsDatos = null;
			dcUpd = null;
			dcDel = null;
			dcSel = null;
			dcSelFechas= null;
			dcSelCC  = null;
			base.Dispose(disposing);
		}
        
        public void Insertar(object CodReunion , object CodComite , object Fecha , object Detalle , object Soporte, object oFechaProxima)
		{
			// The log string is built first, so a null argument throws on ToString before the
			// permission check or any database work.
			string oLog = " CodReunion=" + CodReunion.ToString() + " CodComite=" + CodComite.ToString() + " Fecha=" + Fecha.ToString() + " FechaProxima=" + oFechaProxima.ToString() + " Detalle=" + Detalle.ToString() + " Soporte=" + Soporte.ToString() ;
			Motor.Seguridad.Permiso("COMITEPARITARIOREUNION", "I");
			Motor.ValorParam(dcIns, "CODREUNION", CodReunion);
			Motor.ValorParam(dcIns, "CODCOMITE", CodComite);
			Motor.ValorParam(dcIns, "FECHA", Fecha);
			Motor.ValorParam(dcIns, "DETALLE", Detalle);
			Motor.ValorParam(dcIns, "SOPORTE", Soporte);
			Motor.ValorParam(dcIns, "FECHAPROXIMA", oFechaProxima);
			
			Motor.EjecutarNoQuery(dcIns);

			// The audit entry is written only after the statement has run.
			Motor.Auditoria.Pista("SO", "COMITEPARITARIOREUNION", "I", oLog);
		}

		public void Seleccionar(decimal CodReunion)
		{
			string oLog = " CodReunion=" + CodReunion.ToString();
			Motor.Seguridad.Permiso("COMITEPARITARIOREUNION", "S");

			Motor.ValorParam(dcSel, "CodReunion", CodReunion);
			// Loads into the dsPrincipal table named COMITEPARITARIOREUNION_TSS through daDatos,
			// whose select is dcSel.
			Motor.CargarDatos(dsPrincipal, daDatos, "COMITEPARITARIOREUNION_TSS");

			Motor.Auditoria.Pista("SO", "COMITEPARITARIOREUNION", "S", oLog);
		}

		public void Borrar(decimal CodReunion)
		{
			string oLog = " CodReunion=" + CodReunion.ToString();
			Motor.Seguridad.Permiso("COMITEPARITARIOREUNION", "D");

			Motor.ValorParam(dcDel, "CodReunion", CodReunion);
			Motor.EjecutarNoQuery(dcDel);

			Motor.Auditoria.Pista("SO", "COMITEPARITARIOREUNION", "D", oLog);
		}

		public IDbCommand CargarFiltro(object CodComite)
		{
			// Each call makes a new command on the shared connection with empty text, so the
			// result is either empty or a bare condition starting with AND.
			IDbCommand DCFiltro	= Motor.CrearCommand(cnBD);
			{

				if (CodComite.ToString() != "") 
                    DCFiltro.CommandText += " AND " + Motor.Sql.DividirParaLike(CodComite.ToString(), "CodComite", DCFiltro);
                
				return DCFiltro;
			}
		}

		public DataTable DataSourceFiltro
		{
			// dsFiltro is a public field that this class does not assign, so callers must set it
			// before reading here.
			get{return dsFiltro.Tables["Filtro"];}
		}

		public System.Data.DataTable DataSource
		{
			get{return dsPrincipal.Tables["COMITEPARITARIOREUNION_TSS"];}
		}
	}
}

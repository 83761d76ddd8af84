/*
 * Loads report definitions from Reporte_TEL, and a user's published report requests, into a
 * ReportesELDs dataset held in dsReportes. Each load method creates a fresh dataset, replacing any
 * earlier one. DataSource therefore shows only the latest CargarTodos or CargarReporte result, and
 * fails if no load has run. ExistePeticionUsuario is a separate yes/no check on PETICION_TH.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.EL.BD
{
	public class ReporteELBD:BaseBD
	{
		#region Campos

		public ReportesELDs dsReportes;

		#endregion      

		#region Constructores

		public ReporteELBD(Motor MotorBD):base(MotorBD)
		{
		}

		#endregion

		#region Metodos

		public void CargarTodos()
		{
			dsReportes = new ReportesELDs();
			using(IDbConnection cnConexion = Motor.CrearConnection())
			{
				cnConexion.Open();
				using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
				{
					IDbDataAdapter daConsulta = Motor.CrearDataAdapter(dcComando);
					dcComando.CommandText = "Select CodReporte,Reporte From Reporte_TEL Where Activo='S'";
					Motor.CargarDatos(dsReportes,daConsulta,"Reportes");
				}
			}
		}

		public void CargarReporte(int CodReporte)
		{
			dsReportes = new ReportesELDs();
			using(IDbConnection cnConexion = Motor.CrearConnection())
			{
				cnConexion.Open();
				using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
				{
					IDbDataAdapter daConsulta = Motor.CrearDataAdapter(dcComando);
					// CrearParam is called without a value here, and ValorParam then sets
					// CodReporte. The value has to be set before CargarDatos runs the query.
					dcComando.CommandText = "Select Reporte,ArchivoPlantilla,ArchivoConfiguracion From Reporte_TEL Where Activo='S' and CodReporte="+Motor.CrearParam(dcComando,"CodReporte");
					Motor.ValorParam(dcComando,"CodReporte", CodReporte);
					Motor.CargarDatos(dsReportes,daConsulta,"Reportes");
				}
			}
		}
        
		public DataTable DataSource
		{
			get
			{
				return dsReportes.Tables["Reportes"];
			}
		}

		//funcion para validar si la peticion es propia del usuario que requiere el listado de repores
		public bool ExistePeticionUsuario(string Usuario, decimal CodPeticion)
		{
			string sRes;
			IDbConnection cnConexion = Motor.CrearConnection();
			using(IDbCommand dcComando = Motor.CrearCommand(cnConexion))
			{
				// Matches a request when Usuario equals the user or the Peticion text contains the
				// user (LIKE '%user%'), restricted to that CodPeticion.
				dcComando.CommandText = " SELECT 'X' FROM PETICION_TH WHERE (Usuario = "+Motor.CrearParam(dcComando, "Usuario", Usuario)+" OR Peticion like "+Motor.CrearParam(dcComando, "UsuarioE", "%"+Usuario+"%")+") AND CodPeticion = "+Motor.CrearParam(dcComando, "CodPeticion", CodPeticion);
				sRes = Motor.LeerEscalar(dcComando, "").ToString();
				// An empty scalar text means no matching row, so the method returns false.
				if (sRes == "") return false;
				return true;
			}
		}

		//metodo para cargar los reportes publicados que pertenecen
		//al usuario logeado
		public void CargarReportesPublicados(string CodUsuario)
		{
		   IDbConnection cn = Motor.CrearConnection();
			dsReportes = new ReportesELDs();
			using(IDbCommand cmd = Motor.CrearCommand(cn))
			{
				cmd.CommandText = 
					@"SELECT PL.CODPETICION,PL.NUMDOCUMENTO, PE.PETICION, PE.FECHA 
					FROM PETICIONREP_TTL PL INNER JOIN PETICION_TH PE ON PE.CODPETICION=PL.CODPETICION
					WHERE PL.NUMDOCUMENTO = " + Motor.CrearParam(cmd, "NumDocumento", CodUsuario);
				DataTable dtLista = Motor.CargarDatos(cmd);
				DataTable tbl = dsReportes.Tables["ReporteELDs"];				
				foreach(DataRow fila in dtLista.Rows)
				{					
					// Builds the label from PETICION cut at its first '(' and trimmed, plus ", "
					// and FECHA as dd/MM/yyyy. For example, 'Ventas (anual)' becomes 'Ventas, '
					// followed by the date. Rows go to table ReporteELDs, not the Reportes table
					// that DataSource reads.
					string v2 = fila[2].ToString().Split('(')[0].Trim() + ", " + ((DateTime)fila[3]).ToString("dd/MM/yyyy");
					tbl.Rows.Add( new object[] { fila[0].ToString(), v2 } );
				}
			}
		}

		#endregion
	}
}

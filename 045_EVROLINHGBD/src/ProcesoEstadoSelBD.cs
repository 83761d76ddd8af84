/*
 * Reads Proceso_TH into a typed DataSet for display, and clears it out, either into the history
 * table Procesado_TH or by deletion. Listing is scoped to the certificate's entity, and optionally
 * to its user or to one process code. Rows are selected for clean-up by age or by user and state
 * list. Each write opens its own connection and, except XXEliminar, leaves an audit entry. Because
 * the delete methods remove the same rows the matching copy methods select, a copy is meant to run
 * before its delete if the rows are to be kept.
 */
using EVROLIN.HG.Comun;
using System;
using System.Data;
using System.Data.Common;


namespace EVROLIN.HG.BD
{
	/// <summary>
	/// Description for ProcesoEstadoSelBD .
	/// </summary>
	public class ProcesoEstadoSelBD : BaseBD
	{   
		/// <summary>
		/// Created on the first Cargar and reused by later calls; DataSource reads its "Proceso"
		/// table.
		/// </summary>
		private ProcesoDs dsProceso;

		public ProcesoEstadoSelBD(Motor MotorBD) : base(MotorBD)
		{
		}

		/// <summary>
		/// Text-only variant of the list binder: each comma item is trimmed, stripped of
		/// surrounding single quotes with doubled quotes reduced to one, and bound as Nombre plus
		/// its index. "'F','E'" yields Estado0="F", Estado1="E" and returns their placeholders
		/// joined by commas.
		/// </summary>
		private string ListaParam(IDbCommand cmd, string Nombre, string Valores)
		{
			string[] partes = Valores.Split(',');
			string[] marcas = new string[partes.Length];
			for (int i = 0; i < partes.Length; i++)
			{
				string valor = partes[i].Trim();
				if (valor.Length >= 2 && valor[0] == '\'' && valor[valor.Length - 1] == '\'')
					valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
				string nombre = Nombre + i.ToString();
				marcas[i] = Motor.CrearParam(cmd, nombre);
				Motor.ValorParam(cmd, nombre, valor);
			}
			return string.Join(",", marcas);
		}
		/// <summary>
		/// Throws NullReferenceException if read before any Cargar call, since dsProceso is still
		/// null then.
		/// </summary>
		public DataTable DataSource
		{
			get
			{
				return dsProceso.Tables["Proceso"];
			}
		}

		/// <summary>
		/// Loads the certificate user's processes within the certificate's entity, newest first; a
		/// non-empty CodProceso narrows to that one code and must parse as a long.
		/// </summary>
		public void Cargar(string CodProceso, string Usuario)
		{
			if(dsProceso==null)dsProceso = new ProcesoDs();
			IDbCommand cmdI;
			IDbConnection conI=this.Motor.CrearConnection();
			cmdI = this.Motor.CrearCommand(conI);
			IDbDataAdapter dadapI = this.Motor.CrearDataAdapter(cmdI);

			cmdI.CommandText = "Select CodProceso,Proceso,Usuario,Fecha,ProcesoTipo,Estado,EstadoDescripcion,EstadoFecha,Porc From Proceso_TH where Usuario=" + Motor.CrearParam(cmdI,"Usuario") +" and CodConexion="+ Motor.CrearParam(cmdI,"CodConexion"); 
            Motor.ValorParam(cmdI, "Usuario", Motor.Certificado.Usuario);
            Motor.ValorParam(cmdI, "CodConexion", Motor.Certificado.Entidad);

            if (CodProceso!="")
			{
				cmdI.CommandText +=" and CodProceso=" + Motor.CrearParam(cmdI,"CodProceso");
				Motor.ValorParam(cmdI, "CodProceso", long.Parse(CodProceso));
			}	
				
			cmdI.CommandText +=" order by Fecha desc";

			Motor.CargarDatos(dsProceso,dadapI, "Proceso", true);

			cmdI.Dispose();
			conI.Dispose();
		}

		/// <summary>
		/// Same as the two-argument Cargar but lists every user's processes within the
		/// certificate's entity.
		/// </summary>
		public void Cargar(string CodProceso)
		{
			if(dsProceso==null)dsProceso = new ProcesoDs();
			IDbCommand cmdI;
			IDbConnection conI=this.Motor.CrearConnection();
			cmdI = this.Motor.CrearCommand(conI);
			IDbDataAdapter dadapI = this.Motor.CrearDataAdapter(cmdI);

			cmdI.CommandText = "Select CodProceso,Proceso,Usuario,Fecha,ProcesoTipo,Estado,EstadoDescripcion,EstadoFecha,Porc From Proceso_TH Where CodConexion="+ Motor.CrearParam(cmdI,"CodConexion"); 
            Motor.ValorParam(cmdI, "CodConexion", Motor.Certificado.Entidad);

            if (CodProceso != "")
			{
				cmdI.CommandText +=" and CodProceso=" + Motor.CrearParam(cmdI,"CodProceso");
				Motor.ValorParam(cmdI, "CodProceso", long.Parse(CodProceso));
			}	
				
			cmdI.CommandText +=" order by Fecha desc";

			Motor.CargarDatos(dsProceso,dadapI, "Proceso", true);

			cmdI.Dispose();
			conI.Dispose();
		}


		/// <summary>
		/// Deletes rows still in 'I' or 'P' whose EstadoFecha is before EstadoFecha, and any row
		/// whose Fecha is before FechaCorte, whatever its state.
		/// </summary>
		public void EliminarPorFecha(DateTime FechaCorte, DateTime EstadoFecha)
		{
			IDbCommand cmdI;
			IDbConnection conI;
			using(conI=this.Motor.CrearConnection())
			{   // Si es mas vieja que la fecha de corte y esta finalizado o se finalizo hace mas del tiempo indicado
				using(cmdI = this.Motor.CrearCommand(conI))
				{
					// Example: with FechaCorte at day 1 and EstadoFecha at day 10, a 'P' row last
					// updated on day 9 is removed, while an 'F' row created on day 5 stays.
					cmdI.CommandText = "Delete from Proceso_TH where ((Estado in('I','P') and EstadoFecha< " + Motor.CrearParam(cmdI,"EstadoFecha",System.Data.DbType.DateTime)
						               + " )or Fecha< " + Motor.CrearParam(cmdI,"FechaCorte",System.Data.DbType.DateTime) +")";

					Motor.ValorParam(cmdI,"EstadoFecha", EstadoFecha);
					Motor.ValorParam(cmdI,"FechaCorte", FechaCorte);
					Motor.EjecutarNoQuery(cmdI);

					Motor.Auditoria.Pista("HG","Proceso","D",string.Format("FechaCorte={0} EstadoFecha={1}",FechaCorte.ToShortDateString(),EstadoFecha.ToString()));
				}
			}
		}

		/// <summary>
		/// Copies into Procesado_TH exactly the rows that EliminarPorFecha with the same dates
		/// would delete.
		/// </summary>
		public void CopiarPorFecha(DateTime FechaCorte, DateTime EstadoFecha)
		{
			IDbCommand cmdI;
			IDbConnection conI;
			using(conI=this.Motor.CrearConnection())
			{   // Si es mas vieja que la fecha de corte y esta finalizado o se finalizo hace mas del tiempo indicado
				using(cmdI = this.Motor.CrearCommand(conI))
				{
                    // Copied rows get Grupo 'PR' and Peso 0; the other columns are carried over
                    // unchanged.
                    cmdI.CommandText = "Insert into Procesado_TH (CodProceso,Grupo,Proceso,Usuario,Fecha,ProcesoTipo,Estado,EstadoDescripcion,EstadoFecha,Porc,ParamXML,Propietario,CodConexion,Peso,FechaIni)"
                              + "  Select CodProceso,'PR',Proceso,Usuario,Fecha,ProcesoTipo,Estado,EstadoDescripcion,EstadoFecha,Porc,ParamXML,Propietario,CodConexion,0,FechaIni from Proceso_Th where ((Estado in('I','P') and EstadoFecha< " + Motor.CrearParam(cmdI, "EstadoFecha", System.Data.DbType.DateTime)
                              +" )or Fecha< " + Motor.CrearParam(cmdI,"FechaCorte",System.Data.DbType.DateTime) +")";

					Motor.ValorParam(cmdI,"EstadoFecha", EstadoFecha);
					Motor.ValorParam(cmdI,"FechaCorte", FechaCorte);
					Motor.EjecutarNoQuery(cmdI);

					Motor.Auditoria.Pista("HG","Procesado","I",string.Format("FechaCorte={0} EstadoFecha={1}",FechaCorte.ToShortDateString(),EstadoFecha.ToString()));
				}
			}
		}

		/// <summary>
		/// Copies one user's rows whose Estado is in the comma list Estados into Procesado_TH,
		/// matching what Eliminar with the same arguments removes.
		/// </summary>
		public void Copiar(string Usuario, string Estados )
		{
			IDbCommand cmdI;
			IDbConnection conI;
			using(conI=this.Motor.CrearConnection())
			{
				using(cmdI = this.Motor.CrearCommand(conI))
				{
                    cmdI.CommandText = "Insert into Procesado_TH (CodProceso,Grupo,Proceso,Usuario,Fecha,ProcesoTipo,Estado,EstadoDescripcion,EstadoFecha,Porc,ParamXML,Propietario,CodConexion,Peso,FechaIni)"
                              + "  Select CodProceso,'PR',Proceso,Usuario,Fecha,ProcesoTipo,Estado,EstadoDescripcion,EstadoFecha,Porc,ParamXML,Propietario,CodConexion,0,FechaIni from Proceso_Th where Estado in (" + ListaParam(cmdI, "Estado", Estados) + ") and Usuario=" + Motor.CrearParam(cmdI, "Usuario");

					Motor.ValorParam(cmdI,"Usuario", Usuario);
					Motor.EjecutarNoQuery(cmdI);

					Motor.Auditoria.Pista("HG","Procesado","I",string.Format("Usuario={0} Estados={1}",Usuario,Estados));
				}
			}
		}

		/// <summary>
		/// Deletes one user's rows whose Estado is in Estados; an empty Estados binds a single
		/// empty-string state.
		/// </summary>
		public void Eliminar(string Usuario, string Estados )
		{
			IDbCommand cmdI;
			IDbConnection conI;
			using(conI=this.Motor.CrearConnection())
			{
				using(cmdI = this.Motor.CrearCommand(conI))
				{
					cmdI.CommandText = "Delete from Proceso_TH where Estado in (" + ListaParam(cmdI, "Estado", Estados) + ") and Usuario=" + Motor.CrearParam(cmdI, "Usuario");

					Motor.ValorParam(cmdI,"Usuario", Usuario);
					Motor.EjecutarNoQuery(cmdI);

					Motor.Auditoria.Pista("HG","Proceso","D",string.Format("Usuario={0} Estados={1}",Usuario,Estados));
				}
			}
		}		
		/// <summary>
		/// Deletes rows in the given states for all users and writes no audit entry.
		/// </summary>
		public void XXEliminar(string Estados )
		{
			IDbCommand cmdI;
			IDbConnection conI;
			using(conI=this.Motor.CrearConnection())
			{
				using(cmdI = this.Motor.CrearCommand(conI))
				{
					cmdI.CommandText = "Delete from Proceso_TH where Estado in (" + ListaParam(cmdI, "Estado", Estados) + ")";
					Motor.EjecutarNoQuery(cmdI);
				}
			}
		}
	}
}

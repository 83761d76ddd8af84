/*
 * Reads and writes CosteoLiquidacion_TCL rows keyed by cost process, NumVinculacion, CodCargo and
 * Grado, and also loads and clears CosteoMensaje_TCL messages. The constructor opens one
 * connection and builds the insert, update, delete and select commands once, so later calls only
 * set parameter values. Insertar, Actualizar, Seleccionar and Borrar each ask Motor.Seguridad for
 * a permission, bind values, run their command and then write an audit entry through
 * Motor.Auditoria. Seleccionar and CargarMensaje fill datasets held in fields, which DataSource
 * and DataSourceCosteoMensajes expose, so a load must come before the matching property is read.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Descripción breve de CosteoLiquidacionBD.
    /// </summary>
	public class CosteoLiquidacionBD: BaseBD
	{
		/// <summary>
		/// Holds the rows loaded by Seleccionar; DataSource returns its CosteoLiquidacion_TCL
		/// table.
		/// </summary>
		private CosteoLiquidacionDs dsCosteoLiquidacion;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbCommand dcDelMensaje;
		/// <summary>
		/// One connection shared by every command here, including those CargarMensaje and
		/// ValidaCargoGrado create later.
		/// </summary>
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		/// <summary>
		/// Replaced on each CargarMensaje call and null until the first one.
		/// </summary>
		private CosteoMensajesDs dsCosteoMensajes;
		/// <summary>
		/// .Constructor
		/// </summary>
			public CosteoLiquidacionBD(Motor MotorBD): base(MotorBD)
		{
			dsCosteoLiquidacion=new CosteoLiquidacionDs();
            cnBD = Motor.CrearConnection();	
            dcIns= Motor.CrearCommand(cnBD);
            dcUpd= Motor.CrearCommand(cnBD);
            dcDel= Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDelMensaje = Motor.CrearCommand(cnBD);
            // The adapter reads through dcSel, so Seleccionar only has to set dcSel's parameters
            // before loading.
            daDatos = Motor.CrearDataAdapter(dcSel);
            // Motor.CrearParam adds a named parameter to the command and returns its placeholder
            // text, which is spliced into the SQL; these names must match the ones later passed to
            // Motor.ValorParam.
            dcIns.CommandText="Insert into CosteoLiquidacion_TCL(CodCosteoProceso,NumVinculacion,CodCargo,Grado,CodConcepto,Valor) values(" +
								Motor.CrearParam(dcIns,"CodCosteoProceso") + "," +
								Motor.CrearParam(dcIns,"NumVinculacion") + "," +
								Motor.CrearParam(dcIns,"CodCargo") + "," +
								Motor.CrearParam(dcIns,"Grado") + "," +
								Motor.CrearParam(dcIns,"CodConcepto") + "," +
								Motor.CrearParam(dcIns,"Valor") + ")";
			// Only CodConcepto and Valor change; the other four columns pick the row.
			dcUpd.CommandText="Update CosteoLiquidacion_TCL set CodConcepto="+Motor.CrearParam(dcUpd,"CodConcepto")+",Valor="+Motor.CrearParam(dcUpd,"Valor")+" where CodCosteoProceso="+Motor.CrearParam(dcUpd,"CodCosteoProceso")+" And NumVinculacion="+Motor.CrearParam(dcUpd,"NumVinculacion")+" And CodCargo="+Motor.CrearParam(dcUpd,"CodCargo")+" And Grado="+Motor.CrearParam(dcUpd,"Grado");
			// Removes every row of a cost process at once, whatever its other key values.
			dcDel.CommandText="Delete from CosteoLiquidacion_TCL  where CodCosteoProceso="+Motor.CrearParam(dcDel,"CodCosteoProceso");
			dcSel.CommandText="Select CodCosteoProceso,NumVinculacion,CodCargo,Grado,CodConcepto,Valor  from CosteoLiquidacion_TCL  where  CodCosteoProceso="+Motor.CrearParam(dcSel,"CodCosteoProceso")+" And NumVinculacion="+Motor.CrearParam(dcSel,"NumVinculacion")+" And CodCargo="+Motor.CrearParam(dcSel,"CodCargo")+" And Grado="+Motor.CrearParam(dcSel,"Grado");
            // Has no WHERE clause, so it empties the whole message table.
            dcDelMensaje.CommandText = "Delete from CosteoMensaje_TCL";
		}
		/// <summary>
		/// Managed objects are disposed only when disposing is true; the fields are set to null in
		/// both cases before the base class cleans up.
		/// </summary>
		protected override void Dispose(bool disposing) 
		{
				if(disposing) 
				{ 
					// Liberar recursos  
					cnBD.Dispose();  
					dsCosteoLiquidacion.Dispose();
					dcIns.Dispose();
                    dcUpd.Dispose();
				    dcDel.Dispose();
					dcSel.Dispose();
				    }  
				    // nulifica las grandes estructuras  
				    cnBD = null;  
				    dsCosteoLiquidacion = null;
				    dcIns= null;
				    dcUpd= null;
				    dcDel= null;
				    dcSel= null;
				    base.Dispose(disposing);
	       }
	/// <summary>
	/// Metodo para insertar
	/// </summary>
	  public void Insertar(string CodCosteoProceso,decimal NumVinculacion,string CodCargo,string Grado,string CodConcepto,long Valor)
       {
			string Pars=" CodCosteoProceso="+CodCosteoProceso.ToString()+" NumVinculacion="+NumVinculacion.ToString()+" CodCargo="+CodCargo.ToString()+" CodConcepto="+CodConcepto.ToString()+" Valor="+Valor.ToString();
		    // The check for action "I" runs before any value is bound or the insert executed.
		    Motor.Seguridad.Permiso("CosteoLiquidacion","I");
			Motor.ValorParam(dcIns, "CodCosteoProceso", CodCosteoProceso);
 			Motor.ValorParam(dcIns, "NumVinculacion", NumVinculacion);
 			Motor.ValorParam(dcIns, "CodCargo", CodCargo);
 			Motor.ValorParam(dcIns, "Grado", Grado);
 			Motor.ValorParam(dcIns, "CodConcepto", CodConcepto);
 			Motor.ValorParam(dcIns, "Valor", Valor);
			Motor.EjecutarNoQuery(dcIns);
			// The audit entry is written only after the insert call has returned.
			Motor.Auditoria.Pista("CL","CosteoLiquidacion","I",Pars);
	   }
	/// <summary>
	/// Metodo para actualizar
	/// </summary>
       public  void Actualizar(string CodCosteoProceso,decimal NumVinculacion,string CodCargo,string Grado,string CodConcepto,long Valor)
       {
			string Pars=" CodCosteoProceso="+CodCosteoProceso.ToString()+" NumVinculacion="+NumVinculacion.ToString()+" CodCargo="+CodCargo.ToString()+" CodConcepto="+CodConcepto.ToString()+" Valor="+Valor.ToString();
		    Motor.Seguridad.Permiso("CosteoLiquidacion","U");
			Motor.ValorParam(dcUpd, "CodCosteoProceso", CodCosteoProceso);
			Motor.ValorParam(dcUpd, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcUpd, "CodCargo", CodCargo);
			Motor.ValorParam(dcUpd, "Grado", Grado);
			Motor.ValorParam(dcUpd, "CodConcepto", CodConcepto);
			Motor.ValorParam(dcUpd, "Valor", Valor);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("CL","CosteoLiquidacion","U",Pars);
       }
	/// <summary>
	/// Metodo para seleccionar
	/// </summary>
       public  void Seleccionar(string CodCosteoProceso,decimal NumVinculacion,string CodCargo,string Grado)
       {
			// The audit text records only the process code, although four values filter the query.
			string Pars=" CodCosteoProceso="+CodCosteoProceso.ToString();
			Motor.Seguridad.Permiso("CosteoLiquidacion","S");
			Motor.ValorParam(dcSel, "CodCosteoProceso", CodCosteoProceso);
			Motor.ValorParam(dcSel, "NumVinculacion", NumVinculacion);
			Motor.ValorParam(dcSel, "CodCargo", CodCargo);
			Motor.ValorParam(dcSel, "Grado", Grado);
			// Loads the matching rows into the table that DataSource returns.
			Motor.CargarDatos(dsCosteoLiquidacion,daDatos,"CosteoLiquidacion_TCL");
			Motor.Auditoria.Pista("CL","CosteoLiquidacion","S",Pars);
       }
	/// <summary>
	/// Metodo para borrar
	/// </summary>
       public void  Borrar(string CodCosteoProceso)
       {
			string Pars=" CodCosteoProceso="+CodCosteoProceso.ToString();
			Motor.Seguridad.Permiso("CosteoLiquidacion","D");
			Motor.ValorParam(dcDel, "CodCosteoProceso", CodCosteoProceso);
			// Deletes all rows of the process in one statement.
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("CL","CosteoLiquidacion","D",Pars);
       }
        public void BorrarCosteoMensaje()
        {
            // "*" in the audit trail stands for the whole table being cleared.
            string Pars = "*";
            Motor.EjecutarNoQuery(dcDelMensaje);
            Motor.Auditoria.Pista("CL", "CosteoMensaje", "D", Pars);
        }

        /// <summary>
        /// Metodo para cargar el dataset CosteoMensajesDs
        /// </summary>
        public void CargarMensaje(string Opcion, string Lista)
        {
            // A new command per call, because the number of parameters depends on how many codes
            // Lista holds.
            using (IDbCommand dc = Motor.CrearCommand(cnBD))
            {
                IDbDataAdapter da = Motor.CrearDataAdapter(dc);
                // A fresh dataset replaces the previous one, so DataSourceCosteoMensajes shows
                // only the latest load.
                dsCosteoMensajes = new CosteoMensajesDs();
                // Joins each message to CargoGrado_TPP on the position code, matching on grade or
                // accepting any grade when CG.Grado is null.
                dc.CommandText =
                    "Select CG.CargoGrado,CM.CodCargo,CM.Grado,CM.Mensaje " +
                    "From CosteoMensaje_TCL CM,CargoGrado_TPP CG Where CM.CodCargo=CG.CodCargo " +
                    " And (CM.Grado=CG.Grado or CG.Grado is Null)";
                // With an empty Lista, or any Opcion other than "Cargo", every joined message
                // loads without a filter.
                if (Lista != "")
                {
                    if (Opcion == "Cargo")
                    {
                        // Example: Lista "'A1', 'B2'" gives codes A1 and B2, bound as
                        // CodCargoGrado0 and CodCargoGrado1, so the IN list gets two placeholders.
                        string[] codigos = ElementosLista(Lista);
                        string marcas = "";
                        for (int i = 0; i < codigos.Length; i++)
                        {
                            string nombre = "CodCargoGrado" + i.ToString();
                            // A comma goes before every placeholder except the first.
                            marcas += (i > 0 ? "," : "") + Motor.CrearParam(dc, nombre);
                            Motor.ValorParam(dc, nombre, codigos[i]);
                        }
                        dc.CommandText += " and CG.CodCargoGrado in (" + marcas + ")";
                    }
                }
                // The finally block disposes the command even when loading throws.
                try
                {
                    Motor.CargarDatos(dsCosteoMensajes, da, "CosteoMensajes", false);
                }
                finally
                {
                    dc.Dispose();
                }
            }
        }

        /// <summary>
        /// Splits a comma list, trims each item and, when an item is wrapped in single quotes,
        /// strips them and turns doubled quotes into one: "'AB''C'" becomes AB'C. A lone "'" stays
        /// as is because its length is under 2, and empty items stay empty strings.
        /// </summary>
        private static string[] ElementosLista(string Lista)
        {
            string[] partes = Lista.Split(',');
            for (int i = 0; i < partes.Length; i++)
            {
                string valor = partes[i].Trim();
                if (valor.Length >= 2 && valor[0] == '\'' && valor[valor.Length - 1] == '\'')
                    valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
                partes[i] = valor;
            }
            return partes;
        }

        /// <summary>
        /// Obtener el dataSource del DS CosteoMensajesDs.
        /// </summary>
        public DataTable DataSourceCosteoMensajes
        {
            get
            {
                // dsCosteoMensajes is null until CargarMensaje runs, so reading this earlier
                // throws NullReferenceException.
                return dsCosteoMensajes.Tables["CosteoMensajes"];
            }
        }

        /// <summary>
        /// Obtener el dataSource del DS
        /// </summary>
        public DataTable DataSource
		{ 
			get
			{
				// Returns the table that Seleccionar fills.
				return dsCosteoLiquidacion.Tables["CosteoLiquidacion_TCL"];
			}
		}

        /// <summary>
        /// Validar el CargoGrado en la tabla CargoGrado_TPP
        /// </summary>
        public String ValidaCargoGrado(String CodCargoGrado)
        {
            // Reads the CargoGrado name for one code; the code goes into the SQL text formatted by
            // Motor.Sql.Cadena, not as a parameter.
            IDbCommand dc = Motor.CrearCommand(cnBD);
            dc.CommandText = "Select CargoGrado From CargoGrado_TPP " +
                             "Where CodCargoGrado=" + Motor.Sql.Cadena(CodCargoGrado);
            return (String)Motor.LeerEscalar(dc, "");
        }
	}
}

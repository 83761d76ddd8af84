/*
 * Keeps the Proceso_TH table of queued background processes up to date and reads from it, using
 * the shared Motor for connections, commands, parameters and SQL dialect pieces. Rows are created
 * by Insertar with a code taken from the global "Proceso" sequence. They move through the Estado
 * column: 'I' rows are listed oldest first by ListaIniciales, claimed for an owner by Reservar
 * (only while still 'I'), then read back as 'R' rows by ListaReservados. CambiarEstado,
 * CambiarEstadoFinal and CambiarEstadoReenvio then record progress. InfoConexion looks up a
 * connection in Conexion_TH and leaves the result in three public fields for the caller to read.
 */
using EVROLIN.HG.Comun;
using System;
using System.Data;
using System.Xml;

namespace EVROLIN.HG.BD
{

	/// <summary>
	/// Descripción breve de ProcesoEstadoBD.
	/// </summary>
	public class ProcesoEstadoBD : BaseBD
	{
       
		/// <summary>
		/// Filled only by InfoConexion, which sets all three together (to empty strings when the
		/// code is not found); they keep the last lookup's values until it is called again.
		/// </summary>
		public string ConexionBD;
		public string UsuarioBD;
		public string ClaveBD;
		public ProcesoEstadoBD(Motor MotorBD) : base(MotorBD)
		{
		}
		/// <summary>
		/// Turns a comma-separated list into one bound parameter per item and returns the
		/// placeholders joined by commas, for use inside an SQL IN (...). Parameters are named
		/// Nombre plus the item index, so "'A', 'B''C'" with Nombre "ProcesoTipo" binds
		/// ProcesoTipo0="A" and ProcesoTipo1="B'C". An empty Valores still yields one item, the
		/// empty string.
		/// </summary>
		private string ListaParam(IDbCommand cmd, string Nombre, string Valores, bool Numerico)
		{
			string[] partes = Valores.Split(',');
			string[] marcas = new string[partes.Length];
			for (int i = 0; i < partes.Length; i++)
			{
				string valor = partes[i].Trim();
				string nombre = Nombre + i.ToString();
				marcas[i] = Motor.CrearParam(cmd, nombre);
				if (Numerico)
				{
					// long.Parse throws FormatException on an empty or non-numeric item, so
					// numeric lists must hold only integers.
					Motor.ValorParam(cmd, nombre, long.Parse(valor));
				}
				else
				{
					// A text item wrapped in single quotes is stored without them, and doubled
					// quotes inside become one, so SQL-style literals such as 'X' and plain X bind
					// the same value.
					if (valor.Length >= 2 && valor[0] == '\'' && valor[valor.Length - 1] == '\'')
						valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
					Motor.ValorParam(cmd, nombre, valor);
				}
			}
			return string.Join(",", marcas);
		}
		protected override void Dispose(bool disposing)   
		{
			if (disposing) 
			{
			}
			base.Dispose(disposing);   
		}
		/// <summary>
		/// Returns up to Max codes of rows in state 'I' whose ProcesoTipo is in TipoIn, oldest
		/// Fecha first, as "c1,c2,..." or "" when none match. The result is shaped to be passed
		/// straight to Reservar.
		/// </summary>
		public string ListaIniciales(int Max, string TipoIn)
		{
			string Lista = "";
			int cant =0;


			IDbCommand cmdI;
			IDbConnection conI=this.Motor.CrearConnection();
			cmdI=this.Motor.CrearCommand(conI);

            cmdI.CommandText = "Select CodProceso From Proceso_TH where Estado='I' And ProcesoTipo in(" + ListaParam(cmdI, "ProcesoTipo", TipoIn, false) + ") order by Fecha asc";
			conI.Open();
			IDataReader reader= this.Motor.CrearDataReader(cmdI);
           
			while (reader.Read())
			{
				Lista += reader.GetValue(0).ToString() + ",";
				cant ++;
				// The count is checked after adding a code, so a Max of 0 or less still returns
				// one code when any row matches.
				if (cant >= Max)break;
			}
			reader.Close();
			conI.Close();

			// Drops the trailing comma left by the loop: "15,16," becomes "15,16".
			if (Lista.Length > 0)
				Lista = Lista.Substring(0, Lista.Length - 1);

			return Lista;
		}
		/// <summary>
		/// Marks the listed processes as 'R' and records Propietario on them; ListaProcesos is the
		/// comma list of numeric codes produced by ListaIniciales.
		/// </summary>
		public void Reservar(string ListaProcesos, string Propietario ) 
		{
			// An empty list would produce a single empty item that long.Parse in ListaParam cannot
			// read, so the call returns before building the command.
			if (ListaProcesos=="") return;
			IDbCommand cmdI;
			IDbConnection conI;
			using(conI=this.Motor.CrearConnection())
			{
				using(cmdI = this.Motor.CrearCommand(conI))
				{
					// The Estado='I' condition means a code that is no longer 'I' is left with its
					// current state and owner. Callers should therefore read back what they
					// actually hold through ListaReservados.
					cmdI.CommandText = "Update Proceso_TH set Estado='R',Propietario=" + this.Motor.Sql.Cadena(Propietario)
						+ " where Estado='I' and CodProceso in(" + ListaParam(cmdI, "CodProceso", ListaProcesos, true) + ")";
					this.Motor.EjecutarNoQuery(cmdI);
				}
			}
		}

        /// <summary>
        /// Stamps FechaIni with the database's own current time, through the expression from
        /// Motor.Sql.Now(), rather than the application clock.
        /// </summary>
        public void ActualizarFechaIni(long CodProceso) 
        {
            IDbCommand cmdI;
            IDbConnection conI;
            using (conI = this.Motor.CrearConnection())
            {
                using (cmdI = this.Motor.CrearCommand(conI))
                {
                    cmdI.CommandText = "Update Proceso_TH set FechaIni=" + this.Motor.Sql.Now()
                        + " where CodProceso=" + Motor.CrearParam(cmdI,"CodProceso",CodProceso);
                    this.Motor.EjecutarNoQuery(cmdI);
                }
            }
        }

		/// <summary>
		/// Returns up to Max rows in state 'R' owned by Propietario, oldest first, as
		/// "CodProceso-ProcesoTipo-Usuario" items joined by commas.
		/// </summary>
		public string ListaReservados(int Max, string TipoIn, string Propietario)
		{
			string Lista = "";
			int cant =0;
			IDbCommand cmdI;
			IDbConnection conI=this.Motor.CrearConnection();
			cmdI=this.Motor.CrearCommand(conI);
            cmdI.CommandText = "Select CodProceso,ProcesoTipo,Usuario,USUARIOIP From Proceso_TH where Estado='R' and Propietario=" + this.Motor.Sql.Cadena(Propietario) + " order by Fecha asc";
			conI.Open();
			IDataReader reader= this.Motor.CrearDataReader(cmdI);
			while (reader.Read())
			{
				// For example, rows (15,"EXP","u1") and (16,"IMP","u2") give
				// "15-EXP-u1,16-IMP-u2". GetString expects both text columns to be non-null.
				Lista += reader.GetValue(0).ToString() + "-" + reader.GetString(1) + "-" + reader.GetString(2) + ",";
				cant ++;
				if (cant >= Max)break;
			}
			reader.Close();
			conI.Close();

			if (Lista.Length > 0)
				Lista = Lista.Substring(0, Lista.Length - 1);

			return Lista;
		}


        /// <summary>
        /// Inserts a new process in state 'P' for the certificate's user, entity and IP, and
        /// returns its new code. The row is not in 'I', so ListaIniciales does not list it.
        /// </summary>
        public long Insertar(string Proceso, string ProcesoTipo) 
        {
		  // The code is taken from the sequence before the insert so it can be bound as a
		  // parameter and returned to the caller.
		  long CodProceso = this.Motor.ValorSecuenciaGlobal("Proceso");
          IDbCommand cmdI;
          IDbConnection conI;
          using(conI=this.Motor.CrearConnection())
          {
            using(cmdI = this.Motor.CrearCommand(conI))
            {
                cmdI.CommandText = "Insert into Proceso_TH (CodProceso,Proceso,Usuario,ProcesoTipo,Estado,EstadoDescripcion,EstadoFecha,Porc,CodConexion, USUARIOIP) values(" 
                              + Motor.CrearParam(cmdI,"CodProceso") + "," + Motor.CrearParam(cmdI,"Proceso") + "," + Motor.CrearParam(cmdI,"Usuario") + "," + Motor.CrearParam(cmdI,"ProcesoTipo") + ","
                              + Motor.CrearParam(cmdI,"Estado") + "," +  Motor.CrearParam(cmdI,"EstadoDescripcion") + ","+ this.Motor.Sql.Now() + "," + Motor.CrearParam(cmdI,"Porc") + "," 
                              + Motor.CrearParam(cmdI,"CodConexion")+ "," + Motor.CrearParam(cmdI,"USUARIOIP") + ")";

				  Motor.ValorParam(cmdI,"CodProceso",CodProceso);    
				  Motor.ValorParam(cmdI,"Proceso",Proceso);
				  Motor.ValorParam(cmdI,"Usuario", Motor.Certificado.Usuario);
				  Motor.ValorParam(cmdI,"ProcesoTipo",ProcesoTipo);    
				  Motor.ValorParam(cmdI,"Estado","P");    
				  Motor.ValorParam(cmdI,"EstadoDescripcion","Iniciado");
				  Motor.ValorParam(cmdI,"Porc",0);
                  Motor.ValorParam(cmdI, "CodConexion", Motor.Certificado.Entidad);
                  Motor.ValorParam(cmdI, "USUARIOIP", Motor.Certificado.UsuarioIP);
				  
				  this.Motor.EjecutarNoQuery(cmdI);

				  // The audit entry is written only after the insert succeeded; an exception from
				  // EjecutarNoQuery skips it.
				  this.Motor.Auditoria.Pista("HG","Proceso","I",string.Format("Proceso={0} ProcesoTipo={1}",Proceso, ProcesoTipo));

				  return CodProceso;
			  }
			}

		}
        /// <summary>
        /// Same as the two-argument Insertar but also stores ParamXML and starts the row in state
        /// 'I', which makes it visible to ListaIniciales for pickup.
        /// </summary>
        public long Insertar(string Proceso, string ProcesoTipo, string ParamXML)
        {
            long CodProceso = this.Motor.ValorSecuenciaGlobal("Proceso");
            IDbCommand cmdI;
            IDbConnection conI;
            using (conI = this.Motor.CrearConnection())
            {
                using (cmdI = this.Motor.CrearCommand(conI))
                {
                    cmdI.CommandText = "Insert into Proceso_TH (CodProceso,Proceso,Usuario,\r\n" 
						+ "        ProcesoTipo,Estado,EstadoDescripcion,ParamXML,EstadoFecha,Porc,CodConexion, USUARIOIP) values("
                         + Motor.CrearParam(cmdI, "CodProceso") + "," + Motor.CrearParam(cmdI, "Proceso") + "," + Motor.CrearParam(cmdI, "Usuario") + "," + Motor.CrearParam(cmdI, "ProcesoTipo") + ","
                         + Motor.CrearParam(cmdI, "Estado") + "," + Motor.CrearParam(cmdI, "EstadoDescripcion") + "," + Motor.CrearParam(cmdI, "ParamXML") + "," + this.Motor.Sql.Now() + "," + Motor.CrearParam(cmdI, "Porc") + ","
                         + Motor.CrearParam(cmdI, "CodConexion") + "," + Motor.CrearParam(cmdI, "USUARIOIP") + ")";
                  
					Motor.ValorParam(cmdI,"CodProceso",CodProceso);    
					Motor.ValorParam(cmdI,"Proceso",Proceso);
					Motor.ValorParam(cmdI,"Usuario", Motor.Certificado.Usuario);
					Motor.ValorParam(cmdI,"ProcesoTipo",ProcesoTipo);    
					Motor.ValorParam(cmdI,"Estado","I");    
					Motor.ValorParam(cmdI,"EstadoDescripcion","Iniciado");
					Motor.ValorParam(cmdI,"Porc",0);
					Motor.ValorParam(cmdI, "ParamXML", ParamXML);
                    Motor.ValorParam(cmdI, "CodConexion", Motor.Certificado.Entidad);
                    Motor.ValorParam(cmdI, "USUARIOIP", Motor.Certificado.UsuarioIP);

					this.Motor.EjecutarNoQuery(cmdI);

					this.Motor.Auditoria.Pista("HG","Proceso","I",Proceso);

					return CodProceso;
				}
			}

		}

        

        /// <summary>
        /// Sets state, description (bound as AnsiString of up to 1000), progress percentage and
        /// EstadoFecha for one process, replacing the previous description.
        /// </summary>
        public void CambiarEstado(long CodProceso, string Estado, string EstadoDescripcion, decimal Porc) 
        {
            // Returning a process to 'I' is refused here, so this method cannot put a row back in
            // the queue read by ListaIniciales.
            if (Estado == "I")
                throw new ApplicationException("Error de parametro en CambiarEstado.");
          
            IDbCommand cmdI;
            IDbConnection conI;
            using (conI = this.Motor.CrearConnection())
            {
                using (cmdI = this.Motor.CrearCommand(conI))
                {
                    cmdI.CommandText = "Update Proceso_TH set Estado = " + Motor.CrearParam(cmdI, "Estado")
                        + ",EstadoDescripcion = " + Motor.CrearParam(cmdI, "EstadoDescripcion",System.Data.DbType.AnsiString,1000)
                        + ",EstadoFecha = " + this.Motor.Sql.Now() + ",Porc = " + Motor.CrearParam(cmdI, "Porc")
                        + " Where CodProceso=" + Motor.CrearParam(cmdI, "CodProceso");

                    Motor.ValorParam(cmdI, "Estado", Estado);
                    Motor.ValorParam(cmdI, "EstadoDescripcion", EstadoDescripcion);
                    Motor.ValorParam(cmdI, "Porc", Porc);
                    Motor.ValorParam(cmdI, "CodProceso", CodProceso);
  

                    this.Motor.EjecutarNoQuery(cmdI);
                }
            }
            
        }

        /// <summary>
        /// Reads the CodConexion column of one process; the numeric code is written directly into
        /// the condition text.
        /// </summary>
        public string CodConexion(long CodProceso)
        {
            return this.Motor.LeerEscalar("CodConexion", "Proceso_TH", "CodProceso=" + CodProceso.ToString(), "").ToString();
        }


        /// <summary>
        /// Reads the stored ParamXML fragment of one process as text.
        /// </summary>
        public string ParamXML(long CodProceso)
        {
            return this.Motor.LeerEscalar("ParamXML", "Proceso_TH", "CodProceso=" + CodProceso.ToString(), "").ToString();
        }


        /// <summary>
        /// Loads connection string, user and key for CodConexion from Conexion_TH into ConexionBD,
        /// UsuarioBD and ClaveBD.
        /// </summary>
        public void InfoConexion(string CodConexion)
        {
            IDbCommand cmdI;
            IDbConnection conI;
            IDataReader reader;
            using (conI = Motor.CrearConnection())
            {
                conI.Open();
                using (cmdI = Motor.CrearCommand(conI))
                {
                    cmdI.CommandText = "Select CadenaConexion,UsuarioBD,ClaveBD from Conexion_TH where CodConexion=" + Motor.CrearParam(cmdI,"CodConexion"); 
                    Motor.ValorParam(cmdI,"CodConexion", CodConexion);
                    using (reader = Motor.CrearDataReader(cmdI))
                    {
                        // Only the first matching row is read; GetString expects all three columns
                        // to be non-null.
                        if (reader.Read())
                        {
                            this.ConexionBD = (string)reader.GetString(0);
                            this.UsuarioBD = (string)reader.GetString(1);
                            this.ClaveBD = (string)reader.GetString(2);
                        }
                        else
                        {
                            this.ConexionBD = "";
                            this.UsuarioBD = "";
                            this.ClaveBD = "";
                        }
                    }
                }
            }
        }





        /// <summary>
        /// Like CambiarEstado, but the new text is appended to the existing EstadoDescripcion with
        /// the dialect's concatenation operator, so earlier messages are kept.
        /// </summary>
        public void CambiarEstadoFinal(long CodProceso, string Estado, string EstadoDescripcion, decimal Porc)
        {
            IDbCommand cmdI;
            IDbConnection conI;
            using (conI = this.Motor.CrearConnection())
            {
                using (cmdI = this.Motor.CrearCommand(conI))
                {
                    cmdI.CommandText = "Update Proceso_TH set Estado = " + Motor.CrearParam(cmdI, "Estado")
                        + ",EstadoDescripcion = EstadoDescripcion " + this.Motor.Sql.Concat() + Motor.CrearParam(cmdI, "EstadoDescripcion", System.Data.DbType.AnsiString, 1000)
                        + ",EstadoFecha = " + this.Motor.Sql.Now() + ",Porc = " + Motor.CrearParam(cmdI, "Porc")
                        + " Where CodProceso=" + Motor.CrearParam(cmdI, "CodProceso");

                    Motor.ValorParam(cmdI, "Estado", Estado);
                    Motor.ValorParam(cmdI, "EstadoDescripcion", EstadoDescripcion);
                    Motor.ValorParam(cmdI, "Porc", Porc);
                    Motor.ValorParam(cmdI, "CodProceso", CodProceso);


                    this.Motor.EjecutarNoQuery(cmdI);
                }
            }

        }

        /// <summary>
        /// Same update as CambiarEstado but without its guard against 'I', so this is the path that
        /// can put a process back into the pickup queue.
        /// </summary>
        public void CambiarEstadoReenvio(long CodProceso, string Estado, string EstadoDescripcion, decimal Porc)
        {
            IDbCommand cmdI;
            IDbConnection conI;
            using (conI = this.Motor.CrearConnection())
            {
                using (cmdI = this.Motor.CrearCommand(conI))
                {
                    cmdI.CommandText = "Update Proceso_TH set Estado = " + Motor.CrearParam(cmdI, "Estado")
                        + ",EstadoDescripcion = " + Motor.CrearParam(cmdI, "EstadoDescripcion",System.Data.DbType.AnsiString,1000)
                        + ",EstadoFecha = " + this.Motor.Sql.Now() + ",Porc = " + Motor.CrearParam(cmdI, "Porc")
                        + " Where CodProceso=" + Motor.CrearParam(cmdI, "CodProceso");

                    Motor.ValorParam(cmdI, "Estado", Estado);
                    Motor.ValorParam(cmdI, "EstadoDescripcion", EstadoDescripcion);
                    Motor.ValorParam(cmdI, "Porc", Porc);
                    Motor.ValorParam(cmdI, "CodProceso", CodProceso);


                    this.Motor.EjecutarNoQuery(cmdI);
                }
            }

        }

        /// <summary>
        /// Returns the text of the first ArchivoResultado element in a process's ParamXML, or null
        /// when the process does not exist, ParamXML is empty, or no such element is present.
        /// </summary>
        public string ObtenerArchivoResultado(long codProceso)
        {
            IDbCommand cmdO;
            IDbConnection conO;
            IDbDataAdapter dadapO;
            DataSet ds = new DataSet();
            conO = Motor.CrearConnection();

            cmdO = Motor.CrearCommand(conO);
            dadapO = Motor.CrearDataAdapter(cmdO);


            cmdO.CommandText = "SELECT ParamXML FROM Proceso_TH WHERE CodProceso=" + Motor.CrearParam(cmdO, "CodProceso")
                          ;
            Motor.ValorParam(cmdO, "CodProceso", codProceso);


            Motor.CargarDatos(ds, dadapO, "Proceso", true);
            cmdO.Dispose();
            conO.Dispose();

            if (ds.Tables["Proceso"].Rows.Count == 0) return null;
            string strParams = ds.Tables["Proceso"].Rows[0]["ParamXML"].ToString();
            if (string.IsNullOrEmpty(strParams)) return null;

            // ParamXML may hold several top-level elements, which is not a valid XML document on
            // its own. Wrapping it in one Root element lets LoadXml parse it, though malformed
            // content still throws XmlException.
            strParams = "<Root>" + strParams + "</Root>";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(strParams);


            // The //ArchivoResultado path matches at any depth. For
            // "<A>1</A><ArchivoResultado>r.txt</ArchivoResultado>" the result is "r.txt".
            XmlNode nodo = doc.SelectSingleNode("//ArchivoResultado");

            if (nodo != null)
            {
                string strRetorno = nodo.InnerText;
                return strRetorno;
            }
            return null;
        }

        /// <summary>
        /// Replaces the whole ParamXML of one process with the given text.
        /// </summary>
        public void ActualizarParamXML(long codProceso,string ParamXML)
        {
            IDbCommand cmdO;
            IDbConnection conO;
            using (conO = this.Motor.CrearConnection())
            {
                using (cmdO = this.Motor.CrearCommand(conO))
                {
                    cmdO.CommandText = "Update Proceso_TH set ParamXML = " + Motor.CrearParam(cmdO, "ParamXML")
                        + " Where codProceso=" + Motor.CrearParam(cmdO, "codProceso");

                    Motor.ValorParam(cmdO, "ParamXML", ParamXML);
                    Motor.ValorParam(cmdO, "codProceso", codProceso);


                    this.Motor.EjecutarNoQuery(cmdO);
                }
            }
        }

        /// <summary>
        /// Renames one process by overwriting its Proceso column.
        /// </summary>
        public void ActualizarNombreProceso(long codProceso, string Proceso)
        {
            IDbCommand cmdO;
            IDbConnection conO;
            using (conO = this.Motor.CrearConnection())
            {
                using (cmdO = this.Motor.CrearCommand(conO))
                {
                    cmdO.CommandText = "Update Proceso_TH set  Proceso = " + Motor.CrearParam(cmdO, "Proceso")
                        + " Where codProceso=" + Motor.CrearParam(cmdO, "codProceso");

                    Motor.ValorParam(cmdO, "Proceso", Proceso);
                    Motor.ValorParam(cmdO, "codProceso", codProceso);


                    this.Motor.EjecutarNoQuery(cmdO);
                }
            }
        }
    

       

	}
}

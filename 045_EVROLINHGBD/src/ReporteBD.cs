/*
 * Reads report definitions, their parameters, signatures and company data from the Reporte_TH
 * family of tables, mostly into one typed dataset, dsReporte, whose named tables are then exposed
 * through DataSource properties. Report lists go instead through an LsSel, filtered by state,
 * module, name and, for active reports, a permission subquery. Preparar runs the report's ObjetoBD
 * database object and needs CargarReporte and CargarParametros to have run first, with each
 * Parametro row's Valor set, since that column is not selected by CargarParametros. Most commands
 * get their own connection from Motor and bind values with CrearParam and ValorParam.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;

namespace EVROLIN.HG.BD
{
	public class ReporteBD : BaseBD
	{
		/// <summary>
		/// Stays null until a CargarReportes overload runs, so DataSourceReportes must not be read
		/// before one does.
		/// </summary>
		LsSel lsReportes;
		/// <summary>
		/// Shared by every Cargar method; each one loads into its own named table (Reporte,
		/// Parametro, ParametroEntrada, ParametroTipo_TH).
		/// </summary>
		public ReporteDs dsReporte;

		public ReporteBD(Motor MotorBD) : base(MotorBD)
		{
			dsReporte = new ReporteDs();
		}

		public void CargarReporte(int CodReporte)
		{
			using (IDbConnection conn = Motor.CrearConnection())
			using (IDbCommand cmd = Motor.CrearCommand(conn))
			{
				IDbDataAdapter adap = Motor.CrearDataAdapter(cmd);
				cmd.CommandText = "Select CodReporte,Reporte,CodModulo,Tipo,Archivo,ObjetoBD,Preparar,NivelDetalle,OpcionesOrdenar,ComandoBD,Parametros,CodFirmaGrupo,CodFirmaTitulo,ClaveEncripcion";
				cmd.CommandText += " from Reporte_TH";
				// Only active reports load; an inactive code leaves the Reporte table without a
				// row for it, and Preparar then fails when it reads Rows[0].
				cmd.CommandText += " where Activo='S' and CodReporte =" + Motor.CrearParam(cmd, "CodReporte");
				Motor.ValorParam(cmd, "CodReporte", CodReporte);
				Motor.CargarDatos(dsReporte, adap, "Reporte", false);
			}
		}

		public DataTable DataSourceReporte
		{
			get
			{
				return dsReporte.Tables["Reporte"];
			}
		}

		public void CargarReportes(string Modulo, string NombreReporte, bool Activo)
		{
			string sql;
			string sPermiso = "";

			// Active listings add a permission subquery on the text 'RPT' joined to CodReporte;
			// inactive listings have no permission filter.
			if (Activo)
			{
				sql = "Activo='S'";
				sPermiso = Motor.Seguridad.PermisoSql("='RPT'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("CodReporte"), "E");
			}
			else
				sql = "Activo='N'";
			if (Modulo != "")
				sql += " and CodModulo=" + Motor.Sql.Cadena(Modulo);
			if (NombreReporte != "")
				sql += " and " + Motor.Sql.DividirParaLike(NombreReporte, "Reporte");
			if (sPermiso != "")
				sql += " and exists(" + sPermiso + ")";
            //Para que excluya los reportes de electividades (no se deben vel).
            if (Modulo != "EL")
                sql += " and CodModulo <> 'EL'";
			
            // Replaces any earlier LsSel, so DataSourceReportes always reflects the last
            // CargarReportes call.
            lsReportes = new LsSel(Motor, "Reporte_TH", "CodReporte", "Reporte", sql, "Reporte", false);
			lsReportes.CargarDatos();
		}

		public void CargarReportes(string Modulo, string NombreReporte)
		{
			CargarReportes(Modulo, NombreReporte, true);
		}

		//Para que los reportes queden disponibles en la consulta para el grupo
		public void CargarReportes(string Modulo)
		{
			string sql;
			string sPermiso = "";

			sql = "Activo='N'";
			if (Modulo != "")
				sql += " and CodModulo=" + Motor.Sql.Cadena(Modulo);
			sPermiso = Motor.Seguridad.PermisoSql("='RPT'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("CodReporte"), "E");
            if (Modulo != "EL")
                sql += " and CodModulo <> 'EL'";

			lsReportes = new LsSel(Motor, "Reporte_TH", "CodReporte", "Reporte", sql, "Reporte", false);
			
			lsReportes.CargarDatos();
		}

		public void CargarReportes(string Modulo, string NombreReporte, bool Activo, string Opciones)
		{
			string sql;
			string sPermiso = "";

			if (Activo)
			{
				sql = "Activo='S'";
				sPermiso = Motor.Seguridad.PermisoSql("='RPT'" + Motor.Sql.Concat() + Motor.Sql.ConvChar("CodReporte"), "E");
			}
			else
				sql = "Activo='N'";
			if (Modulo != "")
				sql += " and CodModulo=" + Motor.Sql.Cadena(Modulo);
			if (NombreReporte != "")
				sql += " and " + Motor.Sql.DividirParaLike(NombreReporte, "Reporte");
			if (sPermiso != "")
				sql += " and exists(" + sPermiso + ")";
			// Opciones goes into the IN list as written, so it must already be comma-separated SQL
			// values, for example 1,3.
			if (Opciones != "")
				sql += " and OpcionesOrdenar in (" + Opciones + ")";
            //Para que excluya los reportes de electividades (no se deben vel).
            if (Modulo != "EL")
                sql += " and CodModulo <> 'EL'";

			lsReportes = new LsSel(Motor, "Reporte_TH", "CodReporte", "Reporte", sql, "Reporte", false);
			lsReportes.CargarDatos();
		}

		public DataTable DataSourceReportes
		{
			get
			{
				return lsReportes.DataSource;
			}
		}

		public void CargarParametros(int CodReporte)
		{
			using (IDbConnection conn = Motor.CrearConnection())
			using (IDbCommand cmd = Motor.CrearCommand(conn))
			{
				IDbDataAdapter adap = Motor.CrearDataAdapter(cmd);
				// Ordering by CodParametro fixes the order in which Preparar joins the values into
				// the call.
				cmd.CommandText = "Select CodParametro,Parametro,P.CodParametroTipo,TipoDato,NombreInterno,EsObligatorio,Destino,Parametros from ParametroReporte_TH P,ParametroTipo_TH PT where P.CodParametroTipo = PT.CodParametroTipo and CodReporte =" + Motor.CrearParam(cmd, "CodReporte") + " Order by CodParametro";
				Motor.ValorParam(cmd, "CodReporte", CodReporte);
				Motor.CargarDatos(dsReporte, adap, "Parametro", false);
			}
		}

		public void CargarParametrosTipo(string InListaCodParametroTipo)
		{
			using (IDbConnection conn = Motor.CrearConnection())
			using (IDbCommand cmd = Motor.CrearCommand(conn))
			{
				IDbDataAdapter adap = Motor.CrearDataAdapter(cmd);
				// InListaCodParametroTipo is pasted unchanged into IN(...) and must be a
				// comma-separated list of codes.
				cmd.CommandText = "Select * From ParametroTipo_TH  where CodParametroTipo in(" + InListaCodParametroTipo + ")";
				Motor.CargarDatos(dsReporte, adap, "ParametroTipo_TH", false);
			}
		}

		public ReporteDs.ParametroTipo_THDataTable DataSourceParametroTipo
		{
			get
			{
				// Casts to the typed table, so it relies on the table name matching the one
				// CargarParametrosTipo loads into.
				return (ReporteDs.ParametroTipo_THDataTable)dsReporte.Tables["ParametroTipo_TH"];
			}
		}

		public DataTable DataSourceParametro
		{
			get
			{
				return dsReporte.Tables["Parametro"];
			}
		}

		public void CargarParametrosEntrada(int CodReporte)
		{
			using (IDbConnection conn = Motor.CrearConnection())
			using (IDbCommand cmd = Motor.CrearCommand(conn))
			{
				IDbDataAdapter adap = Motor.CrearDataAdapter(cmd);
				// Unlike CargarParametros, this query also returns the lookup settings (Tabla,
				// CodigoCampo, DescripcionCampo, Condicion) for building input controls.
				cmd.CommandText = "Select CodParametro,Parametro,P.CodParametroTipo,ValorXDefecto,TipoDato,EsObligatorio,ControlVisual,Tabla,CodigoCampo,DescripcionCampo,Condicion from ParametroReporte_TH P,ParametroTipo_TH PT where P.CodParametroTipo = PT.CodParametroTipo and CodReporte =" + Motor.CrearParam(cmd, "CodReporte") + " Order by CodParametro";
				Motor.ValorParam(cmd, "CodReporte", CodReporte);
				Motor.CargarDatos(dsReporte, adap, "ParametroEntrada", false);
			}
		}

		public DataTable DataSourceParametroEntrada
		{
			get
			{
				return dsReporte.Tables["ParametroEntrada"];
			}
		}

		/// <summary>
		/// Builds a literal call text for Oracle: each Parametro row whose Destino has the 8 bit
		/// set is formatted by TipoDato and joined with commas. Example: Destino 9 (9 &amp; 8 = 8)
		/// is included and Destino 4 is skipped; a numeric parameter followed by a text one gives
		/// the Numero literal, a comma, then the Cadena literal.
		/// </summary>
		private void Preparar1()
		{
			using (IDbConnection conn = Motor.CrearConnection())
			using (IDbCommand cmd = Motor.CrearCommand(conn))
			{
				ReporteDs.ReporteRow r;
				r = (ReporteDs.ReporteRow)dsReporte.Reporte.Rows[0];

				string sParam = "";
				foreach (ReporteDs.ParametroRow r1 in dsReporte.Parametro.Rows)
					if (((int)r1.Destino & 8) == 8)
					{
						if (sParam.Length != 0)
							sParam += ",";
						switch (r1.TipoDato)
						{
							case "N":
								// Valor is stored in a neutral format and turned into the local
								// number or date form before being formatted as SQL.
								sParam += Motor.Sql.Numero(Convertir.NumeroNeutralALocal(r1.Valor));
								break;
							case "F":
								sParam += Motor.Sql.Fecha(Convertir.FechaNeutralALocal(r1.Valor));
								break;
							case "C":
								sParam += Motor.Sql.Cadena(r1.Valor);
								break;
						}
					}

				cmd.CommandText = "call " + r.ObjetoBD + " (" + sParam + ")";
				Motor.EjecutarNoQuery(cmd);
				// The audit trail records the whole call text that was executed.
				Motor.Auditoria.Pista("HR", r.ObjetoBD, "E", cmd.CommandText);

			}
		}

		/// <summary>
		/// SQL Server variant: the same Destino and TipoDato selection, but values go to the stored
		/// procedure as named parameters keyed by NombreInterno. sParam is built only so the audit
		/// trail shows the values.
		/// </summary>
		private void Preparar2()
		{
			using (IDbConnection conn = Motor.CrearConnection())
			using (IDbCommand cmd = Motor.CrearCommand(conn))
			{
				// With StoredProcedure the command text is just the procedure name, so parameter
				// order does not matter here, only the NombreInterno names.
				cmd.CommandType = CommandType.StoredProcedure;

				ReporteDs.ReporteRow r;
				r = (ReporteDs.ReporteRow)dsReporte.Reporte.Rows[0];
				string sParam = "";

				foreach (ReporteDs.ParametroRow r1 in dsReporte.Parametro.Rows)
					if (((int)r1.Destino & 8) == 8)
					{
						if (sParam.Length != 0)
							sParam += ",";
						switch (r1.TipoDato)
						{
							case "N":
								sParam += Motor.Sql.Numero(Convertir.NumeroNeutralALocal(r1.Valor));
								Motor.CrearParam(cmd, r1.NombreInterno, Convertir.NumeroNeutralALocal(r1.Valor));
								break;
							case "F":
								sParam += Motor.Sql.Fecha(Convertir.FechaNeutralALocal(r1.Valor));
								Motor.CrearParam(cmd, r1.NombreInterno, Convertir.FechaNeutralALocal(r1.Valor));
								break;
							case "C":
								sParam += Motor.Sql.Cadena(r1.Valor);
								Motor.CrearParam(cmd, r1.NombreInterno, r1.Valor);
								break;
						}
					}

				cmd.CommandText = r.ObjetoBD;
				Motor.EjecutarNoQuery(cmd);
				Motor.Auditoria.Pista("HR", r.ObjetoBD, "E", " (" + sParam + ")");
			}
		}

		/// <summary>
		/// Only SqlServer and Oracle are handled; any other database type throws.
		/// </summary>
		public void Preparar()
		{
			switch (Motor.Certificado.TipoBD)
			{
				case EnumTipoBD.SqlServer:
					Preparar2();
					break;
				case EnumTipoBD.Oracle:
					Preparar1();
					break;
				default:
					throw new ApplicationException("Error en funcion BD.Preparar");
			}
		}
				
		/// <summary>
		/// Both outputs are cleared first, so they stay empty when Empresas has no rows; only the
		/// first row read is used.
		/// </summary>
		public void ParametrosGenerales(ref string Empresa, ref string Nit)
		{
			Empresa = "";
			Nit = "";

			using (IDbConnection conn = Motor.CrearConnection())
			{
                // Opened explicitly because a data reader needs an open connection.
                conn.Open();
				using (IDbCommand cmd = Motor.CrearCommand(conn))
				{
					cmd.CommandText = "SELECT Nombre, NitEmpresa,DigitoVerificacion FROM Empresas";
					using (IDataReader reader = Motor.CrearDataReader(cmd))
					{
						if (reader.Read())
						{
							Empresa = reader.GetString(0).Trim();
	                        // Example: NitEmpresa "900123 " and DigitoVerificacion "4" give
	                        // "900123-4".
	                        Nit = reader.GetString(1).Trim() + "-" + reader.GetString(2);
						}
					}
				}
			}
		}

		public void CargarFirmas(DataTable Tabla, string CodFirmaGrupo)
		{
			using (IDbConnection conn = Motor.CrearConnection())
			using (IDbCommand cmd = Motor.CrearCommand(conn))
			{
				// Signature lines come back in the group's Orden sequence.
				cmd.CommandText = "Select F.Linea1,F.Linea2,F.Linea3 from FirmaGrupoDet_TH FGD,Firma_TH F where FGD.CodFirma = F.CodFirma and FGD.CodFirmaGrupo =" + Motor.CrearParam(cmd, "CodFirmaGrupo") + " order by FGD.Orden";
				Motor.ValorParam(cmd, "CodFirmaGrupo", CodFirmaGrupo);
				Motor.CargarDatos(Tabla, cmd);
			}
		}

		/// <summary>
		/// Loads into the Firma table of dsReporte, so the caller-supplied overload can fill any
		/// other table instead.
		/// </summary>
		public void CargarFirmas(string CodFirmaGrupo)
		{
			CargarFirmas(dsReporte.Tables["Firma"], CodFirmaGrupo);
		}

		public void CargarFirmaTitulo(DataTable Tabla, string CodFirmaTitulo)
		{
			using (IDbConnection conn = Motor.CrearConnection())
			using (IDbCommand cmd = Motor.CrearCommand(conn))
			{
				cmd.CommandText = "Select FirmaTitulo from FirmaTitulo_TH where CodFirmaTitulo =" + Motor.CrearParam(cmd, "CodFirmaTitulo");
				Motor.ValorParam(cmd, "CodFirmaTitulo", CodFirmaTitulo);
				Motor.CargarDatos(Tabla, cmd);
			}
		}

		public void CargarFirmaTitulo(string CodFirmaTitulo)
		{
			CargarFirmaTitulo(dsReporte.Tables["FirmaTitulo"], CodFirmaTitulo);
		}

		/// <summary>
		/// sActivo is compared with Activo, so the single-argument overload, which passes "S",
		/// looks only at active reports.
		/// </summary>
		public string TipoReporte(int CodReporte, string sActivo)
			{
			 using (IDbConnection conn = Motor.CrearConnection())
			  using (IDbCommand cmd =  Motor.CrearCommand(conn))
				{
				cmd.CommandText = "Select Tipo";
				cmd.CommandText += " from Reporte_TH";
				cmd.CommandText += " where Activo=" + Motor.CrearParam(cmd,"Activo") + " and CodReporte =" + Motor.CrearParam(cmd,"CodReporte");
				Motor.ValorParam(cmd,"Activo",sActivo);
				Motor.ValorParam(cmd,"CodReporte",CodReporte);
				// ToString is called on the scalar as returned, with "" passed as LeerEscalar's
				// second argument.
				object o = Motor.LeerEscalar(cmd,"");
				return o.ToString();
			  }
			}

		public string TipoReporte(int CodReporte)
		{   
			return TipoReporte(CodReporte, "S");
		}
        
		public decimal Peso(int CodReporte)
			{
			 using (IDbConnection conn = Motor.CrearConnection())
			  using (IDbCommand cmd =  Motor.CrearCommand(conn))
				{
				cmd.CommandText = "Select Peso";
				cmd.CommandText += " from Reporte_TH";
                cmd.CommandText += " where Activo='S' and CodReporte =" + Motor.CrearParam(cmd, "CodReporte");
				Motor.ValorParam(cmd,"CodReporte",CodReporte);
				// The cast needs the scalar to be a decimal; Decimal.One is passed as the second
				// argument of LeerEscalar.
				return (decimal)Motor.LeerEscalar(cmd,Decimal.One);
			  }
			}

        public decimal CargarPrecio(int CodReporte)
        {
            using (IDbConnection conn = Motor.CrearConnection())
            using (IDbCommand cmd = Motor.CrearCommand(conn))
            {
                cmd.CommandText = @"SELECT COSTO
                                         FROM REPORTE_TH
                                         WHERE ACTIVO = 'S' AND CODREPORTE =" + Motor.CrearParam(cmd, "CODREPORTE");
                Motor.ValorParam(cmd, "CODREPORTE", CodReporte);
                // Same pattern as Peso but with Decimal.Zero passed, and reads COSTO.
                return (decimal)Motor.LeerEscalar(cmd, Decimal.Zero);
            }
        }

        /// <summary>
        /// True when the report's ObjetoBD is 'SQLDinamico', detected by the query returning the
        /// text 'X'; an empty result means false.
        /// </summary>
        public Boolean ReporteFOP(int CodReporte)
        {
            using (IDbConnection conn = Motor.CrearConnection())
            {
                IDbCommand cmd = Motor.CrearCommand(conn);
                String sTmp = "";
                cmd.CommandText = "SELECT 'X' FROM REPORTE_TH WHERE OBJETOBD = 'SQLDinamico' AND CODREPORTE=" + Motor.CrearParam(cmd, "CodReporte", CodReporte);
                // The string cast requires LeerEscalar to return a string or null.
                sTmp = (String)Motor.LeerEscalar(cmd, "");
                if (sTmp == "")
                {
                    return false;
                }
                return true;
            }
        }

        public DataTable Seleccionar(string CodReporte)
        {
            using (IDbConnection conn = Motor.CrearConnection())
            using (IDbCommand cmd = Motor.CrearCommand(conn))
            {
                // Gives one row per parameter of the report, each with the report name, its long
                // description and the parameter type code and data type.
                cmd.CommandText = "SELECT R.REPORTE, R.DESCRIPCIONL, PT.CODPARAMETROTIPO, PT.TIPODATO FROM REPORTE_TH R INNER JOIN PARAMETROREPORTE_TH PR ON PR.CODREPORTE=R.CODREPORTE INNER JOIN PARAMETROTIPO_TH PT ON PT.CODPARAMETROTIPO=PR.CODPARAMETROTIPO WHERE 1=1 AND R.CODREPORTE=" + Motor.CrearParam(cmd, "CODREPORTE", CodReporte);
                return Motor.CargarDatos(cmd);
            }
        }

        public DataTable ReportePublicar(string CodReporte, string ParametroTipo)
        {
            using (IDbConnection conn = Motor.CrearConnection())
            using (IDbCommand cmd = Motor.CrearCommand(conn))
            {
                // Only reports marked PUBLICAR='S' and parameters whose type is in ParametroTipo,
                // a comma-separated list inserted as written; DISTINCT drops repeated rows.
                cmd.CommandText = @"SELECT DISTINCT REPORTE, PUBLICAR, PR.CODPARAMETRO, PR.CODPARAMETROTIPO 
					FROM REPORTE_TH R INNER JOIN PARAMETROREPORTE_TH PR ON PR.CODREPORTE=R.CODREPORTE
					WHERE R.CODREPORTE=" + Motor.CrearParam(cmd, "CODREPORTE", CodReporte) + @" 
					AND PUBLICAR='S' AND PR.CODPARAMETROTIPO IN (" + ParametroTipo + ")";
                return Motor.CargarDatos(cmd);
            }
        }    

    }
}

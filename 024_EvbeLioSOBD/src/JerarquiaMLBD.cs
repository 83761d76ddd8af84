/*
 * Reads and writes rows of the JerarquiaML_TSS table, which pairs a numeric hierarchy code with
 * its text. The constructor opens one connection and builds four parameterized commands that share
 * it. Insert, update, select and delete each check a permission, bind values, run their command
 * and then write an audit trail entry. Seleccionar fills a typed dataset that DataSource exposes,
 * while the two lookups build their SQL inline and read a single value.
 */
using System;
using System.Data;
using System.Data.Common;
using EVROLIN.HG.BD;
using System.Security.Permissions;


namespace EvbeLio.SO.BD
{
	public class JerarquiaMLBD : BaseBD
	{    
		/// <summary>
		/// Typed dataset that Seleccionar fills and DataSource reads.
		/// </summary>
		private JerarquiaMLDs dsJerarquia;
		private IDbCommand dcIns;
		private IDbCommand dcUpd;
		private IDbCommand dcDel;
		private IDbCommand dcSel;
		private IDbCommand dcSelFiltro;
		private IDbConnection cnBD;
		private IDbDataAdapter daDatos;
		private IDbDataAdapter daFiltro;
		public DataSet dsFiltro;
       

        /// <summary>
        /// Each command is built once here and reused. Later calls only rebind values by the
        /// parameter names given to CrearParam.
        /// </summary>
        public JerarquiaMLBD(Motor MotorBD) : base(MotorBD)
		{
			dsJerarquia = new JerarquiaMLDs();

			cnBD = Motor.CrearConnection();

			dcIns = Motor.CrearCommand(cnBD);
			dcUpd = Motor.CrearCommand(cnBD);
			dcDel = Motor.CrearCommand(cnBD);
			dcSel = Motor.CrearCommand(cnBD);
			daDatos = Motor.CrearDataAdapter(dcSel);
           
			dcIns.CommandText = "Insert into JerarquiaML_TSS(CODJerarquia,Jerarquia) values(" + Motor.CrearParam(dcIns, "CODJerarquia") + "," + Motor.CrearParam(dcIns, "Jerarquia")  + ")";
			dcUpd.CommandText = "Update JerarquiaML_TSS set Jerarquia=" + Motor.CrearParam(dcUpd, "Jerarquia") + " where CODJerarquia=" + Motor.CrearParam(dcUpd, "CODJerarquia");
			dcDel.CommandText = "Delete from JerarquiaML_TSS  where CODJerarquia=" + Motor.CrearParam(dcDel, "CODJerarquia");
			dcSel.CommandText = "Select CODJerarquia,Jerarquia from JerarquiaML_TSS  where CODJerarquia=" + Motor.CrearParam(dcSel, "CODJerarquia");
		}

		

        /// <summary>
        /// Only a disposing call releases the connection, dataset and four commands, but the fields
        /// are set to null either way before base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
		  if (disposing)
		  {

			cnBD.Dispose();
			dsJerarquia.Dispose();

			dcIns.Dispose();
			dcUpd.Dispose();
			dcDel.Dispose();
			dcSel.Dispose();
		  }
		cnBD   = null;
		dsJerarquia = null;
		dcIns  = null;
		dcUpd  = null;
		dcDel  = null;
		dcSel  = null;
			
        base.Dispose(disposing);
		}
       

		public void Insertar(decimal CodJerarquia,String Jerarquia)
		{
			// For code 5 and text "Alta" the trail reads " CodJerarquia=5 Jerarquia=Alta".
			String StrPista = " CodJerarquia=" + CodJerarquia.ToString() + " Jerarquia=" + Jerarquia.ToString();
			// The permission check comes before any binding or execution. If EjecutarNoQuery
			// throws, the Pista call is not reached and no trail entry is written.
			Motor.Seguridad.Permiso("JerarquiaML","I");
			Motor.ValorParam(dcIns, "CodJerarquia", CodJerarquia);
			Motor.ValorParam(dcIns, "Jerarquia", Jerarquia);
			Motor.EjecutarNoQuery(dcIns);
			Motor.Auditoria.Pista("SO","JerarquiaML","I",StrPista);
		}

		public void Actualizar(decimal CodJerarquia,String Jerarquia)
		{
			String StrPista = " CodJerarquia=" + CodJerarquia.ToString() + " Jerarquia=" + Jerarquia.ToString();
			Motor.Seguridad.Permiso("JerarquiaML","U");
			Motor.ValorParam(dcUpd, "CodJerarquia", CodJerarquia);
			Motor.ValorParam(dcUpd, "Jerarquia", Jerarquia);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SO","JerarquiaML","U",StrPista);
		}


		public void Seleccionar(decimal CodJerarquia)
		{
			String StrPista = " CodJerarquia=" + CodJerarquia.ToString();
			Motor.Seguridad.Permiso("JerarquiaML","S");
			Motor.ValorParam(dcSel, "CodJerarquia", CodJerarquia);
			// daDatos uses dcSel as its select command, so it loads only the rows matching the
			// code bound just above.
			Motor.CargarDatos(dsJerarquia, daDatos, "JerarquiaML_TSS");
			Motor.Auditoria.Pista("SO","JerarquiaML","S",StrPista);
		}


		public void Borrar(decimal CodJerarquia)
		{
			String StrPista = " CodJerarquia=" + CodJerarquia.ToString();
			Motor.Seguridad.Permiso("JerarquiaML","D");
			Motor.ValorParam(dcDel, "CodJerarquia", CodJerarquia);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SO","JerarquiaML","D",StrPista);
		}

		public bool ValidaCodJerarquia(decimal CodJerarquia)
		{
			String StrSql = "Select Jerarquia From JerarquiaML_TSS where CodJerarquia=" + CodJerarquia.ToString();
			String Strjerarquia = (String) Motor.LeerEscalar(StrSql,"");
			// Returns true only when LeerEscalar yields an empty string, the same value passed as
			// its second argument.
			if (Strjerarquia=="") return true; else return false;
		}
		public String Jerarquia(decimal CodJerarquia)
		{
			String StrSql = "Select Jerarquia From JerarquiaML_TSS where CodJerarquia=" + CodJerarquia.ToString();
			String Strjerarquia = (String) Motor.LeerEscalar(StrSql,"");
			return Strjerarquia;
		}
       
        /// <summary>
        /// Creates a new command on the shared connection for each call, and the caller owns it. An
        /// AND condition built by DividirParaLike for column Jerarquia is added only when the
        /// value's text is non-empty.
        /// </summary>
        public IDbCommand CargarFiltro(object Jerarquia)
        {
            IDbCommand dc = Motor.CrearCommand(cnBD);
			    {
			    if (Jerarquia.ToString() != "")
				    dc.CommandText = dc.CommandText + " AND " + Motor.Sql.DividirParaLike(Jerarquia.ToString(), "Jerarquia", dc);

                return dc;
             }
        }
        /// <summary>
        /// dsFiltro is public and is not assigned in this class, so a caller must set it before
        /// reading this.
        /// </summary>
        public DataTable DataSourceFiltro
        {
			get
			{
				return dsFiltro.Tables["Filtro"];
			}
        }
        /// <summary>
        /// Holds whatever the last Seleccionar call loaded.
        /// </summary>
        public DataTable DataSource
        {
			get
			{
				return dsJerarquia.Tables["JerarquiaML_TSS"];
			}
        }

		}
}

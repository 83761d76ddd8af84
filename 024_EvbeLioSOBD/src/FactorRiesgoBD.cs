/*
 * Reads and writes rows of the FactorRiesgo_TSS table through the inherited Motor. The constructor
 * opens no query: it builds one shared connection and four parameterized commands (insert, update,
 * delete and select by CodFactorRiesgo). Each public operation calls Motor.Seguridad.Permiso with
 * an action letter (I, U, S or D), fills that command's parameters and runs it. It then records a
 * text summary of the arguments with Motor.Auditoria.Pista. Seleccionar fills a typed dataset read
 * through DataSource. CargarFiltro joins with GrupoRiesgo_TSS under optional conditions into a
 * separate dataset read through DataSourceFiltro.
 */
using EVROLIN.HG.BD;
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.Comun;

namespace EvbeLio.SO.BD
{
    public class FactorRiesgoBD:BaseBD
    {
        /// <summary>
        /// Typed dataset that Seleccionar fills under the table name FactorRiesgo_TSS; DataSource
        /// reads from it.
        /// </summary>
        FactorRiesgoDs dsFactorRiesgo;
        /// <summary>
        /// Replaced by a new FactorRiesgoFltDs on every CargarFiltro call.
        /// </summary>
        public DataSet dsFiltro;
        
        IDbCommand dcIns;
        IDbCommand dcUpd;
        IDbCommand dcDel;
        IDbCommand dcSel;
        /// <summary>
        /// Created anew inside each CargarFiltro call rather than in the constructor, because its
        /// conditions and parameters change per call.
        /// </summary>
        IDbCommand dcSelFiltro;

        /// <summary>
        /// One connection shared by every command this class creates, including the filter command.
        /// </summary>
        IDbConnection cnBD;
        /// <summary>
        /// Wraps dcSel, so Seleccionar loads whatever row the current CodFactorRiesgo parameter
        /// selects.
        /// </summary>
        IDbDataAdapter daDatos;
        IDbDataAdapter daFiltro;

        public FactorRiesgoBD(Motor MotorBD): base(MotorBD)
        {
            dsFactorRiesgo = new FactorRiesgoDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            // Motor.CrearParam registers a parameter on the command and returns the placeholder
            // text to embed. The names given here must match the names later passed to
            // Motor.ValorParam.
            dcIns.CommandText = "Insert into FactorRiesgo_TSS(CodFactorRiesgo" +
								",CodGrupoRiesgo" +
								",FactorRiesgo" +
								",ValorPermitidoMaximo" +
								",ValorPermitidoMinimo" +
								",CodUnidadMedida" +
								",Cuantificable" +
								") values(" +
								Motor.CrearParam(dcIns, "CodFactorRiesgo") + "," +
								Motor.CrearParam(dcIns, "CodGrupoRiesgo") + "," +
								Motor.CrearParam(dcIns, "FactorRiesgo") + "," +
								Motor.CrearParam(dcIns, "ValorPermitidoMaximo") + "," +
								Motor.CrearParam(dcIns, "ValorPermitidoMinimo") + "," +
								Motor.CrearParam(dcIns, "CodUnidadMedida") + "," +
								Motor.CrearParam(dcIns, "Cuantificable") +	")";

            // CodFactorRiesgo appears only in the where clause, so an update changes every other
            // column but never the row's code.
            dcUpd.CommandText = "Update FactorRiesgo_TSS set " +	
								" CodGrupoRiesgo=" + Motor.CrearParam(dcUpd, "CodGrupoRiesgo") + ", " +
								"FactorRiesgo=" + Motor.CrearParam(dcUpd, "FactorRiesgo") + ", " +
								"ValorPermitidoMaximo=" + Motor.CrearParam(dcUpd, "ValorPermitidoMaximo") + ", " +
								"ValorPermitidoMinimo=" + Motor.CrearParam(dcUpd, "ValorPermitidoMinimo") + ", " +
								"CodUnidadMedida=" + Motor.CrearParam(dcUpd, "CodUnidadMedida") + ", " +
								"Cuantificable=" + Motor.CrearParam(dcUpd, "Cuantificable") +  
								" where " +
								" CodFactorRiesgo=" + 	Motor.CrearParam(dcUpd, "CodFactorRiesgo");

			dcDel.CommandText = "Delete from FactorRiesgo_TSS " +
								" where " +
								" CodFactorRiesgo=" + Motor.CrearParam(dcDel, "CodFactorRiesgo");

						
			dcSel.CommandText = "Select CodFactorRiesgo" +
								",CodGrupoRiesgo" +
								",FactorRiesgo" +
								",ValorPermitidoMaximo" +
								",ValorPermitidoMinimo" +
								",CodUnidadMedida" +
								",Cuantificable" +
								" from FactorRiesgo_TSS " +
								" where " +
								" CodFactorRiesgo=" + Motor.CrearParam(dcSel, "CodFactorRiesgo");
		}

        /// <summary>
        /// Fields are set to null whether or not disposing is true, and base cleanup runs last.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsFactorRiesgo.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }

            cnBD = null;
            dsFactorRiesgo = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            
            base.Dispose(disposing);
        }

        public void Insertar(decimal CodFactorRiesgo,decimal CodGrupoRiesgo,string FactorRiesgo,Object ValorPermitidoMaximo,Object ValorPermitidoMinimo,decimal CodUnidadMedida,string Cuantificable)
		{
			// The summary is built before the permission check but is only passed to the audit
			// call. That call is reached only if the permission check and the insert both return
			// normally.
			string sDatosGenerar = " CodFactorRiesgo="+CodFactorRiesgo.ToString() +" CodGrupoRiesgo="+CodGrupoRiesgo.ToString() +" FactorRiesgo="+FactorRiesgo.ToString() +" ValorPermitidoMaximo="+ValorPermitidoMaximo.ToString() +" ValorPermitidoMinimo="+ValorPermitidoMinimo.ToString() +" CodUnidadMedida="+CodUnidadMedida.ToString() +" Cuantificable="+Cuantificable.ToString(); 
			Motor.Seguridad.Permiso("FactorRiesgo","I");
			Motor.ValorParam(dcIns, "CodFactorRiesgo",CodFactorRiesgo);
			Motor.ValorParam(dcIns, "CodGrupoRiesgo",CodGrupoRiesgo);
			Motor.ValorParam(dcIns, "FactorRiesgo",FactorRiesgo);
			Motor.ValorParam(dcIns, "ValorPermitidoMaximo",ValorPermitidoMaximo);
			Motor.ValorParam(dcIns, "ValorPermitidoMinimo",ValorPermitidoMinimo);
			Motor.ValorParam(dcIns, "CodUnidadMedida",CodUnidadMedida);
			Motor.ValorParam(dcIns, "Cuantificable",Cuantificable);
			Motor.EjecutarNoQuery(dcIns);
			// The audit entry uses action letter I, matching the letter passed to the permission
			// check.
			Motor.Auditoria.Pista("SS", "FactorRiesgo", "I",sDatosGenerar);
		}

		/// <summary>
		/// Same sequence as Insertar, but the audit entry is only written after the update command
		/// has run.
		/// </summary>
		public void Actualizar(decimal CodFactorRiesgo,decimal CodGrupoRiesgo,string FactorRiesgo,Object ValorPermitidoMaximo,Object ValorPermitidoMinimo,decimal CodUnidadMedida,string Cuantificable)
		{
			string sDatosGenerar = " CodFactorRiesgo="+CodFactorRiesgo.ToString() +" CodGrupoRiesgo="+CodGrupoRiesgo.ToString() +" FactorRiesgo="+FactorRiesgo.ToString() +" ValorPermitidoMaximo="+ValorPermitidoMaximo.ToString() +" ValorPermitidoMinimo="+ValorPermitidoMinimo.ToString() +" CodUnidadMedida="+CodUnidadMedida.ToString() +" Cuantificable="+Cuantificable.ToString(); 
			Motor.Seguridad.Permiso("FactorRiesgo","U");
			Motor.ValorParam(dcUpd, "CodFactorRiesgo",CodFactorRiesgo);
			Motor.ValorParam(dcUpd, "CodGrupoRiesgo",CodGrupoRiesgo);
			Motor.ValorParam(dcUpd, "FactorRiesgo",FactorRiesgo);
			Motor.ValorParam(dcUpd, "ValorPermitidoMaximo",ValorPermitidoMaximo);
			Motor.ValorParam(dcUpd, "ValorPermitidoMinimo",ValorPermitidoMinimo);
			Motor.ValorParam(dcUpd, "CodUnidadMedida",CodUnidadMedida);
			Motor.ValorParam(dcUpd, "Cuantificable",Cuantificable);
			Motor.EjecutarNoQuery(dcUpd);
			Motor.Auditoria.Pista("SS", "FactorRiesgo", "U",sDatosGenerar);
		}

		/// <summary>
		/// Sets the key parameter on dcSel and loads the result into dsFactorRiesgo, to be read
		/// through DataSource.
		/// </summary>
		public void Seleccionar(decimal CodFactorRiesgo)
		{
			string sDatosGenerar = " CodFactorRiesgo="+CodFactorRiesgo.ToString(); 
			Motor.Seguridad.Permiso("FactorRiesgo","S");
			Motor.ValorParam(dcSel, "CodFactorRiesgo",CodFactorRiesgo);
			Motor.CargarDatos(dsFactorRiesgo, daDatos, "FactorRiesgo_TSS");
			Motor.Auditoria.Pista("SS", "FactorRiesgo", "S",sDatosGenerar);
		}


		/// <summary>
		/// Removes the row with the given code and records the deletion with action letter D.
		/// </summary>
		public void Borrar(decimal CodFactorRiesgo)
		{
			string sDatosGenerar = " CodFactorRiesgo=" + CodFactorRiesgo.ToString();
			Motor.Seguridad.Permiso("FactorRiesgo","D");
			Motor.ValorParam(dcDel, "CodFactorRiesgo",CodFactorRiesgo);
			Motor.EjecutarNoQuery(dcDel);
			Motor.Auditoria.Pista("SS", "FactorRiesgo", "D",sDatosGenerar);
		}

		/// <summary>
		/// Each argument is tested through ToString, so an empty string skips that condition.
		/// Example: CodGrupoRiesgo=5 with the other two empty adds only " and FR.CodGrupoRiesgo="
		/// plus its placeholder to the base join.
		/// </summary>
		public void CargarFiltro(Object CodGrupoRiesgo, Object CodFactorRiesgo, Object FactorRiesgo)
        {
            string sSelect, sWhere = "";

            sSelect = "Select FR.CodFactorRiesgo Codigo, FR.FactorRiesgo, GR.GrupoRiesgo " +
                                " From FactorRiesgo_TSS FR, GrupoRiesgo_TSS GR " +
                                " Where GR.CodGrupoRiesgo = FR.CodGrupoRiesgo";

            dcSelFiltro = Motor.CrearCommand(cnBD);

            if (CodGrupoRiesgo.ToString() != "")
            {
                sWhere = sWhere + " and FR.CodGrupoRiesgo=" + Motor.CrearParam(dcSelFiltro, "CodGrupoRiesgo");
                Motor.ValorParam(dcSelFiltro, "CodGrupoRiesgo", CodGrupoRiesgo);
            }
            if (CodFactorRiesgo.ToString() != "")
            {
                sWhere = sWhere + " and CodFactorRiesgo=" + Motor.CrearParam(dcSelFiltro, "CodFactorRiesgo");
                Motor.ValorParam(dcSelFiltro, "CodFactorRiesgo", CodFactorRiesgo);
            }
            // The name condition text comes from Motor.Sql.DividirParaLike, given the typed text
            // and the column name. No parameter is added here.
            if (FactorRiesgo.ToString() != "")
                sWhere = sWhere + " and " + Motor.Sql.DividirParaLike(FactorRiesgo.ToString(), "FactorRiesgo");

            dsFiltro = (DataSet)new FactorRiesgoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);

            // The command text is assigned only after all conditions are added. The placeholders
            // were already registered on dcSelFiltro by CrearParam.
            dcSelFiltro.CommandText = sSelect + sWhere;
            
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
            
        }
        /// <summary>
        /// The table name Filtro must match the one passed to Motor.CargarDatos in CargarFiltro.
        /// </summary>
        public DataTable DataSourceFiltro { get { return dsFiltro.Tables["Filtro"]; } }
        /// <summary>
        /// The table name must match the one used in Seleccionar's CargarDatos call.
        /// </summary>
        public DataTable DataSource { get { return dsFactorRiesgo.Tables["FactorRiesgo_TSS"]; } }
        
    }
}

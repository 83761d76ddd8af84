/*
 * Gives data access for the objectives of one employee within an evaluation, keyed by employee,
 * evaluation and objective codes. The constructor builds fixed parameterized commands on one
 * connection: insert, history insert, update, delete and select. Each single-row operation checks
 * the permission for its entity and action, then checks access to the employee. It then fills the
 * parameter values, runs the command through Motor and writes an audit trail entry. Seleccionar
 * loads a row that DataSource exposes, CargarFiltro builds an employee list that DataSourceFiltro
 * exposes, and helper queries give the next objective code and the summed percentage weight.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.ED.BD
{
    /// <summary>
    /// Clase para el bean de negocio ObjetivoEvaluacionEmpleado
    /// </summary>
    public class ObjetivoEvaluacionEmpleadoBD: BaseBD
    {

        /// <summary>
        /// Kept for the object's life; Seleccionar loads into it and DataSource reads from it.
        /// </summary>
        private ObjetivoEvaluacionEmpleadoDs dsObjetivoEvaluacionEmpleado;
        private IDbCommand dcIns;
        private IDbCommand dcInsHist;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        /// <summary>
        /// Created anew by each CargarFiltro call, together with daFiltro and dsFiltro, and null
        /// until the first such call.
        /// </summary>
        private IDbCommand dcSelFiltro;
        /// <summary>
        /// Single connection shared by every command object created in this class.
        /// </summary>
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos;
        private IDbDataAdapter daFiltro;
        /// <summary>
        /// Replaced by each CargarFiltro call with a new filter dataset; DataSourceFiltro reads its
        /// Filtro table.
        /// </summary>
        public DataSet dsFiltro;

        /// <summary>
        /// Constructor de la clase
        /// </summary>
        /// <param name="MotorBD">objeto Motor con parametros de conexion</param>
        public ObjetivoEvaluacionEmpleadoBD(Motor MotorBD): base (MotorBD)
        {
            dsObjetivoEvaluacionEmpleado = new ObjetivoEvaluacionEmpleadoDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcInsHist = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            // The adapter wraps dcSel, so Seleccionar only needs to set dcSel's parameter values
            // before loading.
            daDatos = Motor.CrearDataAdapter(dcSel);
            // Each CrearParam result is spliced into the SQL text, and the names given here must
            // match the ones later passed to ValorParam. The two date columns are declared with
            // DbType.Date, while the rest use the overload without a type.
            dcIns.CommandText = "Insert into ObjetivoEvaluacionEmpleado_TED(CodEmpleado,CodEvaluacion,CodObjetivo,Objetivo,FechaConcertacion,Meta,FechaMeta,DescMeta,PesoPorcentual) values(" + 
                Motor.CrearParam(dcIns, "CodEmpleado")+"," + 
                Motor.CrearParam(dcIns, "CodEvaluacion")+"," + 
                Motor.CrearParam(dcIns, "CodObjetivo")+"," + 
                Motor.CrearParam(dcIns, "Objetivo")+"," + 
                Motor.CrearParam(dcIns, "FechaConcertacion", System.Data.DbType.Date, 0)+"," + 
                Motor.CrearParam(dcIns, "Meta")+"," + 
                Motor.CrearParam(dcIns, "FechaMeta", System.Data.DbType.Date, 0)+"," + 
                Motor.CrearParam(dcIns, "DescMeta")+"," + 
                 Motor.CrearParam(dcIns, "PesoPorcentual")+")";

            // Changes only the non-key columns; the three codes in the where clause pick the row,
            // so Actualizar cannot change an objective's codes.
            dcUpd.CommandText = "Update ObjetivoEvaluacionEmpleado_TED set Objetivo=" +  
                Motor.CrearParam(dcUpd, "Objetivo")+",FechaConcertacion=" +  
                Motor.CrearParam(dcUpd, "FechaConcertacion", System.Data.DbType.Date, 0)+",Meta=" +  
                Motor.CrearParam(dcUpd, "Meta")+",FechaMeta=" +  
                Motor.CrearParam(dcUpd, "FechaMeta", System.Data.DbType.Date, 0)+",DescMeta=" +  
                Motor.CrearParam(dcUpd, "DescMeta")+",PesoPorcentual=" +  
                Motor.CrearParam(dcUpd, "PesoPorcentual")+" where CodEmpleado=" +  
                Motor.CrearParam(dcUpd, "CodEmpleado")+" And CodEvaluacion=" +  
                Motor.CrearParam(dcUpd, "CodEvaluacion")+" And CodObjetivo=" +  
                Motor.CrearParam(dcUpd, "CodObjetivo");

            dcDel.CommandText = "Delete from ObjetivoEvaluacionEmpleado_TED  where CodEmpleado=" +  
                Motor.CrearParam(dcDel, "CodEmpleado")+" And CodEvaluacion=" +  
                Motor.CrearParam(dcDel, "CodEvaluacion")+" And CodObjetivo=" +  
                Motor.CrearParam(dcDel,"CodObjetivo");

            // Matches only rows where all three codes are equal to the given values.
            dcSel.CommandText = "Select CodEmpleado,CodEvaluacion,CodObjetivo,Objetivo,FechaConcertacion,Meta,FechaMeta,DescMeta,PesoPorcentual" + 
                " from ObjetivoEvaluacionEmpleado_TED  where CodEmpleado=" +  
                Motor.CrearParam(dcSel, "CodEmpleado")+" And CodEvaluacion=" +  
                Motor.CrearParam(dcSel, "CodEvaluacion")+" And CodObjetivo=" +  
                Motor.CrearParam(dcSel,"CodObjetivo");

            // The history row stores the prior goal and goal date in MetaAnt and FechaMetaAnt, and
            // the change date in Fecha.
            dcInsHist.CommandText = "Insert into ObjetivoEvalEmpleadoHist_TED(CodEmpleado,CodEvaluacion,CodObjetivo,Fecha,MetaAnt,FechaMetaAnt,PesoPorcentual) values(" + 
                Motor.CrearParam(dcInsHist, "CodEmpleado")+"," + 
                Motor.CrearParam(dcInsHist, "CodEvaluacion")+"," + 
                Motor.CrearParam(dcInsHist, "CodObjetivo")+"," + 
                Motor.CrearParam(dcInsHist, "Fecha", System.Data.DbType.Date, 0)+"," + 
                Motor.CrearParam(dcInsHist, "MetaAnt")+"," +
                Motor.CrearParam(dcInsHist, "FechaMetaAnt", System.Data.DbType.Date, 0)+"," +
                Motor.CrearParam(dcInsHist,"PesoPorcentual")+")";


        }

        /// <summary>
        /// Proceso para adicionar un objeto a la base de datos
        /// </summary>
        public void Insertar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo, string Objetivo, DateTime FechaConcertacion, decimal Meta, DateTime FechaMeta, string DescMeta, decimal PesoPorcentual)
        {
             
            // The audit text is built first; calling ToString on a null Objetivo or DescMeta
            // throws here, before any permission check or database call.
            string mensaje = " CodEmpleado=" + CodEmpleado.ToString()+ " CodEvaluacion=" + CodEvaluacion.ToString()+ " CodObjetivo=" + CodObjetivo.ToString()+ " Objetivo=" + Objetivo.ToString()+ " FechaConcertacion=" + FechaConcertacion.ToString()+ " Meta=" + Meta.ToString()+ " FechaMeta=" + FechaMeta.ToString()+ " DescMeta=" + DescMeta.ToString()+ " PesoPorcentual=" + PesoPorcentual.ToString() ;

            Motor.Seguridad.Permiso("ObjetivoEvaluacionEmpleado", "I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcIns,"CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcIns,"CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcIns,"CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcIns,"Objetivo", Objetivo);
            Motor.ValorParam(dcIns,"FechaConcertacion", FechaConcertacion);
            Motor.ValorParam(dcIns,"Meta", Meta);
            Motor.ValorParam(dcIns,"FechaMeta", FechaMeta);
            Motor.ValorParam(dcIns,"DescMeta", DescMeta);
            Motor.ValorParam(dcIns,"PesoPorcentual", PesoPorcentual);
            // Pista is reached only after this returns, so if execution throws no audit entry is
            // written.
            Motor.EjecutarNoQuery(dcIns);

            Motor.Auditoria.Pista(CodEmpleado, "ED", "ObjetivoEvaluacionEmpleado", "I", mensaje);

        }

        /// <summary>
        /// Proceso para actualizar un objeto en la base de datos
        /// </summary>
        public void Actualizar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo, string Objetivo, DateTime FechaConcertacion, decimal Meta, DateTime FechaMeta, string DescMeta, decimal PesoPorcentual)
        {
             
            string mensaje = " CodEmpleado=" + CodEmpleado.ToString()+ " CodEvaluacion=" + CodEvaluacion.ToString()+ " CodObjetivo=" + CodObjetivo.ToString()+ " Objetivo=" + Objetivo.ToString()+ " FechaConcertacion=" + FechaConcertacion.ToString()+ " Meta=" + Meta.ToString()+ " FechaMeta=" + FechaMeta.ToString()+ " DescMeta=" + DescMeta.ToString()+ " PesoPorcentual=" + PesoPorcentual.ToString() ;

            // Same order as Insertar, with action code U.
            Motor.Seguridad.Permiso("ObjetivoEvaluacionEmpleado", "U");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcUpd,"CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcUpd,"CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcUpd,"CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcUpd,"Objetivo", Objetivo);
            Motor.ValorParam(dcUpd,"FechaConcertacion", FechaConcertacion);
            Motor.ValorParam(dcUpd,"Meta", Meta);
            Motor.ValorParam(dcUpd,"FechaMeta", FechaMeta);
            Motor.ValorParam(dcUpd,"DescMeta", DescMeta);
            Motor.ValorParam(dcUpd,"PesoPorcentual", PesoPorcentual);
            Motor.EjecutarNoQuery(dcUpd);

            Motor.Auditoria.Pista(CodEmpleado, "ED", "ObjetivoEvaluacionEmpleado", "U", mensaje);

        }

        /// <summary>
        /// Proceso para seleccionar un objeto de la base de datos
        /// </summary>
        public void Seleccionar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo)
        {
            string mensaje = " CodEmpleado=" + CodEmpleado.ToString()+ " CodEvaluacion=" + CodEvaluacion.ToString()+ " CodObjetivo=" + CodObjetivo.ToString() ;

            Motor.Seguridad.Permiso("ObjetivoEvaluacionEmpleado", "S");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcSel,"CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcSel,"CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcSel,"CodObjetivo", CodObjetivo);
            // Fills the kept dataset under the table name that DataSource later reads.
            Motor.CargarDatos(dsObjetivoEvaluacionEmpleado, daDatos,"ObjetivoEvaluacionEmpleado_TED");

            Motor.Auditoria.Pista(CodEmpleado, "ED", "ObjetivoEvaluacionEmpleado", "S", mensaje);

        }

        /// <summary>
        /// Proceso para eliminar un objeto de la base de datos
        /// </summary>
        public void Borrar(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo)
        {
            string mensaje = " CodEmpleado=" + CodEmpleado.ToString()+ " CodEvaluacion=" + CodEvaluacion.ToString()+ " CodObjetivo=" + CodObjetivo.ToString() ;

            // Action code D; the delete matches on the same three codes as the select.
            Motor.Seguridad.Permiso("ObjetivoEvaluacionEmpleado", "D");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcDel,"CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcDel,"CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcDel,"CodObjetivo", CodObjetivo);
            Motor.EjecutarNoQuery(dcDel);

            Motor.Auditoria.Pista(CodEmpleado, "ED", "ObjetivoEvaluacionEmpleado", "D", mensaje);

        }

		/// <summary>
		/// Lists an employee's objectives joined with evaluation and employee names, optionally
		/// narrowed to one evaluation. Unlike the single-row methods, it makes no Seguridad or
		/// Auditoria call.
		/// </summary>
		public void CargarFiltro(decimal CodEmpleado, decimal CodEvaluacion)
        {
            string SelFiltro;
            string SelParam = "";

            SelFiltro = "Select E.CodEmpleado, OE.CodEvaluacion, CodObjetivo, E.Empleado, Evaluacion, Objetivo, FechaConcertacion, PesoPorcentual";
            SelFiltro = SelFiltro + " From ObjetivoEvaluacionEmpleado_TED OE, Evaluacion_TED, Empleado_VIPP E";
            SelFiltro = SelFiltro + " Where OE.CodEvaluacion = Evaluacion_TED.CodEvaluacion and OE.CodEmpleado = E.CodEmpleado";

            // The codes are written into the SQL text as literals via ToString rather than as
            // parameters, and the employee condition is always added.
            SelParam = SelParam + " and OE.CodEmpleado=" + CodEmpleado.ToString();
            // Zero means no evaluation filter: 0m prints "0" and adds nothing, while 5m adds
            // OE.CodEvaluacion=5. A zero with scale, such as 0.00m, prints "0.00" and does add the
            // condition.
            if (CodEvaluacion.ToString() != "0") SelParam = SelParam + " and  OE.CodEvaluacion=" + CodEvaluacion.ToString();
            
            // A new command, dataset and adapter are made on every call, so earlier filter results
            // are dropped rather than merged.
            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new ObjetivoEvaluacionEmpleadoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            dcSelFiltro.CommandText = SelFiltro + SelParam;

            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro");
        }
        
        /// <summary>
        /// Fuente de datos del filtro actual
        /// </summary>
		public DataTable DataSourceFiltro
        {
            get 
            { 
                // Throws NullReferenceException if CargarFiltro has not run yet, since dsFiltro is
                // only assigned there.
                return dsFiltro.Tables["Filtro"];
            }
        }
        /// <summary>
        /// Fuente de datos del ultimo objeto seleccionado
        /// </summary>
        public DataTable DataSource
        {
            get{ return dsObjetivoEvaluacionEmpleado.Tables["ObjetivoEvaluacionEmpleado_TED"];}
        }

        /// <summary>
        /// The next objective code is one above the highest code in the whole table, not per
        /// employee or evaluation: a maximum of 41 returns 42.
        /// </summary>
        public decimal CalcularCodObjetivo()
        {
            string SelMax;
            string strCodSimulacion;
            SelMax = "Select max(CodObjetivo) from ObjetivoEvaluacionEmpleado_TED";
            strCodSimulacion = Motor.LeerEscalar(SelMax, "0").ToString();
            return decimal.Parse(strCodSimulacion) + 1;
        }

        /// <summary>
        /// Writes a history row for an objective, storing Meta and FechaMeta in the columns MetaAnt
        /// and FechaMetaAnt and FechaCambio in Fecha.
        /// </summary>
        public void InsertarHistorico(decimal CodEmpleado, decimal CodEvaluacion, decimal CodObjetivo, DateTime FechaCambio, decimal Meta, DateTime FechaMeta, decimal PesoPorcentual)
        {
            string mensaje = " CodEmpleado=" + CodEmpleado.ToString() + " CodEvaluacion=" + CodEvaluacion.ToString() + " CodObjetivo=" +
                CodObjetivo.ToString() + " FechaCambio=" + FechaCambio.ToString() + " MetaAnt=" +
                Meta.ToString() + " FechaMetaAnt=" + FechaMeta.ToString() + " PesoPorcentual=" + PesoPorcentual.ToString();

            // Permission is checked against the history entity rather than
            // ObjetivoEvaluacionEmpleado.
            Motor.Seguridad.Permiso("ObjetivoEvalEmpleadoHist", "I");
            Motor.Seguridad.PermisoEmpleado(CodEmpleado);
            Motor.ValorParam(dcInsHist, "CodEmpleado", CodEmpleado);
            Motor.ValorParam(dcInsHist, "CodEvaluacion", CodEvaluacion);
            Motor.ValorParam(dcInsHist, "CodObjetivo", CodObjetivo);
            Motor.ValorParam(dcInsHist, "Fecha", FechaCambio);
            Motor.ValorParam(dcInsHist, "MetaAnt", Meta);
            Motor.ValorParam(dcInsHist, "FechaMetaAnt", FechaMeta);
            Motor.ValorParam(dcInsHist, "PesoPorcentual", PesoPorcentual);
            Motor.EjecutarNoQuery(dcInsHist);
            Motor.Auditoria.Pista(CodEmpleado, "ED", "ObjetivoEvalEmpleadoHist", "I", mensaje);
        }

        /// <summary>
        /// Sums PesoPorcentual over all objectives of one employee and evaluation, so weights 30
        /// and 45 give 75. Unlike CargarFiltro, a zero CodEvaluacion is not treated as all
        /// evaluations.
        /// </summary>
        public decimal ObtenerPesoTotal(decimal CodEmpleado, decimal CodEvaluacion)
        {
            string SelMax;
            string strPeso;
            SelMax = "Select sum(PesoPorcentual) Peso From ObjetivoEvaluacionEmpleado_TED where CodEmpleado=" + CodEmpleado.ToString() + " and CodEvaluacion=" + CodEvaluacion.ToString();
            strPeso = Motor.LeerEscalar(SelMax, "0").ToString();
            // The scalar is turned into text and parsed back, so the result depends on
            // decimal.Parse accepting that text.
            return decimal.Parse(strPeso);
        }
    }
}

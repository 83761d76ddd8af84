/*
 * Reads and writes MovimientoPresupuesto_TCL rows, each identified by the pair CodPresupuesto plus
 * CodMovimientoPresupuesto. The constructor creates one connection and four reusable commands for
 * insert, update, delete and select. Insertar, Actualizar and Borrar check a permission, fill the
 * parameters, execute and then audit. Seleccionar loads into the dataset field, which DataSource
 * exposes, so it must run before DataSource is read. CargarFiltro builds a join query with
 * optional conditions into dsFiltro, which DataSourceFiltro exposes. Other helpers return the next
 * movement code and whether a movement is confirmed.
 */
using System;
using System.Data;
using System.Linq;
using EVROLIN.HG.Comun;
using EVROLIN.HG.BD;

namespace EvbeLio.CL.BD
{
    public class MovimientoPresupuestoBD : BaseBD
    {
        /// <summary>
        /// This dataset holds what Seleccionar loads into the "MovimientoPresupuesto_TCL" table,
        /// and DataSource returns that table.
        /// </summary>
        private MovimientoPresupuestoDs dsMovimientoPresupuesto;
        private IDbCommand dcIns;
        private IDbCommand dcUpd;
        private IDbCommand dcDel;
        private IDbCommand dcSel;
        private IDbCommand dcSelFiltro;
        private IDbConnection cnBD;
        /// <summary>
        /// daDatos is built on dcSel, so Seleccionar only sets dcSel's parameters and then fills
        /// through this adapter.
        /// </summary>
        private IDbDataAdapter daDatos;
        /// <summary>
        /// daFiltro, dsFiltro and dcSelFiltro are created anew on each CargarFiltro call and stay
        /// null until the first call. If DataSourceFiltro is read before then, it throws
        /// NullReferenceException.
        /// </summary>
        private IDbDataAdapter daFiltro;
        private MovimientoPresupuestoFltDs dsFiltro;

        public MovimientoPresupuestoBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsMovimientoPresupuesto = new MovimientoPresupuestoDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcIns.CommandText = "Insert into MovimientoPresupuesto_TCL(CodPresupuesto,CodMovimientoPresupuesto,FechaRegistro,FechaMovimiento, NumeroCDP,CodOperacionPresupuestal,Descripcion,Obs,Confirmado,DetOrigen) values(" + Motor.CrearParam(dcIns, "CodPresupuesto") + "," + Motor.CrearParam(dcIns, "CodMovimientoPresupuesto") + "," + Motor.CrearParam(dcIns, "FechaRegistro") + "," + Motor.CrearParam(dcIns, "FechaMovimiento") + "," + Motor.CrearParam(dcIns, "NumeroCDP") + "," + Motor.CrearParam(dcIns, "CodOperacionPresupuestal") + "," + Motor.CrearParam(dcIns, "Descripcion") + "," + Motor.CrearParam(dcIns, "Obs") + "," + Motor.CrearParam(dcIns, "Confirmado") + "," + Motor.CrearParam(dcIns, "DetOrigen") + ")";
            // Update, delete and select all match on both keys. ValorParam sets values by name, so
            // the order of the calls doesn't have to follow the order in the SQL text.
            dcUpd.CommandText = "Update MovimientoPresupuesto_TCL set FechaRegistro=" + Motor.CrearParam(dcUpd, "FechaRegistro") + ",FechaMovimiento=" + Motor.CrearParam(dcUpd, "FechaMovimiento") + ",NumeroCDP=" + Motor.CrearParam(dcUpd, "NumeroCDP") + ",CodOperacionPresupuestal=" + Motor.CrearParam(dcUpd, "CodOperacionPresupuestal") + ",Descripcion=" + Motor.CrearParam(dcUpd, "Descripcion") + ",Obs=" + Motor.CrearParam(dcUpd, "Obs") + ",Confirmado=" + Motor.CrearParam(dcUpd, "Confirmado") + ",DetOrigen=" + Motor.CrearParam(dcUpd, "DetOrigen") + " where CodMovimientoPresupuesto=" + Motor.CrearParam(dcUpd, "CodMovimientoPresupuesto") + " And CodPresupuesto=" + Motor.CrearParam(dcUpd, "CodPresupuesto");
            dcDel.CommandText = "Delete from MovimientoPresupuesto_TCL  where CodMovimientoPresupuesto=" + Motor.CrearParam(dcDel, "CodMovimientoPresupuesto") + " And CodPresupuesto=" + Motor.CrearParam(dcDel, "CodPresupuesto");
            dcSel.CommandText = "Select CodPresupuesto,CodMovimientoPresupuesto,FechaRegistro,FechaMovimiento, NumeroCDP,CodOperacionPresupuestal,Descripcion,Obs,Confirmado,DetOrigen from MovimientoPresupuesto_TCL  where  CodMovimientoPresupuesto=" + Motor.CrearParam(dcSel, "CodMovimientoPresupuesto") + " And CodPresupuesto=" + Motor.CrearParam(dcSel, "CodPresupuesto");
        }

        /// <summary>
        /// When disposing is true, the connection, the dataset and the four fixed commands are
        /// disposed. The fields are set to null either way before base.Dispose runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsMovimientoPresupuesto.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }
            cnBD = null;
            dsMovimientoPresupuesto = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;
            base.Dispose(disposing);
        }

        public void Insertar(decimal CodPresupuesto, decimal CodMovimientoPresupuesto, DateTime FechaRegistro, DateTime FechaMovimiento, string NumeroCDP, string CodOperacionPresupuestal, string Descripcion, object Obs, string Confirmado, object DetOrigen)
        {
            // The audit text is built before the permission check. It calls ToString on NumeroCDP,
            // CodOperacionPresupuestal and DetOrigen, so a null in any of them throws before
            // anything is written. Descripcion, Obs and Confirmado are not part of the audit text.
            string Datos = "CodPresupuesto=" + CodPresupuesto.ToString() + " CodMovimientoPresupuesto=" + CodMovimientoPresupuesto.ToString() + " FechaRegistro=" + FechaRegistro.ToString() + " FechaMovimiento=" + FechaMovimiento.ToString() + " NumeroCDP=" + NumeroCDP.ToString() + " CodOperacionPresupuestal=" + CodOperacionPresupuestal.ToString() + " DetOrigen" + DetOrigen.ToString();
            Motor.Seguridad.Permiso("MovimientoPresupuesto", "I");
            Motor.ValorParam(dcIns, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcIns, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            Motor.ValorParam(dcIns, "FechaRegistro", FechaRegistro);
            Motor.ValorParam(dcIns, "FechaMovimiento", FechaMovimiento);
            Motor.ValorParam(dcIns, "NumeroCDP", NumeroCDP);
            Motor.ValorParam(dcIns, "CodOperacionPresupuestal", CodOperacionPresupuestal);
            Motor.ValorParam(dcIns, "Descripcion", Descripcion);
            Motor.ValorParam(dcIns, "Obs", Obs);
            Motor.ValorParam(dcIns, "Confirmado", Confirmado);
            Motor.ValorParam(dcIns, "DetOrigen", DetOrigen);
            // The audit runs only after the command has executed; if the command throws, no audit
            // entry is written.
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "MovimientoPresupuesto", "I", Datos);
        }

        public void Actualizar(decimal CodPresupuesto, decimal CodMovimientoPresupuesto, DateTime FechaRegistro, DateTime FechaMovimiento, string NumeroCDP, string CodOperacionPresupuestal, string Descripcion, object Obs, string Confirmado, object DetOrigen)
        {
            // The audit text has only the new values, since no before-image is read here.
            string Datos = "CodPresupuesto=" + CodPresupuesto.ToString() + " CodMovimientoPresupuesto=" + CodMovimientoPresupuesto.ToString() + " FechaRegistro=" + FechaRegistro.ToString() + " FechaMovimiento=" + FechaMovimiento.ToString() + " NumeroCDP=" + NumeroCDP.ToString() + " CodOperacionPresupuestal=" + CodOperacionPresupuestal.ToString() + " DetOrigen" + DetOrigen.ToString();
            Motor.Seguridad.Permiso("MovimientoPresupuesto", "U");
            Motor.ValorParam(dcUpd, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcUpd, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            Motor.ValorParam(dcUpd, "FechaRegistro", FechaRegistro);
            Motor.ValorParam(dcUpd, "FechaMovimiento", FechaMovimiento);
            Motor.ValorParam(dcUpd, "NumeroCDP", NumeroCDP);
            Motor.ValorParam(dcUpd, "CodOperacionPresupuestal", CodOperacionPresupuestal);
            Motor.ValorParam(dcUpd, "Descripcion", Descripcion);
            Motor.ValorParam(dcUpd, "Obs", Obs);
            Motor.ValorParam(dcUpd, "Confirmado", Confirmado);
            Motor.ValorParam(dcUpd, "DetOrigen", DetOrigen);
            // The update changes only the row matching both keys; if no row matches, nothing is
            // updated and no error is raised here.
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "MovimientoPresupuesto", "U", Datos);
        }

        /// <summary>
        /// The audit text for this read holds only CodMovimientoPresupuesto, although both keys are
        /// used in the query.
        /// </summary>
        public void Seleccionar(decimal CodPresupuesto, decimal CodMovimientoPresupuesto)
        {
            string Datos = " CodMovimientoPresupuesto=" + CodMovimientoPresupuesto.ToString();
            Motor.Seguridad.Permiso("MovimientoPresupuesto", "S");
            Motor.ValorParam(dcSel, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcSel, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            Motor.CargarDatos(dsMovimientoPresupuesto, daDatos, "MovimientoPresupuesto_TCL");
            Motor.Auditoria.Pista("CL", "MovimientoPresupuesto", "S", Datos);
        }

        /// <summary>
        /// Nothing checks that the row existed, and the audit holds only the movement code.
        /// </summary>
        public void Borrar(decimal CodPresupuesto, decimal CodMovimientoPresupuesto)
        {
            string Datos = " CodMovimientoPresupuesto=" + CodMovimientoPresupuesto.ToString();
            Motor.Seguridad.Permiso("MovimientoPresupuesto", "D");
            Motor.ValorParam(dcDel, "CodPresupuesto", CodPresupuesto);
            Motor.ValorParam(dcDel, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "MovimientoPresupuesto", "D", Datos);
        }

        public DataTable DataSource
        {
            get { return dsMovimientoPresupuesto.Tables["MovimientoPresupuesto_TCL"]; }
        }

        /// <summary>
        /// Each argument that is an empty string adds no condition. A null argument throws on
        /// ToString. The codes go through Motor.Sql.Numero, FechaMovimiento through
        /// Fecha.ParseFecha, and Descripcion through DividirParaLike, which returns a condition
        /// fragment and registers its parameters on dcSelFiltro. For example, CodPresupuesto "5"
        /// and Confirmado "S" with the rest empty give "...OP.CodOperacionPresupuestal And
        /// MP.CodPresupuesto=&lt;p&gt; And MP.Confirmado=&lt;p&gt;".
        /// </summary>
        public void CargarFiltro(string CodPresupuesto, string CodMovimientoPresupuesto, string FechaMovimiento, string NumeroCDP, string CodOperacionPresupuestal, string Descripcion, string Confirmado)
        {
            string strSql;
            string CondicArmada = "";

            dcSelFiltro = Motor.CrearCommand(cnBD);
            dsFiltro = new MovimientoPresupuestoFltDs();
            daFiltro = Motor.CrearDataAdapter(dcSelFiltro);
            // The comma join with this WHERE equality acts as an inner join, so movements whose
            // operation code is missing from OperacionPresupuestal_TCL are left out.
            strSql = "Select MP.CodPresupuesto, MP.CodMovimientoPresupuesto, MP.FechaRegistro, MP.FechaMovimiento, MP.NumeroCDP, OP.CodOperacionPresupuestal, OP.OperacionPresupuestal, MP.Descripcion, MP.Confirmado "
                 + "From MovimientoPresupuesto_TCL MP, OperacionPresupuestal_TCL OP "
                  + "Where MP.CodOperacionPresupuestal=OP.CodOperacionPresupuestal";

            if (CodMovimientoPresupuesto.ToString() != "")
                CondicArmada = CondicArmada + " And MP.CodMovimientoPresupuesto=" + Motor.CrearParam(dcSelFiltro, "CodMovimientoPresupuesto", Motor.Sql.Numero(CodMovimientoPresupuesto.ToString()));
            if (CodPresupuesto.ToString() != "")
                CondicArmada = CondicArmada + " And MP.CodPresupuesto=" + Motor.CrearParam(dcSelFiltro, "CodPresupuesto", Motor.Sql.Numero(CodPresupuesto.ToString()));
            if (FechaMovimiento.ToString() != "")
                CondicArmada = CondicArmada + " And MP.FechaMovimiento=" + Motor.CrearParam(dcSelFiltro, "FechaMovimiento", EVROLIN.HG.Comun.Fecha.ParseFecha(FechaMovimiento));
            if (NumeroCDP.ToString() != "")
                CondicArmada = CondicArmada + " And MP.NumeroCDP=" + Motor.CrearParam(dcSelFiltro, "NumeroCDP", NumeroCDP);
            if (CodOperacionPresupuestal.ToString() != "")
                CondicArmada = CondicArmada + " And MP.CodOperacionPresupuestal=" + Motor.CrearParam(dcSelFiltro, "CodOperacionPresupuestal", CodOperacionPresupuestal);
            if (Descripcion.ToString() != "")
                CondicArmada = CondicArmada + " And " + Motor.Sql.DividirParaLike(Descripcion, "Descripcion", dcSelFiltro);
            if (Confirmado.ToString() != "")
                CondicArmada = CondicArmada + " And MP.Confirmado=" + Motor.CrearParam(dcSelFiltro, "Confirmado", Confirmado);

            // The SQL text is assigned after every parameter is registered. daFiltro uses
            // dcSelFiltro, so the load runs this text.
            dcSelFiltro.CommandText = strSql + CondicArmada;
            Motor.CargarDatos(dsFiltro, daFiltro, "Filtro", true);

            dcSelFiltro.Dispose();
            dsFiltro.Dispose();
        }

        /// <summary>
        /// This variant builds only the condition fragment, where each condition starts with " And
        /// ", with no SELECT clause. It uses unqualified column names and passes the codes as raw
        /// strings, without Motor.Sql.Numero.
        /// </summary>
        public IDbCommand CargarFiltroII(string CodPresupuesto, string CodMovimientoPresupuesto, string FechaMovimiento, string NumeroCDP, string CodOperacionPresupuestal, string Descripcion, string Confirmado)
        {
            using (IDbCommand dcSelF = Motor.CrearCommand(cnBD))
            {
                if (CodMovimientoPresupuesto.ToString() != "")
                    dcSelF.CommandText += " And CodMovimientoPresupuesto=" + Motor.CrearParam(dcSelF, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
                if (CodPresupuesto.ToString() != "")
                    dcSelF.CommandText += " And CodPresupuesto=" + Motor.CrearParam(dcSelF, "CodPresupuesto", CodPresupuesto);
                if (FechaMovimiento.ToString() != "")
                    dcSelF.CommandText += " And FechaMovimiento=" + Motor.CrearParam(dcSelF, "FechaMovimiento", EVROLIN.HG.Comun.Fecha.ParseFecha(FechaMovimiento));
                if (NumeroCDP.ToString() != "")
                    dcSelF.CommandText += " And NumeroCDP=" + Motor.CrearParam(dcSelF, "NumeroCDP", NumeroCDP);
                if (CodOperacionPresupuestal.ToString() != "")
                    dcSelF.CommandText += " And CodOperacionPresupuestal=" + Motor.CrearParam(dcSelF, "CodOperacionPresupuestal", CodOperacionPresupuestal);
                if (Descripcion.ToString() != "")
                    dcSelF.CommandText += " And " + Motor.Sql.DividirParaLike(Descripcion, "descripcion", dcSelF);
                if (Confirmado.ToString() != "")
                    dcSelF.CommandText += " And Confirmado=" + Motor.CrearParam(dcSelF, "Confirmado", Confirmado);
                return dcSelF;
            }
        }

        public DataTable DataSourceFiltro
        {
            get { return dsFiltro.Tables["Filtro"]; }
        }

        /// <summary>
        /// The next code is the highest CodMovimientoPresupuesto across all budgets plus one, not a
        /// per-budget maximum. For example, a maximum of 41 gives 42.
        /// </summary>
        public decimal ConsecutivoCodMovimiento()
        {
            using (IDbCommand dcSelConse = Motor.CrearCommand(cnBD))
            {
                dcSelConse.CommandText = "Select Max(CodMovimientoPresupuesto) From MovimientoPresupuesto_TCL";
                return decimal.Parse(Motor.LeerEscalar(dcSelConse, 0).ToString()) + 1;
            }
        }

        /// <summary>
        /// This returns true only when the stored Confirmado is exactly "S". "N", a lowercase "s",
        /// or the "N" passed as LeerEscalar's second argument all give false.
        /// </summary>
        public bool ValidaConfirmadoMovimiento(decimal CodPresupuesto, string CodMovimientoPresupuesto)
        {
            using (IDbCommand dcSelConfir = Motor.CrearCommand(cnBD))
            {
                dcSelConfir.CommandText = "Select Confirmado From MovimientoPresupuesto_TCL Where  CodPresupuesto=" + Motor.CrearParam(dcSelConfir, "CodPresupuesto", CodPresupuesto.ToString()) + " And CodMovimientoPresupuesto=" + Motor.CrearParam(dcSelConfir, "CodMovimientoPresupuesto", CodMovimientoPresupuesto);
                string Valor = Motor.LeerEscalar(dcSelConfir, "N").ToString();
                if (Valor == "S")
                    return true;
                else
                    return false;
            }
        }
    }
}

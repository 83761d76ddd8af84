/*
 * Reads and writes Esquema_TCL rows keyed by CodEsquema. The constructor builds four commands on
 * one connection and wraps the select in a data adapter. That adapter fills the typed dataset that
 * DataSource exposes. Each operation checks a permission, sets parameters, executes, and then
 * records an audit entry. The audit entry is a plain key=value string built from the arguments.
 * CargarFiltro returns a separate command holding only filter clauses.
 */
using EVROLIN.HG.BD;
using System.Data;

namespace EvbeLio.CL.BD
{
    /// <summary>
    /// Esquema_BD 
    /// </summary>
    public class EsquemaBD : BaseBD
    {
        private EsquemaDs dsEsquema;
        private IDbCommand dcIns, dcUpd, dcDel, dcSel, dcSelFiltro;
        private IDbConnection cnBD;
        private IDbDataAdapter daDatos, daFiltro;
        /// <summary>
        /// This class never assigns dsFiltro, so DataSourceFiltro reads its "Filtro" table only
        /// after callers set it.
        /// </summary>
        public DataSet dsFiltro;

        public EsquemaBD(Motor MotorBD) : base(MotorBD)
        {
            dsEsquema = new EsquemaDs();
            cnBD = Motor.CrearConnection();

            dcIns = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);

            dcIns.CommandText = "Insert into Esquema_TCL(CodEsquema,Esquema,TipoEsquema) values(" + Motor.CrearParam(dcIns, "CodEsquema") + "," + Motor.CrearParam(dcIns, "Esquema") + "," + Motor.CrearParam(dcIns, "TipoEsquema") + ")";
            dcUpd.CommandText = "Update Esquema_TCL set Esquema=" + Motor.CrearParam(dcUpd, "Esquema") + ",TipoEsquema=" + Motor.CrearParam(dcUpd, "TipoEsquema") + " where  CodEsquema=" + Motor.CrearParam(dcUpd, "CodEsquema");
            dcDel.CommandText = "Delete from Esquema_TCL  where  CodEsquema=" + Motor.CrearParam(dcDel, "CodEsquema");
            dcSel.CommandText = "Select CodEsquema,Esquema,TipoEsquema from Esquema_TCL  where  CodEsquema=" + Motor.CrearParam(dcSel, "CodEsquema");
        }

        /// <summary>
        /// Owned objects are disposed only when disposing is true. The fields are cleared on both
        /// paths before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dsEsquema.Dispose();
                dcIns.Dispose();
                dcUpd.Dispose();
                dcDel.Dispose();
                dcSel.Dispose();
            }

            cnBD = null;
            dsEsquema = null;
            dcIns = null;
            dcUpd = null;
            dcDel = null;
            dcSel = null;

            base.Dispose(disposing);
        }

        public void Insertar(decimal CodEsquema, string Esquema, string TipoEsquema)
        {
            // The audit text is built before the permission check, so a null Esquema or
            // TipoEsquema throws here before any database work.
            string Parametros = " CodEsquema=" + CodEsquema.ToString() + " Esquema=" + Esquema.ToString() + " TipoEsquema=" + TipoEsquema.ToString();
            Motor.Seguridad.Permiso("Esquema", "I");
            Motor.ValorParam(dcIns, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcIns, "Esquema", Esquema);
            Motor.ValorParam(dcIns, "TipoEsquema", TipoEsquema);
            Motor.EjecutarNoQuery(dcIns);
            Motor.Auditoria.Pista("CL", "Esquema", "I", Parametros);
        }

        public void Actualizar(decimal CodEsquema, string Esquema, string TipoEsquema)
        {
            string Parametros = " CodEsquema=" + CodEsquema.ToString() + " Esquema=" + Esquema.ToString() + " TipoEsquema=" + TipoEsquema.ToString();
            Motor.Seguridad.Permiso("Esquema", "U");
            Motor.ValorParam(dcUpd, "CodEsquema", CodEsquema);
            Motor.ValorParam(dcUpd, "Esquema", Esquema);
            Motor.ValorParam(dcUpd, "TipoEsquema", TipoEsquema);
            Motor.EjecutarNoQuery(dcUpd);
            Motor.Auditoria.Pista("CL", "Esquema", "U", Parametros);
        }

        public void Seleccionar(decimal CodEsquema)
        {
            string Parametros = " CodEsquema=" + CodEsquema.ToString();
            Motor.Seguridad.Permiso("Esquema", "S");
            Motor.ValorParam(dcSel, "CodEsquema", CodEsquema);
            // Results land in the "Esquema_TCL" table of dsEsquema, which the DataSource property
            // returns.
            Motor.CargarDatos(dsEsquema, daDatos, "Esquema_TCL");
            Motor.Auditoria.Pista("CL", "Esquema", "S", Parametros);
        }

        public void Borrar(decimal CodEsquema)
        {
            string Parametros = " CodEsquema=" + CodEsquema.ToString();
            Motor.Seguridad.Permiso("Esquema", "D");
            Motor.ValorParam(dcDel, "CodEsquema", CodEsquema);
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("CL", "Esquema", "D", Parametros);
        }

        public IDbCommand CargarFiltro(object CodEsquema, object Esquema, object TipoEsquema)
        {
            IDbCommand dcSelFiltro;
            dcSelFiltro = Motor.CrearCommand(cnBD);
            {
                if (CodEsquema.ToString() != "")
                    dcSelFiltro.CommandText += " AND CODESQUEMA = " + Motor.CrearParam(dcSelFiltro, "CODESQUEMA", CodEsquema.ToString());
                if (Esquema.ToString() != "")
                    dcSelFiltro.CommandText += " AND ESQUEMA = " + Motor.CrearParam(dcSelFiltro, "ESQUEMA", Esquema.ToString());
                if (TipoEsquema.ToString() != "(todo)")
                    dcSelFiltro.CommandText += " AND TIPOESQUEMA =" + Motor.CrearParam(dcSelFiltro, "TIPOESQUEMA", TipoEsquema.ToString());
            }

            return dcSelFiltro;
        }

        public DataTable DataSourceFiltro
        { get { return (dsFiltro.Tables["Filtro"]); } }

        public DataTable DataSource
        { get { return (dsEsquema.Tables["Esquema_TCL"]); } }
    }
}

/*
 * Loads the settlement breakdown of one economic benefit into a typed dataset for display. The
 * constructor builds one connection, command and data adapter from the engine, and every call to
 * CargarFiltro reuses them by resetting the command's parameters and text before filling the
 * "Filtro" table. DataSource exposes another table of the same dataset, and Dispose releases the
 * shared objects.
 */
using System.Data;
using EVROLIN.HG.BD;

namespace EvbeLio.PE.BD
{
    public class LiquidacionPrestacionBD : BaseBD
    {
        private LiquidacionPrestacionDs dsLiquidacionPrestacion;
        private IDbConnection cnBD;
        private IDbCommand dcSel;
        private IDbDataAdapter daDatos;

        /// <summary>
        /// The command is bound to the connection and the adapter to the command, so later queries
        /// only need new text and parameters.
        /// </summary>
        public LiquidacionPrestacionBD(Motor MotorBD)
            : base(MotorBD)
        {
            dsLiquidacionPrestacion = new LiquidacionPrestacionDs();
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        public DataTable CargarFiltro(decimal codPrestacionEconomica)
        {
            // CrearParam adds a parameter on every call, so without this clear a second call would
            // carry a duplicate parameter.
            dcSel.Parameters.Clear();
            // Deductions are merged in as type 1 with order 5, so they show as "- " reference
            // amounts sorted among order-5 factors. Other types go uppercased into valorfinal.
            // UNION ALL keeps identical rows. The second reference reuses the parameter's name rather
            // than adding another.
            dcSel.CommandText = "SELECT CASE t.codfactortipo WHEN 1 THEN '- ' " + Motor.Sql.Concat() + " t.factor ELSE " + Motor.Sql.Upper("t.factor") + " END factor, " +
                "CASE t.codfactortipo WHEN 1 THEN t.valor ELSE NULL END valorreferencia, " +
                "CASE t.codfactortipo WHEN 1 THEN NULL ELSE t.valor END valorfinal " +
                "FROM (   SELECT f.factor, SUM(lfd.valor) valor, f.codfactortipo, f.orden   FROM LiquidacionFactorDetalle_TPE lfd " +
                "  INNER JOIN Factor_TPE f ON lfd.codfactor = f.codfactor  WHERE lfd.codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica) + "   " +
                "GROUP BY f.factor, f.codfactortipo, f.orden   UNION ALL   SELECT td.tipodescuento, dp.valor, 1, 5   FROM DescuentosPrestacion_TPE dp " +
                "  INNER JOIN TipoDescuento_TPE td ON dp.codtipodescuento = td.codtipodescuento  WHERE dp.codprestacioneconomica = " + Motor.NombreParam("CodPrestacionEconomica") + " ) t " +
                "ORDER BY t.orden, t.factor";
            Motor.CargarDatos(dsLiquidacionPrestacion, daDatos, "Filtro");
            // Returns the table held by the shared dataset, not a copy.
            return dsLiquidacionPrestacion.Tables["Filtro"];
        }

        public DataTable DataSource
        {
            get
            {
                return dsLiquidacionPrestacion.Tables["LiquidacionPrestacion_TPE"];
            }
        }

        /// <summary>
        /// The fields are nulled even when disposing is false, so any later CargarFiltro call fails
        /// on a null command.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                dsLiquidacionPrestacion.Dispose();
                cnBD.Dispose();
                dcSel.Dispose();
            }

            dsLiquidacionPrestacion = null;
            cnBD = null;
            dcSel = null;

            base.Dispose(disposing);
        }
    }
}

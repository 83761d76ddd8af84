/*
 * Reads, inserts and deletes discount rows for an economic benefit in DescuentosPrestacion_TPE,
 * and can sum its fixed-amount discounts. Every query loads into one shared dataset, so callers
 * read results through DataSource or DataSourceDescuentos after calling Seleccionar or
 * CargarDetalleDescuentos. Insertar and Eliminar call Seleccionar themselves, serialize the loaded
 * rows and write them to the audit trail. All three commands share a single connection.
 */
using System.Data;

using EVROLIN.HG.BD;

namespace EvbeLio.PE.BD
{
    public class DescuentosPrestacionBD : BaseBD
    {
        /// <summary>
        /// Holds the DescuentosPrestacion_TPE table and the DetalleDescuentos table; each load
        /// refills the table it names.
        /// </summary>
        private DescuentosPrestacionDs dsDescuentosPrestacion;

        private IDbConnection cnBD;
        private IDbCommand dcIns;
        /// <summary>
        /// Shared by both Seleccionar overloads and CargarDetalleDescuentos, and bound to daDatos,
        /// so whichever method ran last decides the query the adapter runs.
        /// </summary>
        private IDbCommand dcSel;
        private IDbCommand dcDel;
        private IDbDataAdapter daDatos;

        public DescuentosPrestacionBD(Motor motor)
            : base(motor)
        {
            dsDescuentosPrestacion = new DescuentosPrestacionDs();

            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            daDatos = Motor.CrearDataAdapter(dcSel);
        }

        public void Seleccionar(decimal codPrestacionEconomica, decimal codTipoDescuento, bool aplicaAuditoria = false)
        {
            // The "S" permission check comes before any parameter or query is prepared.
            Motor.Seguridad.Permiso("DescuentosPrestacion", "S");

            // The command is reused, so parameters from the previous call must be removed before
            // new ones are added.
            dcSel.Parameters.Clear();
            dcSel.CommandText =
                "SELECT codprestacioneconomica, codtipodescuento, fecha, tipovalor, valor, codactoadministrativo, numeroactoadministrativo FROM DescuentosPrestacion_TPE " +
                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica) +
                " AND codtipodescuento = " + Motor.CrearParam(dcSel, "CodTipoDescuento", codTipoDescuento);

            // Fills only the DescuentosPrestacion_TPE table, which DataSource then returns.
            Motor.CargarDatos(dsDescuentosPrestacion, daDatos, "DescuentosPrestacion_TPE");

            if (aplicaAuditoria)
            {
                // Audits the rows just loaded, so the trail records what this selection returned.
                string pista = Motor.Auditoria.SerializarJson(DataSource);
                Motor.Auditoria.Pista("PE", "DescuentosPrestacion", "S", pista);
            }
        }

        /// <summary>
        /// Same as the two-key overload but matches on the benefit alone, so it can load several
        /// discount types at once.
        /// </summary>
        public void Seleccionar(decimal codPrestacionEconomica, bool aplicaAuditoria = false)
        {
            Motor.Seguridad.Permiso("DescuentosPrestacion", "S");

            dcSel.Parameters.Clear();
            dcSel.CommandText =
                "SELECT codprestacioneconomica, codtipodescuento, fecha, tipovalor, valor, codactoadministrativo, numeroactoadministrativo FROM DescuentosPrestacion_TPE " +
                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);

            Motor.CargarDatos(dsDescuentosPrestacion, daDatos, "DescuentosPrestacion_TPE");

            if (aplicaAuditoria)
            {
                string pista = Motor.Auditoria.SerializarJson(DataSource);
                Motor.Auditoria.Pista("PE", "DescuentosPrestacion", "S", pista);
            }
        }

        /// <summary>
        /// Unlike the Seleccionar overloads, this method makes no permission call and writes no
        /// audit entry.
        /// </summary>
        public void CargarDetalleDescuentos(decimal codPrestacionEconomica)
        {
            dcSel.Parameters.Clear();
            dcSel.CommandText =
                "SELECT dp.codtipodescuento, td.tipodescuento, dp.fecha, " +
                "CASE dp.tipovalor WHEN 'F' THEN 'Fijo' WHEN 'P' THEN 'Porcentual' ELSE 'Desconocido' END tipovalor, " +
                "dp.valor FROM DescuentosPrestacion_TPE dp " +
                "INNER JOIN TipoDescuento_TPE td ON dp.codtipodescuento = td.codtipodescuento " +
                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "CodPrestacionEconomica", codPrestacionEconomica);

            // Loads into DetalleDescuentos, leaving the DescuentosPrestacion_TPE table as the last
            // Seleccionar left it.
            Motor.CargarDatos(dsDescuentosPrestacion, daDatos, "DetalleDescuentos");
        }

        public void Insertar(decimal codPrestacionEconomica, decimal codTipoDescuento,
            System.DateTime fecha, string tipoValor, decimal valor, object codActoAdministrativo, object numeroActoAdministrativo)
        {
            Motor.Seguridad.Permiso("DescuentosPrestacion", "I");

            dcIns.Parameters.Clear();
            dcIns.CommandText =
                "INSERT INTO DescuentosPrestacion_TPE (codprestacioneconomica, codtipodescuento, fecha, tipovalor, valor, codactoadministrativo, numeroactoadministrativo) " +
                "VALUES (" + Motor.CrearParam(dcIns, "CodPrestacionEconomica", codPrestacionEconomica) +
                ", " + Motor.CrearParam(dcIns, "CodTipoDescuento", codTipoDescuento) +
                ", " + Motor.CrearParam(dcIns, "Fecha", fecha) +
                ", " + Motor.CrearParam(dcIns, "TipoValor", tipoValor) +
                ", " + Motor.CrearParam(dcIns, "Valor", valor) +
                ", " + Motor.CrearParam(dcIns, "codActoAdministrativo", codActoAdministrativo) +
                ", " + Motor.CrearParam(dcIns, "numeroActoAdministrativo", numeroActoAdministrativo) +
                ")";

            Motor.EjecutarNoQuery(dcIns);
            // Reloads the new row with auditing off, so no "S" entry is logged and DataSource
            // holds exactly the inserted row for the "I" trail.
            Seleccionar(codPrestacionEconomica, codTipoDescuento);
            string pista = Motor.Auditoria.SerializarJson(DataSource);
            Motor.Auditoria.Pista("PE", "DescuentosPrestacion", "I", pista);
        }

        public void Eliminar(decimal codPrestacionEconomica, decimal codTipoDescuento)
        {
            Motor.Seguridad.Permiso("DescuentosPrestacion", "D");

            dcDel.Parameters.Clear();
            dcDel.CommandText =
                "DELETE FROM DescuentosPrestacion_TPE " +
                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcDel, "CodPrestacionEconomica", codPrestacionEconomica) +
                " AND codtipodescuento = " + Motor.CrearParam(dcDel, "CodTipoDescuento", codTipoDescuento);

            // Loads the row before the delete runs, because afterward nothing would remain to
            // serialize for the audit.
            Seleccionar(codPrestacionEconomica, codTipoDescuento);
            string pista = Motor.Auditoria.SerializarJson(DataSource);
            // The snapshot is serialized first, so the "D" trail records the values as they were
            // before deletion.
            Motor.EjecutarNoQuery(dcDel);
            Motor.Auditoria.Pista("PE", "DescuentosPrestacion", "D", pista);
        }

        public decimal ObtenerTotalDescuentos(decimal codPrestacionEconomica)
        {
            // Only fixed ('F') discounts are summed, and percentage rows are skipped. For example,
            // rows F 100, P 5 and F 50 give 150.
            string sql = "SELECT SUM(valor) FROM DescuentosPrestacion_TPE " +
                         "WHERE codprestacioneconomica = " + codPrestacionEconomica.ToString(System.Globalization.CultureInfo.InvariantCulture) + " AND tipovalor = 'F'";
            return System.Convert.ToDecimal(Motor.LeerEscalar(sql, 0));
        }

        public DataTable DataSource
        {
            // Null until CargarDatos has created this table.
            get { return dsDescuentosPrestacion.Tables["DescuentosPrestacion_TPE"]; }
        }

        public DataTable DataSourceDescuentos
        {
            // Null until CargarDetalleDescuentos has run.
            get { return dsDescuentosPrestacion.Tables["DetalleDescuentos"]; }
        }

        protected override void Dispose(bool disposing)
        {
            // Si se está invocando al método Dispose()
            if (disposing == true)
            {
                // Se liberan los recursos ocupados en memoria
                dsDescuentosPrestacion.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
            }
            // Se eliminan las referencias en memoria
            dsDescuentosPrestacion = null;
            cnBD = null;
            dcIns = null;
            dcSel = null;
            dcDel = null;
            // The base class releases its own resources after this class clears its references.
            base.Dispose(disposing);
        }
    }
}

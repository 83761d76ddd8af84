/*
 * Reads, inserts, deletes and re-links rows of ArchivoSolicitud_TPE, which hold the files attached
 * to a prestación económica. It works through commands built once on a single connection from the
 * Motor passed in. Every public method first calls Motor.Seguridad.Permiso for
 * "SolicitarPrestacion" with a letter for the operation, then clears its command's parameters and
 * rebuilds the SQL with names from Motor.CrearParam. Metadata selects share dcSel, the adapter
 * daDatos and the dataset dsArchivoSolicitud, while the binary content is read into a dataset of
 * its own. Insert and delete write an audit trail by serializing to JSON the row read through
 * Seleccionar.
 */
using EVROLIN.HG.BD;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace EvbeLio.PE.BD
{
    public class ArchivoSolicitudBD : BaseBD
    {
        /// <summary>
        /// Typed dataset reused by every metadata select; the tables returned by Seleccionar and
        /// ObtenerArchivosSolicitud live in it, so a later select loads into the same table a
        /// caller may still hold.
        /// </summary>
        ArchivoSolicitudDs dsArchivoSolicitud;
        IDbConnection cnBD;
        IDbCommand dcIns;
        IDbCommand dcSel;
        IDbCommand dcDel;
        IDbCommand dcUpd;
        IDbDataAdapter daDatos;
        /// <summary>
        /// Separate dataset for the binary query, keeping its result apart from the typed metadata
        /// table.
        /// </summary>
        DataSet dsArchivo;

        public ArchivoSolicitudBD(Motor MotorBD) : base(MotorBD)
        {
            dsArchivoSolicitud = new ArchivoSolicitudDs();
            cnBD = Motor.CrearConnection();
            dcIns = Motor.CrearCommand(cnBD);
            dcSel = Motor.CrearCommand(cnBD);
            dcDel = Motor.CrearCommand(cnBD);
            dcUpd = Motor.CrearCommand(cnBD);
            // The adapter is bound to dcSel, so each load runs whatever CommandText and parameters
            // dcSel holds at that moment; every select therefore sets dcSel just before calling
            // CargarDatos.
            daDatos = Motor.CrearDataAdapter(dcSel);
            dsArchivo = new DataSet("Archivo");
        }

        public DataTable Seleccionar(decimal codArchivoSolicitud)
        {
            Motor.Seguridad.Permiso("SolicitarPrestacion", "S");
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codarchivosolicitud, codprestacioneconomica, archivosolicitud " +
                "FROM ArchivoSolicitud_TPE " +
                "WHERE codarchivosolicitud = " + Motor.CrearParam(dcSel, "codArchivoSolicitud", codArchivoSolicitud);

            Motor.CargarDatos(dsArchivoSolicitud, daDatos, "ArchivoSolicitud_TPE");
            return dsArchivoSolicitud.Tables["ArchivoSolicitud_TPE"];
        }

        public void Insertar(decimal codArchivoSolicitud, decimal codPrestacionEconomica, string archivoSolicitud, byte[] archivoSolicitudDatos)
        {
            Motor.Seguridad.Permiso("SolicitarPrestacion", "I");
            dcIns.Parameters.Clear();
            dcIns.CommandText = "INSERT INTO ArchivoSolicitud_TPE (codarchivosolicitud, codprestacioneconomica, archivosolicitud, archivosolicituddatos) " +
                "VALUES (" + Motor.CrearParam(dcIns, "codArchivoSolicitud", codArchivoSolicitud) + 
                ", " + Motor.CrearParam(dcIns, "codPrestacionEconomica", codPrestacionEconomica) +
                ", " + Motor.CrearParam(dcIns, "archivoSolicitud", archivoSolicitud) +
                ", " + Motor.CrearParam(dcIns, "archivoSolicitudDatos", DbType.Binary, 2000000) + ")";
            Motor.ValorParam(dcIns, "archivoSolicitudDatos", archivoSolicitudDatos);
            Motor.EjecutarNoQuery(dcIns);
            // Re-reading after the insert gives the audit the stored row; that query leaves out
            // archivosolicituddatos, so the file bytes are not part of the JSON.
            DataTable pista = Seleccionar(codArchivoSolicitud);
            string pistJson = Motor.Auditoria.SerializarJson(pista);
            Motor.Auditoria.Pista("PE", "ArchivoSolicitud", "I", pistJson);
        }

        public void Eliminar(decimal codArchivoSolicitud)
        {
            Motor.Seguridad.Permiso("SolicitarPrestacion", "D");
            dcDel.Parameters.Clear();
            dcDel.CommandText = "DELETE FROM ArchivoSolicitud_TPE " +
                "WHERE codarchivosolicitud = " + Motor.CrearParam(dcDel, "codArchivoSolicitud", codArchivoSolicitud);
            // The row is read before the DELETE runs because afterwards there would be nothing
            // left to serialize for the audit.
            DataTable pista = Seleccionar(codArchivoSolicitud);
            Motor.EjecutarNoQuery(dcDel);
            string pistJson = Motor.Auditoria.SerializarJson(pista);
            Motor.Auditoria.Pista("PE", "ArchivoSolicitud", "D", pistJson);
        }

        public ArchivoSolicitudDs.ArchivoSolicitud_TPEDataTable ObtenerArchivosSolicitud(decimal codPrestacionEconomica)
        {
            Motor.Seguridad.Permiso("SolicitarPrestacion", "S");
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codarchivosolicitud, codprestacioneconomica, archivosolicitud " +
                "FROM ArchivoSolicitud_TPE " +
                "WHERE codprestacioneconomica = " + Motor.CrearParam(dcSel, "codPrestacionEconomica", codPrestacionEconomica);

            Motor.CargarDatos(dsArchivoSolicitud, daDatos, "ArchivoSolicitud_TPE");
            return (ArchivoSolicitudDs.ArchivoSolicitud_TPEDataTable)dsArchivoSolicitud.Tables["ArchivoSolicitud_TPE"];
        }

        public ArchivoSolicitudDs.ArchivoSolicitud_TPEDataTable ObtenerArchivosSolicitud(string codigosArchivo)
        {
            Motor.Seguridad.Permiso("SolicitarPrestacion", "S");
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT codarchivosolicitud, codprestacioneconomica, archivosolicitud " +
                "FROM ArchivoSolicitud_TPE " +
                "WHERE codarchivosolicitud IN (" + ParametrosCodigos(dcSel, codigosArchivo) + ")";

            Motor.CargarDatos(dsArchivoSolicitud, daDatos, "ArchivoSolicitud_TPE");
            return (ArchivoSolicitudDs.ArchivoSolicitud_TPEDataTable)dsArchivoSolicitud.Tables["ArchivoSolicitud_TPE"];
        }

        public byte[] ObtenerArchivo(decimal codArchivoSolicitud)
        {
            Motor.Seguridad.Permiso("SolicitarPrestacion", "S");
            dcSel.Parameters.Clear();
            dcSel.CommandText = "SELECT archivosolicituddatos " +
                "FROM ArchivoSolicitud_TPE " +
                "WHERE codarchivosolicitud = " + Motor.CrearParam(dcSel, "codArchivoSolicitud", codArchivoSolicitud);

            Motor.CargarDatos(dsArchivo, daDatos, "ArchivoSolicitud_TPE");
            // Expects a matching row: with no match, Rows[0] throws instead of returning null.
            return (byte[])dsArchivo.Tables[0].Rows[0]["archivosolicituddatos"];
        }

        public void ActualizarArchivos(decimal codPrestacionEconomica, string codigosArchivo)
        {
            Motor.Seguridad.Permiso("SolicitarPrestacion", "I");
            dcUpd.Parameters.Clear();
            // Reassigns every listed file to codPrestacionEconomica in one UPDATE, with the IN
            // list built by ParametrosCodigos on dcUpd.
            dcUpd.CommandText = "UPDATE ArchivoSolicitud_TPE SET codprestacioneconomica = " + Motor.CrearParam(dcUpd, "codPrestacionEconomica", codPrestacionEconomica) + 
                " WHERE codarchivosolicitud IN (" + ParametrosCodigos(dcUpd, codigosArchivo) + ")";

            Motor.EjecutarNoQuery(dcUpd);
        }

        /// <summary>
        /// Turns a comma-separated list of codes into placeholder names joined by ", " for an IN
        /// clause, adding one parameter to the given command for each non-blank entry. Entries that
        /// parse as invariant-culture decimals are bound as decimals, and other entries as the
        /// trimmed string. Names use the position in the split array, so " 5, ,7" yields
        /// codArchivo0 and codArchivo2. Null or blank input yields an empty string.
        /// </summary>
        string ParametrosCodigos(IDbCommand comando, string codigosArchivo)
        {
            List<string> parametros = new List<string>();
            string[] codigos = (codigosArchivo ?? string.Empty).Split(',');
            for (int i = 0; i < codigos.Length; i++)
            {
                string codigo = codigos[i].Trim();
                if (codigo.Length == 0)
                    continue;
                decimal valor;
                object valorParam = decimal.TryParse(codigo, NumberStyles.Number, CultureInfo.InvariantCulture, out valor) ? (object)valor : codigo;
                parametros.Add(Motor.CrearParam(comando, "codArchivo" + i, valorParam));
            }
            return string.Join(", ", parametros);
        }

        protected override void Dispose(bool disposing)
        {
            // Only a disposing call releases the dataset, connection and commands; in both cases
            // the fields are then set to null before the base class runs its own cleanup.
            if (disposing)
            {
                dsArchivoSolicitud.Dispose();
                cnBD.Dispose();
                dcIns.Dispose();
                dcSel.Dispose();
                dcDel.Dispose();
                dcUpd.Dispose();

            }
            dsArchivoSolicitud = null;
            cnBD = null;
            dcIns = null;
            dcSel = null;
            dcDel = null;
            dcUpd = null;
            base.Dispose(disposing);
        }
    }
}

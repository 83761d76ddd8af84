/*
 * Data access for benefit records and their beneficiaries. It builds filter conditions for benefit
 * searches and loads beneficiary rows into a typed dataset. It also inserts, updates and deletes
 * beneficiary rows, each with an audit trail. Every beneficiary method shares one command, _dc,
 * and one adapter built on it, so each clears the command's parameters and replaces its text
 * before running it, and calls must run one after another. Writes read the affected row back
 * through SeleccionarBeneficiario so the audit entry carries the stored data, and updates log both
 * the old and the new row.
 */
using System;
using System.Data;
using EVROLIN.HG.BD;
using EVROLIN.HG.Comun;
using EvbeLio.PE.Modelo;

namespace EvbeLio.PE.BD
{
    /// <summary>
    /// Built from a Motor, which supplies the connection, commands, parameters, SQL helpers,
    /// security checks and auditing used throughout.
    /// </summary>
    public class GestionarPrestacionBD : BaseBD
    {
        private IDbConnection cnBD;
        private IDbCommand dcSel;
        /// <summary>
        /// Shared command reused by every beneficiary query and write; each call replaces its text
        /// and parameters.
        /// </summary>
        private IDbCommand _dc;
        /// <summary>
        /// Adapter created over _dc, so CargarDatos runs whatever text _dc holds at that moment.
        /// </summary>
        private IDbDataAdapter _da;

        /// <summary>
        /// Typed dataset holding the BeneficiariosPrestacion and BeneficiarioPrestacion_TPE tables
        /// exposed below.
        /// </summary>
        private GestionarPrestacionDs _ds;
        /// <summary>
        /// Filled by CargarBeneficiarios with one row per beneficiary, joined with the family
        /// member's document number and full name.
        /// </summary>
        public DataTable BeneficiariosPrestacionDataTable
        {
            get
            {
                return _ds.Tables["BeneficiariosPrestacion"];
            }
        }
        /// <summary>
        /// Filled by SeleccionarBeneficiario; the write methods serialize this table for the audit
        /// trail, so its contents change after each of them.
        /// </summary>
        public DataTable BeneficiarioPrestacion_TPEDataTable
        {
            get { return _ds.Tables["BeneficiarioPrestacion_TPE"]; }
        }

        public GestionarPrestacionBD(Motor motor) : base(motor)
        {
            cnBD = Motor.CrearConnection();
            dcSel = Motor.CrearCommand(cnBD);
            _dc = Motor.CrearCommand(cnBD);
            _da = Motor.CrearDataAdapter(_dc);

            _ds = new GestionarPrestacionDs();
        }        

        /// <summary>
        /// Returns a command whose text is a chain of AND-led conditions with no SELECT or WHERE of
        /// its own, together with the parameters those conditions use. Each object argument equal
        /// to DBNull.Value is left out of the filter, while the connection code condition is always
        /// added.
        /// </summary>
        public IDbCommand CargarFiltro(object fechaSolicitud, object numeroSolicitud, object fechaNURF, object numeroNURF, object codTipoPrestacionPadre, object codTipoPrestacion, object codClasificacion, object codEmpleado, object codEstadoPrestacion, string usuario, string estadosValidos)
        {
            bool todos;
            try
            {
                Motor.Seguridad.Permiso("CoordinarPrestacion", "U");
                todos = false;
            }
            catch
            {
                todos = true;
            }
            using (IDbCommand dcComm = Motor.CrearCommand(cnBD))
            {
                if (todos)
                    dcComm.CommandText += " AND USUARIOASIGNADO = " + Motor.CrearParam(dcComm, nameof(usuario), usuario);
                dcComm.CommandText += " AND CODCONEXION = " + Motor.CrearParam(dcComm, "codConexion", Motor.Certificado.Entidad);
                if (fechaSolicitud != DBNull.Value)
                {
                    // Unlike the other filters, this parameter is created first and its value is
                    // set afterwards through ValorParam.
                    dcComm.CommandText += " AND FECHASOLICITUD = " + Motor.CrearParam(dcComm, "FechaSolicitud", (object)DbType.DateTime);
                    Motor.ValorParam(dcComm, "FechaSolicitud", fechaSolicitud);
                }
                if (numeroSolicitud != DBNull.Value)
                    dcComm.CommandText += " AND NUMEROSOLICITUD = " + Motor.CrearParam(dcComm, "NumeroSolicitud", numeroSolicitud);
                if (fechaNURF != DBNull.Value)
                    dcComm.CommandText += " AND " + Motor.Sql.ConvCharConFormato1("FECHANURF", "yyyyMMdd") + " = " + Motor.Sql.ConvCharConFormato1(Motor.Sql.Fecha((DateTime)fechaNURF), "yyyyMMdd");
                if (numeroNURF != DBNull.Value)
                    dcComm.CommandText += " AND NUMERONURF = " + Motor.CrearParam(dcComm, "NumeroNURF", numeroNURF);
                if (codTipoPrestacionPadre != DBNull.Value)
                    dcComm.CommandText += " AND CODTIPOPRESTACIONPADRE = " + Motor.CrearParam(dcComm, "CodTipoPrestacionPadre", codTipoPrestacionPadre);
                if (codTipoPrestacion != DBNull.Value)
                    dcComm.CommandText += " AND CODTIPOPRESTACION = " + Motor.CrearParam(dcComm, "CodTipoPrestacion", codTipoPrestacion);
                if (codClasificacion != DBNull.Value)
                    dcComm.CommandText += " AND CODCLASIFICACION = " + Motor.CrearParam(dcComm, "CodClasificacion", codClasificacion);
                if (codEmpleado != DBNull.Value)
                    dcComm.CommandText += " AND CODEMPLEADO = " + Motor.CrearParam(dcComm, "CodEmpleado", codEmpleado);
                // estadosValidos is appended right after the column name, so it must carry its own
                // operator and operand. It can combine with the exact state filter below, which
                // then narrows the result further.
                if (!string.IsNullOrWhiteSpace(estadosValidos))
                    dcComm.CommandText += " AND CODESTADOPRESTACION " + estadosValidos;
                if (codEstadoPrestacion != DBNull.Value)
                    dcComm.CommandText += " AND CODESTADOPRESTACION = " + Motor.CrearParam(dcComm, "codEstadoPrestacion", codEstadoPrestacion);
                return dcComm;
            }
        }

        public void SeleccionarBeneficiario(decimal codBeneficiarioPrestacion, bool registrarAuditoria)
        {
            // Parameters left from the previous call on the shared command must be cleared, or
            // stale ones would stay bound.
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT codbeneficiarioprestacion, codprestacioneconomica, porcentaje, familiarconsecutivoref FROM BeneficiarioPrestacion_TPE WHERE codbeneficiarioprestacion = " + Motor.CrearParam(_dc, nameof(codBeneficiarioPrestacion), codBeneficiarioPrestacion);
            // Loads into the BeneficiarioPrestacion_TPE table, which the audit below and the write
            // methods then read.
            Motor.CargarDatos(_ds, _da, "BeneficiarioPrestacion_TPE");
            // The write methods pass false here, since they log their own insert, update or delete
            // entry.
            if (registrarAuditoria)
            {
                string datosJson = Motor.Auditoria.SerializarJson(BeneficiarioPrestacion_TPEDataTable);
                Motor.Auditoria.Pista("PP", "BeneficiarioPrestacion", "S", datosJson);
            }
        }

        public void CargarBeneficiarios(decimal codPrestacionEconomica)
        {
            _dc.Parameters.Clear();
            // Family rows are matched on both the benefit's employee and the beneficiary's
            // consecutive reference, so a beneficiary without a matching family row drops out of
            // the inner join. The highest percentage comes first.
            _dc.CommandText = "SELECT bp.codbeneficiarioprestacion, f.numdocumento, f.nombrecompleto, bp.porcentaje, bp.familiarconsecutivoref FROM BeneficiarioPrestacion_TPE bp INNER JOIN PrestacionEconomica_TPE pe ON bp.codprestacioneconomica = pe.codprestacioneconomica INNER JOIN FamiliarPrestacion_VIPP f ON pe.codempleado = f.codempleado AND bp.familiarconsecutivoref = f.consecutivo WHERE bp.codprestacioneconomica = " + Motor.CrearParam(_dc, nameof(codPrestacionEconomica), codPrestacionEconomica) + " ORDER BY bp.porcentaje DESC";
            Motor.CargarDatos(_ds, _da, BeneficiariosPrestacionDataTable.TableName);
        }

        public void InsertarBeneficiario(decimal codBeneficiarioPrestacion, decimal codPrestacionEconomica, decimal porcentaje, object familiarConsecutivo)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "INSERT INTO BeneficiarioPrestacion_TPE (" +
                                    "codbeneficiarioprestacion, " +
                                    "codprestacioneconomica, " +
                                    "porcentaje, " +
                                    "familiarconsecutivoref" +
                                ") VALUES ( " +
                                    Motor.CrearParam(_dc, nameof(codBeneficiarioPrestacion),  codBeneficiarioPrestacion) + ", " +
                                    Motor.CrearParam(_dc, nameof(codPrestacionEconomica),    codPrestacionEconomica) + ", " +
                                    Motor.CrearParam(_dc, nameof(porcentaje),                porcentaje) + ", " +
                                    Motor.CrearParam(_dc, nameof(familiarConsecutivo),       familiarConsecutivo) +
                                ")";
            Motor.EjecutarNoQuery( _dc);
            // Reads the new row back so the insert audit records what was stored.
            SeleccionarBeneficiario(codBeneficiarioPrestacion, false);
            string datosJson = Motor.Auditoria.SerializarJson(BeneficiarioPrestacion_TPEDataTable);
            Motor.Auditoria.Pista("PP", "BeneficiarioPrestacion", "I", datosJson);
        }
        
        public void ActualizarBeneficiario(decimal codBeneficiarioPrestacion, decimal porcentaje)
        {
            // The row is read before the update so the audit can carry its old values alongside
            // the new ones.
            SeleccionarBeneficiario(codBeneficiarioPrestacion, false);
            string datosAntiguos = Motor.Auditoria.SerializarJson(BeneficiarioPrestacion_TPEDataTable);

            _dc.Parameters.Clear();
            _dc.CommandText = "UPDATE BeneficiarioPrestacion_TPE SET " +
                                nameof(porcentaje) + " = " + Motor.CrearParam(_dc, nameof(porcentaje), porcentaje) + " WHERE " +
                                nameof(codBeneficiarioPrestacion) + " = " + Motor.CrearParam(_dc, nameof(codBeneficiarioPrestacion), codBeneficiarioPrestacion); 
            Motor.EjecutarNoQuery(_dc);
            SeleccionarBeneficiario(codBeneficiarioPrestacion, false);
            string datosModificados = Motor.Auditoria.SerializarJson(BeneficiarioPrestacion_TPEDataTable);
            Motor.Auditoria.Pista("PP", "BeneficiarioPrestacion", "U", datosModificados, datosAntiguos);
        }

        public void EliminarBeneficiario(decimal codBeneficiarioPrestacion)
        {
            // Read before deleting, since the row is gone afterwards and the audit needs its data.
            SeleccionarBeneficiario(codBeneficiarioPrestacion, false);
            string datosEliminados = Motor.Auditoria.SerializarJson(BeneficiarioPrestacion_TPEDataTable);

            _dc.Parameters.Clear();
            _dc.CommandText = "DELETE FROM BeneficiarioPrestacion_TPE WHERE " +
                                nameof(codBeneficiarioPrestacion) + " = " + Motor.CrearParam(_dc, nameof(codBeneficiarioPrestacion), codBeneficiarioPrestacion);
            Motor.EjecutarNoQuery(_dc);
            Motor.Auditoria.Pista("PP", "BeneficiarioPrestacion", "D", datosEliminados);
        }

        /// <summary>
        /// Sums the percentages of a benefit's beneficiaries, skipping the one with
        /// codBeneficiarioPrestacion and any row without a family reference. For example, with rows
        /// of 40 and 30 under codes 1 and 2, passing code 2 gives 40; the default 0 skips only a
        /// row whose code is 0.
        /// </summary>
        public decimal ObtenerPorcentajeBeneficiarios(decimal codPrestacionEconomica, decimal codBeneficiarioPrestacion = 0M)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT SUM(porcentaje) FROM BeneficiarioPrestacion_TPE WHERE " +
                                nameof(codPrestacionEconomica) + " = " + Motor.CrearParam(_dc, nameof(codPrestacionEconomica), codPrestacionEconomica) + " AND " +
                                nameof(codBeneficiarioPrestacion) + " <> " + Motor.CrearParam(_dc, nameof(codBeneficiarioPrestacion), codBeneficiarioPrestacion) + " AND " +
                                "FAMILIARCONSECUTIVOREF IS NOT NULL";
                                
            return Convert.ToDecimal(Motor.LeerEscalar(_dc, 0M));
        }

        /// <summary>
        /// Looks up a family member's document number by employee and consecutive and returns the
        /// scalar as text.
        /// </summary>
        public string ObtenerFamiliarNumDocumento(decimal codEmpleado, decimal consecutivo)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT numdoc FROM Familiar_TPP WHERE " +
                                nameof(codEmpleado) + " = " + Motor.CrearParam(_dc, nameof(codEmpleado), codEmpleado) + " AND " +
                                nameof(consecutivo) + " = " + Motor.CrearParam(_dc, nameof(consecutivo), consecutivo);
            return Motor.LeerEscalar(_dc, string.Empty).ToString();
        }

        /// <summary>
        /// Finds a family member's consecutive by employee, document number and full name, the
        /// reverse of the match used in CargarBeneficiarios, and returns it as text.
        /// </summary>
        public string ConsecutivoBeneficiarioPrestacion(decimal CodEmpleado, decimal Numdocumento, string Nombre)
        {
            _dc.Parameters.Clear();
            _dc.CommandText = "SELECT CONSECUTIVO FROM FAMILIARPRESTACION_VIPP " +
                                " WHERE 1=1 AND CODEMPLEADO   = " + Motor.CrearParam(_dc, "CODEMPLEADO", CodEmpleado) +
                                    " AND NUMDOCUMENTO  = " + Motor.CrearParam(_dc, "NUMDOCUMENTO", Numdocumento) +
                                    " AND NOMBRECOMPLETO= " + Motor.CrearParam(_dc, "NOMBRECOMPLETO", Nombre.ToString());
                                
            return Motor.LeerEscalar(_dc, string.Empty).ToString();
        }


        /// <summary>
        /// Managed objects are disposed only when disposing is true, but the references are cleared
        /// in either case before the base class runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                cnBD.Dispose();
                dcSel.Dispose();
                _dc.Dispose();
                _ds.Dispose();
            }
            cnBD = null;
            dcSel = null;
            _dc = null;
            _ds = null;
            base.Dispose(disposing);
        }
    }
}
